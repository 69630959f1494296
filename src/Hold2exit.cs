/*
 * Shows holdLabel while a press is held on this object's collider, and hides it on release.
 */
using UnityEngine;

public class Hold2exit : MonoBehaviour
{

	public GameObject holdLabel;

	public void OnMouseDown ()
	{

		holdLabel.SetActive (true);

	}

	public void OnMouseUp ()
	{
		holdLabel.SetActive (false);
	}
}
