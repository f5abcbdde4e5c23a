/*
 * Runs player skill effects chosen by the integer id: CallSkill dispatches to a screen-wide damage
 * coroutine, a fixed repositioning, a delayed UnityEvent, or a global slow-motion timer. The
 * damage coroutines shake the camera, clear every bullet in "PoolBullet", damage a snapshot of the
 * alive enemies, then return this object to "PlayerPool". MoveUpSkill and DespawnSkill return it
 * the same way after a tween or a delay. The static fields are shared by all instances, so only
 * one slow-motion timer is tracked at a time.
 */
using System.Collections.Generic;
using System.Linq;
using Com.LuisPedroFonseca.ProCamera2D;
using DG.Tweening;
using MoreMountains.Tools;
using MovementEffects;
using PathologicalGames;
using UnityEngine;
using UnityEngine.Events;

public class SkillCallSupport : MonoBehaviour
{
	public int id;

	public int maxDamage;

	public float delayActionEventChild;

	public UnityEvent eventChild;

	public float speedMovement;

	public ParticleSystem particleSys;

	private Sequence seq;

	private int _hp;

	public static Tween tweenTimerBomb;

	public static string nameSkillPlayer3 = "SkillPlayer3";

	public static float valueTimerBomb = 0.2f;

	public static bool spamSkill = true;

	public int HP
	{
		get
		{
			return _hp;
		}
		set
		{
			_hp = value;
		}
	}

	/// <summary>
	/// Ids outside 0 to 5 do nothing. For ids 0 and 5, a non-positive maxDamage is filled in from
	/// damageSkill once and kept on this component for later calls. Id 5 reads the entry at index 0
	/// rather than its own.
	/// </summary>
	public void CallSkill()
	{
		switch (id)
		{
		case 0:
			if (maxDamage <= 0)
			{
				maxDamage = (int)PersistentSingleton<DataEntitySys>.Instance.damageSkill[id];
			}
			Timing.RunCoroutine(_SkillFuryZero(maxDamage).CancelWith(base.gameObject));
			break;
		case 1:
			base.transform.position = new Vector3(0f, -6f, 0f);
			break;
		case 2:
			ActiveEventChild();
			break;
		case 3:
			base.transform.position = new Vector3(0f, -10f, 0f);
			ActiveEventChild();
			break;
		case 4:
			ActiveTimerBomb();
			break;
		case 5:
			if (maxDamage <= 0)
			{
				maxDamage = (int)PersistentSingleton<DataEntitySys>.Instance.damageSkill[0];
			}
			Timing.RunCoroutine(_SkillXMas(maxDamage).CancelWith(base.gameObject));
			break;
		}
	}

	[Sirenix.OdinInspector.Button(Sirenix.OdinInspector.ButtonSizes.Small)]
	public void ActiveEventChild()
	{
		// The call is scheduled, so the caller returns before eventChild runs.
		LeanTween.delayedCall(delayActionEventChild, delegate
		{
			eventChild.Invoke();
		});
	}

	public void SkillRaidenAlpha()
	{
		// Moves to the player first so the pooled effect spawns at the player's position.
		base.transform.position = ZenveZa.QuickAccess.Player.transform.position;
		PoolManager.Pools["ExplosionPool"].Spawn(nameSkillPlayer3, base.transform.position, Quaternion.identity);
	}

	public void MoveUpSkill()
	{
		base.transform.DOMoveY(11f, speedMovement, false).OnComplete(delegate
		{
			// The IsSpawned guard skips the despawn if another path has already returned this
			// transform to the pool.
			if (PoolManager.Pools["PlayerPool"].IsSpawned(base.transform))
			{
				PoolManager.Pools["PlayerPool"].Despawn(base.transform);
			}
		});
	}

	public void DespawnSkill(float delay)
	{
		LeanTween.delayedCall(delay, delegate
		{
			if (PoolManager.Pools["PlayerPool"].IsSpawned(base.transform))
			{
				PoolManager.Pools["PlayerPool"].Despawn(base.transform);
			}
		});
	}

	private void ActiveTimerBomb()
	{
		// Killing the previous timer keeps it from restoring normal speed partway through the new
		// slowdown.
		if (tweenTimerBomb != null)
		{
			tweenTimerBomb.Kill();
		}
		tweenTimerBomb.ForceInit();
		// Slows both the enemy clock and the global time scale to valueTimerBomb, 0.2 by default,
		// until the delayed call sets both back to 1.
		Chronos.Singleton<Chronos.Timekeeper>.instance.Clock("Enemy").localTimeScale = valueTimerBomb;
		Time.timeScale = valueTimerBomb;
		tweenTimerBomb = DOVirtual.DelayedCall(3f, delegate
		{
			Chronos.Singleton<Chronos.Timekeeper>.instance.Clock("Enemy").localTimeScale = 1f;
			Time.timeScale = 1f;
		});
		tweenTimerBomb.OnComplete(delegate
		{
			// Clears the shared reference so the next call sees no running timer.
			tweenTimerBomb.Kill();
			tweenTimerBomb = null;
		});
	}

	private IEnumerator<float> _SkillFuryZero(int damage)
	{
		ProCamera2DShake.Instance.Shake("ShakeHit");
		PoolManager.Pools["PoolBullet"].DespawnAll();
		yield return Timing.WaitForSeconds(0.12f);
		// Iterates a copy, so enemies that leave aliveEnemy while taking damage do not break the
		// loop.
		foreach (ZenveZa.BaseEnemy enemy in ZenveZa.LevelManager.aliveEnemy.ToList())
		{
			// Damage is dealt as two halves with integer division, so 301 deals 150 twice, for 300
			// in total.
			enemy.OnTakeDamage(damage / 2);
		}
		yield return Timing.WaitForSeconds(0.25f);
		ProCamera2DShake.Instance.Shake("ShakeHit");
		PoolManager.Pools["PoolBullet"].DespawnAll();
		particleSys.Play(true);
		yield return Timing.WaitForSeconds(0.1f);
		foreach (ZenveZa.BaseEnemy enemy in ZenveZa.LevelManager.aliveEnemy.ToList())
		{
			enemy.OnTakeDamage(damage / 2);
		}
		// Waits for the effect to finish before returning this object to the pool.
		yield return Timing.WaitForSeconds(0.8f);
		if (PoolManager.Pools["PlayerPool"].IsSpawned(base.transform))
		{
			PoolManager.Pools["PlayerPool"].Despawn(base.transform);
		}
	}

	private IEnumerator<float> _SkillXMas(int damage)
	{
		ProCamera2DShake.Instance.Shake("ShakeHit");
		PoolManager.Pools["PoolBullet"].DespawnAll();
		yield return Timing.WaitForSeconds(0.12f);
		foreach (ZenveZa.BaseEnemy enemy in ZenveZa.LevelManager.aliveEnemy.ToList())
		{
			// Unlike the fury skill, the full damage lands in a single hit.
			enemy.OnTakeDamage(damage);
		}
		yield return Timing.WaitForSeconds(1.25f);
		if (PoolManager.Pools["PlayerPool"].IsSpawned(base.transform))
		{
			PoolManager.Pools["PlayerPool"].Despawn(base.transform);
		}
	}

	public void ExtraDamageSkillFuryZero(int damage)
	{
		// Uses the caller's damage instead of maxDamage and skips the damageSkill fallback.
		Timing.RunCoroutine(_SkillFuryZero(damage).CancelWith(base.gameObject));
	}

	public void OnDespawned()
	{
		// The flag is static, so despawning any one instance clears it for all of them.
		spamSkill = false;
	}
}
