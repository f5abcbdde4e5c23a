// Stand-in for ProCamera2D's shake extension: logs the shake presets asked for.
using UnityEngine;

namespace Com.LuisPedroFonseca.ProCamera2D {
    public class ProCamera2DShake : MonoBehaviour {
        static ProCamera2DShake instance;

        public static ProCamera2DShake Instance { get { return Engine.FindOrMake(ref instance); } }

        public void Shake (string presetName) { Debug.Log("Camera shake: " + presetName); }
    }
}
