/*
 * A bullet pickup that adds itself to its parent LevelScreen, which calls Respawn on every listed
 * pickup when the camera leaves that screen. Collecting it hands over to Player.CollectBullets.
 */
using UnityEngine;

public class Bullets : Collectible
{
	public LevelScreen myLevel;

	void Start()
	{
		if (myLevel != null)
		{
			myLevel.RegisterBulletsCollectible(this);
		}
		else
		{
			Debug.LogWarning("Missing parent level screen for bullets: " + gameObject.name);
		}
	}

	public override void DoCollect(Player player)
	{
		base.DoCollect(player);
		player.CollectBullets();
	}

	/// <summary>
	/// Undoes both the deactivation and the disabled collider left by an earlier collect.
	/// </summary>
	public void Respawn()
	{
		gameObject.SetActive(true);
		anim.SetBool("Collected", false);
		anim.SetTrigger("Respawn");
		GetComponent<Collider2D>().enabled = true;
	}

    /// <summary>
    /// OnValidate and Reset are editor callbacks, so the parent LevelScreen is cached in the
    /// serialized field before play.
    /// </summary>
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
        myLevel = gameObject.GetComponentInParent<LevelScreen>();
    }
}
