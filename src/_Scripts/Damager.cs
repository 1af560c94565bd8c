/*
 * A hazard that kills the player on trigger contact, with the chosen death direction. If it is
 * marked isVulnerable, it can itself be killed by Die and restored by Respawn. It then registers
 * with its parent LevelScreen, which respawns it when the camera leaves that screen. Its Animator
 * is only fetched when it is vulnerable.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Damager : MonoBehaviour
{
	public bool isVulnerable;
	public Player.DeathDirection deathDirection = Player.DeathDirection.Down;

	public bool hideOnKill;
	public float onKillHideDelay = 1f;

	public LevelScreen myLevel;

	private Animator anim;

	protected bool isDead;

	void Awake()
	{
		if (isVulnerable)
		{
			// anim is only set here, so a non-vulnerable Damager has no animator reference.
			anim = GetComponent<Animator>();
		}
	}

	void Start()
	{
		if (isVulnerable)
		{
			if (myLevel != null)
			{
				myLevel.RegisterEnemy(this);
			}
			else
			{
				Debug.LogWarning("Missing parent level screen for damager: " + gameObject.name);
			}
		}
	}

	void OnTriggerEnter2D(Collider2D collision)
	{
		if (collision.tag.Equals("Player"))
		{
			collision.GetComponent<Player>().Die(deathDirection);
		}
	}

	public void Die()
	{
		// Die does nothing to non-vulnerable hazards, so bullets cannot kill them.
		if (isVulnerable)
		{
			isDead = true;
			anim.SetTrigger("Die");
			GetComponent<Collider2D>().enabled = false;

			if (hideOnKill)
			{
				StartCoroutine(Hide());
			}

			if (GetComponent<AudioSource>() != null)
			{
				GetComponent<AudioSource>().Play();
			}
		}
	}

	protected IEnumerator Hide()
	{
		yield return new WaitForSeconds(onKillHideDelay);
		// Blinks the renderer twice, off and on for 0.2 s each, then leaves it hidden.
		for(int i = 0; i < 2; ++i)
		{
			GetComponent<Renderer>().enabled = false;
			yield return new WaitForSeconds(0.2f);
			GetComponent<Renderer>().enabled = true;
			yield return new WaitForSeconds(0.2f);
		}
		GetComponent<Renderer>().enabled = false;
	}

	public void Respawn()
	{
		// The isDead check stops the "Respawn" trigger from firing on enemies that are already
		// alive.
		if (isVulnerable && isDead)
		{
			Debug.Log("respawn: " + gameObject.name);
			isDead = false;
			GetComponent<Collider2D>().enabled = true;
			GetComponent<Renderer>().enabled = true;
			if (hideOnKill)
			{
				// Stops a running Hide blink so it cannot hide the enemy again after respawning.
				StopAllCoroutines();
			}
			anim.SetTrigger("Respawn");
		}
	}

    void OnValidate()
    {
        FindParentLevel();
    }

    void Reset()
    {
        FindParentLevel();
    }

    protected void FindParentLevel()
    {
		// Only vulnerable hazards take part in LevelScreen respawns, so only they look up a
		// parent.
		if (isVulnerable)
		{
			Debug.Log("finding new parent for " + gameObject.name);
			myLevel = gameObject.GetComponentInParent<LevelScreen>();
		}
    }
}
