/*
 * Drives the single-player Endless and Giant modes through the shared test helpers and checks what
 * a player sees: spawning and skins, keyboard and touch steering, the dash and its cooldown,
 * slicing bots into food pieces, bot behaviour, death and high-score panels, and food lifetime.
 * Most tests begin with Arena, which starts a mode, puts the player at the origin aiming along +x
 * and moves one target to given coordinates, so the dash path and where it cuts are predictable.
 * Time moves only through Wait and Engine.Step, so every asserted delay is in simulated seconds.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SinglePlayerTests : GameTest
{
    SpManagement Manager => Get<SpManagement>("SinglePlayerManager");
    /// <summary>
    /// These accessors look the object up again on every read, so after a replay or a despawn they
    /// return the current first child rather than a stale reference.
    /// </summary>
    GameObject Player => Find("PlayersContainer").transform.GetChild(0).gameObject;
    GameObject Bot => Find("BotsContainer").transform.GetChild(0).gameObject;
    /// <summary>
    /// Counts the pieces cut off bots; the slicing tests compare it with how many parts fell away.
    /// </summary>
    int FoodPieces => Find("PlayerFoodContainer").transform.childCount;

    /// <summary>Endless started, the player at the origin aiming right, the first bot at (x, y).</summary>
    void Arena(float x, float y, string mode = "Endless")
    {
        // One step after the mode button lets the spawned player and bots exist before they are
        // moved; setting currentDirection aims the dash along +x with no input.
        Start();
        Click(mode, "test0");
        Engine.Step();
        Player.transform.position = Vector3.zero;
        Player.GetComponent<SpMoveByKeys>().currentDirection = Vector2.right;
        // Giant mode puts no bot in BotsContainer, so the giant clone is moved instead.
        GameObject bot = mode == "Giant" ? Find("SpGiantBot(Clone)") : Bot;
        bot.transform.position = new Vector3(x, y, 0);
    }

    [Fact]
    public void EndlessSpawnsTheSkinnedPlayerAndBotsThatGetStronger()
    {
        Start();
        Click("OpenSettings");
        Click("VolumeSlider", "0.5");
        Click("CloseSettings");
        // 100 colours make a 10 by 10 drawing, which is why the player texture must be 10 pixels
        // wide and hold exactly these pixels.
        Color[] drawing = Enumerable.Range(0, 100).Select(i => new Color(i / 100f, 0, 1 - i / 100f)).ToArray();
        PlayerPrefsX.SetColorArray("test2", drawing);
        Click("Endless", "test2");
        Assert.False(Active("ActionMenu"));
        var texture = (Texture2D)Player.GetComponent<Renderer>().material.mainTexture;
        Assert.Equal(10, texture.width);
        Assert.Equal(drawing, texture.GetPixels());
        Assert.Equal(Color.green, Player.GetComponent<Light>().color);
        Assert.Equal(0.5f, Player.GetComponent<AudioSource>().volume);
        Wait(0.1f);
        Assert.Equal(Player.transform.position.x, Find("Main Camera").transform.position.x);
        Assert.Equal(1, Find("BotsContainer").transform.childCount);
        Assert.NotEqual(Color.white, ((Texture2D)Bot.GetComponent<Renderer>().material.mainTexture).GetPixels()[0]);
        Assert.NotEqual(Color.green, Bot.GetComponent<Light>().color);
        // 19.9 plus the earlier 0.1 puts the clock at 20 seconds, when the upgrade banner is
        // showing and the manager speed is 9; the banner is gone 1.1 seconds later.
        Wait(19.9f);
        Assert.True(Active("BotsUpgraded"));
        Assert.Equal(9, Manager.currentSpeed);
        Wait(1.1f);
        Assert.False(Active("BotsUpgraded"));
        // Bots spawned before the upgrade keep speed 8 while the newest one has 9, so the upgrade
        // reaches only later spawns.
        Wait(3);
        var bots = Find("BotsContainer").transform;
        Assert.Equal(8, bots.GetChild(0).GetComponent<SpMoveByKeys>().Speed);
        Assert.Equal(9, bots.GetChild(bots.childCount - 1).GetComponent<SpMoveByKeys>().Speed);
    }

    [Fact]
    public void KeysPushThePlayerAndTheJoystickSteersAndAims()
    {
        // The bot is parked far away so it cannot disturb steering.
        Arena(-80, -80);
        // Holding W for one second must move the player up with no drift on x, checked to three
        // decimals.
        Input.SetKey(KeyCode.W, true);
        Wait(1);
        Input.SetKey(KeyCode.W, false);
        Assert.True(Player.transform.position.y > 1);
        Assert.Equal(0, Player.transform.position.x, 3);
        // The first touch places the joystick base at the touch point; dragging 100 pixels left
        // sets the direction to exactly left and the arrow to local (-1, 0, 0).
        Input.SetTouch(0, new Vector2(500, 500));
        Wait(0.1f);
        Assert.Equal(new Vector3(500, 500, 0), Find("TouchBase").transform.position);
        Input.SetTouch(0, new Vector2(400, 500));
        Wait(0.5f);
        Assert.Equal(Vector2.left, Player.GetComponent<SpMoveByKeys>().currentDirection);
        Assert.True(Player.GetComponent<Rigidbody2D>().velocity.x < 0);
        Transform arrow = Player.GetComponent<SpPlayerFunctions>().directionArrow.transform;
        Assert.Equal(new Vector3(-1, 0, 0), arrow.localPosition);
        Input.SetTouch(0, new Vector2(500, 600));
        Wait(0.1f);
        Assert.Equal(new Vector3(0, 1, 0), arrow.localPosition);
        // A quaternion z of -0.7071 is a quarter turn, so aiming up rotates the arrow as well as
        // moving it.
        Assert.Equal(-0.7071f, arrow.rotation.z, 3);
        // Dragging 400 pixels down holds the knob 75 units from the base.
        Input.SetTouch(0, new Vector2(500, 100));
        Wait(0.1f);
        Assert.Equal(75, Find("Joystick").transform.localPosition.magnitude, 3);
        Input.LiftTouch(0);
        Wait(0.1f);
        Assert.Equal(new Vector3(10000, 10000, 0), Find("TouchBase").transform.position);
    }

    [Fact]
    public void DashMovesAlongTheAimWithLineSoundAndCooldown()
    {
        Arena(-80, -80);
        // Right after the click the slice line, the sound and a full cooldown overlay appear, and
        // the button is disabled.
        Click("DashButton");
        Assert.True(Active("SliceLine(Clone)"));
        Assert.True(Player.GetComponent<AudioSource>().isPlaying);
        Assert.Equal(1, Get<Image>("CooldownOverlay").fillAmount, 1);
        Assert.False(Get<Button>("DashButton").interactable);
        // From the origin a dash ends between x 45 and 51 within 0.3 seconds, and its line is gone
        // by then.
        Wait(0.3f);
        Assert.InRange(Player.transform.position.x, 45, 51);
        Assert.False(Active("SliceLine(Clone)"));
        float x = Player.transform.position.x;
        // A second click during the cooldown must leave the player where it is, to one decimal.
        Click("DashButton");
        Wait(0.3f);
        Assert.Equal(x, Player.transform.position.x, 1);
        // About 2.3 seconds after the first dash the button works again, and a new dash covers the
        // same 45 to 51 units from the new start.
        Wait(2);
        Assert.True(Get<Button>("DashButton").interactable);
        Assert.True(Get<Image>("CooldownOverlay").fillAmount <= 0);
        Click("DashButton");
        Wait(0.3f);
        Assert.InRange(Player.transform.position.x, x + 45, x + 51);
    }

    [Fact]
    public void DashThroughTheCoreKillsIntoTwoPiecesByArea()
    {
        // The bot sits 0.5 above the dash line, so the cut splits it into two pieces of mass 0.45
        // and 0.55 that add up to 1, each piece's mass following its share of the area.
        Arena(20, 0.5f);
        Click("DashButton");
        Assert.Equal(2, FoodPieces);
        var masses = Find("PlayerFoodContainer").GetComponentsInChildren<Rigidbody2D>().Select(b => b.mass).OrderBy(m => m).ToArray();
        Assert.Equal(0.45f, masses[0], 3);
        Assert.Equal(0.55f, masses[1], 3);
        // Cutting through the core scores one kill and leaves the overlay empty while the button
        // stays disabled; the bot loses its collider and is removed within 1.1 seconds.
        Assert.Equal(1, Manager.currentScore);
        Assert.True(Get<Button>("DashButton").interactable == false);
        Assert.Equal(0, Get<Image>("CooldownOverlay").fillAmount);
        Assert.False(Bot.GetComponent<Collider2D>().enabled);
        Wait(1.1f);
        Assert.Equal(0, Find("BotsContainer").transform.childCount);
    }

    [Fact]
    public void DashThatClipsABotCutsOffTheSmallerPart()
    {
        // With the bot 4 above the line, the cut lands at local y -0.4 of a shape that spans -0.5
        // to 0.5. The bot keeps 0.9 of its mass as a four-vertex quad, the 0.1 slice below it
        // becomes a food piece moving downward, and nothing is scored because the bot survives.
        Arena(20, 4);
        Click("DashButton");
        Assert.Equal(-0.4f, Bot.GetComponent<PolygonCollider2D>().points.Min(p => p.y), 3);
        Assert.Equal(4, Bot.GetComponent<MeshFilter>().mesh.vertexCount);
        GameObject piece = Find("PlayerFoodContainer").transform.GetChild(0).gameObject;
        Assert.Equal(0.1f, piece.GetComponent<Rigidbody2D>().mass, 3);
        Assert.Equal(0.9f, Bot.GetComponent<Rigidbody2D>().mass, 3);
        Assert.Equal(-0.5f, piece.GetComponent<PolygonCollider2D>().points.Min(p => p.y), 3);
        Assert.True(piece.GetComponent<Rigidbody2D>().velocity.y < 0);
        Assert.Equal(0, Manager.currentScore);
    }

    [Fact]
    public void DashEndingInsideAShapeCutsOnlyTheShapesItCrosses()
    {
        // The dash from the origin stops short of the bot at x 50 but crosses a second bot spawned
        // at x 20. Only the crossed bot is trimmed, and its max x of 0.5 shows it keeps its full
        // width.
        Arena(50, 4);
        GameObject crossed = Object.Instantiate(scene.objects["SpBot"], new Vector3(20, 4, 0), Quaternion.identity);
        Click("DashButton");
        Assert.Equal(-0.5f, Bot.GetComponent<PolygonCollider2D>().points.Min(p => p.y), 3);
        Assert.Equal(-0.4f, crossed.GetComponent<PolygonCollider2D>().points.Min(p => p.y), 3);
        Assert.Equal(0.5f, crossed.GetComponent<PolygonCollider2D>().points.Max(p => p.x), 3);
        Assert.Equal(1, FoodPieces);
    }

    [Fact]
    public void BotsTurnBackAtObstaclesThenAttackTheCoreAndKillThePlayer()
    {
        // Placed at (-90, 95), the bot must wander along the normalized vector from its position
        // back toward the origin.
        Arena(-90, 95);
        Wait(0.1f);
        Vector3 away = Bot.GetComponent<SpMoveByKeys>().brain.GetComponent<BrainDecisions>().wanderDirection;
        Assert.True(away == (Vector3.zero - Bot.transform.position).normalized, away + " " + Bot.transform.position + output);
        // Beside the player and slowed by heavy drag, the bot kills the player within 5 seconds;
        // the score of 3 shows on the death panel, is flagged and stored as the new high score,
        // and the player is removed.
        Bot.transform.position = new Vector3(-13, 0.5f, 0);
        Manager.currentScore = 3;
        Bot.GetComponent<Rigidbody2D>().drag = 50;
        Wait(5);
        Assert.True(Active("EndlessDeathPanel"));
        Assert.Equal("3", TextOf("YourScore"));
        Assert.True(Active("NewHsPanel"));
        Assert.Equal(3, PlayerPrefs.GetInt("endlessHighScore"));
        Assert.Equal(0, Find("PlayersContainer").transform.childCount);
    }

    [Fact]
    public void HighScoreIsSavedOnlyWhenBeatenAndReplayAndQuitWork()
    {
        Arena(-80, -80);
        // A stored best of 3 against a score of 2 keeps 3, shows it as the best score and hides
        // the new-high-score panel.
        PlayerPrefs.SetInt("endlessHighScore", 3);
        Manager.currentScore = 2;
        Player.GetComponent<SpPlayerFunctions>().Death();
        Wait(1.1f);
        Assert.True(Active("EndlessDeathPanel"));
        Assert.False(Active("NewHsPanel"));
        Assert.Equal("3", TextOf("BestScore"));
        Assert.Equal(3, PlayerPrefs.GetInt("endlessHighScore"));
        // Replay needs one step to respawn a single player and restart Endless; Quit returns to
        // the action menu and hides the dash button.
        Click("Replay");
        Engine.Step();
        Assert.False(Active("EndlessDeathPanel"));
        Assert.True(Manager.isPlayingEndless);
        Assert.Equal(1, Find("PlayersContainer").transform.childCount);
        Player.GetComponent<SpPlayerFunctions>().Death();
        Wait(1.1f);
        Click("Quit");
        Assert.True(Active("ActionMenu"));
        Assert.False(Active("DashButton"));
    }

    [Fact]
    public void GiantIsWonByCuttingItsCoreAndLostByDying()
    {
        // The giant spawns at the origin with scale 30, and the player 22 units to its left dashes
        // right through its centre.
        Start();
        Click("Giant", "test0");
        GameObject giant = Find("SpGiantBot(Clone)");
        Assert.Equal(Vector3.zero, giant.transform.position);
        Assert.Equal(30, giant.transform.localScale.x);
        Player.transform.position = new Vector3(-22, 0, 0);
        Player.GetComponent<SpMoveByKeys>().currentDirection = Vector2.right;
        Click("DashButton");
        // 1.1 seconds after the cut the win panel shows and the Giant mode flag is cleared.
        Wait(1.1f);
        Assert.True(Active("PlayerWinPanel"));
        Assert.False(Manager.isPlayingGiant);
        // After Replay a death shows the lose panel and not the win panel.
        Click("Replay");
        Engine.Step();
        Assert.False(Active("GiantDeathPanel"));
        Assert.True(Active("SpGiantBot(Clone)"));
        Player.GetComponent<SpPlayerFunctions>().Death();
        Wait(1.1f);
        Assert.True(Active("PlayerLosePanel"));
        Assert.False(Active("PlayerWinPanel"));
        Click("Quit");
        Assert.True(Active("ActionMenu"));
        Assert.False(Active("GiantDeathPanel"));
        // The GiantDebug button reaches the win panel at once, with no dash.
        Click("Giant", "test0");
        Click("GiantDebug");
        Assert.True(Active("PlayerWinPanel"));
    }

    [Fact]
    public void FoodPiecesTakeAColourAndVanishWhenTouchedOrOld()
    {
        // The bot-clipping setup yields one food piece, which one step later has one of six
        // colours.
        Arena(20, 4);
        Click("DashButton");
        Engine.Step();
        GameObject piece = Find("PlayerFoodContainer").transform.GetChild(0).gameObject;
        Color[] six = { Color.red, Color.green, Color.blue, Color.cyan, Color.magenta, Color.yellow };
        Assert.Contains(piece.GetComponent<MeshRenderer>().material.color, six);
        // Stopped and moved onto the player, the piece is deactivated within 0.1 seconds. It still
        // exists 9.7 seconds after the dash and is destroyed by 10, which Unity's boolean check on
        // a destroyed object reports as false.
        piece.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
        piece.transform.position = new Vector3(-70, -70, 9);
        Player.transform.position = new Vector3(-70, -70, 0);
        Wait(0.1f);
        Assert.False(piece.activeSelf);
        Wait(9.6f);
        Assert.True(piece);
        Wait(0.3f);
        Assert.False(piece);
    }
}
