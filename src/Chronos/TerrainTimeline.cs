/*
 * Keeps a Chronos timeline copy of a Terrain's waving grass speed. CopyProperties reads the speed
 * from the terrain data, and assigning wavingGrassSpeed stores the value and then calls
 * AdjustProperties.
 */
using UnityEngine;

namespace Chronos
{
    public class TerrainTimeline : ComponentTimeline<Terrain>
    {
        private float _wavingGrassSpeed;
        
		public TerrainTimeline(Timeline timeline, Terrain component) : base(timeline, component) {}

        public float wavingGrassSpeed
        {
            get { return _wavingGrassSpeed; }
            set
            {
                _wavingGrassSpeed = value;
                AdjustProperties();
            }
        }

        public override void CopyProperties(Terrain source)
        {
            _wavingGrassSpeed = source.terrainData.wavingGrassSpeed;
        }
        
        public override void AdjustProperties(float timeScale)
        {
            
        }
    }
}
