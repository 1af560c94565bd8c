/*
 * A container whose content depends on the per-game seed. If seedsForGem lists
 * GameProgress.randomizeSeed, it spawns a gem; otherwise it spawns a coin. It registers with
 * GameProgress so the gem or coin totals count it.
 */
using UnityEngine;

public class Chest : Container
{
	public int chestId;
	
	public bool holdsGem;
	public int[] seedsForGem;

	public GameObject coinPrefab;
	public GameObject gemPrefab;

	// Use this for initialization
	void Start ()
	{
		// The Inspector value is overwritten, so only seedsForGem decides the content.
		holdsGem = false;
		foreach (int seed in seedsForGem)
		{
			if (seed == GameProgress.randomizeSeed)
			{
				holdsGem = true;
				break;
			}
		}
		if (holdsGem)
		{
			contentPrefab = gemPrefab;
			waitAfterMoveTime = 0.3f;
		}
		else
		{
			contentPrefab = coinPrefab;
			waitAfterMoveTime = 0.2f;
		}
		GameProgress.Instance.RegisterChest(this);
	}

	protected override void OnFinishCollecting(bool hadContent)
	{
		base.OnFinishCollecting(hadContent);
		GameProgress.Instance.CollectChest(this);
	}

	protected override void OnPostInstantiate()
	{
		base.OnPostInstantiate();
		if (!holdsGem)
		{
			// A coinId of -1 keeps RegisterCoin from counting the spawned coin, because
			// RegisterChest already added it to totalCoins.
			content.GetComponent<Coin>().coinId = -1;
		}
	}
}
