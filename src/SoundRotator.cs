/*
 * On a "Play" message, plays a random clip from audios, skipping it if the source is already
 * playing.
 */
using UnityEngine;
using System.Collections.Generic;

public class SoundRotator : MonoBehaviour
{


	public List<AudioClip> audios;

	public void Play ()
	{
		AudioSource a= GetComponent<AudioSource> ();
		if(!a.isPlaying)
			a.PlayOneShot (audios [Random.Range (0, audios.Count)]);
		
	}
}
