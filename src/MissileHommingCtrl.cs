/*
 * Steers a missile toward a tagged target. Update runs Moving each frame, which speeds the missile
 * up along its local right axis and, while a target is active, turns it about the Z axis toward
 * that target. FindTarget resets the speed and clears the target, then starts a coroutine that
 * waits 0.25 s, picks one object with the chosen tag, and drops it again 1.5 s later, so the
 * missile then flies straight. FindTarget must be called for each launch, because Update never
 * acquires a target by itself.
 */
using System.Collections.Generic;
using MovementEffects;
using Sirenix.OdinInspector;
using UnityEngine;

public class MissileHommingCtrl : MonoBehaviour
{
	public float initialVelocity;

	public float acceleration;

	public float speedRotation;

	private float _currentVelocity;

	[DisplayAsString]
	public Transform m_target;

	private Vector3 diff;

	[ValueDropdown("ValueTagTarget")]
	public string tagNameTarget = "Enemy";

	private string[] ValueTagTarget = new string[2] { "Enemy", "Player" };

	private Vector3 direction = Vector3.right;

	private Vector3 axis = Vector3.forward;

	public float CurrentVelocity
	{
		get
		{
			return _currentVelocity;
		}
		set
		{
			_currentVelocity = value;
		}
	}

	private void Update()
	{
		if (base.gameObject.activeInHierarchy)
		{
			Moving();
		}
	}

	private void Moving()
	{
		float deltaTime = Time.deltaTime;
		// With no target, the missile keeps its heading and only gains speed, and the code sets no
		// cap: an acceleration of 2 held for 3 s adds 6 to the velocity.
		if (m_target == null)
		{
			CurrentVelocity += acceleration * deltaTime;
			base.transform.Translate(direction * CurrentVelocity * deltaTime);
			return;
		}
		if (m_target.gameObject.activeInHierarchy)
		{
			diff = m_target.position - base.transform.position;
			// Atan2 gives the angle of the offset in radians, and the factor converts it to
			// degrees: an offset of (0, 1) gives 90, which turns the local right axis to face up.
			float angle = Mathf.Atan2(diff.y, diff.x) * 57.29578f;
			Quaternion target = Quaternion.AngleAxis(angle, axis);
			base.transform.rotation = Quaternion.Slerp(base.transform.rotation, target, deltaTime * speedRotation);
			CurrentVelocity += acceleration * deltaTime;
			base.transform.Translate(direction * CurrentVelocity * deltaTime);
		}
		else
		{
			// An inactive target is dropped. In that frame the missile neither moves nor turns,
			// and from the next frame it flies straight.
			m_target = null;
		}
	}

	public void FindTarget()
	{
		CurrentVelocity = initialVelocity;
		m_target = null;
		Timing.RunCoroutine(_FindNewTarget().CancelWith(base.gameObject));
	}

	private IEnumerator<float> _FindNewTarget()
	{
		yield return Timing.WaitForSeconds(0.25f);
		GameObject target = GameObject.FindGameObjectWithTag(tagNameTarget);
		if (target != null)
		{
			m_target = target.transform;
		}

		yield return Timing.WaitForSeconds(1.5f);
		m_target = null;
	}
}
