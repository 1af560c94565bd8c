/*
 * Represents one screen cell. It listens to CameraFollow.ScreenChange and matches the old and new
 * camera cells against its own position. Entering marks it visited and hides its minimap fog.
 * Leaving respawns every registered enemy and bullet pickup, so the screen is restored for the
 * next visit.
 */
using System.Collections.Generic;
using UnityEngine;

public class LevelScreen : MonoBehaviour
{
	public List<Damager> enemies;
	public List<Bullets> bullets;
	public GameObject minimapCellFog;

	public bool visited;

	protected Vector2 myPos;

	void Awake()
	{
		// Subscribes to a static event, so the handler is removed in OnDestroy to keep destroyed
		// screens from being called.
		CameraFollow.ScreenChange += OnScreenChange;
		myPos = new Vector2(transform.position.x, transform.position.y);

		enemies = new List<Damager>();
		bullets = new List<Bullets>();
	}

	void OnDestroy()
	{
		CameraFollow.ScreenChange -= OnScreenChange;
	}

	public void RegisterEnemy(Damager enemy)
	{
		if (!enemies.Contains(enemy))
		{
			enemies.Add(enemy);
		}
	}

	public void RegisterBulletsCollectible(Bullets bulletsCollectible)
	{
		if (!bullets.Contains(bulletsCollectible))
		{
			bullets.Add(bulletsCollectible);
		}
	}

	protected void OnScreenChange(Vector2 oldPos, Vector2 newPos)
	{
		// A squared distance under 0.1 means the cell position equals this screen's position. One
		// change can both leave one screen and enter another.
		if ((myPos - oldPos).SqrMagnitude() < 0.1f)
		{
			OnLeaveScreen(oldPos);
		}
		if ((myPos - newPos).SqrMagnitude() < 0.1f)
		{
			OnEnterScreen();
		}
	}

	private void OnEnterScreen()
	{
		visited = true;
		if (minimapCellFog != null)
		{
			minimapCellFog.SetActive(false);
		}
	}

	private void OnLeaveScreen(Vector2 oldPos)
	{
		foreach (Damager enem in enemies)
		{
			enem.Respawn();
		}
		foreach (Bullets bull in bullets)
		{
			bull.Respawn();
		}
	}
}
