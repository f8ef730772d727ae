using UnityEngine;

//This script defines food life

public class FoodCollisions : Photon.MonoBehaviour {

    /// <summary>
    /// Any player or bot contact hides the food; it is reused later rather than destroyed.
    /// </summary>
    void OnTriggerStay2D(Collider2D coll) {
        if(coll.tag == "Player" || coll.tag == "Bot"){
            gameObject.SetActive(false);
        }
    }
}
