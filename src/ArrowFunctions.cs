/*
 * Keeps a direction arrow on the local player's cell, offset and rotated to match the MoveByKeys
 * direction, and hides it on cells owned by others.
 */
using UnityEngine;

public class ArrowFunctions : MonoBehaviour {


    private void Update() {
        if (transform.parent.gameObject.GetPhotonView().isMine) {
            if (transform.parent.GetComponent<MoveByKeys>().currentDirection != Vector2.zero) {
                transform.localPosition = transform.parent.GetComponent<MoveByKeys>().currentDirection;
                // Vector2.Angle is unsigned, so x picks the sign: (1,0) gives z = -180, (-1,0)
                // gives 0, and (0,1) gives -90.
                if (transform.parent.GetComponent<MoveByKeys>().currentDirection.x < 0)
                    transform.rotation = Quaternion.Euler(new Vector3(0, 0, Vector2.Angle(Vector3.up, transform.parent.GetComponent<MoveByKeys>().currentDirection) - 90));
                else
                    transform.rotation = Quaternion.Euler(new Vector3(0, 0, -Vector2.Angle(Vector3.up, transform.parent.GetComponent<MoveByKeys>().currentDirection) - 90));
            }

        } else
        {
           gameObject.SetActive(false);
        }

    }
}
