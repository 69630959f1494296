/*
 * Toggles audio through the "musicDisabled" preference, where 1 means off and 0 or unset means on,
 * and shows the matching sprite. Click rereads the preference before flipping it, then pauses or
 * resumes the AudioListener.
 */
using UnityEngine;

public class SoundButton : MonoBehaviour
{

	public Sprite soundDisabled;

	public Sprite soundEnabled;

	protected bool music;

	void Start ()
	{

		GetMusic ();
		SetSprite ();


	}

	public void Click ()
	{

		GetMusic ();
		ToggleMusic ();

		SetSprite ();
		AudioListener.pause = PlayerPrefs.GetInt ("musicDisabled") == 1;

	}

	void GetMusic ()
	{
		music = PlayerPrefs.GetInt ("musicDisabled") == 0;
	}

	void SetSprite ()
	{
		gameObject.GetComponent<UnityEngine.UI.Image> ().overrideSprite =  music ? soundEnabled : soundDisabled;

	}

	void ToggleMusic ()
	{
		music = !music;

		PlayerPrefs.SetInt ("musicDisabled", music ? 0 : 1);


	}
}
