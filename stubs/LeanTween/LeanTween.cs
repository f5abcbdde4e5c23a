// Stand-in for LeanTween: delayed calls counted in scaled game time by its own hidden runner.
using System;
using System.Collections.Generic;
using UnityEngine;

public class LeanTween : MonoBehaviour {
    class Call { public float left; public Action action; public int frame; }
    static readonly List<Call> calls = new List<Call>();
    static LeanTween runner;

    static LeanTween () { Engine.OnReset += () => calls.Clear(); }

    /// <summary>
    /// Returns nothing here, whereas LeanTween's delayedCall returns an LTDescr that callers can
    /// use to chain or cancel the call.
    /// </summary>
    public static void delayedCall (float delayTime, Action callback) {
        calls.Add(new Call { left = delayTime, action = callback, frame = Time.frameCount });
        Engine.Runner(ref runner, "~LeanTween");
    }

    void Update () {
        foreach (var c in calls.ToArray()) {
            if (c.frame == Time.frameCount || (c.left -= Time.deltaTime) > 0) continue;
            calls.Remove(c);
            c.action();
        }
    }
}
