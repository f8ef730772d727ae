/*
 * Runs one bot's targeting as a small string state machine held in currentMode: "Wander", then
 * "Attack", then "Dash", then back to "Wander". OnTriggerStay2D watches whatever stays inside the
 * trigger. A player core locks the target and, outside the dash cooldown, starts DashThenWander.
 * An obstacle points the wander direction back at the world origin. Endless and giant
 * single-player modes use a fixed 2-second spawn grace and also need the core's parent to be
 * tagged Player; otherwise spawnToAttackDelay is the grace.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BrainDecisions : MonoBehaviour {

    public float attackDelay;
    public float spawnToAttackDelay;
    public float dashCooldown;
    public Transform target;
    public Vector3 wanderDirection;
    public Vector2 delayedPosition;
    public string currentMode = "Wander";

    /// <summary>
    /// Starts at 0, so the first core contact after the grace period can dash at once.
    /// </summary>
    float timeOfNextDash;
    float timeOfCreation;
    SpManagement spManager;

    void Start(){
        timeOfCreation = Time.time;
        spManager = GameObject.FindWithTag("SinglePlayerManager").GetComponent<SpManagement>();
    }

    void OnTriggerStay2D (Collider2D coll) {
        // Bots under an "SpGiantBot" parent skip all trigger handling here.
        if (transform.parent.name.Contains("SpGiantBot")) {
            return;
        }
        if (spManager.isPlayingEndless || spManager.isPlayingGiant) {
            if (coll.tag == "Core" && coll.transform.parent.tag == "Player" && Time.time > timeOfCreation + 2.0f){
                target = coll.transform;
                if (timeOfNextDash < Time.time){
                    currentMode = "Attack";
                    // Example: dashCooldown 3 and a dash at t=5 give the next allowed dash at t=8,
                    // however long the core stays in the trigger.
                    timeOfNextDash = Time.time + dashCooldown;
                    // The coroutine is started by name, so it must keep the name DashThenWander.
                    StartCoroutine ("DashThenWander");
                }
            }
            else {
                if (coll.tag == "Obstacles"){
                    // Example: a bot at (3,4,0) gets (-0.6,-0.8,0), a unit step toward the origin.
                    wanderDirection = ((Vector3.zero - transform.position).normalized);
                }
            }
        }
        else {
            if (coll.tag == "Core" && Time.time > timeOfCreation + spawnToAttackDelay){
                target = coll.transform;
                if (timeOfNextDash < Time.time){
                    currentMode = "Attack";
                    timeOfNextDash = Time.time + dashCooldown;
                    StartCoroutine ("DashThenWander");
                }
            }
            else{
                if (coll.tag == "Obstacles"){
                    wanderDirection = ((Vector3.zero - transform.position).normalized);
                }
            }
        }
    }

    /// <summary>
    /// Random 0.25 to 0.45 s reaction, then the direction is frozen so the dash aims where the
    /// target was, not where it is after attackDelay. A target destroyed meanwhile sends the bot
    /// back to wander.
    /// </summary>
    IEnumerator DashThenWander() {
        float randTime = Random.Range(0.25f, 0.45f);
        yield return new WaitForSeconds(randTime);
        if (target == null) {
            currentMode = "Wander";
            yield break;
        }
        delayedPosition = (target.position - transform.position).normalized;
        yield return new WaitForSeconds(attackDelay);
        // "Dash" lasts only until the next physics step, then the mode drops back to "Wander".
        currentMode = "Dash";
        yield return new WaitForFixedUpdate();
        currentMode = "Wander";
    }

    /// <summary>
    /// Drops back to "Wander" half a second after it is started.
    /// </summary>
    IEnumerator FleeThenWander() {
        yield return new WaitForSeconds(0.5f);
        currentMode = "Wander";
    }

    public void SetNewWanderDirection(){
        // Normalizing a point inside the unit circle gives a random direction of length 1.
        wanderDirection = (Random.insideUnitCircle.normalized);
    }
}
