/*
 * A collectible that, once taken, spawns its contentPrefab, shows it rising, and then collects
 * that content for the same player. Subclasses choose the prefab and react through three hooks:
 * OnPostInstantiate runs right after spawning, OnShowingContent runs when the content becomes
 * visible, and OnFinishCollecting runs at the end. An empty container skips the animation and
 * calls OnFinishCollecting(false) at once.
 */
using System.Collections;

using System.Collections.Generic;
using UnityEngine;

public abstract class Container : Collectible
{
	static protected float moveTime = 0.4f;
	static protected float unitTime = 0.06f;
	static protected float unitPixels = 3f;

	public Vector3 contentOffset;
	public float waitBeforeSpawn;
	public float waitAfterMoveTime = 0.2f;
	
	public Vector3 respawnOffset;
	public bool setRespawn = true;

	protected GameObject contentPrefab;
	protected GameObject content;
	protected Player playerRef;

	protected virtual void OnFinishCollecting(bool hadContent){}
	protected virtual void OnShowingContent(){}
	protected virtual void OnPostInstantiate(){}

	public override void DoCollect(Player player)
	{
		base.DoCollect(player);

		playerRef = player;
		if (contentPrefab != null)
		{
			content = Object.Instantiate(contentPrefab);
			OnPostInstantiate();

			content.transform.position = transform.position + contentOffset;
			content.GetComponent<SpriteRenderer>().sortingOrder = 1;
			
			// The spawned content's collider is turned off so the player cannot take it by touch.
			// It is collected from code instead.
			content.GetComponent<Collider2D>().enabled = false;
			StartCoroutine(CollectContent());
		}
		else
		{
			OnFinishCollecting(false);
		}
	}

	protected IEnumerator CollectContent()
	{
		float currentTime = 0;
		Vector3 originalPos = content.transform.position;
		Vector3 offset = Vector3.zero;

		if (waitBeforeSpawn > 0)
		{
			content.GetComponent<SpriteRenderer>().enabled = false;
			yield return new WaitForSeconds(waitBeforeSpawn);
			content.GetComponent<SpriteRenderer>().enabled = true;
		}
		OnShowingContent();

		while (currentTime < moveTime)
		{
			yield return null;
			currentTime += Time.deltaTime;
			// The content rises in 3-unit steps every 0.06 s. For example, t = 0.13 gives
			// floor(2.17) * 3 = 6, and it ends near 18 to 21 units depending on frame timing.
			offset.y = Mathf.Floor(currentTime / unitTime) * unitPixels;
			content.transform.position = originalPos + offset;
		}

		yield return new WaitForSeconds(waitAfterMoveTime);

		// collect content
		content.GetComponent<Collectible>().DoCollect(playerRef);
		if (setRespawn)
		{
			// Moves the player's respawn point to this container's position plus respawnOffset.
			playerRef.SetRespawnPoint(transform.position + respawnOffset);
		}
		
		OnFinishCollecting(true);
	}
}
