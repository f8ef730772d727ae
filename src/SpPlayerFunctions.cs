/*
 * Places a player or bot under its container at start and handles its death. Death hides and
 * disables it at once, and a coroutine reports the death one second later and then destroys the
 * object.
 */
using UnityEngine;
using System.Collections;

public class SpPlayerFunctions : Photon.MonoBehaviour {
	//This Script operates on the player to grant it a few funcitonality

	public GameObject core;
	public GameObject directionArrow;

	private GameObject TouchBase;
	private GameObject PlayersContainer;
	private GameObject BotsContainer;

	private SpManagement spManager;

	void Start(){
		this.TouchBase = GameObject.FindWithTag("TouchBase");
		this.PlayersContainer = GameObject.FindWithTag ("PlayersContainer");
		this.BotsContainer = GameObject.FindWithTag ("BotsContainer");

		this.spManager = GameObject.FindWithTag ("SinglePlayerManager").GetComponent<SpManagement> ();

		if(this.tag == "Player"){
			this.transform.parent = this.PlayersContainer.transform;
		}else{
			// Anything not tagged Player, bots included, goes under the bots container.
			this.transform.parent = this.BotsContainer.transform;
		}
	}

	public void Death(){
		GetComponent<AudioManager> ().AudioDeath ();
		//Hide Sprite
		this.GetComponent<MeshRenderer>().enabled = false;
		//Turn off Collider
		this.GetComponent<Collider2D>().enabled = false;
		//Make It Stop
		this.GetComponent<SpMoveByKeys>().enabled = false;
		this.GetComponent<Light>().enabled = false;
		//Hide Core
		core.GetComponent<MeshRenderer> ().enabled = false;
		core.GetComponent<Collider2D>().enabled = false;

		this.StartCoroutine(WaitForEndOfClipThenDestroy());

		// Only the player has the direction arrow and the touch base; the touch base is moved far
		// away.
		if (this.gameObject.tag == "Player") {
			this.directionArrow.GetComponent<SpriteRenderer> ().enabled = false;
			TouchBase.transform.position = new Vector2 (10000, 10000);
		}
	}

	/// <summary>
	/// After one second a player's death is reported to the manager, while a non-player with a
	/// GiantDeathManager triggers GiantDeath instead. Either way the object is then destroyed.
	/// </summary>
	IEnumerator WaitForEndOfClipThenDestroy() {
		yield return new WaitForSeconds(1);
		if(this.gameObject.tag == "Player"){
			this.spManager.PlayerDeath ();
		} else if(this.GetComponent<GiantDeathManager>() != null){
			this.GetComponent<GiantDeathManager>().GiantDeath();
		}
		Destroy (this.gameObject);
	}

}
