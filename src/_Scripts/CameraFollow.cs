/*
 * Moves the camera in whole-screen steps. Screens are screenX by screenY cells centred on
 * multiples of those sizes. Each FixedUpdate works out which cell the followed transform is in,
 * and if the camera is elsewhere it starts TransitionCamera. That coroutine freezes game time,
 * pans horizontally and then vertically, and then raises the static ScreenChange event, which
 * LevelScreen objects listen to.
 */
using System.Collections;

using System.Collections.Generic;
using UnityEngine;

public class CameraFollow : MonoBehaviour
{
	public float screenX = 240f;
	public float screenY = 160f;

	public Transform playerFollow;
	public Player player;

	public float transitionTimeX = 1.5f;
	public float targetX;
	
	public float targetY;
	private float transitionTimeY;

	private bool transitionStarted = false;

	public delegate void OnScreenChange(Vector2 oldPos, Vector2 newPos);
	public static event OnScreenChange ScreenChange;

	void Awake()
	{
		// Scales the vertical pan time by the screen aspect so both axes pan at the same speed,
		// for example 1.5 * 160 / 240 = 1.0 s.
		transitionTimeY = transitionTimeX * screenY / screenX;
	}

	void FixedUpdate()
	{
		// transitionStarted stops a second transition from starting while one is running.
		if (!transitionStarted && !player.isDying)
		{
			TrackPlayer();
		}
	}

	// Index of the fraction (positionX + screenX / 2) / screenX, rounding towards negative infinite
	private int NegativeFloatDiv(float a, float b)
	{
		// Casts truncate toward zero, so a negative quotient is lowered by one. For example, a =
		// -130 and b = 240 gives 0 - 1 = -1.
		if (a * b >= 0)
		{
			return (int)a / (int)b;
		}
		else
		{
			return ((int)a / (int)b) - 1;
		}
	}

	private void TrackPlayer()
	{
		// With screenX 240, a player at x = 130 gives (130 + 120) / 240 = 1, so targetX = 240.
		// Cells switch halfway between centres.
		targetX = NegativeFloatDiv(playerFollow.transform.position.x + screenX / 2, screenX) * screenX;
		targetY = NegativeFloatDiv(playerFollow.transform.position.y + screenY / 2, screenY) * screenY;
		if (Mathf.Abs(targetX - transform.position.x) > 0.1f || Mathf.Abs(targetY - transform.position.y) > 0.1f)
		{
			// Start transition!
			StartCoroutine(TransitionCamera());
		}
	}

	private IEnumerator TransitionCamera()
	{
		// The near-zero time scale freezes gameplay without reaching zero, while the camera keeps
		// moving on real time.
		Time.timeScale = 0.00001f;
		transitionStarted = true;
		float passedTime = 0;
		float originalPosX = transform.position.x;
		while (Mathf.Abs(targetX - transform.position.x) > 0.01f)
		{
			yield return null;
			if (!GUIManager.guiShown)
			{
				// Dividing by timeScale turns scaled deltaTime back into real seconds, and nothing
				// advances while the pause GUI is shown.
				passedTime += Time.deltaTime / Time.timeScale;
				transform.position = new Vector3(
				Mathf.Lerp(originalPosX, targetX, passedTime / transitionTimeX),
				transform.position.y,
				transform.position.z);
			}
		}
		transform.position = new Vector3(
		targetX,
		transform.position.y,
		transform.position.z);

		passedTime = 0;
		float originalPosY = transform.position.y;
		while (Mathf.Abs(targetY - transform.position.y) > 0.1f)
		{
			yield return null;
			if (!GUIManager.guiShown)
			{
				passedTime += Time.deltaTime / Time.timeScale;
				transform.position = new Vector3(
				transform.position.x,
				Mathf.Lerp(originalPosY, targetY, passedTime / transitionTimeY),
				transform.position.z);
			}
		}
		transform.position = new Vector3(
		transform.position.x,
		targetY,
		transform.position.z);

		// The time scale is restored to 1 rather than to its previous value.
		Time.timeScale = 1f;
		transitionStarted = false;
		
		if (ScreenChange != null)
		{
			// Sends the cell the camera left and the cell it entered, which LevelScreen matches
			// against its own position.
			ScreenChange(new Vector2(originalPosX, originalPosY), new Vector2(targetX, targetY));
		}
		
	}
}
