/*
 * The base for pickups. Touching the "Player" tag calls DoCollect, which starts the animator's
 * Collected state, turns off the collider and plays the sound. When the animator reaches the
 * "Hidden" state, CollectibleAnimatorBehavior calls Hide to deactivate the object.
 */
using UnityEngine;

public abstract class Collectible : MonoBehaviour
{
	public bool collected;

	protected Animator anim;

	// Use this for initialization
	protected virtual void Awake ()
	{
		anim = GetComponent<Animator>();
	}

	protected virtual void OnTriggerEnter2D(Collider2D collision)
	{
		if (collision.tag.Equals("Player"))
		{
			DoCollect(collision.GetComponent<Player>());
		}
	}

	public virtual void DoCollect(Player player)
	{
		anim.SetBool("Collected", true);
		// Disabling the collider makes a pickup collect at most once until something turns it back
		// on.
		GetComponent<Collider2D>().enabled = false;

		GetComponent<AudioSource>().Play();
	}

	public virtual void Hide()
	{
		gameObject.SetActive(false);
	}
}

public class CollectibleAnimatorBehavior : StateMachineBehaviour
{
	// Callback when entering the Hidden state
	override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		if (stateInfo.IsName("Hidden"))
		{
			Collectible collect = animator.GetComponentInParent<Collectible>();
			collect.Hide();
		}
	}
}
