/*
 * Drives the drawing editor through the same clicks a player would make, with the test0 drawing
 * open on its 10 by 10 tile grid. Tile colours are read from the Image on each child of
 * GridContainer, in child order. The tests cover painting with the palette, the C# array text from
 * Output, and saving on Done into PlayerPrefsX and test0size. They also cover the line tool with
 * undo and redo, resizing, two-finger zoom, and the saved drawing coming back as the menu tile's
 * texture. Each test opens the editor with Edit and then acts only through the scene, the input
 * and the prefs.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class EditorTests : GameTest
{
    Transform Grid => Find("GridContainer").transform;
    /// <summary>
    /// Tile index i is the i-th child of the grid, so on a 10-wide grid tile 5 is row 0, column 5,
    /// and tile 99 is the last one.
    /// </summary>
    Color Tile(int i) => Grid.GetChild(i).GetComponent<Image>().color;
    void ClickTile(int i) => Click("GridContainer/" + i);
    void DragTiles(params int[] tiles)
    {
        // The tiles are passed to one drag gesture in the order given, and one frame is then run
        // so the tool's result shows on the tiles.
        scene.Drag(tiles.Select(i => Grid.GetChild(i).gameObject).ToArray());
        Engine.Step();
    }

    /// <summary>The editor open on test0 with the red colour already bought.</summary>
    void Edit()
    {
        Start();
        // Written through ZPlayerPrefs after Start, so the unlock is in the store before the
        // editor is opened on test0.
        ZPlayerPrefs.SetString("unlock1", "true");
        Click("Edit", "test0");
    }

    [Fact]
    public void EditorLoadsTheDrawingPaintsWithThePaletteAndSavesOnDone()
    {
        Edit();
        // 100 tiles means the new drawing opens as a 10 by 10 grid.
        Assert.Equal(100, Grid.childCount);
        Assert.Equal(new Vector2(84.5f, 84.5f), Get<GridLayoutGroup>("GridContainer").cellSize);
        Assert.All(Enumerable.Range(0, 100), i => Assert.Equal(Color.white, Tile(i)));
        // The white swatch starts as the chosen colour, shown by a red outline; choosing Red turns
        // White's outline back to black.
        Assert.Equal(Color.red, Get<Outline>("White").effectColor);
        Click("Red");
        Assert.Equal(Color.red, Get<Outline>("Red").effectColor);
        Assert.Equal(Color.black, Get<Outline>("White").effectColor);
        ClickTile(5);
        Assert.Equal(Color.red, Tile(5));
        Click("Output");
        string code = Get<InputField>("Field").text;
        Assert.StartsWith("new Color[] {new Color(1f,1f,1f,1f),", code);
        // Splitting on "new Color(" gives one more piece than there are matches, so 101 pieces
        // means exactly one colour per tile.
        Assert.Equal(100, code.Split("new Color(").Length - 1);
        Assert.Contains("new Color(1f,0f,0f,1f)", code);
        Click("Done");
        Assert.True(Active("ActionMenu"));
        Assert.Equal(Color.red, PlayerPrefsX.GetColorArray("test0")[5]);
        // A fresh Start builds a new scene on the same prefs file, so tile 5 being red again
        // proves the drawing was stored, not just kept in memory.
        Start();
        Click("Edit", "test0");
        Assert.Equal(Color.red, Tile(5));
        Assert.Equal(Color.white, Tile(4));
    }

    [Fact]
    public void LineToolPreviewsLiveAndCommitsOneUndoStep()
    {
        Edit();
        Click("Red");
        // Tile 1 is painted red before the line, so the undo below can show that only the line's
        // own changes are taken back.
        ClickTile(1);
        Click("White");
        Click("Line");
        Assert.Equal("Line", Get<EditMode>("EditModeManager").currentTool);
        Assert.Equal("Chosen", Get<Image>("Line").sprite.name);
        Assert.Equal("Normal", Get<Image>("Pencil").sprite.name);
        Click("Red");
        DragTiles(0, 1, 2);
        Assert.True(Get<ScrollRect>("EditModeScrollView").enabled);
        // The drag over tiles 0, 1 and 2 paints all three, and the scroll view is enabled again
        // once the drag ends.
        Assert.Equal(new[] { Color.red, Color.red, Color.red }, new[] { Tile(0), Tile(1), Tile(2) });
        Click("Undo");
        // One Undo takes back the whole line, tiles 0 and 2, while tile 1 keeps its earlier red,
        // so the line was committed as one undo step.
        Assert.Equal(new[] { Color.white, Color.red, Color.white }, new[] { Tile(0), Tile(1), Tile(2) });
        Click("Redo");
        Assert.Equal(Color.red, Tile(2));
    }

    [Fact]
    public void UndoAndRedoStopAtTheEndsAndANewActionCutsTheRedoTail()
    {
        Edit();
        // Undo and Redo with an empty history must do nothing; the rest of the test would fail if
        // they changed a tile.
        Click("Undo");
        Click("Redo");
        Click("Red");
        ClickTile(0);
        ClickTile(1);
        Click("Undo");
        Click("Undo");
        // Two paints and three Undos: the third finds nothing left and leaves every tile white.
        Click("Undo");
        Assert.Equal(Color.white, Tile(0));
        Click("Redo");
        Assert.Equal(Color.red, Tile(0));
        Assert.Equal(Color.white, Tile(1));
        ClickTile(2);
        // Painting tile 2 after an Undo drops the undone paint of tile 1, so this Redo cannot
        // bring it back.
        Click("Redo");
        Assert.Equal(Color.white, Tile(1));
        Click("Clear");
        Assert.Equal(Color.white, Tile(0));
        // Clear is an undo step of its own: one Undo restores both red tiles, 0 and 2.
        Click("Undo");
        Assert.Equal(Color.red, Tile(0));
        Assert.Equal(Color.red, Tile(2));
    }

    [Fact]
    public void ResizeGivesAWhiteGridAndAMismatchedDrawingFallsBackToWhite()
    {
        Edit();
        Click("Red");
        ClickTile(0);
        Click("Size", "12");
        Engine.Step();
        Assert.Equal(144, Grid.childCount);
        // Resizing gives a white 12 by 12 grid; the red paint on tile 0 is not carried over.
        Assert.Equal(Color.white, Tile(0));
        ClickTile(1);
        Click("Undo");
        Click("Undo");
        Click("Redo");
        // Tile 1 red after one Redo shows the second Undo had nothing to undo, since paint from
        // before the resize is not in the history.
        Assert.Equal(Color.red, Tile(1));
        Click("Done");
        Assert.Equal(12, PlayerPrefs.GetInt("test0size"));
        Assert.Equal(144, PlayerPrefsX.GetColorArray("test0").Length);
        // Sets the saved size back to 10 while 144 colours stay stored, so the grid and the array
        // no longer match.
        PlayerPrefs.SetInt("test0size", 10);
        Click("Edit", "test0");
        Assert.Equal(100, Grid.childCount);
        // On that mismatch the editor builds the 100-tile grid from the size, logs the message
        // once and paints every tile white.
        Assert.Equal(1, Count("Grid and array length dont match, coloring white."));
        Assert.Equal(Color.white, Tile(0));
    }

    [Fact]
    public void TwoFingersZoomTheGridWithinLimitsAndLockScrolling()
    {
        Edit();
        Input.SetTouch(0, new Vector2(400, 900));
        Input.SetTouch(1, new Vector2(600, 900));
        Engine.Step();
        Input.SetTouch(0, new Vector2(300, 900));
        Input.SetTouch(1, new Vector2(700, 900));
        Engine.Step();
        Assert.False(Get<ScrollRect>("EditModeScrollView").vertical);
        // Widening the gap between the two touches from 200 to 400 pixels gives scale 3, and
        // vertical scrolling is off while both fingers are down.
        Assert.Equal(3, Grid.localScale.x);
        Input.SetTouch(0, new Vector2(495, 900));
        Input.SetTouch(1, new Vector2(505, 900));
        Engine.Step();
        // Bringing the touches to 10 pixels apart gives scale 1, the lower bound.
        Assert.Equal(1, Grid.localScale.x);
        Input.LiftTouch(1);
        Engine.Step();
        Engine.Step();
        // After one finger lifts and two frames run, horizontal scrolling is on again.
        Assert.True(Get<ScrollRect>("EditModeScrollView").horizontal);
    }

    [Fact]
    public void TheSavedDrawingIsTheMenuTile()
    {
        Edit();
        Click("Red");
        ClickTile(99);
        Click("Done");
        Click("Fight");
        Material material = Get<Image>("test0").material;
        var texture = (Texture2D)material.mainTexture;
        // The menu tile is a 10 by 10 texture with point filtering, and pixel 99 is tile 99, so
        // pixels follow the tiles' order.
        Assert.Equal(FilterMode.Point, texture.filterMode);
        Assert.Equal(10, texture.height);
        Assert.Equal(Color.red, texture.GetPixels()[99]);
        // Each menu tile gets a material of its own rather than the default UI material shared by
        // graphics that have none.
        Assert.NotSame(material, Get<Image>("test2").material);
    }
}
