// Stand-in for Simple Waypoint System (SWS): paths of waypoints and a mover that follows them.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace SWS {
    public class PathManager : MonoBehaviour {
        public Transform[] waypoints;

        // World positions of the waypoints: the array if set, else the child transforms.
        public Vector3[] GetPathPoints () {
            bool own = waypoints != null && waypoints.Length > 0;
            Vector3[] pts = new Vector3[own ? waypoints.Length : transform.childCount];
            for (int i = 0; i < pts.Length; i++) pts[i] = (own ? waypoints[i] : transform.GetChild(i)).position;
            return pts;
        }

        public int GetWaypointCount () { return GetPathPoints().Length; }
    }

    // Followed as straight lines between its waypoints.
    public class BezierPathManager : PathManager {
        public void CalculatePath () { }
    }

    public class splineMove : MonoBehaviour {
        public PathManager pathContainer;
        public float speed = 5f;
        public DG.Tweening.Ease easeType = DG.Tweening.Ease.Linear;
        public List<UnityEvent> events = new List<UnityEvent>();

        Vector3[] pts;
        int next;
        bool moving, paused;
        float pauseLeft;

        public void SetPath (PathManager path) {
            Stop();
            pathContainer = path;
            StartMove();
        }

        // Starts at the first waypoint; its event fires on the next Update.
        public void StartMove () {
            pts = pathContainer.GetPathPoints();
            if (pts.Length == 0) return;
            while (events.Count < pts.Length) events.Add(new UnityEvent());
            transform.position = pts[0];
            next = 0;
            moving = true;
            paused = false;
        }

        public void Stop () { moving = false; }

        // Pauses for seconds of game time (0: until the next StartMove).
        public void Pause (float seconds = 0f) {
            paused = true;
            pauseLeft = seconds;
        }

        public void ChangeSpeed (float value) { speed = value; }

        void Update () {
            if (!moving) return;
            if (paused) {
                if (pauseLeft > 0f && (pauseLeft -= Time.deltaTime) <= 0f) paused = false;
                return;
            }
            float d = speed * Time.deltaTime;
            while (moving && !paused) {
                float dist = Vector3.Distance(transform.position, pts[next]);
                if (dist > d) {
                    transform.position = Vector3.MoveTowards(transform.position, pts[next], d);
                    return;
                }
                d -= dist;
                transform.position = pts[next];
                int reached = next++;
                if (next == pts.Length) moving = false;
                events[reached].Invoke();
            }
        }
    }
}
