/*
 * Keeps the camera on a followed transform at z -10. The orthographic size is 60 for a set target
 * and 100 when reset to the background quad one second after WaitThenResetTransformToFollow,
 * unless the game is over.
 */
using UnityEngine;

public class PlayerCameraFollower : Photon.MonoBehaviour
{
    public Transform BackgroundQuad;
    public NewworkManagement networkManager;
    private Transform transformToFollow;

	// Update is called once per frame
	void Update () {

        if(transformToFollow!=null)
        {
            transform.position = new Vector3(transformToFollow.position.x, transformToFollow.position.y, -10);
        }
	}

    public void SetTransformToFollow(Transform newTrans)
    {
        GetComponent<Camera>().orthographicSize = 60;
        transformToFollow = newTrans;
    }

    public void WaitThenResetTransformToFollow()
    {
        Invoke("ResetTransformToFollow",1f);
    }

    public void ResetTransformToFollow()
    {
        if (!networkManager.gameIsOver)
        {
            GetComponent<Camera>().orthographicSize = 100;
            transformToFollow = BackgroundQuad;
        }
    }

    public void OutOfGameCameraReset()
    {
        SetTransformToFollow(BackgroundQuad);
        // Overrides the size 60 set just before. The next Update moves the camera from the origin
        // onto the quad.
        GetComponent<Camera>().orthographicSize = 45;
        transform.position = Vector3.zero;
    }
}
