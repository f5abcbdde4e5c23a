// The start: does the Unity player's part and no more. Loads the first scene of the build list, runs
// frames, and turns typed commands on standard input into the input a player gives.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Program {

    static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

    static int Main () {
        Start ();
        string line;
        while (!Engine.QuitRequested && (line = Console.ReadLine ()) != null && Command (line)) { }
        return 0;
    }

    // Loads the first scene and lets the start-up run, as the player does on launch.
    public static void Start () {
        Engine.Reset ();
        UnityEngine.SceneManagement.SceneManager.LoadScene (Engine.FirstSceneName);
        Engine.Run (float.Parse (Environment.GetEnvironmentVariable ("HOST_START_SECONDS") ?? "5", Inv));
    }

    // One typed command; false once the player quits.
    public static bool Command (string line) {
        var w = line.Trim ().Split (' ', StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0 || w[0].StartsWith ("#")) return true;
        Console.WriteLine ("> " + line.Trim ());
        try {
            return Do (w);
        } catch (Exception e) {
            Console.WriteLine ("! " + (e.InnerException ?? e).Message);
            return true;
        }
    }

    static bool Do (string[] w) {
        switch (w[0]) {
            case "wait": Engine.Run (float.Parse (w[1], Inv)); return true;
            case "click": Click (w[1]); break;
            case "key": Engine.PressKey (Enum.Parse<KeyCode> (w[1])); break;
            case "tap": Engine.Tap (); break;
            case "drag": Engine.HoldPointer (new Vector3 (float.Parse (w[1], Inv), float.Parse (w[2], Inv), 0)); break;
            case "release": Engine.ReleasePointer (); break;
            case "pause": Engine.SetApplicationPause (true); break;
            case "resume": Engine.SetApplicationPause (false); break;
            case "show": Show (); return true;
            case "prefs": PlayerPrefs.Save (); Console.WriteLine (File.ReadAllText (PrefsPath ())); return true;
            case "quit": Application.Quit (); return false;
            default: Console.WriteLine ("! unknown command " + w[0]); return true;
        }
        Engine.Step ();
        Engine.Step ();
        return true;
    }

    static string PrefsPath () {
        return PlayerPrefs.PathName;
    }

    public static string PathOf (Transform t) {
        return t.parent == null ? t.name : PathOf (t.parent) + "/" + t.name;
    }

    // An object by its full path, else the active object whose path ends with the given one.
    public static GameObject Find (string path) {
        var go = Engine.FindPath (path);
        if (go != null) return go;
        go = Engine.AllObjects.FirstOrDefault (o => o.activeInHierarchy && PathOf (o.transform).EndsWith ("/" + path));
        if (go == null) throw new Exception ("no object " + path);
        return go;
    }

    // A button's onClick.
    static void Click (string path) {
        var button = Find (path).GetComponents<Button> ().FirstOrDefault ();
        if (button == null) throw new Exception (path + " has no button");
        if (!button.interactable) throw new Exception (path + " is not interactable");
        if (!button.gameObject.activeInHierarchy) throw new Exception (path + " is not shown");
        button.onClick.Invoke ();
    }

    // The texts of the open pages.
    static void Show () {
        foreach (var go in Engine.AllObjects.Where (o => o.activeInHierarchy)) {
            var text = go.GetComponents<Text> ().FirstOrDefault ();
            if (text != null && !string.IsNullOrEmpty (text.text))
                Console.WriteLine (PathOf (go.transform) + ": " + text.text.Replace ("\n", " "));
        }
    }
}
