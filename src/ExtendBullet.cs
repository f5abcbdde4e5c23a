/*
 * Extends a UbhBullet when it is spawned: it tweens the bullet's speed toward minSpeed or
 * maxSpeed, and it can turn on homing toward a random living enemy shortly after spawn.
 * OnDespawned kills the speed tween and clears any homing set up by OnSpawned.
 */
using UnityEngine;
using DG.Tweening;
using Sirenix.OdinInspector;
using ZenveZa;
using MoreMountains.Tools;

public class ExtendBullet : MonoBehaviour
{
	public enum ExtendBulletType
	{
		SlowDown,
		PingPong,
		FastUp,
		None
	}

	public enum ExtendBulletFindTarget
	{
		None,
		Find1,
		Find2
	}

	UbhBullet ubhBullet;
	public ExtendBulletType type;
	[InfoBox ("Type Find Target For Player", InfoMessageType.Warning)]
	public ExtendBulletFindTarget typeFindTarget;
	[SerializeField]
	float maxSpeed = 22f;
	[SerializeField]
	float minSpeed = 4f;
	[SerializeField]
	float duration = 0.5f;
	Tweener tween;

	// Use this for initialization
	void Awake ()
	{
		ubhBullet = GetComponent<UbhBullet> ();
	}

	public void OnSpawned ()
	{
		tween.ForceInit ();
		if (type == ExtendBulletType.SlowDown) {
			// The tween runs from the bullet's speed at spawn time to minSpeed over duration
			// seconds, which is 0.5 by default.
			tween = DOTween.To (() => ubhBullet.m_speed, x => ubhBullet.m_speed = x, minSpeed, duration);
		} else if (type == ExtendBulletType.PingPong) {
			// PingPong loops endlessly between the starting speed and minSpeed, with each leg
			// lasting duration seconds.
			tween = DOTween.To (() => ubhBullet.m_speed, x => ubhBullet.m_speed = x, minSpeed, duration).SetLoops (-1, LoopType.Yoyo);
		} else if (type == ExtendBulletType.FastUp) {
			tween = DOTween.To (() => ubhBullet.m_speed, x => ubhBullet.m_speed = x, maxSpeed, duration);
		}
		if (typeFindTarget == ExtendBulletFindTarget.Find1) {
			if (!PersistentSingleton<DataEntitySys>.Instance.menuIsHere) {
				// Waits 0.15 s, then turns at 120 degrees per second toward a random entry of
				// LevelManager.aliveEnemy. With no enemy alive the bullet keeps flying straight,
				// and while menuIsHere is set no homing is started at all.
				LeanTween.delayedCall (0.15f, () => {
					if (LevelManager.aliveEnemy != null && LevelManager.aliveEnemy.Count > 0) {
						ubhBullet.m_homing = true;
						ubhBullet.m_homingAngleSpeed = 120f;
						ubhBullet.m_homingTarget = LevelManager.aliveEnemy [UnityEngine.Random.Range (0, LevelManager.aliveEnemy.Count)].transform;
					}
				});
			}
		} else if (typeFindTarget == ExtendBulletFindTarget.Find2) {
			if (!PersistentSingleton<DataEntitySys>.Instance.menuIsHere) {
				LeanTween.delayedCall (0.15f, () => {
					if (LevelManager.aliveEnemy != null && LevelManager.aliveEnemy.Count > 0) {
						ubhBullet.m_homing = true;
						// Find2 turns twice as fast, but homing switches off 0.4 s after this
						// callback runs, even if no target was found.
						ubhBullet.m_homingAngleSpeed = 240f;
						ubhBullet.m_homingTarget = LevelManager.aliveEnemy [UnityEngine.Random.Range (0, LevelManager.aliveEnemy.Count)].transform;
					}
					LeanTween.delayedCall (0.4f, () => {
						ubhBullet.m_homing = false;
					});
				});
			}
		}
	}

	public void OnDespawned ()
	{
		tween.Kill ();
		// The homing reset is skipped while menuIsHere is set, the same condition under which
		// OnSpawned starts no homing.
		if (!PersistentSingleton<DataEntitySys>.Instance.menuIsHere) {
			if (typeFindTarget == ExtendBulletFindTarget.Find1 || typeFindTarget == ExtendBulletFindTarget.Find2) {
				ubhBullet.m_homingTarget = null;
				ubhBullet.m_homing = false;
			}
		}
	}
}
