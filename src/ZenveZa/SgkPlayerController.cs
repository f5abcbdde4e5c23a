using UnityEngine;

namespace ZenveZa
{
    /// <summary>
    /// Moves the plane while the pointer is held: toward the pointer (Touch) or along with the
    /// pointer's motion (Relative), at most speed units a second, kept inside the camera view.
    /// </summary>
    public class SgkPlayerController : MonoBehaviour
    {
        public enum MoveMode
        {
            Touch,
            Relative
        }

        public MoveMode moveMode;
        public float speed = 23f;
        public bool LockMove { get; set; }

        private Vector2 min, max;
        private Vector3 offset;
        private bool held;

        /// <summary>
        /// Works out the movement limits from the main camera's current view.
        /// </summary>
        protected virtual void Start()
        {
            Camera cam = Camera.main;
            float h = cam.orthographicSize, w = h * cam.aspect;
            Vector3 c = cam.transform.position;
            min = new Vector2(c.x - w, c.y - h);
            max = new Vector2(c.x + w, c.y + h);
        }

        private void Update()
        {
            if (LockMove || !Input.GetMouseButton(0))
            {
                held = false;
                return;
            }
            Vector3 pointer = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            // Relative keeps the plane's offset from the pointer taken when the press began.
            if (!held) offset = transform.position - pointer;
            held = true;
            Vector3 target = moveMode == MoveMode.Touch ? pointer : pointer + offset;
            target.z = transform.position.z;
            Vector3 p = Vector3.MoveTowards(transform.position, target, speed * Time.deltaTime);
            p.x = Mathf.Clamp(p.x, min.x, max.x);
            p.y = Mathf.Clamp(p.y, min.y, max.y);
            transform.position = p;
        }
    }
}
