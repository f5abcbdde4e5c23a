// Stand-ins for Unity's art and rendering parts, which only keep the state the code reads and writes.
using System.Collections.Generic;

namespace UnityEngine {
    public class Sprite : Object { }
    public class Texture : Object {
        public int width = 1, height = 1;
    }
    public class Shader : Object {
        static readonly List<string> ids = new List<string> ();
        internal static string Name (int id) { return ids[id]; }
        public static int PropertyToID (string name) {
            if (!ids.Contains (name)) ids.Add (name);
            return ids.IndexOf (name);
        }
    }
    public class Material : Object {
        readonly Dictionary<string, object> values = new Dictionary<string, object> ();
        public Texture mainTexture = new Texture ();
        public void SetFloat (string name, float value) { values[name] = value; }
        public void SetTextureOffset (string name, Vector2 value) { values[name + "_ST"] = value; }
        public void SetTextureOffset (int nameID, Vector2 value) { SetTextureOffset (Shader.Name (nameID), value); }
        public Vector2 GetTextureOffset (string name) { return values.TryGetValue (name + "_ST", out var v) ? (Vector2)v : Vector2.zero; }
    }

    public class Renderer : Component {
        Material mat;
        public bool enabled = true;
        /// <summary>
        /// material and sharedMaterial are one lazily made object here, so changing either changes
        /// both, unlike Unity, where reading material gives the renderer its own copy.
        /// </summary>
        public Material material { get { return mat ?? (mat = new Material ()); } set { mat = value; } }
        public Material sharedMaterial { get { return material; } set { mat = value; } }
    }
    public class SpriteRenderer : Renderer {
        public Sprite sprite;
        public Color color = Color.white;
    }
    public class MeshRenderer : Renderer { }
    public class TrailRenderer : Renderer {
        public float time = 5;
        /// <summary>
        /// Does nothing here, while Unity's Clear removes every point of the trail.
        /// </summary>
        public void Clear () { }
    }

    public class ParticleSystem : Component {
        [SerializeField] float duration = 1;
        public void Play (bool withChildren = true) { }
        public MainModule main { get { return new MainModule { ps = this }; } }
        public struct MainModule {
            internal ParticleSystem ps;
            public float duration { get { return ps.duration; } }
        }
    }

    public class Animator : Behaviour {
        internal readonly Dictionary<string, object> values = new Dictionary<string, object> ();
        public string state;
        /// <summary>
        /// Only records the state name here, and no animation runs, unlike Unity.
        /// </summary>
        public void Play (string stateName) { state = stateName; }
        public void SetBool (string name, bool value) { values[name] = value; }
    }

    public class Canvas : Behaviour {
        public int sortingOrder;
        public static void ForceUpdateCanvases () { }
    }

    public struct LayerMask {
        public int value;
        public static implicit operator int (LayerMask m) { return m.value; }
        public static implicit operator LayerMask (int v) { return new LayerMask { value = v }; }
    }

    public class TerrainData : Object {
        public float wavingGrassSpeed = 0.5f;
    }
    public class Terrain : Behaviour {
        public TerrainData terrainData = new TerrainData ();
    }
    public struct JointSpring {
        public float spring, damper, targetPosition;
    }
    public class WheelCollider : Component {
        public JointSpring suspensionSpring;
    }
}
