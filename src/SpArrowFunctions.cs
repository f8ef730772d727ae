/*
 * Each frame places this object at its parent's movement direction and turns it to match. A zero
 * direction leaves it as it was.
 */
using UnityEngine;

public class SpArrowFunctions : MonoBehaviour {

	void Update () {
		if (transform.parent.GetComponent<SpMoveByKeys> ().currentDirection != Vector2.zero) {
			transform.localPosition = transform.parent.GetComponent<SpMoveByKeys> ().currentDirection;

			if (transform.parent.GetComponent<SpMoveByKeys> ().currentDirection.x < 0) {
				// Worked cases: left (-1,0) gives angle 90 and rotation 0; up gives -90; right
				// gives -180, so the local −x axis points along the direction.
				transform.rotation = Quaternion.Euler (new Vector3 (0, 0, Vector2.Angle (Vector3.up, transform.parent.GetComponent<SpMoveByKeys> ().currentDirection) - 90));
			} else {
				transform.rotation = Quaternion.Euler (new Vector3 (0, 0, -Vector2.Angle (Vector3.up, transform.parent.GetComponent<SpMoveByKeys> ().currentDirection) - 90));
			}
		}
	}
}
