/*
 * Makes a UI element follow the pointer while dragged. OnDragEnd fires the animator's "Released"
 * trigger and starts sliding the element back to where it began.
 */
using UnityEngine;

public class UIDrag : MonoBehaviour
{

	Animator animator;
	Vector3 initPosition;
	public float goBackSpeed;
	bool goBack;


	void Start ()
	{
		animator = gameObject.GetComponent<Animator> ();
		initPosition = transform.position;
	}


	public void OnDrag ()
	{
		transform.position = Input.mousePosition;
	}


	public void OnDragEnd ()
	{
		animator.SetTrigger ("Released");
		goBack = true;
	}


	void Update ()
	{
		if (goBack) {
			transform.position = Vector3.MoveTowards (transform.position, initPosition, goBackSpeed);
		}

		// goBack is cleared whenever the element is at its start position, which also ends the
		// return slide.
		if (transform.position == initPosition) {
			goBack = false;
		}
	}
}
