// Stand-in for 2D Laser Pack's sprite laser: keeps its on/off state.
using UnityEngine;

namespace TwoDLaserPack {
    public class SpriteBasedLaser : MonoBehaviour {
        public bool laserActive;

        public void SetLaserState (bool enabled) { laserActive = enabled; }
    }
}
