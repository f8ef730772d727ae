/*
 * A pixel-art editor for a square grid of tile Images saved under a PlayerPrefs name.
 * StartEditMode loads the side length and colors, builds the grid and creates a fresh undo history
 * and line tool. Edits are stored as EditAction bundles in UndoRedoManager so they can be undone
 * and redone. Update autosaves periodically, and LeaveEditMode saves and destroys the tiles. The
 * drawing is stored as a flat Color array in the grid's child order, with the side length under
 * the name plus "size".
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class EditMode : MonoBehaviour {

    public string currentCharName = "test0";
    public GameObject TilePrefab;
    /// <summary>
    /// Starts empty so that saving or clearing before the first StartEditMode touches no tiles.
    /// </summary>
    GameObject[] gridArray = new GameObject[0];
    public GameObject GridContainer;
    public string currentTool = "Pencil";
    public Color currentColor;
    public GameObject currentColorObject;
    public bool isInEditMode;
    public GameObject whiteColorObject;
    /// <summary>
    /// The side length of the square grid, so the tile count is its square.
    /// </summary>
    [SerializeField] private int currentSize;

    public EditMode.UndoRedoManager URManager;
    public EditMode.LineManager LineDrawer;

    int frameCounter;
    string drawingName;

    // Update is called once per frame
    void Update()
    {
        if (isInEditMode)
        {
            currentColorObject.GetComponent<Outline>().effectColor = Color.red;
            // The counter starts at 0, so the first editing frame saves; at 60 fps, 3600 frames is
            // about one minute between saves.
            if (frameCounter % 3600 == 0)
            {
                frameCounter = 0;
                PlayerPrefsX.SetColorArray(drawingName, Vector4ArrayToColorArray(GridToArray(gridArray)));
                PlayerPrefs.SetInt(drawingName + "size", currentSize);
            }
            frameCounter++;
        }
    }

    public void StartEditMode(string playerPrefDrawingName){
        drawingName = playerPrefDrawingName;
        // A new drawing gets side 10, which is written back at once.
        if (PlayerPrefs.HasKey(drawingName + "size")){
            currentSize = PlayerPrefs.GetInt(drawingName + "size");
        }
        else {
            PlayerPrefs.SetInt(drawingName + "size", 10);
            currentSize = 10;
        }
        isInEditMode = true;
        URManager = new EditMode.UndoRedoManager();
        LineDrawer = new EditMode.LineManager(URManager);
        PopulateGrid(currentSize);
        // Clears the old swatch's highlight before switching to white, so currentColorObject must
        // already be set.
        currentColorObject.GetComponent<Outline>().effectColor = Color.black;
        currentColorObject = whiteColorObject;
        currentColor = Color.white;
        currentColorObject.GetComponent<Outline>().effectColor = Color.red;
        if (PlayerPrefsX.GetColorArray(playerPrefDrawingName) == null){
            Debug.Log("No color array in prefs.");
        }
        else{
            // Saved colors go through Vector4 because ColorGrid takes that form.
            Vector4[] colorArray = ColorArrayToVector4Array(PlayerPrefsX.GetColorArray(playerPrefDrawingName));
            // Example: 100 saved colors on a 12x12 grid of 144 tiles do not match, so the grid
            // turns white instead.
            ColorGrid(gridArray, colorArray);
        }
    }

    public void LeaveEditMode(){
        isInEditMode = false;
        PlayerPrefsX.SetColorArray(drawingName, Vector4ArrayToColorArray(GridToArray(gridArray)));
        PlayerPrefs.SetInt(drawingName + "size", currentSize);
        DepopulateGrid();
    }

    void PopulateGrid(int lengthOfSide){
        // Example: side 10 gives 895/10 - 5 = 84.5 units per cell; larger sides give smaller
        // cells.
        GridContainer.GetComponent<GridLayoutGroup>().cellSize = new Vector2((895f / lengthOfSide) - 5f, (895f / lengthOfSide) - 5f);
        List<GameObject> newArray = new List<GameObject>();
        for (int i = 0; i < (lengthOfSide * lengthOfSide); i++){
            GameObject newObj = Instantiate(TilePrefab, Vector3.zero, Quaternion.identity);
            // Tiles are added in list order, so the array order matches the layout order that
            // saving uses.
            newObj.transform.SetParent(GridContainer.transform, false);
            newArray.Add(newObj);
        }
        gridArray = newArray.ToArray();
    }

    void DepopulateGrid(){
        foreach (GameObject tile in gridArray){
            // Destroy takes effect at the end of the frame.
            Destroy(tile);
        }
    }

    public void ColorGrid(GameObject[] grid, Vector4[] colorArray){
        if(grid.Length != colorArray.Length)
        {
            Debug.Log("Grid and array length dont match, coloring white.");
            ColorWhite();
        }
        else {
            for (int i = 0; i < grid.Length; i++)
            {
                grid[i].GetComponent<Image>().color = colorArray[i];
            }
        }
    }

    public void ColorWhite(){
        // The whole fill goes in as one bundle, so one Undo restores every tile's previous color.
        List<EditMode.EditAction> newBundle = new List<EditMode.EditAction>();
        foreach (GameObject tile in gridArray){
            newBundle.Add(new EditMode.EditAction(tile, tile.GetComponent<Image>().color, Color.white));
            tile.GetComponent<Image>().color = Color.white;
        }
        URManager.AddActionBundle(new EditMode.EditActionBundle(newBundle.ToArray()));
    }

    public void OutputCurrent(){
        // Builds a C# array literal of the current colors and puts it in the input field tagged
        // "Field".
        string outputString = "new Color[] {";
        foreach (Color currentCol in Vector4ArrayToColorArray(GridToArray(gridArray))){
            outputString = outputString + "new Color(" + currentCol.r.ToString() + "f," + currentCol.g.ToString() + "f," + currentCol.b.ToString() + "f," + currentCol.a.ToString() + "f),";
        }
        // Removes the trailing comma left by the last entry.
        outputString = outputString.Substring(0, outputString.Length - 1);
        outputString = outputString + "}";
        GameObject.FindGameObjectWithTag("Field").GetComponent<InputField>().text = outputString;

    }

    /// <summary>
    /// Resizing creates fresh tiles, discards the drawing without an undo entry and starts a fresh
    /// history, since the old one refers to the destroyed tiles.
    /// </summary>
    public void ResizeGrid(int lengthOfSide){
        DepopulateGrid();
        PopulateGrid(lengthOfSide);
        currentSize = lengthOfSide;
        URManager = new EditMode.UndoRedoManager();
        LineDrawer = new EditMode.LineManager(URManager);
    }

    public void ChangeTool(string newTool){
        currentTool = newTool;
    }

    public Vector4[] GridToArray(GameObject[] grid){
        List<Vector4> colorVector = new List<Vector4>(); 
        foreach (GameObject tile in grid){
            // Color converts to Vector4 implicitly, with r, g, b, a mapping to x, y, z, w.
            colorVector.Add(tile.GetComponent<Image>().color);
        }
        return colorVector.ToArray();
    }

    public Color[] Vector4ArrayToColorArray(Vector4[] vectorArray){
        List<Color> colors = new List<Color>();
        foreach (Vector4 vec in vectorArray){
            // Converts back implicitly, so alpha survives the round trip.
            colors.Add(vec);
        }
        return colors.ToArray();
    }

    public Vector4[] ColorArrayToVector4Array(Color[] colorArray){
        List<Vector4> vectors = new List<Vector4>();
        foreach (Color col in colorArray){
            vectors.Add(col);
        }
        return vectors.ToArray();
    }

    public Vector3[] ColorArrayToVector3Array(Color[] colorArray){
        List<Vector3> vectors = new List<Vector3>();
        foreach (Color col in colorArray){
            // Alpha is dropped here.
            vectors.Add(new Vector3(col.r, col.g, col.b));
        }
        return vectors.ToArray();
    }

    public void SetCurrentChar(string name){
        currentCharName = name;
    }

    public void SetCurrentColorObject(GameObject colorObject){
        // Moves the red highlight: the old swatch returns to black before the new one turns red.
        currentColorObject.GetComponent<Outline>().effectColor = Color.black;
        currentColorObject = colorObject;
        currentColorObject.GetComponent<Outline>().effectColor = Color.red;
    }

    public void Undo(){
        URManager.Undo();
    }

    public void Redo(){
        URManager.Redo();
    }

    /// <summary>
    /// One tile change that keeps both colors, so Do and Undo just set one or the other without
    /// reading the tile.
    /// </summary>
    public class EditAction {
        GameObject tile;
        Color beforeColor;
        Color afterColor;

        public EditAction(GameObject tileObj, Color before, Color after) {
            tile = tileObj;
            beforeColor = before;
            afterColor = after;
        }
        public void Do(){
            tile.GetComponent<Image>().color = afterColor;
        }

        public void Undo(){
            tile.GetComponent<Image>().color = beforeColor;
        }
    }

    /// <summary>
    /// Groups actions so a stroke, line or fill is undone and redone as one step.
    /// </summary>
    public class EditActionBundle {
        EditMode.EditAction[] actionsArray;

        public EditActionBundle(EditMode.EditAction[] actions){
            actionsArray = actions;
        }

        public void Do(){
            foreach (EditMode.EditAction action in actionsArray){
                action.Do();
            }
        }
        public void Undo(){
            foreach (EditMode.EditAction action in actionsArray){
                action.Undo();
            }
        }
    }

    /// <summary>
    /// Bundles sit in a list, and currentPosition counts how many are applied; entries past it are
    /// the redo branch.
    /// </summary>
    public class UndoRedoManager{
        List<EditMode.EditActionBundle> actionBundleList = new List<EditMode.EditActionBundle>();
        int currentPosition;

        public UndoRedoManager(){

        }

        public void AddActionBundle(EditMode.EditActionBundle actionBundle){
            // Adding after an undo drops the redo branch. Example: count 5, position 3 removes 2
            // bundles, then adding gives count 4, position 4.
            if (actionBundleList.Count - currentPosition != 0){
                actionBundleList.RemoveRange(currentPosition, actionBundleList.Count - currentPosition);
            }
            actionBundleList.Add(actionBundle);
            currentPosition = currentPosition + 1;
        }

        public void Redo(){
            if (actionBundleList.Count >= currentPosition + 1){
                // The bundle at currentPosition is the first one not applied, so it is the one to
                // redo.
                actionBundleList.ToArray()[currentPosition].Do();
                currentPosition = currentPosition + 1;
            }   
        }
        public void Undo(){
            if (currentPosition - 1 >= 0){
                // Steps back first, because the last applied bundle sits at position minus one.
                currentPosition = currentPosition - 1;
                actionBundleList.ToArray()[currentPosition].Undo();
            }
        }
    }

    /// <summary>
    /// Holds one line drag. Each Preview replaces the previous preview bundle, and EndLine commits
    /// only the last one as a single undo step.
    /// </summary>
    public class LineManager{
        List<GameObject> tilesList = new List<GameObject>();
        Vector2 basePos;
        EditMode.EditActionBundle currentBundle;
        EditMode.UndoRedoManager URM;
        public bool isPreviewing;
        public bool isStarted;

        public LineManager(EditMode.UndoRedoManager URManager){
            URM = URManager;
        }

        public void Preview(Color currentColor){
            if (isPreviewing){
                // Undoing the last preview first means the colors captured next are the tiles'
                // original ones, not the preview color.
                currentBundle.Undo();
            }
            List<EditMode.EditAction> lineActions = new List<EditAction>();
            // All old colors are read before Do runs, so a tile that was entered twice records its
            // original color both times.
            foreach (GameObject tile in tilesList){
                lineActions.Add(new EditAction(tile, tile.GetComponent<Image>().color, currentColor));
            }
            currentBundle = new EditMode.EditActionBundle(lineActions.ToArray());
            currentBundle.Do();
            isPreviewing = true;
        }

        public void AddTile(GameObject newTile){
            tilesList.Add(newTile);
        }

        public void StartLine(GameObject startTile){
            tilesList.Clear();
            tilesList.Add(startTile);
            basePos = startTile.transform.position;
            isStarted = true;
        }

        public void EndLine(){
            isPreviewing = false;
            isStarted = false;
            // Needs Preview to have run since StartLine, since currentBundle is what gets
            // recorded.
            URM.AddActionBundle(currentBundle);
        }
    }
}
