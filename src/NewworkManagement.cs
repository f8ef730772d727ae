/*
 * Runs the online match loop with Photon. It connects for a chosen character, joins a random room
 * or creates one, and spawns the local player and, on the master client, bots at random positions.
 * At the end of a round it shows a message for five seconds, then respawns. Connection failures
 * and disconnects return the UI to the out-of-game menus. The player spawned on joining and each
 * bot publish mesh vertices, path, triangles and colors as their owner's custom properties. A
 * second after joining, the client reads these back to rebuild the meshes of everyone in the room.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Random = UnityEngine.Random;
using UnityEngine.UI;


public class NewworkManagement : Photon.PunBehaviour  {

public int numberOfBots;
public int maxPlayerPerRoom;
public GameObject GameStuffContainer;
public UIRPC UIScripts;
public GameObject DashButton;
public GameObject winnerText;
public GameObject drawText;
public GameObject plusFiveText;
public GameObject timeupText;
public GameObject MoneyPanel;
public GameObject ActionMenu;
public GameObject OutOfGameUI;
public GameObject NoConnectPopup;
public GameObject ConnectingPopup;
public GameObject LeavingServerPopup;
public GameObject timerPanel;
public Text reasonText;
/// <summary>
/// randomX and randomY hold the latest spawn point and are shared by StartGame and CreateBot.
/// </summary>
private float randomX;
private float randomY;
private float counter;
public bool gameIsOver;

void Start() {
      // Both the outgoing send rate and the serialization rate are set to 50 per second.
      PhotonNetwork.sendRate = 50;
      PhotonNetwork.sendRateOnSerialize = 50;
}

/// <summary>
/// The chosen character is recorded before connecting, so SetCustomProps can read it as
/// currentCharName when the player spawns.
/// </summary>
public void ConnectToPhoton(string charName) {
    GameObject.FindGameObjectWithTag("EditModeManager").GetComponent<EditMode>().SetCurrentChar(charName);
    try  {
        PhotonNetwork.ConnectUsingSettings("0.1");
    }  catch  {
        ConnectingPopup.SetActive(false);
        OutOfGameUI.SetActive(true);
        MoneyPanel.SetActive(true);
        ActionMenu.SetActive(true);
        NoConnectPopup.SetActive(true);
        Camera.main.GetComponent<PlayerCameraFollower>().OutOfGameCameraReset();
        reasonText.text = "Check your connection.";
    }
}

void OnFailedToConnectToPhoton(DisconnectCause cause)  {
    ConnectingPopup.SetActive(false);
    OutOfGameUI.SetActive(true);
    MoneyPanel.SetActive(true);
    ActionMenu.SetActive(true);
    NoConnectPopup.SetActive(true);
    Camera.main.GetComponent<PlayerCameraFollower>().OutOfGameCameraReset();
    reasonText.text = cause.ToString();

}

/// <summary>
/// Fires when an established connection is lost, and restores the same UI as a failed connect,
/// showing the cause.
/// </summary>
void OnConnectionFail(DisconnectCause cause)  {
    ConnectingPopup.SetActive(false);
    OutOfGameUI.SetActive(true);
    MoneyPanel.SetActive(true);
    ActionMenu.SetActive(true);
    NoConnectPopup.SetActive(true);
    Camera.main.GetComponent<PlayerCameraFollower>().OutOfGameCameraReset();
    reasonText.text = cause.ToString();

}

/// <summary>
/// Unlike the failure paths, this hides the leaving-server popup and shows no error popup.
/// </summary>
void OnDisconnectedFromPhoton()  {
    LeavingServerPopup.SetActive(false);
    OutOfGameUI.SetActive(true);
    MoneyPanel.SetActive(true);
    ActionMenu.SetActive(true);
    Camera.main.GetComponent<PlayerCameraFollower>().OutOfGameCameraReset();
}

/// <summary>
/// This only starts the celebration coroutine; the next round begins when that coroutine calls
/// StartGame.
/// </summary>
public void EndGame(GameObject lastStanding, string winMode) {
    StartCoroutine(EndGameCelebration(lastStanding, winMode));
}
/// <summary>
/// Returns the new local player so callers can attach it to the dash button and custom properties.
/// </summary>
public GameObject StartGame() {
    gameIsOver = false;
    // Only the master client spawns bots, so a room gets numberOfBots per round instead of that
    // many from each client.
    if (PhotonNetwork.isMasterClient)  {
        for (int counter = 0; counter < numberOfBots;counter++) {
            CreateBot();
        }
    }
    GameObject PlayerFoodContainer = GameObject.FindGameObjectWithTag("PlayerFoodContainer");
    // Every leftover child of the food container is destroyed before the new round.
    for (int counter = PlayerFoodContainer.transform.childCount - 1; counter > -1; counter--) {
        Destroy(PlayerFoodContainer.transform.GetChild(counter).gameObject);
    }
    // With int arguments, Random.Range returns -95 to 94 inclusive, so spawns fall inside that
    // square.
    randomX = Random.Range(-95,95);
    randomY = Random.Range(-95,95);
    // The network object is created at (10000, 10000), and the camera is attached before it is
    // moved to the random spawn point.
    GameObject player = PhotonNetwork.Instantiate("Player",new Vector2(10000.0f,10000.0f),Quaternion.identity,0);
    Camera.main.GetComponent<PlayerCameraFollower>().SetTransformToFollow(player.transform);
    player.transform.position = new Vector2(randomX,randomY);
    DashButton.GetComponent<Dasher>().SetPlayer(player);
    return player;

}
/// <summary>
/// Shows one of three messages for five seconds and then calls StartGame; an unrecognized winMode
/// goes straight to StartGame.
/// </summary>
IEnumerator EndGameCelebration(GameObject lastStanding,string winMode) {
    if (winMode == "PlayerOrBotWin")  {
        // The 5-coin reward goes only to the client that owns a winning Player; a winning bot or a
        // remote player earns nothing here.
        if (lastStanding.GetPhotonView().isMine && lastStanding.tag == "Player") {
            plusFiveText.SetActive(true);
            ZPlayerPrefs.SetInt("Money",ZPlayerPrefs.GetInt("Money") + 5);
        }
        PhotonView lastView = lastStanding.GetPhotonView();
        Camera.main.GetComponent<PlayerCameraFollower>().SetTransformToFollow(lastStanding.transform);
        winnerText.SetActive(true);
        yield return new WaitForSeconds(5.0f);
        plusFiveText.SetActive(false);
        winnerText.SetActive(false);
        // Only the owner network-destroys the winner; other clients leave it alone.
        if (lastView.isMine)  {
            PhotonNetwork.Destroy(lastStanding);
        }
    } else if (winMode == "Draw")  {
        drawText.SetActive(true);
        yield return new WaitForSeconds(5.0f);
        drawText.SetActive(false);
    } else if (winMode == "Timeup") {
        timeupText.SetActive(true);
        yield return new WaitForSeconds(5.0f);
        timeupText.SetActive(false);
    }
   StartGame();
}

/// <summary>
/// Joining the lobby tries a random room at once, and OnPhotonRandomJoinFailed creates a room if
/// none is found.
/// </summary>
void OnJoinedLobby() {
    PhotonNetwork.JoinRandomRoom();
}

void OnPhotonRandomJoinFailed() {
    RoomOptions roomOptions = new RoomOptions();
    // The cap is cast to a byte, so values above 255 wrap around, e.g. 300 becomes 44.
    roomOptions.maxPlayers = (byte)maxPlayerPerRoom;
    // A null name lets the server generate the room name.
    PhotonNetwork.CreateRoom(null,roomOptions,null);
}

/// <summary>
/// Only the room's creator runs this, so the scene-owned background manager and the first food
/// spawn once per room.
/// </summary>
void OnCreatedRoom() {
    GameStuffContainer.SetActive(true);
    PhotonNetwork.InstantiateSceneObject("BackgroundGameManager", new Vector3(0.0f,0.0f,10.0f),Quaternion.identity, 0,null);
    GetComponent<FoodGeneration>().SpawnFood();
}

void CreateBot() {
    randomX = Random.Range(-95,95);
    randomY = Random.Range(-95,95);
    GameObject bot = PhotonNetwork.Instantiate("Bot",new Vector2(10000.0f,10000.0f),Quaternion.identity,0);
    bot.transform.position = new Vector2(randomX,randomY);
    // Bots share the master client as owner, so their keys get their view ID as a suffix. For
    // example, view 1002 stores "vertices1002", which keeps it from overwriting the player's
    // unsuffixed keys.
    SetBotCustomProps(bot,bot.GetPhotonView().viewID.ToString());

}

/// <summary>
/// PUN also calls this for the creator after OnCreatedRoom, so every client spawns its own player
/// here.
/// </summary>
void OnJoinedRoom() {
    timerPanel.SetActive(true);
    DashButton.SetActive(true);
    ConnectingPopup.SetActive(false);
    GameObject player = StartGame();
    GameStuffContainer.SetActive(true);
    DashButton.GetComponent<Dasher>().SetPlayer(player);
    SetCustomProps(player);
    // The other clients' geometry is rebuilt one second later from their owners' custom
    // properties.
    StartCoroutine("WaitThenSetGeometry");
}

/// <summary>
/// Uses unsuffixed keys for the players container and view-ID-suffixed keys for the bots container,
/// matching SetCustomProps and SetBotCustomProps.
/// </summary>
IEnumerator WaitThenSetGeometry() {
    yield return new WaitForSeconds(1.0f);
    GameObject PlayersContainer = GameObject.FindWithTag("PlayersContainer");
    GameObject BotsContainer = GameObject.FindWithTag("BotsContainer");
    for (int i = 0; i < PlayersContainer.transform.childCount; i++) {
            GameObject otherPlayer = PlayersContainer.transform.GetChild(i).gameObject;
            Vector3[] meshList = (Vector3[])otherPlayer.GetPhotonView().owner.customProperties["vertices"];
            Vector2[] path = (Vector2[])otherPlayer.GetPhotonView().owner.customProperties["path"];
            int[] triangles = (int[])otherPlayer.GetPhotonView().owner.customProperties["triangles"];
            otherPlayer.GetComponent<PlayerDashController>().CreateMesh(otherPlayer,meshList,path,triangles);
        }
    for (int i = 0; i < BotsContainer.transform.childCount; i++) {
            GameObject otherPlayer = BotsContainer.transform.GetChild(i).gameObject;
            Vector3[] meshList = (Vector3[])otherPlayer.GetPhotonView().owner.customProperties["vertices" + otherPlayer.GetPhotonView().viewID.ToString()];
            Vector2[] path = (Vector2[])otherPlayer.GetPhotonView().owner.customProperties["path" + otherPlayer.GetPhotonView().viewID.ToString()];
            int[] triangles = (int[])otherPlayer.GetPhotonView().owner.customProperties["triangles" + otherPlayer.GetPhotonView().viewID.ToString()];
            otherPlayer.GetComponent<PlayerDashController>().CreateMesh(otherPlayer,meshList,path,triangles);
        }
}

/// <summary>
/// Builds the geometry in a fixed chain: ordered basic points, then mesh vertices, then path and
/// triangles from those vertices. The colors come from the current character name.
/// </summary>
void SetCustomProps(GameObject player) {
    List<Vector3> returnList = player.GetComponent<PlayerDashController>().BasicPointsOrderer(player);
    List<Vector3> newmeshList = player.GetComponent<PlayerDashController>().MeshListCreatorNoPoints(returnList);
    List<Vector2> newPath = player.GetComponent<PlayerDashController>().PathCreator(newmeshList);
    List<int> newTriangles = player.GetComponent<PlayerDashController>().TrianglesCreator(newmeshList);
    List<Vector3> colorList = player.GetComponent<ShaderTilesColorSet>().SetShaderColors(GameObject.FindGameObjectWithTag("EditModeManager").GetComponent<EditMode>().currentCharName);
    ExitGames.Client.Photon.Hashtable properties = new ExitGames.Client.Photon.Hashtable() {{"vertices", newmeshList.ToArray()},{"path", newPath.ToArray()},{"triangles", newTriangles.ToArray()},{"colors", colorList.ToArray()}};
    // Stored on the owner so that other clients can read it in WaitThenSetGeometry.
    player.GetPhotonView().owner.SetCustomProperties(properties);
}

/// <summary>
/// Uses the same chain as SetCustomProps, but with bot colors and every key suffixed so that
/// several bots under one owner don't collide.
/// </summary>
void SetBotCustomProps(GameObject player, string suffix) {
    List<Vector3> returnList = player.GetComponent<PlayerDashController>().BasicPointsOrderer(player);
    List<Vector3> newmeshList = player.GetComponent<PlayerDashController>().MeshListCreatorNoPoints(returnList);
    List<Vector2> newPath = player.GetComponent<PlayerDashController>().PathCreator(newmeshList);
    List<int> newTriangles = player.GetComponent<PlayerDashController>().TrianglesCreator(newmeshList);
    List<Vector3> colorList = player.GetComponent<ShaderTilesColorSet>().SetBotShaderColors();
    ExitGames.Client.Photon.Hashtable properties = new ExitGames.Client.Photon.Hashtable() {{"vertices" + suffix, newmeshList.ToArray()},{"path" + suffix, newPath.ToArray()},{"triangles" + suffix, newTriangles.ToArray()},{"colors" + suffix, colorList.ToArray()}};
    player.GetPhotonView().owner.SetCustomProperties(properties);
}

}
