/*
 * A breakable object that bullets break. Breaking plays its animation and sound, disables its
 * collider, hides the optional mapShortcutHide object, and marks it broken in GameProgress, where
 * it registers on Start.
 */
using UnityEngine;

public class Destructible : MonoBehaviour
{
	public bool isBroken;

	public GameObject mapShortcutHide;

	private Animator anim;

	void Awake()
	{
		anim = GetComponent<Animator>();
	}

	// Use this for initialization
	void Start ()
	{
		GameProgress.Instance.RegisterDestructible(this);
	}

	public void Break()
	{
		anim.SetBool("Broken", true);
		GetComponent<Collider2D>().enabled = false;
		GetComponent<AudioSource>().Play();

		if (mapShortcutHide != null)
		{
			mapShortcutHide.SetActive(false);
		}

		GameProgress.Instance.BreakDestructible(this);
	}
}
