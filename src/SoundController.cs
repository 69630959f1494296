/*
 * At scene start, pauses all audio if the "musicDisabled" preference is 1.
 */
using UnityEngine;

public class SoundController : MonoBehaviour
{
	void Start(){
		AudioListener.pause =PlayerPrefs.GetInt ("musicDisabled") == 1;
	}
}
