/*
 * Scales a TrailRenderer's trail duration by its Chronos timeline so that trails stretch in slow
 * motion.
 */
using UnityEngine;

namespace Chronos
{
    public class TrailRendererTimeline : ComponentTimeline<TrailRenderer>
	{
		private float _time;
		
		public TrailRendererTimeline(Timeline timeline, TrailRenderer component) : base(timeline, component) {}
		
		public float time
		{
			get { return _time; }
			set
			{
				_time = value;
				AdjustProperties();
			}
		}

		public override void CopyProperties(TrailRenderer source)
		{
			_time = source.time;
		}
		
		public override void AdjustProperties(float timeScale)
		{
			// The stored time is divided by the size of the scale, so a 2-second trail at scale
			// 0.5 or -0.5 lasts 4 seconds.
			component.time = time / Mathf.Abs(timeScale);
		}
	}
}
