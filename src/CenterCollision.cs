using UnityEngine;

/// <summary>
/// Sits on a piece's center collider and tells the piece, by SendMessage, whether it overlaps its
/// placeholder's collider.
/// </summary>
public class CenterCollision : MonoBehaviour
{

	public Collider2D matchingCollider;

	void Update ()
	{
		transform.parent.gameObject.SendMessage ("InPlace", GetComponent<Collider2D> ().IsTouching (matchingCollider));
	}
}
