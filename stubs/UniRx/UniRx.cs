// Stand-in for UniRx: frame and timer observables, subscriptions and their disposal, driven by a hidden runner.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace UniRx {
    public static class Observable {
        // Emits 0, 1, 2... once a frame, from the frame after subscribing.
        public static IObservable<long> EveryUpdate () { return new FrameSource(-1); }
        // Emits 0 once the time has passed (scaled game time), then completes.
        public static IObservable<long> Timer (TimeSpan dueTime) { return new FrameSource((float)dueTime.TotalSeconds); }

        /// <summary>
        /// This stub drops the value and any error. UniRx returns an ObservableYieldInstruction
        /// that keeps the result and, by default, rethrows an error.
        /// </summary>
        public static IEnumerator ToYieldInstruction<T> (this IObservable<T> source) {
            var o = new Observer<T>(null);
            source.Subscribe(o);
            while (!o.done) yield return null;
        }
    }

    public static class ObservableExtensions {
        public static IDisposable Subscribe<T> (this IObservable<T> source, Action<T> onNext) {
            return source.Subscribe(new Observer<T>(onNext));
        }
    }

    class Observer<T> : IObserver<T> {
        readonly Action<T> onNext;
        public bool done;
        public Observer (Action<T> onNext) { this.onNext = onNext; }
        public void OnNext (T value) { onNext?.Invoke(value); }
        public void OnCompleted () { done = true; }
        /// <summary>
        /// The error is dropped here. With Subscribe(onNext), UniRx's default error handler
        /// rethrows it.
        /// </summary>
        public void OnError (Exception error) { done = true; }
    }

    class FrameSource : IObservable<long> {
        readonly float due;
        public FrameSource (float due) { this.due = due; }
        public IDisposable Subscribe (IObserver<long> observer) {
            var s = new MainThreadDispatcher.Subscription { observer = observer, left = due, frame = Time.frameCount };
            MainThreadDispatcher.Ensure();
            MainThreadDispatcher.subs.Add(s);
            return s;
        }
    }

    // The hidden runner: feeds subscriptions each frame and disposes those whose owner object is gone.
    public class MainThreadDispatcher : MonoBehaviour {
        internal class Subscription : IDisposable {
            public IObserver<long> observer;
            public float left;
            public int frame;
            public long count;
            public bool disposed;
            public void Dispose () { disposed = true; }
        }
        internal static readonly List<Subscription> subs = new List<Subscription>();
        internal static readonly List<(UnityEngine.Object owner, IDisposable d)> owned = new List<(UnityEngine.Object, IDisposable)>();
        static MainThreadDispatcher runner;

        static MainThreadDispatcher () { Engine.OnReset += () => { subs.Clear(); owned.Clear(); }; }

        internal static void Ensure () { Engine.Runner(ref runner, "~MainThreadDispatcher"); }

        void Update () {
            foreach (var o in owned.ToArray()) {
                if (o.owner == null) o.d.Dispose();
                if (o.owner == null || o.d is Subscription s && s.disposed) owned.Remove(o);
            }
            subs.RemoveAll(s => s.disposed);
            foreach (var s in subs.ToArray()) {
                if (s.disposed || s.frame == Time.frameCount) continue;
                if (s.left < 0) s.observer.OnNext(s.count++);
                else if ((s.left -= Time.deltaTime) <= 0) {
                    s.disposed = true;
                    s.observer.OnNext(0);
                    s.observer.OnCompleted();
                }
            }
        }
    }

    public class CompositeDisposable : IDisposable {
        readonly List<IDisposable> items = new List<IDisposable>();
        bool disposed;

        // Once disposed, anything added is disposed at once.
        public void Add (IDisposable item) {
            if (disposed) item.Dispose();
            else items.Add(item);
        }
        public void Clear () {
            var all = items.ToArray();
            items.Clear();
            foreach (var d in all) d.Dispose();
        }
        public void Dispose () {
            disposed = true;
            Clear();
        }
    }

    public static class DisposableExtensions {
        public static T AddTo<T> (this T disposable, CompositeDisposable container) where T : IDisposable {
            container.Add(disposable);
            return disposable;
        }
        // Disposed when the object is destroyed.
        public static T AddTo<T> (this T disposable, GameObject gameObject) where T : IDisposable {
            // This stub disposes on the runner's first Update after the object is gone, and a null
            // object is disposed there as well. UniRx disposes in the object's OnDestroy, and at
            // once when the object is null.
            MainThreadDispatcher.Ensure();
            MainThreadDispatcher.owned.Add((gameObject, disposable));
            return disposable;
        }
        public static T AddTo<T> (this T disposable, Component component) where T : IDisposable {
            return disposable.AddTo(component.gameObject);
        }
    }
}
