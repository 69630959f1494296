/*
 * Plays a click sound, and 0.15 seconds later hides the Canvas child named popupName.
 */
using UnityEngine;

public class ClosePopupButton : MonoBehaviour
{

	public string popupName;

	public void Click(){
		GetComponent<AudioSource>().Play();
		Invoke ("Disable", .15f);

	}

	void Disable ()
	{
		GameObject.Find ("Canvas").transform.Find (popupName).gameObject.SetActive(false);
	}


}
