/*
 * Drives a fired projectile. When its trigger touches anything, it kills an "Enemy" Damager or
 * breaks a "Destructible", then goes invisible and still, plays its hit sound and shows an impact
 * effect. If it touches nothing, AutoDestroy removes it after timeToLive seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Bullet : MonoBehaviour
{
	public GameObject impactPrefab;
	public float timeToLive = 10f;
	public float impactLife = 0.25f;
	public Player player;

	protected AudioSource audioSrc;

	// Use this for initialization
	void Start ()
	{
		StartCoroutine(AutoDestroy());
		audioSrc = GetComponent<AudioSource>();
	}

	void OnTriggerEnter2D(Collider2D collision)
	{
		if (collision.tag.Equals("Enemy"))
		{
			collision.GetComponent<Damager>().Die();
		}
		else if (collision.tag.Equals("Destructible"))
		{
			collision.GetComponent<Destructible>().Break();
		}
		// Cancels the pending AutoDestroy so that timer cannot remove the bullet before its hit
		// sound ends.
		StopAllCoroutines();
		GetComponent<Renderer>().enabled = false;
		GetComponent<Collider2D>().enabled = false;
		GetComponent<Rigidbody2D>().velocity = Vector2.zero;
		// Waits for the clip length plus 0.1 s, so the hidden bullet outlives its sound.
		Destroy(gameObject, audioSrc.clip.length + 0.1f);
		audioSrc.Play();
		GameObject impact = Instantiate(impactPrefab, transform);
		Destroy(impact, impactLife);
	}

	protected IEnumerator AutoDestroy()
	{
		yield return new WaitForSeconds(timeToLive);
		Destroy(gameObject);
	}
}
