// Stand-in for Unity's coroutines and yield instructions, resumed by the frame loop after Update.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
    public class YieldInstruction { }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction {
        internal float seconds;
        public WaitForSeconds (float seconds) { this.seconds = seconds; }
    }

    public sealed class Coroutine : YieldInstruction {
        internal static readonly List<Coroutine> all = new List<Coroutine> ();
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator> ();
        object wait;
        int frame;
        double until;
        bool done;

        internal static Coroutine Start (MonoBehaviour owner, IEnumerator routine) {
            if (routine == null) return null;
            if (!owner.gameObject.activeInHierarchy) {
                Debug.LogError ("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = owner };
            c.stack.Push (routine);
            all.Add (c);
            c.Resume ();
            return c;
        }

        internal static void Stop (Predicate<Coroutine> which) {
            foreach (var c in all) if (which (c)) c.done = true;
            all.RemoveAll (c => c.done);
        }

        internal static void Run (bool endOfFrame) {
            foreach (var c in all.ToList ()) if (!c.done && c.Ready (endOfFrame)) c.Resume ();
        }

        bool Ready (bool end) {
            if (wait is WaitForEndOfFrame) return end;
            if (end) return false;
            if (wait is Coroutine c) return c.done;
            if (wait is AsyncOperation op) return op.isDone;
            return Time.frameCount > frame && Time.timeD >= until - 1e-4;
        }

        void Resume () {
            while (!done) {
                var top = stack.Peek ();
                bool more;
                try {
                    more = top.MoveNext ();
                } catch (Exception e) {
                    Engine.Report ("Coroutine of " + owner.GetType ().Name, e);
                    done = true;
                    break;
                }
                if (done) break;
                if (!more) {
                    stack.Pop ();
                    if (stack.Count == 0) done = true;
                    continue;
                }
                var y = top.Current;
                if (y is IEnumerator e2) { stack.Push (e2); continue; }
                wait = y;
                frame = Time.frameCount;
                until = y is WaitForSeconds w ? Time.timeD + w.seconds : 0;
                return;
            }
            all.Remove (this);
            foreach (var w in all.Where (x => x.wait == this).ToList ()) if (!w.done) w.Resume ();
        }
    }
}
