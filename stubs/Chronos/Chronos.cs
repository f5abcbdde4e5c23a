// Stand-in for Chronos: named global clocks, and timelines that rescale and rewind their object's components.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Chronos {
    public class Singleton<T> : MonoBehaviour where T : MonoBehaviour {
        static T _instance;

        static Singleton () { Engine.OnReset += () => _instance = null; }

        public static T instance {
            get { return Engine.FindOrMake(ref _instance); }
        }
    }

    public class GlobalClock {
        public float localTimeScale = 1f;
        /// <summary>
        /// In Chronos a global clock's timeScale also multiplies in its parent clock's; here it is
        /// localTimeScale alone.
        /// </summary>
        public float timeScale => localTimeScale;
    }

    public class Timekeeper : Singleton<Timekeeper> {
        readonly Dictionary<string, GlobalClock> clocks = new Dictionary<string, GlobalClock>();

        // Clocks are made on demand.
        public GlobalClock Clock (string key) {
            GlobalClock c;
            // An unknown key makes a new clock at scale 1 here, while Chronos throws for a global
            // clock that is not set up.
            if (!clocks.TryGetValue(key, out c)) clocks[key] = c = new GlobalClock();
            return c;
        }
    }

    // Follows the global clock globalClockKey; its time runs on unscaled time, as Chronos clocks ignore Time.timeScale.
    public class Timeline : MonoBehaviour {
        public string globalClockKey = "Global";
        public float recordingInterval = 0.5f;
        public float time { get; private set; }
        public float timeScale => Timekeeper.instance.Clock(globalClockKey).timeScale;
        public float deltaTime => Time.unscaledDeltaTime * timeScale;

        readonly List<IComponentTimeline> parts = new List<IComponentTimeline>();
        float lastScale;

        // Builds Chronos.<Component>Timeline (from any loaded assembly) for each component of the object.
        void Awake () {
            foreach (Component c in GetComponents<Component>()) {
                Type t = AppDomain.CurrentDomain.GetAssemblies()
                    .Select(a => a.GetType("Chronos." + c.GetType().Name + "Timeline"))
                    .FirstOrDefault(k => k != null && typeof(IComponentTimeline).IsAssignableFrom(k));
                if (t != null) parts.Add((IComponentTimeline)Activator.CreateInstance(t, this, c));
            }
            lastScale = timeScale;
            foreach (IComponentTimeline p in parts) p.Start();
        }

        void Update () {
            time = Math.Max(0f, time + deltaTime);
            if (timeScale != lastScale) {
                lastScale = timeScale;
                foreach (IComponentTimeline p in parts) p.AdjustProperties();
            }
            foreach (IComponentTimeline p in parts) p.Update();
        }
    }

    public interface IComponentTimeline {
        void Start ();
        void Update ();
        void AdjustProperties ();
    }

    public abstract class ComponentTimeline<T> : IComponentTimeline where T : Component {
        public Timeline timeline { get; }
        public T component { get; }

        protected ComponentTimeline (Timeline timeline, T component) {
            this.timeline = timeline;
            this.component = component;
        }

        public virtual void Start () {
            CopyProperties(component);
            AdjustProperties();
        }

        public virtual void Update () { }

        public void AdjustProperties () { AdjustProperties(timeline.timeScale); }

        public virtual void AdjustProperties (float timeScale) { }

        public virtual void CopyProperties (T source) { }
    }

    // Records a snapshot every recordingInterval of timeline time; while time runs backwards it applies them back.
    public abstract class RecorderTimeline<T, TSnapshot> : ComponentTimeline<T> where T : Component {
        readonly List<float> times = new List<float>();
        readonly List<TSnapshot> snapshots = new List<TSnapshot>();
        float lastTime;

        protected RecorderTimeline (Timeline timeline, T component) : base(timeline, component) { }

        protected abstract TSnapshot LerpSnapshots (TSnapshot from, TSnapshot to, float t);
        protected abstract TSnapshot CopySnapshot ();
        protected abstract void ApplySnapshot (TSnapshot snapshot);

        public override void Update () {
            float t = timeline.time, scale = timeline.timeScale;
            int n = times.Count;
            if (scale < 0f) {
                // The present pose is kept first, so rewinding starts from where the object is.
                if (n == 0 || times[n - 1] < lastTime) {
                    times.Add(lastTime);
                    snapshots.Add(CopySnapshot());
                    n++;
                }
                int i = n - 1;
                while (i > 0 && times[i] > t) i--;
                if (i == n - 1 || times[i] >= t) ApplySnapshot(snapshots[i]);
                else ApplySnapshot(LerpSnapshots(snapshots[i], snapshots[i + 1], (t - times[i]) / (times[i + 1] - times[i])));
            } else if (scale > 0f) {
                while (n > 0 && times[n - 1] > t) {
                    times.RemoveAt(--n);
                    snapshots.RemoveAt(n);
                }
                if (n == 0 || t - times[n - 1] >= timeline.recordingInterval) {
                    times.Add(t);
                    snapshots.Add(CopySnapshot());
                }
            }
            lastTime = t;
        }
    }
}
