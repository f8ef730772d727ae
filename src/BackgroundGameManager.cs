/*
 * Runs the round cycle for a networked match. Only the master client checks for the end of a
 * round, either when at most one cell is left in the players and bots containers or when the round
 * time runs out, and it then calls StartNewGame on every client through an RPC. StartNewGame
 * resets the round start time, works out the result from the remaining cells and hands it to
 * NewworkManagement.EndGame. Every client shows the seconds left in the round on the tagged timer
 * text.
 */
using ExitGames.Client.Photon;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class BackgroundGameManager : Photon.MonoBehaviour {

    public GameObject PlayersContainer;
    public GameObject BotsContainer;

    public double gameDuration;
    public double lastGameStartTime;
    public GameObject NetworkManager;

    private float becomeActiveTime;
    private GameObject timerText;


    private void Start()
    {
        // The two-second delay keeps the end checks off while the containers fill at scene start,
        // and SetCounterTime sets the start time after one second.
        becomeActiveTime = Time.time + 2f;
        Invoke("SetCounterTime", 1f);
        PlayersContainer = GameObject.FindWithTag("PlayersContainer");
        BotsContainer = GameObject.FindWithTag("BotsContainer");
        NetworkManager = GameObject.FindWithTag("NetworkManager");
        timerText = GameObject.FindWithTag("TimerText");
    }

    private void SetCounterTime()
    {
            lastGameStartTime = PhotonNetwork.time;
    }

    private void Update()
    {
        if (PhotonNetwork.isMasterClient)
        {
            if (becomeActiveTime < Time.time && !NetworkManager.GetComponent<NewworkManagement>().gameIsOver && (PlayersContainer.transform.childCount + BotsContainer.transform.childCount <= 1))
            {
                    StartCoroutine(WaitThenStartNewGame());
                
            }
            // Time-up is sent to all clients too, so each resets its start time and calls EndGame.
            if (becomeActiveTime < Time.time && PhotonNetwork.time > lastGameStartTime + gameDuration)
            {
                photonView.RPC("StartNewGame", PhotonTargets.All, null);
             
            }
        }

        if (timerText != null)
        {
            // The int cast truncates, so 4.7 seconds left shows as 4, and the value can go
            // negative until the next round resets the start time.
            timerText.GetComponent<Text>().text = ((int)(lastGameStartTime + gameDuration - PhotonNetwork.time)).ToString();
        }
    }

    private IEnumerator WaitThenStartNewGame()
    {
        // gameIsOver is set before the wait so the check in Update stops starting another
        // coroutine on each frame of that second.
        NetworkManager.GetComponent<NewworkManagement>().gameIsOver = true;
        yield return new WaitForSeconds(1f);
            photonView.RPC("StartNewGame", PhotonTargets.All, null);
    }

    [PunRPC]
    private void StartNewGame()
    {
        NetworkManager.GetComponent<NewworkManagement>().gameIsOver = true;

        lastGameStartTime = PhotonNetwork.time;


        GameObject winner = null;
        string result=string.Empty;
            // One remaining cell of either kind wins; with none it is a draw with this object as
            // winner; with two or more, such as one player and one bot, it is a time-up and all
            // remaining cells are destroyed over the network.
            if (PlayersContainer.transform.childCount == 1 && BotsContainer.transform.childCount == 0)
            {
                result = "PlayerOrBotWin";
                winner = PlayersContainer.transform.GetChild(0).gameObject;
            }
            else if (BotsContainer.transform.childCount == 1 && PlayersContainer.transform.childCount == 0)
            {
                result = "PlayerOrBotWin";
                winner = BotsContainer.transform.GetChild(0).gameObject;
            }
            else if (BotsContainer.transform.childCount + PlayersContainer.transform.childCount == 0)
            {
                result = "Draw";
                winner = gameObject;
            }
            else if (BotsContainer.transform.childCount + PlayersContainer.transform.childCount > 1)
            {
                result = "Timeup";
                winner = gameObject;

                List<GameObject> aliveCells = new List<GameObject>();
                foreach (PhotonView bview in BotsContainer.GetPhotonViewsInChildren())
                {
                    aliveCells.Add(bview.gameObject);
                }
                foreach (PhotonView pview in PlayersContainer.GetPhotonViewsInChildren())
                {
                    aliveCells.Add(pview.gameObject);
                }
                foreach (GameObject cell in aliveCells)
                {
                    PhotonNetwork.Destroy(cell);
                }
            }
            
        NetworkManager.GetComponent<NewworkManagement>().EndGame(winner, result);
    }

}
