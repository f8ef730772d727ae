/*
 * Runs the dash button. A press outside cooldown, with a player set, calls Dash(5) on the
 * multiplayer or single-player dash controller. It also fills the cooldown overlay and disables
 * the button for dashCooldown seconds, while FixedUpdate drains the overlay over the same time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class Dasher : MonoBehaviour, IPointerDownHandler {

    public float dashCooldown;
    public Image cooldownOverlayImage;

    float durationOfKeyPress;
    float timeOfNextDash;
    GameObject player;

    public void SetPlayer(GameObject ourPlayer){
        player = ourPlayer;
    }

    public void OnPointerDown(PointerEventData eventData){
        // The player is null until SetPlayer runs, so presses before then do nothing.
        if (timeOfNextDash < Time.time && player != null){
            timeOfNextDash = Time.time + dashCooldown;
            cooldownOverlayImage.fillAmount = 1.0f;
            // Objects without PlayerDashController are expected to carry SpPlayerDashController.
            if (player.GetComponent<PlayerDashController>()){//this is for normal multiplayer
                player.GetComponent<PlayerDashController>().Dash(5.0f);
            }
            else {//this is for singleplayer
                player.GetComponent<SpPlayerDashController>().Dash(5.0f);
            }
            StartCoroutine("WaitToEnableButton");
        }
    }

    void FixedUpdate(){
        if (cooldownOverlayImage.fillAmount > 0.0f) {
            // Example: dashCooldown 2 and fixedDeltaTime 0.02 drain 0.01 per step, so the overlay
            // empties in 100 steps, or 2 s.
            cooldownOverlayImage.fillAmount -= 1 / dashCooldown * Time.fixedDeltaTime;
        }
    }

    IEnumerator WaitToEnableButton(){
        GetComponent<Button>().interactable = false;
        yield return new WaitForSeconds(dashCooldown);
        GetComponent<Button>().interactable = true;
    }

    public void ResetDashCooldown(){
        // Zero makes the next press pass the time check at once.
        timeOfNextDash = 0.0f;
        cooldownOverlayImage.fillAmount = 0.0f;
    }
}
