/*
 * Controls the body of a multi-part boss whose EnemyChild guns register in allGun and are switched
 * on in stages. Restart clears allGun and makes the body immune and untagged. ChildAction then
 * activates the first N registered guns for the next stage, taking N from tarticleChild, and sets
 * the static liveGun counter that each dying gun decrements. OnGunDie runs for each dead gun: it
 * fires the per-gun event and fires the stage event when liveGun hits zero. Once allGun is empty,
 * it either opens the body to damage and fires onAllGunDieEvent after a delay, or kills the body
 * at once. The body also loops a DOTween patrol and runs timed laser bursts.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine.Events;
using UnityEngine;
using ZenveZa;
using MovementEffects;

public class EnemyMulti : BaseEnemyAI
{
	[HideInInspector]
	public List<EnemyChild> allGun;
	public UnityEvent	onGunStartEvent, onTarticleGunDieEvent, onEachGunDieEvent, onAllGunDieEvent;
	[SerializeField]
	private List<int> tarticleChild;
	int indexChild;
	/// <summary>
	/// Static, so every EnemyMulti instance shares it. ForceSetupLiveGun sets it directly and makes
	/// ChildAction do nothing until OnGunDie sees it reach zero.
	/// </summary>
	public static int liveGun;
	bool liveGunForce;
	[SerializeField]
	public BossSystem bossAsset;
	Sequence seqMovePatrol;
	[SerializeField]
	UnityEvent	eventDoneMoving;
	[Header ("Laser Gun")]
	[SerializeField]
	private List<GameObject> listLaser;
	[SerializeField]
	private float	timingShot;
	[SerializeField]
	private float	delayWarningLaser;
	[SerializeField]
	private List<GameObject> notifyLaserReadyGun;
	bool laserActive;
	bool laserReady;

	[Header ("Animator Extra")]
	public Animator animatorExtra;
	bool takeDamage = true;
	[Header ("Boss System")]
	public float delayWhileGunDead = -1;
	[SerializeField]
	private int numberLoopLaser = 1;

	public void StartEventBoss ()
	{
		onGunStartEvent.Invoke ();
	}

	public void ForceSetupLiveGun (int numberLiveGun)
	{
		liveGunForce = true;
		liveGun = numberLiveGun;
	}

	public void ChildAction (int maxChild)
	{
		if (!liveGunForce) {
			// indexChild starts at tarticleChild.Count and drops by one per call. With stages [2,
			// 3, 4] and maxChild 3, the first call reads index 0 and activates 2 guns; the second
			// reads index 1 and activates 3.
			int index = maxChild - indexChild;
			int numberChild = tarticleChild [index];
			liveGun = numberChild;
			// allGun must hold at least numberChild guns. Guns are taken from the start of the
			// list, and dead guns have already been removed from it, so each stage picks from the
			// surviving guns.
			for (int i = 0; i < numberChild; i++) {
				allGun [i].tag = "Enemy";
				allGun [i].ForceEventChild ();
			}
			indexChild--;
		}
	}


	public override void Restart ()
	{
		base.Restart ();
		takeDamage = false;
		indexChild = tarticleChild.Count;
		tag = "Untagged";
		allGun = new List<EnemyChild> ();
	}

	public override void Die (EnemyKilledBy type = EnemyKilledBy.Player)
	{
		// The patrol sequence is killed first so its completion callback cannot move the body or
		// queue another patrol leg after death.
		seqMovePatrol.Kill ();
		base.Die (type);
	}

	public virtual void OnGunDie ()
	{
		onEachGunDieEvent.Invoke ();
		if (allGun.Count <= 0) {
			// A negative delayWhileGunDead kills the body as soon as the last gun dies. Zero or
			// more makes the body a damageable target and fires onAllGunDieEvent after that many
			// seconds.
			if (delayWhileGunDead >= 0) {
				tag = "Enemy";
				takeDamage = true;
				GetComponent<CircleCollider2D> ().enabled = true;
				Timing.CallDelayed (delayWhileGunDead, () => {
					onAllGunDieEvent.Invoke ();
				});
			} else {		
				Die (EnemyKilledBy.Player);
			}
		} else {
			// Each dying gun decrements liveGun before calling this, so zero means the current
			// stage's guns are gone. Clearing liveGunForce lets the next ChildAction run normally
			// again.
			if (liveGun.Equals (0)) {
				liveGunForce = false;
				onTarticleGunDieEvent.Invoke ();
			}
		}
	}

	public void MovePatrol ()
	{
		M_SplineMove.Stop ();
		RunPatrolPosition ();
	}

	void RunPatrolPosition ()
	{
		// Each leg's OnComplete builds a fresh sequence toward the next patrol position, so
		// patrolling repeats until Die kills seqMovePatrol. GetSpeed is passed to DOMove as the
		// tween duration in seconds, and the delay and ease also come from bossAsset.movingPatrol.
		seqMovePatrol = DOTween.Sequence ();
		MovingPatrolSys mp = bossAsset.movingPatrol;
		seqMovePatrol.Append (transform.DOMove (mp.GetPosition (), mp.GetSpeed ()).OnComplete (() => {
			eventDoneMoving.Invoke ();
			RunPatrolPosition ();
		}).SetDelay (mp.GetDelay ()).SetEase (mp.easyType));
	}

	public void ReadyLaser ()
	{
		laserReady = true;
	}

	public void PingShotLaser ()
	{
		if (laserReady && !laserActive) {
			Timing.RunCoroutine (_RunLaserShot ().CancelWith (gameObject));
			laserActive = true;
		}
	}

	public void StartShootingLaserWithLoop (int delay)
	{
		// Calls PingShotLaser numberLoopLaser times, spaced by delay; any ping that arrives while
		// a burst is still running is ignored.
		this.DoActionEveryTime (delay, numberLoopLaser, () => {
			PingShotLaser ();
		}, false);
	}

	IEnumerator<float> _RunLaserShot ()
	{
		if (notifyLaserReadyGun != null && notifyLaserReadyGun.Count > 0) {
			foreach (GameObject nt in notifyLaserReadyGun) {
				nt.SetActive (true);
			}
			yield return Timing.WaitForSeconds (delayWarningLaser);
			foreach (GameObject nt in notifyLaserReadyGun) {
				nt.SetActive (false);
			}
		}
		foreach (GameObject laser in listLaser) {
			laser.SetActive (true);
		}
		yield return Timing.WaitForSeconds (timingShot);
		foreach (GameObject laser in listLaser) {
			laser.SetActive (false);
		}
		laserActive = false;
	}

	public void SetStateAnimatorExtra (string nameState)
	{
		animatorExtra.Play (nameState);
	}

	public void SpawnEnemyFromFreeTurnWithTarget (string nameTurnCalled)
	{
		SgkSingleton<FreeWaveDesign>.Instance.StartTurn (nameTurnCalled, transform);
	}

	public void SpawnEnemyFromFreeTurnWithoutTarget (string nameTurnCalled)
	{
		SgkSingleton<FreeWaveDesign>.Instance.StartTurn (nameTurnCalled);
	}

	public void CallEventChildDead ()
	{
		foreach (EnemyChild child in allGun) {
			child.eventChildDead.Invoke ();
		}
	}

	public override void OnTakeDamage (int power)
	{
		if (takeDamage) {
			base.OnTakeDamage (power);
		}
	}
}
