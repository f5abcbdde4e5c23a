/*
 * Drives a gun mounted on a multi-part EnemyMulti body. Unless it is detached, it follows the body
 * each frame at offsetToBody in the body's local space, and it adds itself to the body's allGun
 * list on Restart. It starts immune and untagged, and it takes damage only after ForceEventChild
 * is called. On death it updates the body's liveGun, allGun and OnGunDie, then either uses the
 * base death or, for a free child, runs its own despawn. It also plays animator states and runs
 * timed laser bursts with an optional warning phase.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Com.LuisPedroFonseca.ProCamera2D;
using UnityEngine.Events;
using UnityEngine;
using MovementEffects;
using ZenveZa;
using PathologicalGames;

public class EnemyChild : BaseEnemyAI
{
	/// <summary>
	/// A free child stops following the body in Start, and on death it handles its own explosion,
	/// scoring and pool despawn instead of calling the base Die.
	/// </summary>
	[SerializeField]
	private bool	freeChild;
	[HideInInspector]
	public EnemyMulti battleshipBody;
	public Vector2 offsetToBody;
	public UnityEvent	eventChild, eventChildDead;
	public Animator	animationChild;

	[Header ("Laser Gun")]
	[SerializeField]
	private List<TwoDLaserPack.SpriteBasedLaser> listLaser;
	[SerializeField]
	private float timingShot;
	[SerializeField]
	private float delayWarningLaser;
	[SerializeField]
	private List<GameObject> notifyLaserReadyGun;
	bool laserActive;
	bool laserReady;
	[SerializeField]
	bool movingFollowBattleShip = true;
	bool takeDamage = true;

	// Use this for initialization
	void Start ()
	{
		if (freeChild) {
			StopMovingFollowBattleShip ();
		}
	}

	// Update is called once per frame
	void Update ()
	{
		if (movingFollowBattleShip) {
			// TransformPoint applies the body's position, rotation and scale, so the offset turns
			// with the body. battleshipBody must be set before the first Update while following.
			transform.position = battleshipBody.transform.TransformPoint (offsetToBody);
		}
	}

	public void StopMovingFollowBattleShip ()
	{
		movingFollowBattleShip = false;
	}

	public void StartMovingFollowBattleShip ()
	{
		movingFollowBattleShip = true;
	}

	public override void Restart ()
	{
		base.Restart ();

		// The gun stays immune and untagged until ForceEventChild enables damage; the body's
		// ChildAction sets its tag to "Enemy" just before calling ForceEventChild.
		takeDamage = false;
		tag = "Untagged";
		battleshipBody.allGun.Add (this);
	}

	public override void Die (EnemyKilledBy type = EnemyKilledBy.Player)
	{
		// The body is notified only while the gun is still spawned from the pool, so a Die call on
		// an already despawned gun neither decrements liveGun nor calls OnGunDie again.
		bool isOutOfPool = PoolManager.Pools ["EnemyPool"].IsSpawned (transform);
		if (isOutOfPool) {
			eventChildDead.Invoke ();
			EnemyMulti.liveGun--;
			battleshipBody.allGun.Remove (this);
			battleshipBody.OnGunDie ();
		}
		if (!freeChild) {
			base.Die (type);
		} else {
			if (isOutOfPool) {
				ProCamera2DShake.Instance.Shake ("ShakeHit");
				M_SplineMove.Stop ();
				Fu.SpawnExplosion (dieExplosion, transform.position, Quaternion.identity);
				if (type == EnemyKilledBy.Player) {
					LevelManager.OnEnemyDie (ID, score);
					deadEvent.Invoke ();
				}
				if (PoolManager.Pools ["PathPool"].IsSpawned (newPathTransform)) {
					PoolManager.Pools ["PathPool"].Despawn (newPathTransform);
				}
				transform.parent.GetComponent<TurnManager> ().enemyRemain--;
				LevelManager.aliveEnemy.Remove (this);
				PoolManager.Pools ["EnemyPool"].Despawn (transform, Const.EnemyPoolTransform);
			}
		}
	}

	public void AnimationGun (float time)
	{
		animationChild.Play ("GunActive");
		// Plays GunActive at once and switches to GunRunning after time seconds.
		this.Delay (time, () => {
			animationChild.Play ("GunRunning");
		});
	}

	public void SetStateAnimatorExtra (string nameState)
	{
		animationChild.Play (nameState);
	}

	public void StopShottingNoDelay ()
	{
		foreach (UbhShotCtrl shotCtrl in ubhShotCtrl) {
			shotCtrl.StopShotRoutine ();
		}
	}

	public void ReadyLaser ()
	{
		laserReady = true;
	}

	public void PingShotLaser ()
	{
		// At most one burst runs at a time: laserActive is set here and cleared when _RunLaserShot
		// ends, and nothing fires until ReadyLaser has been called.
		if (laserReady && !laserActive) {
			Timing.RunCoroutine (_RunLaserShot ().CancelWith (gameObject));
			laserActive = true;
		}
	}

	IEnumerator<float> _RunLaserShot ()
	{
		// If warning objects are set, they are shown for delayWarningLaser seconds before the
		// lasers turn on; otherwise the lasers fire at once. A warning delay of 1 and a timingShot
		// of 2 give a 3 s burst.
		if (notifyLaserReadyGun != null && notifyLaserReadyGun.Count > 0) {
			foreach (GameObject notify in notifyLaserReadyGun) {
				notify.SetActive (true);
			}
			yield return Timing.WaitForSeconds (delayWarningLaser);
			foreach (GameObject notify in notifyLaserReadyGun) {
				notify.SetActive (false);
			}
		}
		foreach (TwoDLaserPack.SpriteBasedLaser laser in listLaser) {
			laser.SetLaserState (true);
		}
		yield return Timing.WaitForSeconds (timingShot);
		foreach (TwoDLaserPack.SpriteBasedLaser laser in listLaser) {
			laser.SetLaserState (false);
		}
		laserActive = false;
	}

	public override void OnTakeDamage (int power)
	{
		if (takeDamage) {
			base.OnTakeDamage (power);
		}
	}

	public void ForceEventChild ()
	{
		takeDamage = true;
		eventChild.Invoke ();
	}
}
