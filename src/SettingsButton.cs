/*
 * Plays a click sound and shows the Canvas child named "Settings".
 */
using UnityEngine;

public class SettingsButton : MonoBehaviour
{

	
	public void Click ()
	{
		GetComponent<AudioSource>().Play();

		GameObject.Find ("Canvas").transform.Find ("Settings").gameObject.SetActive (true);


	}
}
