// Stand-in for MEC (More Effective Coroutines, namespace MovementEffects): float coroutines that yield the time to resume.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MovementEffects {
    public class Timing : MonoBehaviour {
        class Routine { public IEnumerator<float> e; public string tag; public float resume; public bool paused, dead; public int frame; }
        static readonly List<Routine> routines = new List<Routine>();
        static Timing runner;

        public const float WaitForOneFrame = float.NegativeInfinity;
        // Scaled game time since the runner began.
        public static float LocalTime { get; private set; }

        static Timing () { Engine.OnReset += () => { routines.Clear(); LocalTime = 0; }; }

        public static float WaitForSeconds (float waitTime) { return LocalTime + waitTime; }

        public static IEnumerator<float> RunCoroutine (IEnumerator<float> coroutine) { return RunCoroutine(coroutine, null); }

        // Runs the first step at once, like MEC, then one step each frame the resume time has come.
        public static IEnumerator<float> RunCoroutine (IEnumerator<float> coroutine, string tag) {
            Engine.Runner(ref runner, "~Timing");
            var r = new Routine { e = coroutine, tag = tag, frame = Time.frameCount };
            routines.Add(r);
            Step(r);
            return coroutine;
        }

        public static void CallDelayed (float delay, Action action) { RunCoroutine(Delayed(delay, action)); }

        static IEnumerator<float> Delayed (float delay, Action action) {
            yield return WaitForSeconds(delay);
            action();
        }

        public static void KillCoroutines (string tag) { Each(tag, r => { r.dead = true; routines.Remove(r); }); }
        public static void PauseCoroutines (string tag) { Each(tag, r => r.paused = true); }
        public static void ResumeCoroutines (string tag) { Each(tag, r => r.paused = false); }

        static void Each (string tag, Action<Routine> a) {
            foreach (var r in routines.ToArray()) if (r.tag == tag) a(r);
        }

        static void Step (Routine r) {
            if (!r.e.MoveNext()) { r.dead = true; routines.Remove(r); }
            else r.resume = r.e.Current;
        }

        void Update () {
            LocalTime += Time.deltaTime;
            foreach (var r in routines.ToArray())
                if (!r.dead && !r.paused && r.frame != Time.frameCount && r.resume <= LocalTime) Step(r);
        }
    }

    public static class MECExtensionMethods {
        // Stops the coroutine once the object is destroyed or inactive.
        public static IEnumerator<float> CancelWith (this IEnumerator<float> coroutine, GameObject gameObject) {
            while (gameObject != null && gameObject.activeInHierarchy && coroutine.MoveNext()) yield return coroutine.Current;
        }
    }
}
