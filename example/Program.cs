// The start: builds the scene, runs the first frame, then reads one command a line and prints what
// each command changed on screen.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Drives the scene from standard input. Run parses each command line and advances the engine, then
/// the active hierarchy is compared before and after, so only the objects that changed are printed.
/// </summary>
public static class Program
{
    /// <summary>
    /// Built once in Main, then used by Run to look up names and to send clicks and drags.
    /// </summary>
    static Scene scene;

    public static void Main(string[] args)
    {
        // Stays null unless --seed is given; Scene.Build then leaves the random state as it is.
        int? seed = null;
        string prefs = "playerprefs";
        // Flags come in pairs. Because of the bound i + 1 < args.Length, a flag given last without
        // a value is ignored, and any other word is skipped on its own.
        for (int i = 0; i + 1 < args.Length; i++)
        {
            if (args[i] == "--seed") seed = int.Parse(args[++i]);
            else if (args[i] == "--prefs") prefs = args[++i];
        }
        scene = Scene.Build(prefs, seed);
        Engine.Step();
        Console.WriteLine("Ready. Commands: click NAME [WORD], drag NAME NAME..., key KEY SECONDS, touch FINGER X Y, lift FINGER, wait SECONDS, focus off|on, network down|up, show [NAME], quit");
        string line;
        // quitRequested is checked before each read. The loop also ends on "quit" or at end of
        // input, when ReadLine returns null.
        while (!Engine.quitRequested && (line = Console.ReadLine()) != null)
        {
            string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (w.Length == 0) continue;
            if (w[0] == "quit") break;
            // Taken before the command runs so PrintChanges can show what it altered. For example,
            // clicking OpenSettings prints "+ " lines for Settings and its children.
            List<string> before = Snapshot(null);
            try
            {
                // Commands that print their own output, or whose lookup fails, return false and
                // skip the comparison.
                if (!Run(w)) continue;
            }
            catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException)
            {
                // Parse failures, missing words (indexing past the end of w) and unknown key names
                // from Enum.Parse all land here. int.Parse(null) also lands here, because
                // ArgumentNullException is an ArgumentException; no other exception is caught.
                Console.WriteLine("Bad command: " + line);
                continue;
            }
            PrintChanges(before, Snapshot(null));
        }
    }

    /// <summary>
    /// The invariant culture makes "0.5" parse as one half whatever the machine's locale is.
    /// </summary>
    static float Number(string s) => float.Parse(s, CultureInfo.InvariantCulture);

    /// <summary>Runs one command; false when nothing ran.</summary>
    static bool Run(string[] w)
    {
        // Each case that changes state then advances the engine, by one Step or by a timed Run, so
        // the comparison sees its effect.
        switch (w[0])
        {
            case "click":
                GameObject target = scene.Find(w[1]);
                if (target == null) { Console.WriteLine("No active object " + w[1]); return false; }
                scene.Click(target, w.Length > 2 ? w[2] : null);
                Engine.Step();
                return true;
            case "drag":
                // Every word after "drag" is a name. A single unknown or inactive name cancels the
                // whole drag.
                GameObject[] path = w.Skip(1).Select(scene.Find).ToArray();
                if (path.Length == 0 || path.Any(g => g == null)) { Console.WriteLine("No such active objects"); return false; }
                scene.Drag(path);
                Engine.Step();
                return true;
            case "key":
                // Case-insensitive. A name that is not a KeyCode throws ArgumentException, which
                // Main reports as a bad command.
                KeyCode key = Enum.Parse<KeyCode>(w[1], true);
                // The key stays down for the whole timed run and is released afterwards without
                // another step. For example, "key Space 0.5" holds it for half a second of engine
                // time.
                Input.SetKey(key, true);
                Engine.Run(Number(w[2]));
                Input.SetKey(key, false);
                return true;
            case "touch":
                // The words are the finger id, then the screen X and Y.
                Input.SetTouch(int.Parse(w[1]), new Vector2(Number(w[2]), Number(w[3])));
                Engine.Step();
                return true;
            case "lift":
                Input.LiftTouch(int.Parse(w[1]));
                Engine.Step();
                return true;
            case "wait":
                Engine.Run(Number(w[1]));
                return true;
            case "focus":
                // Any word other than "on" turns focus off; "network" likewise treats anything but
                // "up" as down.
                Engine.SetFocus(w[1] == "on");
                Engine.Step();
                return true;
            case "network":
                PhotonNetwork.SetNetwork(w[1] == "up");
                Engine.Step();
                return true;
            case "show":
                // The words after "show" are rejoined with single spaces, so names that contain a
                // space, such as "Main Camera", can be found.
                string name = string.Join(" ", w.Skip(1));
                GameObject root = w.Length > 1 ? scene.Find(name) : null;
                if (w.Length > 1 && root == null) { Console.WriteLine("No active object " + name); return false; }
                foreach (string s in Snapshot(root)) Console.WriteLine(s);
                // Returns false because the listing is itself the output; no comparison follows.
                return false;
            default:
                Console.WriteLine("Unknown command " + w[0]);
                return false;
        }
    }

    /// <summary>
    /// Builds a slash-separated path by walking up the parents, e.g. "Settings/VolumeSlider" for
    /// the slider under Settings.
    /// </summary>
    static string PathOf(GameObject go) => go.transform.parent == null ? go.name : PathOf(go.transform.parent.gameObject) + "/" + go.name;

    /// <summary>A line for each active object below root (all by default).</summary>
    public static List<string> Snapshot(GameObject root)
    {
        var lines = new List<string>();
        foreach (GameObject go in Engine.ActiveObjects())
        {
            // The trailing "/" keeps an object such as "Settings2" from counting as a descendant
            // of root "Settings".
            if (root != null && go != root && !PathOf(go).StartsWith(PathOf(root) + "/")) continue;
            // The tag is left out when it is "Untagged". Fields for each present component are
            // appended to the same line, so a change in any listed field changes the whole line.
            var s = PathOf(go) + (go.tag != "Untagged" ? " [" + go.tag + "]" : "") + " " + go.transform.position;
            if (go.GetComponent<Text>() is Text text) s += " text=\"" + text.text + "\" colour=" + text.color;
            if (go.GetComponent<Image>() is Image image) s += " colour=" + image.color + (image.sprite != null ? " sprite=" + image.sprite.name : "");
            if (go.GetComponent<Button>() is Button button) s += " interactable=" + button.interactable;
            if (go.GetComponent<Dropdown>() is Dropdown dropdown) s += " value=" + dropdown.value + " \"" + dropdown.captionText + "\"";
            if (go.GetComponent<Slider>() is Slider slider) s += " value=" + slider.value.ToString(CultureInfo.InvariantCulture);
            if (go.GetComponent<Outline>() is Outline outline) s += " outline=" + outline.effectColor;
            if (go.GetComponent<GridLayoutGroup>() is GridLayoutGroup grid) s += " cell=" + grid.cellSize + " scale=" + go.transform.localScale.x.ToString("0.##", CultureInfo.InvariantCulture);
            if (go.GetComponent<InputField>() is InputField field) s += " text=\"" + field.text + "\"";
            if (go.GetComponent<PolygonCollider2D>() is PolygonCollider2D collider) s += " points=" + collider.points.Length;
            if (go.GetComponent<Rigidbody2D>() is Rigidbody2D body) s += " mass=" + body.mass.ToString("0.###", CultureInfo.InvariantCulture);
            lines.Add(s);
        }
        return lines;
    }

    static void PrintChanges(List<string> before, List<string> after)
    {
        var gone = before.ToList(); var added = new List<string>();
        // Lines are removed one at a time, so duplicates are matched by count: before [A, A, B]
        // and after [A, C] give gone [A, B] and added [C]. A changed object therefore shows as a
        // "- " old line plus a "+ " new line.
        foreach (string s in after) if (!gone.Remove(s)) added.Add(s);
        foreach (var (sign, list) in new[] { ("- ", gone), ("+ ", added) })
        {
            // Each list prints at most 40 lines and counts the rest, so 45 removals print 40 lines
            // and then "... 5 more".
            foreach (string s in list.Take(40)) Console.WriteLine(sign + s);
            if (list.Count > 40) Console.WriteLine(sign + "... " + (list.Count - 40) + " more");
        }
    }
}
