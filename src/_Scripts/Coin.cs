/*
 * A pickup coin that registers with GameProgress on Start. In the editor it picks a unique coinId,
 * and -1 means "not counted".
 */
using UnityEngine;

public class Coin : Collectible
{
	public int coinId = -1;
	
	// Use this for initialization
	void Start ()
	{
		GameProgress.Instance.RegisterCoin(this);
	}

	void OnValidate()
	{
		GenerateCoinId();
    }

    void Reset()
    {
		GenerateCoinId();
    }

	private void GenerateCoinId()
	{
		// Clearing its own id first keeps this coin from blocking the id it already had.
		coinId = -1;
        Coin[] activeCoins = FindObjectsOfType<Coin>();
        int identifier = 0;

		// Takes the smallest id of zero or more that no coin uses. For example, with ids 0, 1 and
		// 3 in use it picks 2.
		while (coinId == -1)
		{
			bool used = false;
			foreach (Coin c in activeCoins)
			{
				if (identifier == c.coinId)
				{
					used = true;
					break;
				}
			}
			if (!used)
			{
				coinId = identifier;
				break;
			}
			++identifier;
        }
    }

	public override void DoCollect(Player player)
	{
		base.DoCollect(player);

		// Perform extra actions
		player.CollectCoin(this);
	}
}
