/*
 * Holds this game's progress: the random seed, the coin, gem and bullet counts, and the registered
 * coins, chests, pots and destructibles. Objects register in their Start and report collects here.
 * Each count change rewrites a matching "value/total" text on GUIManager.Instance. Totals grow as
 * objects register, so they reflect what has registered so far.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameProgress : MonoBehaviour
{
	/// <summary>
	/// Random.Range with ints excludes the upper bound, so the seed is 0 to 3. Chests and pots
	/// compare it with their seed lists.
	/// </summary>
	public static int randomizeSeed;

	public int totalCoins;
	public int totalGems;

	private static GameProgress instance = null;

	protected int coinsCollected;
	protected int gemsCollected;

	protected List<Coin> coins;
	protected List<Chest> chests;
	protected List<Pot> pots;
	protected List<Destructible> breakables;
	
	public int bulletClip = 2;
	/// <summary>
	/// The bullet counter shows this value against bulletClip, for example "5/2".
	/// </summary>
	protected int bullets = 5;

	public static GameProgress Instance
	{
		get
		{
			return instance;
		}
	}

	public int CoinsCollected
	{
		get
		{
			return coinsCollected;
		}
		set
		{
			coinsCollected = value;
			UpdateCoinsCounter();
		}
	}

	public int Bullets
	{
		get
		{
			return bullets;
		}
		set
		{
			bullets = value;
			UpdateBulletsCounter();
		}
	}

	public int Gems
	{
		get
		{
			return gemsCollected;
		}
		set
		{
			gemsCollected = value;
			UpdateGemsCounter();
		}
	}

	void Awake()
	{
		// Objects present at load call Register in Start, which runs after every Awake, so
		// Instance and the lists exist by then.
		instance = this;
		coins = new List<Coin>();
		chests = new List<Chest>();
		pots = new List<Pot>();
		breakables = new List<Destructible>();
		
		randomizeSeed = Random.Range(0, 4);
		Debug.Log("This game's random seed is: " + randomizeSeed);
		// Totals are rebuilt from registrations, not kept from serialized values.
		totalCoins = 0;
		totalGems = 0;
	}

	protected void UpdateCoinsCounter()
	{
		GUIManager.Instance.coinsCounter.text = string.Empty + coinsCollected + "/" + totalCoins;
	}

	protected void UpdateGemsCounter()
	{
		GUIManager.Instance.gemsCounter.text = string.Empty + gemsCollected + "/" + totalGems;
	}

	protected void UpdateBulletsCounter()
	{
		GUIManager.Instance.bulletsCounter.text = string.Empty + bullets + "/" + bulletClip;
	}

	public void CollectCoin(Coin coin)
	{
		CoinsCollected++;
		coin.collected = true;
	}

	public void CollectGem(Gem gem)
	{
		Gems++;
	}

	public void CollectChest(Chest chest)
	{
		chest.collected = true;
	}

	public void CollectPot(Pot pot)
	{
		pot.collected = true;
	}

	public void BreakDestructible(Destructible breakable)
	{
		breakable.isBroken = true;
	}

	public void RegisterCoin(Coin coin)
	{
		// Contains skips duplicates. Coins with coinId -1, such as those spawned by chests or
		// pots, are left out because their container already counted them.
		if (coin.coinId != -1 && !coins.Contains(coin))
		{
			coins.Add(coin);
			totalCoins++;
			UpdateCoinsCounter();
		}
	}

	public void RegisterChest(Chest chest)
	{
		if (!chests.Contains(chest))
		{
			chests.Add(chest);
			// A chest adds to exactly one total: gems if it holds a gem, otherwise coins.
			if (chest.holdsGem)
			{
				totalGems++;
				UpdateGemsCounter();
			}
			else
			{
				totalCoins++;
				UpdateCoinsCounter();
			}
		}
	}

	public void RegisterPot(Pot pot)
	{
		if (!pots.Contains(pot))
		{
			pots.Add(pot);
			// Pots without a coin add nothing to the totals.
			if (pot.holdsCoin)
			{
				totalCoins++;
				UpdateCoinsCounter();
			}
		}
	}

	public void RegisterDestructible(Destructible breakable)
	{
		if (!breakables.Contains(breakable))
		{
			breakables.Add(breakable);
		}
	}
}
