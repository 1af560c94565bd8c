/*
 * Runs the player's death and respawn cycle and forwards pickups to the shared GameProgress
 * instance. Die disables the collider, plays the death animation and sound, and knocks the body
 * away with an impulse. It then starts a coroutine that waits until the sprite leaves every
 * camera's view before calling Respawn. Collecting a coin also moves the respawn point to that
 * coin.
 */
using UnityEngine;
using System.Collections;

public class Player : MonoBehaviour {
	/// <summary>
	/// Set by Die and cleared by Respawn; PlayerControl skips input while it is true.
	/// </summary>
	public bool isDying = false;
	public Vector2 dieForce = new Vector2(50f, 100f);
	public AudioClip deathSound;
	[HideInInspector]
	public GameProgress gameStats;

	protected PlayerControl playerControl;
	protected Vector3 respawnPoint;

	public enum DeathDirection {
		Up,
		Down,
		Left,
		Right
	};

	void Start() {
		respawnPoint = transform.position;
		playerControl = GetComponent<PlayerControl>();

		gameStats = GameProgress.Instance;
		gameStats.Bullets = gameStats.bulletClip;
	}

	public void Die(DeathDirection direction) {
		isDying = true;
		GetComponent<Collider2D>().enabled = false;
		GetComponent<Animator>().SetTrigger("Die");
		GetComponent<Rigidbody2D>().velocity = Vector2.zero;
		GetComponent<AudioSource>().PlayOneShot(deathSound);

		// With the default dieForce (50, 100), an Up death while facing right gives x = 1 * 1.5
		// and y = -0.1, so the impulse is (75, -10).
		float directionX = 1f, directionY = 1f;
		if (direction == DeathDirection.Left) {
			directionX = 1;
		} else if (direction == DeathDirection.Right) {
			directionX = -1;
		} else {
			directionX = GetComponent<PlayerControl>().facingRight ? 1f : -1f;
		}
		if (direction == DeathDirection.Down) {
			directionY = 1f;
		} else if (direction == DeathDirection.Up) {
			directionY = -.1f;
			directionX *= 1.5f;
		} else {
			// Velocity was zeroed above, so for Left and Right deaths this reads 0 and gives 1, an
			// upward push.
			directionY = GetComponent<Rigidbody2D>().velocity.y <= .1f ? 1f : -1f;
		}

		GetComponent<Rigidbody2D>().AddForce(new Vector2(dieForce.x * directionX, dieForce.y * directionY), ForceMode2D.Impulse);

		StartCoroutine(CheckFinishedDying());
	}

	IEnumerator CheckFinishedDying() {
		Renderer renderer = GetComponent<Renderer>();

		// Polled once per frame until no camera renders the sprite.
		while(renderer.isVisible) {
			yield return null;
		}

		yield return new WaitForSeconds(0.2f);

		Respawn();
	}

	public void Respawn() {
		isDying = false;
		transform.position = respawnPoint;
		GetComponent<Rigidbody2D>().velocity = Vector2.zero;
		GetComponent<Collider2D>().enabled = true;
		GetComponent<Animator>().SetTrigger("Respawn");
	}

	public void CollectCoin(Coin coin) {
		// Respawns the player 10 units above the coin that was collected.
		SetRespawnPoint(coin.transform.position + new Vector3(0f, 10f, 0f));
		gameStats.CollectCoin(coin);
	}

	public void CollectBullets() {
		gameStats.Bullets = gameStats.bulletClip;
	}

	public void CollectGem(Gem gem) {
		gameStats.CollectGem(gem);
	}

	public void SetRespawnPoint(Vector3 newPosition) {
		respawnPoint = newPosition;
	}
}
