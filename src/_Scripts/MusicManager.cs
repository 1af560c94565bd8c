/*
 * Loops background beats. Whenever the AudioSource stops, it queues another clip from the array
 * for currentTag. The first clip is always index 0, and after that clips are picked at random.
 */
using System.Collections.Generic;
using UnityEngine;

public class MusicManager : MonoBehaviour
{
	public enum MusicTag
	{
		SimplePlatforms,
		Snakes,
		Scorpions,
		RollingSpikes,
		Cactuses,
		CrumblingPlatforms,
		MovingPlatforms
	};

	public AudioClip[] simpleBeats;
	public AudioClip[] snakeBeats;

	protected AudioSource audioSrc;
	protected List<AudioClip[]> beats;
	protected MusicTag currentTag = MusicTag.Snakes;
	protected int lastIndex = -1;

	// Use this for initializations
	void Start ()
	{
		audioSrc = GetComponent<AudioSource>();
		// The list index is the MusicTag value, and only SimplePlatforms (0) and Snakes (1) have
		// arrays.
		beats = new List<AudioClip[]>() { simpleBeats, snakeBeats };
	}

	// Update is called once per frame
	void Update ()
	{
		if (!audioSrc.isPlaying)
		{
			if (lastIndex == -1)
			{
				lastIndex = 0;
				audioSrc.clip = beats[(int)currentTag][lastIndex];
			}
			else
			{
				// Random.Range with ints excludes its upper bound, so the index stays below
				// snakeBeats.Length.
				lastIndex = Random.Range(0, snakeBeats.Length);
				audioSrc.clip = beats[(int)currentTag][lastIndex];
			}
			audioSrc.Play();
		}
	}
}
