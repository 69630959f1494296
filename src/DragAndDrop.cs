/*
 * Lets the player drag a puzzle piece with the mouse toward its placeholder. Start hands the
 * placeholder's child collider to the piece's CenterCollision child, and InPlace(bool) records
 * whether the piece is over its target. On release, a matching piece snaps onto the placeholder,
 * stops being draggable and messages the GameController. Otherwise it slides and shrinks back.
 * Update runs both the growth toward the placeholder's scale and the return.
 */
using UnityEngine;
using UnityEngine.UI;

public class DragAndDrop : MonoBehaviour
{

	public GameObject placeholder;
	public float goBackSpeed;
	public float scaleUpSpeed;
	public float scaleDownSpeed;

	Vector3 correctScale;
	Vector3 initScale;
	bool inPlace;
	bool draggable = true;
	Vector3 initPosition;
	GameObject center;
	bool scaleUp;
	bool goBack;
	Vector3 mouseDiff;
	string currentIndex;



	void Start()
	{

		center = transform.GetChild (0).gameObject;
		center.GetComponent<CenterCollision> ().matchingCollider = placeholder.transform.GetChild (0).GetComponent<Collider2D> ();
		initPosition = transform.position;
		initScale = transform.localScale;
		correctScale = placeholder.transform.localScale;
		// Multi-touch is turned off, so a single touch drives the mouse events.
		Input.multiTouchEnabled = false;

		currentIndex = GameObject.Find ("GameController").GetComponent<PuzzleController> ().currentIndex.ToString(); 

	}


	void OnMouseDown ()
	{
		// The grab offset is kept before the draggable check, so the piece follows the pointer
		// without jumping to its pivot.
		mouseDiff = Camera.main.ScreenToWorldPoint (Input.mousePosition) - transform.position;

		if (!draggable)
			return;

		GameObject.Find ("DragSound").SendMessage ("Play");
		// The frame rate is raised to 60 for the drag and set back to 30 in OnMouseUp.
		Application.targetFrameRate = 60;
		GameAnalyticsSDK.GameAnalytics.NewDesignEvent ("Element:" + currentIndex + ":" + name + ":Drag");
	}


	void OnMouseDrag ()
	{
		if (!draggable)
			return;

		Vector3 pos = Camera.main.ScreenToWorldPoint (Input.mousePosition) - mouseDiff;
		// Forces z to -1 instead of using the camera conversion's depth.
		transform.position = new Vector3 (pos.x, pos.y, -1);
		scaleUp = true;
		goBack = false;

	}



	void OnMouseUp ()
	{
		if (!draggable)
			return;

	
		if (inPlace) {
			// The Vector2 cast drops the placeholder's z, so the snapped piece ends at z 0.
			transform.position = (Vector2)placeholder.transform.position;
			draggable = false;
			GameObject.FindWithTag ("GameController").SendMessage ("InPlace");
			GameAnalyticsSDK.GameAnalytics.NewDesignEvent ("Element:" + currentIndex + ":" + name + ":InPlace");
			GameObject.Find ("DropSound").SendMessage ("Play");


		} else {
			goBack = true;
			scaleUp = false;

			// The wrong sound plays only if the piece had fully grown to correctScale; a release
			// before that just returns quietly.
			if (transform.localScale == correctScale) {
				GameObject.Find ("WrongSound").SendMessage ("Play");
				GameAnalyticsSDK.GameAnalytics.NewDesignEvent ("Element:" + currentIndex + ":" + name + ":Wrong");

			}

		}
		Application.targetFrameRate = 30;

	}



	void Update ()
	{
		if (goBack) {
			// MoveTowards moves a fixed step per frame, so the return speed changes with the frame
			// rate.
			transform.position = Vector3.MoveTowards (transform.position, initPosition, goBackSpeed);
			transform.localScale = Vector3.MoveTowards (transform.localScale, initScale, scaleDownSpeed);
			if (transform.position == initPosition && transform.localScale == initScale) {
				goBack = false;
			}
		}

		if (scaleUp) {
			transform.localScale = Vector3.MoveTowards (transform.localScale, correctScale, scaleUpSpeed);
			if (transform.localScale == correctScale) {
				scaleUp = false;
			}
		}

	
	}


	/// <summary>
	/// Receives the overlap state by message; OnMouseUp reads it at release.
	/// </summary>
	void InPlace (bool isInPlace)
	{
		inPlace = isInPlace;		
	}
}
