/*
 * Turns the object each frame to face the player's transform, offset by offsetAngle, and restores
 * its starting rotation whenever it is enabled.
 */
using UnityEngine;
using ZenveZa;

public class LookAtToPlayer : MonoBehaviour
{
	public float offsetAngle;
	bool look;

	string targetLook = "Player";
	Transform transTarget;
	Quaternion startRotation;

	// Use this for initialization
	void Start ()
	{
		startRotation = transform.rotation;
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (transTarget != null) {
			transform.LookAt2D (transTarget, offsetAngle);
		} else {
			// The target is looked up on the first Update with none cached and again after each
			// disable, so aiming starts one frame later.
			transTarget = QuickAccess.Player.transform;
		}
		
	}

	void OnEnable ()
	{
		transform.rotation = startRotation;
	}

	void OnDisable ()
	{
		transTarget = null;
	}
}
