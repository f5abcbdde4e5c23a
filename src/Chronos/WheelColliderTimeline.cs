/*
 * Scales a WheelCollider's suspension spring and damper by the Chronos time scale. CopyProperties
 * first records the unscaled values from the collider. Each property setter then stores its new
 * value and calls AdjustProperties to push the scaled values back.
 */
using UnityEngine;

namespace Chronos
{
	public class WheelColliderTimeline : ComponentTimeline<WheelCollider>
	{
		private float _spring;
		private float _damper;
		private float _targetPosition;

		public WheelColliderTimeline(Timeline timeline, WheelCollider component) : base(timeline, component) { }

		public float spring
		{
			get { return _spring; }
			set
			{
				_spring = value;
				AdjustProperties();
			}
		}

		public float damper
		{
			get { return _damper; }
			set
			{
				_damper = value;
				AdjustProperties();
			}
		}

		public float targetPosition
		{
			get { return _targetPosition; }
			set
			{
				_targetPosition = value;
				AdjustProperties();
			}
		}

		public override void CopyProperties(WheelCollider source)
		{
			JointSpring suspensionSpring = source.suspensionSpring;
			_spring = suspensionSpring.spring;
			_damper = suspensionSpring.damper;
			_targetPosition = suspensionSpring.targetPosition;
		}

		public override void AdjustProperties(float timeScale)
		{
			// JointSpring is a struct, so the edited copy must be assigned back to
			// suspensionSpring at the end, or nothing changes.
			JointSpring suspensionSpring = component.suspensionSpring;
			// With a base spring of 100 and a timeScale of 0.5, this sets 50. The target position
			// is not scaled.
			suspensionSpring.spring = spring * timeScale;
			suspensionSpring.damper = damper * timeScale;
			suspensionSpring.targetPosition = targetPosition;
			component.suspensionSpring = suspensionSpring;
		}
	}
}
