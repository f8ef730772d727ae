/*
 * On start, looks up the touch base and the player and bot containers by tag, and parents this
 * object under one of them according to its own tag. The Death RPC hides this object and its core
 * and disables their colliders, movement and light on each client that runs it. The owning client
 * alone then schedules the network destroy and, for non-bots, hides the direction arrow and resets
 * the camera.
 */
using UnityEngine;
using System.Collections;

public class PlayerFunctions : Photon.MonoBehaviour {
    public GameObject core;
    public GameObject TouchBase;
    public GameObject PlayersContainer;
    public GameObject BotsContainer;
    public GameObject directionArrow;
    // Use this for initialization
    void Start () {
        TouchBase = GameObject.FindWithTag("TouchBase");
        PlayersContainer = GameObject.FindWithTag("PlayersContainer");
        BotsContainer = GameObject.FindWithTag("BotsContainer");

        if(tag == "Player")
        {
            transform.parent = PlayersContainer.transform;
        }
        else
        {
            transform.parent = BotsContainer.transform;
        }

		
	}


    [PunRPC]
    void Death()
    {
        GetComponent<AudioManager>().AudioDeath();
        GetComponent<MeshRenderer>().enabled = false;
        GetComponent<Collider2D>().enabled = false;
        GetComponent<MoveByKeys>().enabled = false;
        GetComponent<Light>().enabled = false;
        core.GetComponent<MeshRenderer>().enabled = false;
        core.GetComponent<Collider2D>().enabled = false;
        // Only the owner issues the network destroy.
        if (gameObject.GetPhotonView().isMine)
        {
            StartCoroutine(WaitForEndOfClipThenDestroy(gameObject.GetPhotonView()));
            
            if(gameObject.tag != "Bot")
            {
                directionArrow.GetComponent<SpriteRenderer>().enabled = false;
                TouchBase.transform.position = new Vector2(10000, 10000);
                Camera.main.GetComponent<PlayerCameraFollower>().WaitThenResetTransformToFollow();
            }
        }
    }
    IEnumerator WaitForEndOfClipThenDestroy(PhotonView viewToDestroy)
    {
        // A fixed one-second wait precedes the destroy.
        yield return new WaitForSeconds(1);
        PhotonNetwork.Destroy(viewToDestroy);
        
    }

}
