using UnityEngine;
using UnityEngine.UI;

//Controls back button for android
//Makes sure player is at the base when application moves to the background or focus

public class ButtonsHandler : Photon.MonoBehaviour {

	public AdsManager adsManager;
	public GameObject LeavingServerPopup;
	public GameObject DashButton;
	public GameObject TimerPanel;
	public GameObject ActionMenu;
	public Vector2 touchStartPos;
	public int touchFinger;
	public SpManagement spManager;

	/// <summary>
	/// GetKeyDown is true only on the frame the key goes down, so holding back runs one branch once.
	/// </summary>
	void Update () {
		if (Input.GetKeyDown(KeyCode.Escape)) {
			// Online: show the leaving popup, hide match controls and drop the connection.
			if (PhotonNetwork.inRoom) {
				LeavingServerPopup.SetActive(true);
				DashButton.SetActive(false);
				TimerPanel.SetActive(false);
				PhotonNetwork.Disconnect();
				adsManager.FairAds();
			}
			else if (spManager.isPlayingEndless){
				spManager.EndEndless();
				adsManager.FairAds();
			}
			else if (spManager.isPlayingGiant){
				spManager.EndGiant();
				adsManager.FairAds();
			}
			else if (ActionMenu.activeInHierarchy) {
				// Quits only from the action menu; other screens ignore back.
				Application.Quit();
			}
		}
	}

	void OnApplicationPause(bool pauseStatus){
		if (PhotonNetwork.connected) {
			if (PhotonNetwork.inRoom) {
				LeavingServerPopup.SetActive(true);
				DashButton.SetActive(false);
				TimerPanel.SetActive(false);
			}
			// Disconnects whenever connected, even outside a room.
			PhotonNetwork.Disconnect();
		}
		else if (spManager.isPlayingEndless){
			spManager.EndEndless();
		}
		else if (spManager.isPlayingGiant){
			spManager.EndGiant();
		}
	}

	void OnApplicationFocus(bool focusStatus){
		// Losing focus (home button) leaves online rooms and ends single-player runs so the player
		// returns to base.
		if (!focusStatus && PhotonNetwork.connected){//When home gets clicked this is executed
			if (PhotonNetwork.inRoom) {
				LeavingServerPopup.SetActive(true);
				DashButton.SetActive(false);
				TimerPanel.SetActive(false);
			}
			PhotonNetwork.Disconnect();
		}
		else if (!focusStatus && spManager.isPlayingEndless){
			spManager.EndEndless();
		}
		else if (!focusStatus && spManager.isPlayingGiant){
			spManager.EndGiant();
		}
	}
}
