/*
 * Turns input into movement, jumping, shooting and footstep sounds for the player. Update reads
 * buttons and ground contact each frame. FixedUpdate then applies the forces, so the jump flag
 * carries a button press from one to the other. Both methods return early while the player is
 * dying or the GUI is shown. Ammo lives in GameProgress and is refilled through Player. A
 * coroutine started in Start loops for the object's lifetime and plays footsteps while the
 * animator's Walk state has set walking.
 */
using UnityEngine;
using System.Collections;

public class PlayerControl : MonoBehaviour {
	[HideInInspector]
	public bool facingRight = true;
	[HideInInspector]
	public GameProgress gameStats;
	[HideInInspector]
	public bool jump = false;
	[HideInInspector]
	public bool walking = false;

	public AudioSource walkSoundSource;

	public AudioClip landSound;
	public AudioClip[] jumpSounds;

	public GameObject bulletShot;
	public AudioClip shootSound;
	public AudioClip emptyClipSound;

	public float moveForce = 365f;
	public float maxSpeed = 5f;
	public float walkSoundDelay = .25f;
	public float landVolume = .5f;
	public float jumpForce = 1000f;
	public float jumpPressedForce = 50f;
	public float bulletSpeed = 100f;
	public float shootDelay = .3f;

	/// <summary>
	/// Child transforms that mark the ends of the two ground linecasts; Awake looks them up by
	/// name.
	/// </summary>
	private Transform groundCheckBack;
	private Transform groundCheckFront;
	private bool grounded = false;
	private Animator anim;
	private Player player;
	private bool jumpPressed = false;
	private float lastWalkTime = 0f;
	/// <summary>
	/// Cooldown in seconds that Update counts down to zero or below; Shoot only fires once it gets
	/// there.
	/// </summary>
	private float lastShootTime = 0f;

	void Awake() {
		groundCheckBack = transform.Find("groundCheckBack");
		groundCheckFront = transform.Find("groundCheckFront");
		anim = GetComponent<Animator>();
		player = GetComponent<Player>();
		gameStats = GameProgress.Instance;
	}

	void Start() {
		StartCoroutine(PlayWalkSound());
	}

	void Update() {
		if (player.isDying || GUIManager.guiShown) { return; }

		// Grounded is true if either line from the body to a check point hits the Ground layer.
		grounded = Physics2D.Linecast(transform.position, groundCheckBack.position, 1 << LayerMask.NameToLayer("Ground"));
		grounded |= Physics2D.Linecast(transform.position, groundCheckFront.position, 1 << LayerMask.NameToLayer("Ground"));
		anim.SetBool("Jump", !grounded);

		jumpPressed = Input.GetButton("Jump");

		if (lastShootTime > 0f) {
			lastShootTime -= Time.deltaTime;
		}

		// Only records the press here; FixedUpdate applies the jump force and clears the flag.
		if( Input.GetButtonDown("Jump") && grounded) {
			jump = true;
		}
		if (Input.GetButtonDown("Fire1")) {
			Shoot(); 
		}
	}

	void FixedUpdate() {
		if (player.isDying || GUIManager.guiShown) { return; }

		float h = Input.GetAxis("Horizontal");
		anim.SetBool("Moving", Mathf.Abs(h) >= .01f);
		if (Mathf.Abs(GetComponent<Rigidbody2D>().velocity.x) > 0 || Mathf.Abs(h) >= .01f) { 
			// The product is speed along the input direction, so force is added while below
			// maxSpeed or while pushing against current motion. For h = 1 and maxSpeed 5: at vx =
			// 3 force is added, at vx = 6 it is not.
			if (h * GetComponent<Rigidbody2D>().velocity.x < maxSpeed) {
				GetComponent<Rigidbody2D>().AddForce(Vector2.right * h * moveForce);
			}
		}

		// Caps horizontal speed at maxSpeed and keeps the sign and vertical velocity.
		if(Mathf.Abs(GetComponent<Rigidbody2D>().velocity.x) > maxSpeed) {
			GetComponent<Rigidbody2D>().velocity = new Vector2(Mathf.Sign(GetComponent<Rigidbody2D>().velocity.x) * maxSpeed, GetComponent<Rigidbody2D>().velocity.y);
		}

		if (h > 0 && !facingRight) {
			Flip();
		} else if (h < 0 && facingRight) {
			Flip();
		}

		if (jump) {
			anim.SetBool("Jump", true);

			int i = Random.Range(0, jumpSounds.Length);
			GetComponent<AudioSource>().PlayOneShot(jumpSounds[i]);

			GetComponent<Rigidbody2D>().AddForce(new Vector2(0f, jumpForce), ForceMode2D.Impulse);
			jump = false;
		}

		// Holding Jump while airborne adds a small continuous upward force, so longer presses give
		// higher jumps.
		if (!grounded && jumpPressed) {
			GetComponent<Rigidbody2D>().AddForce(new Vector2(0f, jumpPressedForce));
		}
	}

	void Flip() {
		facingRight = !facingRight;

		Vector3 scale = transform.localScale;
		// Mirrors the sprite, including its children, by negating the x scale.
		scale.x *= -1;
		transform.localScale = scale;
	}

	public void Land() {
		GetComponent<AudioSource>().PlayOneShot(landSound, landVolume);
	}

	protected void Shoot() {
		if (lastShootTime <= 0f) {
			anim.SetTrigger("Shoot");
			// The cooldown starts even when the clip is empty, so the empty-click sound is
			// rate-limited too.
			lastShootTime = shootDelay;

			if (gameStats.Bullets > 0) {
				gameStats.Bullets--;

				GameObject bullet = Instantiate(bulletShot);
				// Spawns the bullet 14 units ahead and 1.5 below the player's origin, on the side
				// it faces.
				bullet.transform.position = transform.position + (facingRight ? new Vector3(14f, -1.5f, 0f) : new Vector3(-14f, -1.5f, 0f));
				bullet.GetComponent<Rigidbody2D>().AddForce(Vector2.right * bulletSpeed * (facingRight ? 1f : -1f), ForceMode2D.Impulse);
				bullet.GetComponent<Bullet>().player = player;

				if (!facingRight) {
					bullet.transform.localScale = new Vector3(bullet.transform.localScale.x * -1f, 1, 1);
				}
				GetComponent<AudioSource>().PlayOneShot(shootSound);
			} else {
				GetComponent<AudioSource>().PlayOneShot(emptyClipSound);
			}
		}
	}

	IEnumerator PlayWalkSound() {
		while(true) {
			// The timer keeps growing while idle, so the first step after walking starts plays at
			// once.
			lastWalkTime += Time.deltaTime;
			if (walking && lastWalkTime >= walkSoundDelay) {
				// The integer range gives -1 to 4: -1 gives low pitch, 0 gives high pitch, and the
				// other four values give normal pitch.
				int i = Random.Range(-1, 5);
				if (i == -1) {
					walkSoundSource.pitch = .5f;
				} else if (i == 0) {
					walkSoundSource.pitch = 1.5f;
				} else {
					walkSoundSource.pitch = 1.0f;
				}
				walkSoundSource.Play();
				lastWalkTime = 0f;
			}
			if (!walking && walkSoundSource.isPlaying) {
				walkSoundSource.Stop();
			}
			yield return null;
		}
	}
}
