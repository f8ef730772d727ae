/*
 * After 0.3 seconds, turns the light green on a locally owned object tagged Player.
 */
using UnityEngine;

public class LightColorSetter : Photon.MonoBehaviour {

void Start ()  {
    Invoke("SetColor",0.3f);
}

void SetColor()  {
    if (photonView.isMine && tag == "Player")  {
        GetComponent<Light>().color = Color.green;
    }
}
}
