/*
 * Runs the single-player Endless and Giant rounds. Each round is started, restarted and ended
 * here, and each start resets the bot stats to their worst values and spawns the player. While
 * either mode flag is set, Update spawns a bot every currentSpawnInterval seconds. On a separate
 * fixed schedule it also upgrades the stats new bots receive. Death and end methods clear the
 * flags first and then destroy bots, players and food by emptying their containers. KilledBot
 * raises the score, and PlayerDeath compares that score with the stored Endless high score.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SpManagement : MonoBehaviour
{
	/// <summary>
	/// Update spawns and upgrades only while one of these is true; every death and end method
	/// clears them.
	/// </summary>
	public bool isPlayingEndless, isPlayingGiant;

	public GameObject SpBot, spGiantBot, SpPlayer, SpBackground, DashButton, GameStuffContainer, BotsContainer, PlayersContainer, playerFoodCont, NewHsPanel, EndlessDeathPanel, GiantDeathPanel, PlayerLosePanel, PlayerWinPanel, BotsUpgraded, MoneyPanel, OutOfGameUI, ActionMenu;

	public float botKaizenInterval;

	public int currentScore;

	/// <summary>
	/// The attribute applies to all six fields, giving each an inspector slider from 0 to 1000;
	/// ResetBotStats copies them into the current values.
	/// </summary>
	[Range(0, 1000)]
	public float worstAttackDelay, worstSpawnDelay, worstDashCooldown, worstSpawnInterval, worstSpeed, worstBlurFactor;


	/// <summary>
	/// On each upgrade these are subtracted from the delays, cooldown, spawn interval and blur, and
	/// added to speed. For example, a spawn interval of 5 with delta 0.5 becomes 4 after two
	/// upgrades.
	/// </summary>
	public float deltaAttackDelay, deltaSpawnDelay,  deltaDashCooldown ,deltaSpawnInterval , deltaSpeed , deltaBlurFactor;

	public float currentAttackDelay, currentSpawnDelay,  currentDashCooldown ,currentSpawnInterval , currentSpeed , currentBlurFactor ;

	/// <summary>
	/// nextSpawnTime is not reset when a round starts. The first bot therefore appears once
	/// Time.time passes the value the last round left, which is at once in the first round.
	/// </summary>
	private float nextSpawnTime, nextKaizenTime;

	#region Endless Functions
	public void StartEndless(string charName){

		ResetBotStats ();

		// The first upgrade comes one full interval after the round starts.
		nextKaizenTime = botKaizenInterval + Time.time;

		currentScore = 0;
		isPlayingEndless = true;

		GameObject.FindGameObjectWithTag ("EditModeManager").GetComponent<EditMode> ().SetCurrentChar (charName);
		DashButton.SetActive (true);
		GameStuffContainer.SetActive (true);
		SpBackground.SetActive (true);

		#region Destroy All Previous Game Objects
		GameObject PlayerFoodContainer = GameObject.FindGameObjectWithTag ("PlayerFoodContainer");
		// Walks children from last to first. Destroy takes effect at the end of the frame, so
		// childCount stays fixed during the loop.
		for (int i = PlayerFoodContainer.transform.childCount - 1; i > -1; i--) {
			Destroy (PlayerFoodContainer.transform.GetChild (i).gameObject);
		}

		#endregion

		// Integer Random.Range excludes the upper bound, so spawn coordinates run from -95 to 94.
		int playerSpawnX = Random.Range (-95, 95);

		int playerSpawnY = Random.Range (-95, 95);

		// The camera is told to follow the new player before it is moved from (10000,10000) to its
		// spawn point.
		GameObject newPlayer = Instantiate (SpPlayer, new Vector2 (10000, 10000), Quaternion.identity);
		Camera.main.GetComponent<PlayerCameraFollower> ().SetTransformToFollow (newPlayer.transform);
		newPlayer.transform.position = new Vector2 (playerSpawnX, playerSpawnY);

		DashButton.GetComponent<Dasher>().SetPlayer(newPlayer);
	}

	public void RestartEndless(){
		// Restarts with the character the EditMode manager last recorded through SetCurrentChar.
		StartEndless (GameObject.FindGameObjectWithTag ("EditModeManager").GetComponent<EditMode> ().currentCharName);
	}

	public void EndEndless(){
		
		isPlayingEndless = false;
		// Unlike StartEndless, this clears the serialized playerFoodCont rather than the container
		// found by tag.
		for (int i = BotsContainer.transform.childCount - 1; i > -1; i--) {
			Destroy (BotsContainer.transform.GetChild (i).gameObject);
		}
		for (int i = PlayersContainer.transform.childCount - 1; i > -1; i--) {
			Destroy (PlayersContainer.transform.GetChild (i).gameObject);
		}
		for (int i = playerFoodCont.transform.childCount - 1; i > -1; i--) {
			Destroy (playerFoodCont.transform.GetChild (i).gameObject);
		}

		Camera.main.GetComponent<PlayerCameraFollower> ().OutOfGameCameraReset ();

		SpBackground.SetActive (false);
		DashButton.SetActive (false);
		NewHsPanel.SetActive (false);
		EndlessDeathPanel.SetActive (false);

		// Hides the in-game objects and death panels, then brings back the menu UI and money
		// panel.
		OutOfGameUI.SetActive (true);
		MoneyPanel.SetActive (true);
		ActionMenu.SetActive (true);
	}
	#endregion

	#region GiantFunctions
	public void StartGiant(string charName){

		ResetBotStats ();

		nextKaizenTime = botKaizenInterval + Time.time;

		currentScore = 0;
		isPlayingGiant = true;

		GameObject.FindGameObjectWithTag ("EditModeManager").GetComponent<EditMode> ().SetCurrentChar (charName);
		DashButton.SetActive (true);
		GameStuffContainer.SetActive (true);
		SpBackground.SetActive (true);

		#region Destroy All Previous Game Objects
		GameObject PlayerFoodContainer = GameObject.FindGameObjectWithTag ("PlayerFoodContainer");
		for (int i = PlayerFoodContainer.transform.childCount - 1; i > -1; i--) {
			Destroy (PlayerFoodContainer.transform.GetChild (i).gameObject);
		}

		#endregion

		int playerSpawnX = Random.Range (-95, 95);

		int playerSpawnY = Random.Range (-95, 95);

		GameObject newPlayer = Instantiate (SpPlayer, new Vector2 (10000, 10000), Quaternion.identity);
		Camera.main.GetComponent<PlayerCameraFollower> ().SetTransformToFollow (newPlayer.transform);
		newPlayer.transform.position = new Vector2 (playerSpawnX, playerSpawnY);

		DashButton.GetComponent<Dasher>().SetPlayer(newPlayer);

		// Giant mode adds one giant bot at the origin on top of the regular timed spawns.
		Instantiate (spGiantBot, Vector2.zero, Quaternion.identity);
	}

	public void RestartGiant(){

		StartGiant (GameObject.FindGameObjectWithTag ("EditModeManager").GetComponent<EditMode> ().currentCharName);

		// The panels are hidden after StartGiant, so a restart from the win or lose screen closes
		// them.
		PlayerWinPanel.SetActive (false);
		PlayerLosePanel.SetActive (false);
	}

	public void EndGiant(){

		isPlayingGiant = false;
		for (int i = BotsContainer.transform.childCount - 1; i > -1; i--) {
			Destroy (BotsContainer.transform.GetChild (i).gameObject);
		}
		for (int i = PlayersContainer.transform.childCount - 1; i > -1; i--) {
			Destroy (PlayersContainer.transform.GetChild (i).gameObject);
		}
		for (int i = playerFoodCont.transform.childCount - 1; i > -1; i--) {
			Destroy (playerFoodCont.transform.GetChild (i).gameObject);
		}

		Camera.main.GetComponent<PlayerCameraFollower> ().OutOfGameCameraReset ();

		SpBackground.SetActive (false);
		DashButton.SetActive (false);

		PlayerWinPanel.SetActive (false);
		PlayerLosePanel.SetActive (false);
		GiantDeathPanel.SetActive (false);

		OutOfGameUI.SetActive (true);
		MoneyPanel.SetActive (true);
		ActionMenu.SetActive (true);
	}

	/// <summary>
	/// The giant's death counts as a player win: the flag is cleared, the win panel shows, and
	/// players, bots and food are destroyed.
	/// </summary>
	public void GiantDeath(){

		isPlayingGiant = false;
		GiantDeathPanel.SetActive (true);
		PlayerWinPanel.SetActive (true);

		for (int i = PlayersContainer.transform.childCount - 1; i > -1; i--) {
			Destroy (PlayersContainer.transform.GetChild (i).gameObject);
		}

		for (int i = BotsContainer.transform.childCount - 1; i > -1; i--) {
			Destroy (BotsContainer.transform.GetChild (i).gameObject);
		}

		GameObject PlayerFoodContainer = GameObject.FindGameObjectWithTag ("PlayerFoodContainer");
		for (int i = PlayerFoodContainer.transform.childCount - 1; i > -1; i--) {
			Destroy (PlayerFoodContainer.transform.GetChild (i).gameObject);
		}
	}

	/// <summary>
	/// Only the active mode's branch runs; if neither flag is set, nothing happens.
	/// </summary>
	public void PlayerDeath(){
		if (isPlayingEndless) {
			isPlayingEndless = false;
			EndlessDeathPanel.SetActive (true);

			// GetInt returns 0 when no score is stored. A tie does not count: a score of 12
			// against a stored 10 is saved, but 10 against 10 is not.
			if (currentScore > PlayerPrefs.GetInt ("endlessHighScore")) {

				PlayerPrefs.SetInt("endlessHighScore", currentScore);

				NewHsPanel.SetActive (true);
			}

			for (int i = BotsContainer.transform.childCount - 1; i > -1; i--) {
				Destroy (BotsContainer.transform.GetChild (i).gameObject);
			}

			GameObject PlayerFoodContainer = GameObject.FindGameObjectWithTag ("PlayerFoodContainer");
			for (int i = PlayerFoodContainer.transform.childCount - 1; i > -1; i--) {
				Destroy (PlayerFoodContainer.transform.GetChild (i).gameObject);
			}
		} else if(isPlayingGiant) {
			isPlayingGiant = false;
			GiantDeathPanel.SetActive (true);
			// A player death in Giant mode shows the lose panel; the players container is left for
			// EndGiant to clear.
			PlayerLosePanel.SetActive (true);

			for (int i = BotsContainer.transform.childCount - 1; i > -1; i--) {
				Destroy (BotsContainer.transform.GetChild (i).gameObject);
			}

			GameObject PlayerFoodContainer = GameObject.FindGameObjectWithTag ("PlayerFoodContainer");
			for (int i = PlayerFoodContainer.transform.childCount - 1; i > -1; i--) {
				Destroy (PlayerFoodContainer.transform.GetChild (i).gameObject);
			}
		}
	}

	#endregion

	#region GameEssentials
	void ResetBotStats(){
		
		currentAttackDelay = worstAttackDelay;

		currentSpawnDelay = worstSpawnDelay;

		currentDashCooldown = worstDashCooldown;

		currentSpawnInterval = worstSpawnInterval;

		currentSpeed = worstSpeed;
		currentBlurFactor = worstBlurFactor;
	}

	/// <summary>
	/// Each call moves the stats one step harder; bots already spawned keep the values they got in
	/// CreateBot.
	/// </summary>
	void UpgradeBotStats(){

		currentAttackDelay = currentAttackDelay - deltaAttackDelay;

		currentSpawnDelay = currentSpawnDelay - deltaSpawnDelay;

		currentDashCooldown = currentDashCooldown - deltaDashCooldown;

		currentSpawnInterval = currentSpawnInterval - deltaSpawnInterval;

		currentSpeed = currentSpeed + deltaSpeed;
		currentBlurFactor = currentBlurFactor - deltaBlurFactor;

	}

	void CreateBot(){

		int botSpawnX = Random.Range (-95, 95);

		int botSpawnY = Random.Range (-95, 95);

		// Like the player, the bot is instantiated far away and then moved into the same -95 to 94
		// area.
		GameObject newBot = Instantiate (SpBot, new Vector2 (10000, 10000), Quaternion.identity);
		newBot.transform.position = new Vector2 (botSpawnX, botSpawnY);

		#region setSpeeds and delays and cooldowns
		// Only bots created after an upgrade get the new values, because the stats are copied at
		// spawn time.
		newBot.GetComponent<SpMoveByKeys>().Speed = currentSpeed;
		newBot.GetComponent<SpMoveByKeys> ().blurFactor = currentBlurFactor;

		newBot.GetComponent<SpMoveByKeys>().brain.GetComponent<BrainDecisions>().attackDelay = currentAttackDelay;
		newBot.GetComponent<SpMoveByKeys>().brain.GetComponent<BrainDecisions>().spawnToAttackDelay = currentSpawnDelay;
		newBot.GetComponent<SpMoveByKeys>().brain.GetComponent<BrainDecisions>().dashCooldown = currentDashCooldown;
		#endregion
	}

	public void KilledBot(){
		currentScore++;
	}

	IEnumerator FlashBotsUpgraded(){
		// Shows the upgrade notice for one second.
		BotsUpgraded.SetActive (true);

		yield return new WaitForSeconds (1f);

		BotsUpgraded.SetActive (false);
	}

	void Update(){

		if (isPlayingEndless || isPlayingGiant) {
			if (Time.time > nextSpawnTime) {
				// The spawn timer restarts from the current time, so a late frame pushes every
				// later spawn back.
				nextSpawnTime = Time.time + currentSpawnInterval;
				CreateBot ();
			}
		}

		if (isPlayingEndless || isPlayingGiant) {
			if (Time.time > nextKaizenTime) {
				// Unlike spawns, upgrades are scheduled from the previous due time, so they stay
				// on a fixed grid. With an interval of 30 and a start at t=100, they fire just
				// after 130, 160 and so on, without drift.
				nextKaizenTime = nextKaizenTime + botKaizenInterval;
				UpgradeBotStats ();

				StartCoroutine (FlashBotsUpgraded ());
			}
		}

	}
	#endregion
}
