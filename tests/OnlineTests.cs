/*
 * Plays online matches against the simulated PhotonNetwork: joining a room, moving, aiming and
 * dashing, bots attacking, rounds ending, network failures, the back button and losing focus.
 * Tests read the room's state from PhotonNetwork.player.customProperties and the player's and
 * bots' components. They move objects by hand and wait a set number of game seconds for timers to
 * pass. Join brings a test into a room with one player and three bots.
 */
using System.Linq;
using ExitGames.Client.GUI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class OnlineTests : GameTest
{
    Transform Players => Find("PlayersContainer").transform;
    Transform Bots => Find("BotsContainer").transform;
    GameObject Player => Players.GetChild(0).gameObject;
    /// <summary>
    /// Copies the children into an array first, so destroying them inside a loop over it does not
    /// change what the loop visits.
    /// </summary>
    static Transform[] Children(Transform t) => Enumerable.Range(0, t.childCount).Select(t.GetChild).ToArray();

    /// <summary>In a room, past the geometry and colour waits.</summary>
    void Join(int seed = 1)
    {
        Start(seed);
        Click("Online", "test0");
        Wait(2);
    }

    [Fact]
    public void OnlineMatchSpawnsSkinnedShapesFoodAndATimer()
    {
        Start();
        // Colour i is (0, i/100, 1), so every pixel differs and a mismatch in order would show.
        Color[] drawing = Enumerable.Range(0, 100).Select(i => new Color(0, i / 100f, 1)).ToArray();
        PlayerPrefsX.SetColorArray("test0", drawing);
        Click("Online", "test0");
        Assert.True(Active("ConnectingPopup"));
        Wait(2);
        Assert.False(Active("ConnectingPopup"));
        Assert.True(PhotonNetwork.inRoom);
        Assert.Equal(drawing, ((Texture2D)Player.GetComponent<Renderer>().material.mainTexture).GetPixels());
        Assert.Equal(Color.green, Player.GetComponent<Light>().color);
        Assert.Equal(Player.transform.position.x, Find("Main Camera").transform.position.x);
        Assert.Equal(3, Bots.childCount);
        var owner = PhotonNetwork.player.customProperties;
        // The player's shape has 4 vertices, and each bot's path, keyed by "path" plus its view
        // ID, has 4 points.
        Assert.Equal(4, ((Vector3[])owner["vertices"]).Length);
        foreach (Transform bot in Children(Bots))
        {
            int id = bot.GetComponent<PhotonView>().viewID;
            Assert.Equal(4, ((Vector2[])owner["path" + id]).Length);
            Color first = ((Texture2D)bot.GetComponent<Renderer>().material.mainTexture).GetPixels()[0];
            // The bot's first pixel must match the first colour of one of its BotDrawings entries,
            // so each bot wears one of those drawings.
            Assert.Contains(bot.GetComponent<BotDrawings>().drawingList, d => d[0] == first);
        }
        string timer = TextOf("TimerText");
        Wait(1);
        // One second of waiting takes exactly one off the timer text.
        Assert.Equal(int.Parse(timer) - 1, int.Parse(TextOf("TimerText")));
        Transform food = Find("FoodContainer").transform;
        Assert.Equal(39, food.childCount);
        GameObject item = food.GetChild(0).gameObject;
        Vector3 spot = item.transform.position;
        Wait(20);
        Assert.NotEqual(spot, item.transform.position);
        Player.transform.position = item.transform.position;
        Wait(0.1f);
        // Placing the player on a food item deactivates the item within 0.1 seconds.
        Assert.False(item.activeSelf);
    }

    [Fact]
    public void OnlinePlayerMovesAimsAndDashesThroughRpcs()
    {
        Join();
        // Moves every bot to x = -80, 20 apart in y, far from the player, who is then placed at
        // the origin.
        for (int i = 0; i < Bots.childCount; i++) Bots.GetChild(i).position = new Vector3(-80, 80 - i * 20, 0);
        Player.transform.position = Vector3.zero;
        Input.SetKey(KeyCode.W, true);
        Wait(0.5f);
        Input.SetKey(KeyCode.W, false);
        // Holding W for half a second moves the player up by more than 0.5.
        Assert.True(Player.transform.position.y > 0.5f);
        Input.SetTouch(0, new Vector2(500, 500));
        Wait(0.1f);
        Input.SetTouch(0, new Vector2(600, 500));
        Wait(0.1f);
        Input.LiftTouch(0);
        Wait(0.1f);
        // A touch dragged 100 pixels to the right and then lifted sets the direction to the right,
        // and the arrow sits one unit right of the player.
        Assert.Equal(Vector2.right, Player.GetComponent<MoveByKeys>().currentDirection);
        Assert.Equal(new Vector3(1, 0, 0), Player.GetComponent<PlayerFunctions>().directionArrow.transform.localPosition);
        Player.transform.position = Vector3.zero;
        GameObject bot0 = Bots.GetChild(0).gameObject;
        bot0.transform.position = new Vector3(20, 4, 0);
        bot0.GetComponent<Rigidbody2D>().drag = 50;
        float mass = bot0.GetComponent<Rigidbody2D>().mass;
        Click("DashButton");
        Assert.True(Active("SliceLine(Clone)"));
        int id = bot0.GetComponent<PhotonView>().viewID;
        Vector2[] path = (Vector2[])PhotonNetwork.player.customProperties["path" + id];
        // After the dash the cut bot's path reaches down to y = -0.4, and its collider uses that
        // same array.
        Assert.Equal(-0.4f, path.Min(p => p.y), 3);
        Assert.Same(path, bot0.GetComponent<PolygonCollider2D>().points);
        Assert.Equal(1, Find("PlayerFoodContainer").transform.childCount);
        // The cut piece's mass and the bot's remaining mass add up to the bot's mass before the
        // dash.
        Assert.Equal(mass, bot0.GetComponent<Rigidbody2D>().mass + Find("PlayerFoodContainer").GetComponentsInChildren<Rigidbody2D>()[0].mass, 3);
        Wait(0.2f);
        Color piece = Find("PlayerFoodContainer").transform.GetChild(0).GetComponent<MeshRenderer>().material.color;
        Assert.Contains(piece, new[] { Color.red, Color.green, Color.blue, Color.cyan, Color.magenta, Color.yellow });
        LineRenderer outline = bot0.GetComponentsInChildren<LineRenderer>()[0];
        // The first outline point lies within the bot's new y range after the cut.
        Assert.InRange(outline.GetPosition(0).y, -0.43f, 0.54f);
        bot0.transform.position = new Vector3(-80, -80, 0);
        Wait(2);
        GameObject bot1 = Bots.GetChild(1).gameObject;
        bot1.transform.position = Player.transform.position + new Vector3(20, 0.5f, 0);
        Click("DashButton");
        // A bot hit by the dash with its collider turned off is gone 1.1 seconds later, leaving 2
        // bots.
        Assert.False(bot1.GetComponent<Collider2D>().enabled);
        Wait(1.1f);
        Assert.Equal(2, Bots.childCount);
    }

    [Fact]
    public void OnlineBotsAttackACoreInReachAndKillThePlayer()
    {
        Join();
        for (int i = 1; i < Bots.childCount; i++) Bots.GetChild(i).position = new Vector3(-80, 80 - i * 20, 0);
        GameObject bot = Bots.GetChild(0).gameObject;
        bot.GetComponent<Rigidbody2D>().drag = 50;
        bot.transform.position = Player.transform.position + new Vector3(-13, 0.5f, 0);
        Wait(2.5f);
        // A bot placed 13 units left of the player kills it within 2.5 seconds; the camera then
        // shows the whole arena at size 100 from (0, 0, -10).
        Assert.Equal(0, Players.childCount);
        Assert.Equal(100, Get<Camera>("Main Camera").orthographicSize);
        Assert.Equal(Vector3.zero, Find("Main Camera").transform.position - new Vector3(0, 0, -10));

        GameObject hunter = Bots.GetChild(1).gameObject, prey = Bots.GetChild(2).gameObject;
        hunter.GetComponent<Rigidbody2D>().drag = 50;
        hunter.transform.position = prey.transform.position + new Vector3(-13, 0.5f, 0);
        Wait(0.1f);
        var brain = hunter.GetComponent<MoveByKeys>().brain.GetComponent<BrainDecisions>();
        // A bot 13 units left of another bot goes into Attack mode within 0.1 seconds, and back to
        // Wander once its target is destroyed.
        Assert.Equal("Attack", brain.currentMode);
        PhotonNetwork.Destroy(prey);
        Wait(0.5f);
        Assert.Equal("Wander", brain.currentMode);
    }

    [Fact]
    public void RoundsEndWithAWinnerADrawOrTimeUp()
    {
        Join();
        foreach (Transform bot in Children(Bots)) PhotonNetwork.Destroy(bot.gameObject);
        Wait(1.1f);
        Assert.True(Active("WinnerText"));
        Assert.True(Active("PlusFiveText"));
        // With no bots left, the player wins within 1.1 seconds and gets 5 money.
        Assert.Equal(5, ZPlayerPrefs.GetInt("Money"));
        Wait(5.1f);
        Assert.False(Active("WinnerText"));
        Assert.Equal(3, Bots.childCount);
        // 5.1 seconds later the next round starts with 3 bots and 1 player.
        Assert.Equal(1, Players.childCount);

        Wait(2);
        Player.GetComponent<PhotonView>().RPC("Death", PhotonTargets.All);
        Wait(1.1f);
        Assert.Equal(100, Get<Camera>("Main Camera").orthographicSize);
        foreach (Transform bot in Children(Bots)) PhotonNetwork.Destroy(bot.gameObject);
        Wait(1.1f);
        Assert.True(Active("DrawText"));
        // Money stays at 5, so a round where everyone dies is a draw with no reward.
        Assert.Equal(5, ZPlayerPrefs.GetInt("Money"));
        Wait(5.1f);

        Wait(2);
        var manager = Find("BackgroundGameManager(Clone)").GetComponent<BackgroundGameManager>();
        // Making gameDuration equal to the time already played ends the round at once; it is set
        // back to 120 after one frame so the next round runs normally.
        manager.gameDuration = PhotonNetwork.time - manager.lastGameStartTime;
        Wait(0.1f);
        manager.gameDuration = 120;
        Assert.True(Active("TimeupText"));
        // Time up removes every player and bot; 5.1 seconds later all 4 are back.
        Assert.Equal(0, Players.childCount + Bots.childCount);
        Wait(5.1f);
        Assert.Equal(4, Players.childCount + Bots.childCount);
    }

    [Fact]
    public void NetworkFailuresBringTheMenuBackWithTheCause()
    {
        Start();
        PhotonNetwork.SetNetwork(false);
        Click("Online", "test0");
        Wait(0.1f);
        Assert.True(Active("NoConnectPopup"));
        // With the network off, clicking Online shows the popup with the cause ExceptionOnConnect,
        // and the action menu stays open.
        Assert.Equal("ExceptionOnConnect", TextOf("ReasonText"));
        Assert.True(Active("ActionMenu"));
        Click("CloseNoConnect");
        PhotonNetwork.SetNetwork(true);
        Click("Online", "test0");
        Wait(2);
        PhotonNetwork.SetNetwork(false);
        Wait(0.1f);
        Assert.True(Active("NoConnectPopup"));
        // Losing the network during a match shows ClientTimeout, disconnects, and removes the
        // player.
        Assert.Equal("ClientTimeout", TextOf("ReasonText"));
        Assert.False(PhotonNetwork.connected);
        Assert.Equal(0, Players.childCount);
    }

    void Escape(float seconds = 0)
    {
        // The key stays down for Engine.Run(seconds) and is released afterwards.
        Input.SetKey(KeyCode.Escape, true);
        Engine.Run(seconds);
        Input.SetKey(KeyCode.Escape, false);
    }

    [Fact]
    public void BackButtonLeavesTheRoomEndsRunsAndQuitsFromTheMenu()
    {
        Join();
        Escape();
        Assert.True(Active("LeavingServerPopup"));
        Assert.False(Active("DashButton"));
        Assert.False(PhotonNetwork.connected);
        // Leaving the room with the back button counts the game once in gamesCounter.
        Assert.Equal(1, PlayerPrefs.GetInt("gamesCounter"));
        Engine.Step();
        // The leaving popup is gone one frame later, and the menu shows with no shapes left.
        Assert.False(Active("LeavingServerPopup"));
        Assert.True(Active("ActionMenu"));
        Assert.Equal(0, Players.childCount + Bots.childCount);
        Click("Endless", "test0");
        Escape(0.5f);
        Assert.False(Get<SpManagement>("SinglePlayerManager").isPlayingEndless);
        Assert.True(Active("ActionMenu"));
        Click("Giant", "test0");
        Escape();
        Assert.False(Get<SpManagement>("SinglePlayerManager").isPlayingGiant);
        // Ending the online, endless and giant games with the back button counts each one, 3 in
        // all.
        Assert.Equal(3, PlayerPrefs.GetInt("gamesCounter"));
        Assert.False(Engine.quitRequested);
        Escape();
        // The back button quits only from the menu, when no game is running.
        Assert.True(Engine.quitRequested);
    }

    [Fact]
    public void LosingFocusLeavesTheRoomOrEndsTheRun()
    {
        Join();
        Engine.SetFocus(false);
        Assert.False(PhotonNetwork.connected);
        Assert.True(Active("LeavingServerPopup"));
        Engine.SetFocus(true);
        Wait(0.1f);
        Assert.True(Active("ActionMenu"));
        Click("Endless", "test0");
        Engine.SetFocus(false);
        Assert.False(Get<SpManagement>("SinglePlayerManager").isPlayingEndless);
        // Unlike the back button, losing focus leaves the room and ends the endless run without
        // counting any game.
        Assert.Equal(0, PlayerPrefs.GetInt("gamesCounter"));
    }

    [Fact]
    public void PlayerTextsAreSetOnEveryClientAndOutOfRangeSlotsIgnored()
    {
        Start();
        var uirpc = Get<UIRPC>("UIRPC");
        uirpc.SetText(1, "Alice");
        // Slot 1 sets Player2Text, so slot i goes to the text numbered i + 1.
        Assert.Equal("Alice", TextOf("Player2Text"));
        uirpc.SetText(4, "Nobody");
        uirpc.SetText(-1, "Nobody");
        // Slots 4 and -1 change no text and log no exception.
        Assert.DoesNotContain("Nobody", new[] { 1, 2, 3, 4 }.Select(i => TextOf("Player" + i + "Text")));
        Assert.Equal(0, Count("Exception"));
    }

    class Friend : FriendInfo
    {
        /// <summary>
        /// Builds FriendInfo values with a chosen name, online state and room.
        /// </summary>
        public Friend(string name, bool online, string room) { Name = name; IsOnline = online; Room = room; }
    }

    [Fact]
    public void PunHelpersReportFriendsActivityAndGizmos()
    {
        Assert.Equal("Ann\t is: offline", new Friend("Ann", false, "r1").ToString());
        Assert.False(new Friend("Ann", false, "r1").IsInRoom);
        Assert.Equal("Bob\t is: playing", new Friend("Bob", true, "r1").ToString());
        // An online friend with a room reads "playing", one with an empty room reads "on master",
        // and an offline friend reads "offline" whatever its room.
        Assert.Equal("Cid\t is: on master", new Friend("Cid", true, "").ToString());
        Start();
        Assert.True(Find("ActionMenu").GetActive());
        Assert.False(scene.objects["PlayersContainer"].GetActive());
        // GetActive is false while activeSelf is true, so GetActive goes by more than the object's
        // own flag.
        Assert.True(scene.objects["PlayersContainer"].activeSelf);
        foreach (GizmoType type in new[] { GizmoType.Cube, GizmoType.Sphere, GizmoType.WireCube, GizmoType.WireSphere })
            GizmoTypeDrawer.Draw(Vector3.one, type, Color.red, 2);
        Assert.Equal(1, Count("Gizmos.DrawCube (1.00, 1.00, 1.00) (2.00, 2.00, 2.00) RGBA(1.000, 0.000, 0.000, 1.000)"));
        // Drawn with size 2, the sphere is logged with radius 1, and the cube with size (2, 2, 2).
        Assert.Equal(1, Count("Gizmos.DrawSphere (1.00, 1.00, 1.00) 1 RGBA(1.000"));
        Assert.Equal(1, Count("Gizmos.DrawWireCube (1.00, 1.00, 1.00) (2.00, 2.00, 2.00)"));
        Assert.Equal(1, Count("Gizmos.DrawWireSphere (1.00, 1.00, 1.00) 1 "));
    }
}
