/*
 * A gem pickup that passes its collection to Player.CollectGem.
 */
using UnityEngine;

public class Gem : Collectible
{
	public int gemId;

	public override void DoCollect(Player player)
	{
		base.DoCollect(player);

		player.CollectGem(this);
	}
}
