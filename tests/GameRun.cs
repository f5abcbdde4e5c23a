using System;
using System.IO;
using Assets.Plugins.EntityToPlayerPrefs;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The engine stand-in is one world per process: tests run one at a time.
[assembly: CollectionBehavior (DisableTestParallelization = true)]

/// <summary>
/// Starts the game as the host does, on a PlayerPrefs file of the test's own, and drives it with the
/// host's commands; what the game logs is kept in Output.
/// </summary>
public static class GameRun {

    static StringWriter output;

    public static string Output { get { return output.ToString (); } }

    /// <summary>A fresh save; `prepare` may write PlayerPrefs before the first scene loads.</summary>
    public static void Start (Action prepare = null) {
        Environment.SetEnvironmentVariable ("PLAYERPREFS_PATH", Path.Combine (Path.GetTempPath (), Guid.NewGuid () + ".json"));
        Restart (prepare);
    }

    /// <summary>The program started again on the same save.</summary>
    public static void Restart (Action prepare = null) {
        output = new StringWriter ();
        Console.SetOut (output);
        Engine.Reset ();
        UnityEngine.Random.InitState (0);
        if (prepare != null) {
            prepare ();
            PlayerPrefs.Save ();
        }
        Program.Start ();
    }

    public static void Do (params string[] commands) {
        foreach (var c in commands) Assert.True (Program.Command (c), c);
        Assert.DoesNotContain ("\n! ", Output);
    }

    public static GameObject Find (string path) {
        return Program.Find (path);
    }

    public static string Text (string path) { return Find (path).GetComponent<Text> ().text; }

    /// <summary>The entity as saved.</summary>
    public static T Load<T> (T entity) { PlayerPrefsMapper.Load (entity); return entity; }

    public static DataPlayer Player () { return Load (new DataPlayer ()); }

    public static DataReleasePlane Plane (int n) { return Load (new DataReleasePlane { number = n }); }

    public static bool Shown (string path) { return Find (path).activeInHierarchy; }
}
