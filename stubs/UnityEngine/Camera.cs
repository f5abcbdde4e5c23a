// Stand-in for UnityEngine.Camera: an orthographic camera looking down -z, centred on its transform.
using System.Linq;

namespace UnityEngine {
    public class Camera : Behaviour {
        public float orthographicSize = 5, nearClipPlane = 0.3f;
        public float aspect { get { return (float)Screen.width / Screen.height; } }

        public static Camera main {
            get {
                return Engine.comps.OfType<Camera> ().FirstOrDefault (c => !c.destroyed && c.enabled && c.CompareTag ("MainCamera") && c.gameObject.activeInHierarchy);
            }
        }

        internal static Vector3 ToScreen (Vector3 p, Vector3 cam, float size) {
            float aspect = (float)Screen.width / Screen.height;
            return new Vector3 ((p.x - cam.x) / (2 * size * aspect) * Screen.width + Screen.width / 2f,
                (p.y - cam.y) / (2 * size) * Screen.height + Screen.height / 2f, p.z - cam.z);
        }
        /// <summary>
        /// This stub ignores the camera's rotation and projection and always maps as an
        /// axis-aligned orthographic view. Unity's camera uses its transform rotation and its
        /// projection settings.
        /// </summary>
        public Vector3 WorldToScreenPoint (Vector3 position) { return ToScreen (position, transform.position, orthographicSize); }
        public Vector3 ScreenToWorldPoint (Vector3 position) {
            return ViewportToWorldPoint (new Vector3 (position.x / Screen.width, position.y / Screen.height, position.z));
        }
        public Vector3 ViewportToWorldPoint (Vector3 position) {
            var c = transform.position;
            return new Vector3 (c.x + (position.x - 0.5f) * 2 * orthographicSize * aspect, c.y + (position.y - 0.5f) * 2 * orthographicSize, c.z + position.z);
        }
    }
}
