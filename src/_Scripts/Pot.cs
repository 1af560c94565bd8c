/*
 * A container broken by bullets rather than touch. It holds a coin only if seedsForCoin lists this
 * game's seed. An empty pot has no contentPrefab, so Container finishes at once. It plays a sound
 * when the coin shows, and GameProgress marks it collected.
 */
using UnityEngine;

public class Pot : Container
{
	public int potId;

	public bool holdsCoin;
	public int[] seedsForCoin;

	public GameObject coinPrefab;
	public AudioClip showCoinSound;

	// Use this for initialization
	void Start ()
	{
		holdsCoin = false;
		foreach (int seed in seedsForCoin)
		{
			if (seed == GameProgress.randomizeSeed)
			{
				holdsCoin = true;
				break;
			}
		}
		if (holdsCoin)
		{
			contentPrefab = coinPrefab;
		}
		GameProgress.Instance.RegisterPot(this);
	}

	protected override void OnTriggerEnter2D(Collider2D collision)
	{
		// Replaces the base Player check, so walking into a pot does nothing. The collecting
		// player is the one stored on the bullet.
		if (collision.tag.Equals("Bullet"))
		{
			DoCollect(collision.GetComponent<Bullet>().player);
		}
	}

	protected override void OnShowingContent()
	{
		base.OnShowingContent();
		GetComponent<AudioSource>().PlayOneShot(showCoinSound, 0.8f);
	}

	protected override void OnFinishCollecting(bool hadContent)
	{
		base.OnFinishCollecting(hadContent);
		GameProgress.Instance.CollectPot(this);
	}

	protected override void OnPostInstantiate()
	{
		base.OnPostInstantiate();
		if (holdsCoin)
		{
			// A coinId of -1 keeps RegisterCoin from counting the coin, since RegisterPot already
			// added it to totalCoins.
			content.GetComponent<Coin>().coinId = -1;
		}
	}

    void OnValidate()
    {
		GeneratePotId();
    }

    void Reset()
    {
		GeneratePotId();
    }

	/// <summary>
	/// Same scheme as the coin ids: it clears its own id, then takes the smallest id of zero or
	/// more that no Pot uses.
	/// </summary>
	private void GeneratePotId()
	{
		potId = -1;
        Pot[] activePots = FindObjectsOfType<Pot>();
        int identifier = 0;

		while (potId == -1)
		{
			bool used = false;
			foreach (Pot c in activePots)
			{
				if (identifier == c.potId)
				{
					used = true;
					break;
				}
			}
			if (!used)
			{
				potId = identifier;
				break;
			}
			++identifier;
        }
    }
}
