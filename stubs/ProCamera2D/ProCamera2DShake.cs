// Stand-in for ProCamera2D's shake extension: records and logs the shake presets asked for.
using UnityEngine;

namespace Com.LuisPedroFonseca.ProCamera2D {
    public class ProCamera2DShake : MonoBehaviour {
        public string lastShake;

        public static ProCamera2DShake Instance {
            get {
                ProCamera2DShake s = FindObjectOfType<ProCamera2DShake>();
                return s != null ? s : new GameObject("ProCamera2DShake").AddComponent<ProCamera2DShake>();
            }
        }

        public void Shake (string presetName) {
            lastShake = presetName;
            Debug.Log("Camera shake: " + presetName);
        }
    }
}
