/*
 * Records a Transform's world position and rotation as snapshots for a Chronos recorder timeline.
 * The timeline reads state with CopySnapshot, blends between two recorded snapshots with
 * LerpSnapshots, and writes the result back with ApplySnapshot.
 */
using UnityEngine;

namespace Chronos
{
	public class TransformTimeline : RecorderTimeline<Transform, TransformTimeline.Snapshot>
	{
		public TransformTimeline(Timeline timeline, Transform component) : base(timeline, component) {}

        public struct Snapshot
		{
			public Vector3 position;
			public Quaternion rotation;

			public static Snapshot Lerp(Snapshot from, Snapshot to, float t)
			{
				return new Snapshot()
				{
					position = Vector3.Lerp(from.position, to.position, t),
					rotation = Quaternion.Lerp(from.rotation, to.rotation, t),
				};
			}
		}
		

		protected override Snapshot LerpSnapshots(Snapshot from, Snapshot to, float t)
		{
			return Snapshot.Lerp(from, to, t);
		}

		protected override Snapshot CopySnapshot()
		{
			// These are world-space values, not localPosition or localRotation.
			return new Snapshot { position = component.position, rotation = component.rotation };
		}

		protected override void ApplySnapshot(Snapshot snapshot)
		{
			component.position = snapshot.position;
			component.rotation = snapshot.rotation;
		}
	}
}
