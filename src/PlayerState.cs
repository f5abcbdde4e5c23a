/*
 * Runs the player's weapon progression, shields, skills and hit handling. Setting LevelGunNumber
 * turns off the previous gun in listSoreGun and calls StateGunPower. StateGunPower either turns on
 * the gun at the new index, spawning a wingman from level 1, or at level 5 enters MaxPowerLevel
 * and starts the timed max-power coroutine. Coroutines are tagged with the FLAG strings so that
 * later calls can kill a running one, and OnDespawned kills three of them. Shield use, skill use
 * and collisions spend counts held by PlayerHealth and update HudManager statistics.
 */
using System.Collections.Generic;
using DarkTonic.MasterAudio;
using Spine;
using Spine.Unity;
using DG.Tweening;
using MovementEffects;
using MoreMountains.Tools;
using PathologicalGames;
using ZenveZa;
using UnityEngine;

public class PlayerState : MonoBehaviour
{
	public enum StateGunLevel
	{
		Normal = 0,
		MaxPowerLevel = 1
	}

	/// <summary>
	/// These are MEC coroutine tags. Runs that share a tag can be stopped together with
	/// Timing.KillCoroutines.
	/// </summary>
	private static readonly string FLAG_MAX_POWER = "MAX_POWER";

	private static readonly string FLAG_SHIELD_ACTIVE = "SHIELD_ACTIVE";

	private static readonly string FLAG_PROTECT_PLANE = "PROTECT_PLANE";

	private static readonly string FLAG_STATE_GUN = "AUTO_STATE_GUN";

	public StateGunLevel stateGunLevel;

    public GameObject shieldObj;

	private int _levelGunNumber;

	private PlayerHealth playerH;

	public GunManager gunManagerMissile;

	/// <summary>
	/// The list is indexed by LevelGunNumber from 0 to 5, so it needs at least six entries.
	/// </summary>
	public List<GunManager> listSoreGun;

	public DataAttributePlayer attributePlayer;

	public BoxCollider2D boxMagnetic;

	private Transform transformWingman;

	private WingMan wingmanCom;

	private float durationMaxPowerUp;

	public SkeletonAnimation wingAnimation;

	private MeshRenderer meshWing;

	private bool useShieldActive;

	private static readonly string TAG_EnemyBullet = "EnemyBullet";

	private static readonly string TAG_Enemy = "Enemy";

	public int LevelGunNumber
	{
		get
		{
			return _levelGunNumber;
		}
		set
		{
			_levelGunNumber = value;
			// This turns off the gun at the new value minus one, which is the previous level when
			// the level rises by one. For example, setting 3 turns off gun 2, and StateGunPower
			// then turns on gun 3.
			if (LevelGunNumber > 0)
			{
				int index = LevelGunNumber - 1;
				listSoreGun[index].DeactiveGunController();
			}
			// A value above 5 runs the setter again with 5, so StateGunPower runs twice in that
			// case.
			if (LevelGunNumber > 5)
			{
				LevelGunNumber = 5;
			}
			StateGunPower();
		}
	}

	private void Start()
	{
		playerH = GetComponentInChildren<PlayerHealth>();
		meshWing = wingAnimation.GetComponent<MeshRenderer>();
	}

	public void StateGunPower()
	{
		if (stateGunLevel == StateGunLevel.Normal)
		{
			if (LevelGunNumber < 5)
			{
				// The wingman is spawned once, at the first level of 1 or more, and is reused
				// until transformWingman is cleared.
				if (transformWingman == null && LevelGunNumber >= 1)
				{
					transformWingman = PoolManager.Pools["PlayerPool"].Spawn(attributePlayer.storeWingMan[0].gunWingman);
					wingmanCom = transformWingman.GetComponent<WingMan>();
					transformWingman.position = base.transform.position;
				}
				listSoreGun[LevelGunNumber].ActiveGunController();
			}
			else if (LevelGunNumber == 5)
			{
				// Reaching level 5 does not turn on gun 5 here. _DelayMaxPowerGun does that one
				// frame later.
				stateGunLevel = StateGunLevel.MaxPowerLevel;
				Timing.KillCoroutines(FLAG_MAX_POWER);
				Timing.RunCoroutine(_DelayMaxPowerGun().CancelWith(base.gameObject), FLAG_MAX_POWER);
			}
		}
		else if (stateGunLevel == StateGunLevel.MaxPowerLevel)
		{
			Debug.Log("FULL MAX POWER KEEP");
			// Each call while in MaxPowerLevel kills and restarts the max-power coroutine, so its
			// wait starts over.
			Timing.KillCoroutines(FLAG_MAX_POWER);
			Timing.RunCoroutine(_DelayMaxPowerGun().CancelWith(base.gameObject), FLAG_MAX_POWER);
		}
	}

	private IEnumerator<float> _DelayMaxPowerGun()
	{
		// The branch is chosen by menuIsHere. When it is true, max power lasts a fixed 3 s, then
		// the wingman is despawned and NewStatePlane restarts the climb. Otherwise, max power
		// lasts durationMaxPowerUp, updates the HUD, and drops back to level 4. Neither branch
		// runs unless LevelGunNumber is 5.
		if (DataEntitySys.Instance.menuIsHere && LevelGunNumber == 5)
		{
			meshWing.enabled = true;
			wingAnimation.AnimationState.SetAnimation(0, "start", false);
			wingAnimation.AnimationState.AddAnimation(0, "idle", true, 0f);

			yield return Timing.WaitForOneFrame;
			wingmanCom.ExeGunLevelOne(0);
			wingmanCom.ExeGunLevelTwo(1);
			listSoreGun[LevelGunNumber].ActiveGunController();

			yield return Timing.WaitForSeconds(3f);
			wingAnimation.AnimationState.SetAnimation(0, "end", false);
			yield return Timing.WaitForSeconds(1.1f);
			// The pool is checked first, because the wingman may already have been returned to it.
			if (PoolManager.Pools["PlayerPool"].IsSpawned(transformWingman))
			{
				PoolManager.Pools["PlayerPool"].Despawn(transformWingman);
			}

			listSoreGun[LevelGunNumber].DeactiveGunController();
			transformWingman = null;
			wingmanCom = null;
			// This is the last step. NewStatePlane kills FLAG_MAX_POWER, which is the tag of this
			// coroutine, and then starts _AutoState to climb from level 0 again.
			NewStatePlane();
		}
		else if (!DataEntitySys.Instance.menuIsHere && LevelGunNumber == 5)
		{
			MasterAudio.PlaySound("PowUp_01");
			durationMaxPowerUp = DataEntitySys.Instance.durationMaxPowerUp;
			HudManager.NumberMaxPowerUpReceived++;
			Singleton<HudManager>.Instance.RunFillBarMaxPowerUp(durationMaxPowerUp);
			meshWing.enabled = true;
			wingAnimation.AnimationState.SetAnimation(0, "start", false);
			wingAnimation.AnimationState.AddAnimation(0, "idle", true, 0f);
			yield return Timing.WaitForOneFrame;
			wingmanCom.ExeGunLevelOne(0);
			wingmanCom.ExeGunLevelTwo(1);
			listSoreGun[LevelGunNumber].ActiveGunController();
			yield return Timing.WaitForSeconds(durationMaxPowerUp);
			wingAnimation.AnimationState.SetAnimation(0, "end", false);
			wingmanCom.ExeGunLevelOne(1);
			wingmanCom.ExeGunLevelTwo(0);
			listSoreGun[LevelGunNumber].DeactiveGunController();
			// The state is set to Normal before 4 is assigned, so the setter turns on gun 4
			// instead of restarting max power. The setter also turns off gun 3.
			stateGunLevel = StateGunLevel.Normal;
			LevelGunNumber = 4;
			yield return Timing.WaitForSeconds(1.2f);
			// The wing mesh is hidden 1.2 s after the end animation starts.
			meshWing.enabled = false;
		}
	}

	public void StartBaseShoting()
	{
		gunManagerMissile.ActiveGunController();
		// The wingman is cleared without being despawned, so the next level of 1 or more spawns a
		// new one.
		transformWingman = null;
		stateGunLevel = StateGunLevel.Normal;
		// Assigning 0 runs the setter. No gun is turned off at level 0, and StateGunPower turns on
		// gun 0.
		LevelGunNumber = 0;
	}

	public void StopAllStateShottingPlayer()
	{
		Timing.KillCoroutines(FLAG_MAX_POWER);
		// The auto-climb coroutine and the wingman are removed only when menuIsHere is true.
		// Otherwise the wingman stays and its guns are only switched off further down.
		if (DataEntitySys.Instance.menuIsHere)
		{
			Timing.KillCoroutines(FLAG_STATE_GUN);
			if (PoolManager.Pools["PlayerPool"].IsSpawned(transformWingman))
			{
				PoolManager.Pools["PlayerPool"].Despawn(transformWingman);
			}
		}
		if (meshWing != null)
		{
			meshWing.enabled = false;
		}
		listSoreGun[LevelGunNumber].DeactiveGunController();
		gunManagerMissile.DeactiveGunController();
		if (transformWingman != null)
		{
			wingmanCom.ExeGunLevelOne(0);
			wingmanCom.ExeGunLevelTwo(0);
		}
	}

	public void StartAllStateShottingPlayer()
	{
		Timing.KillCoroutines(FLAG_MAX_POWER);
		// Level 5 is dropped to 4 before the guns are turned on again, so gun 4 is turned on
		// rather than gun 5.
		if (LevelGunNumber >= 5)
		{
			LevelGunNumber = 4;
		}
		listSoreGun[LevelGunNumber].ActiveGunController();
		gunManagerMissile.ActiveGunController();
		if (transformWingman != null)
		{
			// Only the wingman's level-one gun is turned back on.
			wingmanCom.ExeGunLevelOne(1);
		}
	}

	public void PlayerDead()
	{
		meshWing.enabled = false;
		StopAllStateShottingPlayer();
		// Kill(true) completes the HUD tweens before removing them, so the bars jump to their end
		// state instead of freezing partway.
		Singleton<HudManager>.Instance.tweenFillbarCooldownShield.Kill(true);
		Singleton<HudManager>.Instance.tweenFillBarMaxPowerUp.Kill(true);
		if (transformWingman != null)
		{
			transformWingman.gameObject.SetActive(false);
		}
		shieldObj.SetActive(false);
		base.gameObject.SetActive(false);
	}

	public void PlayerReborn()
	{
		base.gameObject.SetActive(true);
		if (transformWingman != null)
		{
			transformWingman.gameObject.SetActive(true);
		}
		StartAllStateShottingPlayer();
		// Being reborn gives the same 3 s protection as losing a life.
		ProtectedPlane();
	}

	/// <summary>
	/// PoolManager sends this message when the object returns to the pool.
	/// </summary>
	protected virtual void OnDespawned()
	{
		Timing.KillCoroutines(FLAG_MAX_POWER);
		Timing.KillCoroutines(FLAG_SHIELD_ACTIVE);
		Timing.KillCoroutines(FLAG_STATE_GUN);
	}

	public void NewStatePlane()
	{
		if (meshWing != null)
		{
			meshWing.enabled = false;
		}
		StopAllStateShottingPlayer();
		Timing.RunCoroutine(_AutoState().CancelWith(base.gameObject), FLAG_STATE_GUN);
	}

	private IEnumerator<float> _AutoState()
	{
		// The climb waits 0.5 s, resets to level 0, then raises the level every 2 s. The fifth
		// step reaches level 5 at 10.5 s and starts max power.
		yield return Timing.WaitForSeconds(0.5f);
		StartBaseShoting();
		for (int i = 0; i < 5; i++)
		{
			yield return Timing.WaitForSeconds(2f);
			LevelGunNumber++;
		}
	}

	public void PowerShieldActive()
	{
		// useShieldActive blocks another activation until _RunShieldActive clears it when the
		// shield ends.
		if (!useShieldActive)
		{
			useShieldActive = true;
			// In-game shields are spent before stored ones. Only spending a stored shield changes
			// DataEntitySys and saves it.
			if (playerH.ValueNumberShieldInGame > 0)
			{
				playerH.ValueNumberShieldInGame--;
				HudManager.HasUseSkills = true;
				HudManager.NumberHasUseShields++;
				RunShieldActive();
				FirebaseLogger.LogButtonClick("InGame", "Shield_Active");
			}
			else if (playerH.Shield > 0)
			{
				playerH.Shield--;
				DataEntitySys.Instance.dataPlayer.currentShield--;
				DataEntitySys.Instance.SaveEntityPlayer();
				HudManager.HasUseSkills = true;
				HudManager.NumberHasUseShields++;
				RunShieldActive();
				FirebaseLogger.LogButtonClick("InGame", "Shield_Active");
			}
			else
			{
				// With nothing to spend, the flag is reset so the next press can try again.
				useShieldActive = false;
			}
		}
	}

	public void RunShieldActive()
	{
		float durationShield = playerH.DurationShield;
		shieldObj.SetActive(true);
		// The HUD bar runs for DataEntitySys.durationShield, while the shield lasts
		// playerH.DurationShield, which may be scaled by the buff. The two can therefore differ.
		Singleton<HudManager>.Instance.RunFillBarCooldownShield(DataEntitySys.Instance.durationShield);
		Timing.KillCoroutines(FLAG_SHIELD_ACTIVE);
		// Killing FLAG_PROTECT_PLANE stops a running 3 s protection timer from hiding the newly
		// raised shield early.
		Timing.KillCoroutines(FLAG_PROTECT_PLANE);
		Timing.RunCoroutine(_RunShieldActive(durationShield).CancelWith(base.gameObject), FLAG_SHIELD_ACTIVE);
	}

	private IEnumerator<float> _RunShieldActive(float delay)
	{
		yield return Timing.WaitForSeconds(delay);
		useShieldActive = false;
		shieldObj.SetActive(false);
	}

	public void ActiveSkillPlane()
	{
		// Skills follow the same order as shields: in-game skills first, then stored ones, which
		// are also saved.
		if (playerH.ValueNumberSkillInGame > 0)
		{
			playerH.ValueNumberSkillInGame--;
			PersistentSingleton<AchievementBuffRewarder>.Instance.ProcessAchievementsKey(6, 1);
			HudManager.HasUseSkills = true;
			HudManager.NumberHasUseSkills++;
			SpawnSpecialSkill();
			FirebaseLogger.LogButtonClick("InGame", "Skill_Active");
		}
		else if (playerH.Skill > 0)
		{
			playerH.Skill--;
			PersistentSingleton<AchievementBuffRewarder>.Instance.ProcessAchievementsKey(6, 1);
			DataEntitySys.Instance.dataPlayer.currentSkill--;
			DataEntitySys.Instance.SaveEntityPlayer();
			HudManager.HasUseSkills = true;
			HudManager.NumberHasUseSkills++;
			SpawnSpecialSkill();
			FirebaseLogger.LogButtonClick("InGame", "Skill_Active");
		}
		else
		{
			// The spamSkill flag is cleared when no skill is left to use.
			SkillCallSupport.spamSkill = false;
		}
	}

	public void SpawnSpecialSkill()
	{
		Transform skill = PoolManager.Pools["PlayerPool"].Spawn(attributePlayer.specialSkill.transform, base.transform.position, Quaternion.identity);
		skill.GetComponent<SkillCallSupport>().CallSkill();
	}

	public void ProtectedPlane()
	{
		// Both shield coroutines are killed, so only the new 3 s timer decides when shieldObj is
		// hidden.
		Timing.KillCoroutines(FLAG_SHIELD_ACTIVE);
		Timing.KillCoroutines(FLAG_PROTECT_PLANE);
		shieldObj.SetActive(true);
		Timing.RunCoroutine(_ProtectedPlane().CancelWith(base.gameObject), FLAG_PROTECT_PLANE);
	}

	private IEnumerator<float> _ProtectedPlane()
	{
		yield return Timing.WaitForSeconds(3f);
		shieldObj.SetActive(false);
	}

	private void OnTriggerEnter2D(Collider2D c)
	{
		if (c.CompareTag(TAG_EnemyBullet))
		{
            // An enemy bullet is always despawned on contact, even when playerCanDead turns damage
            // off. Touching an enemy body only causes damage.
            if (PlayerHealth.playerCanDead)
			{
				playerH.SubtractHealth();
			}
			WwBullet bullet = c.GetComponent<WwBullet>();
			if (bullet != null)
			{
				bullet.DespawnBullet();
			}
		}
		else if (c.CompareTag(TAG_Enemy) && PlayerHealth.playerCanDead)
		{
			playerH.SubtractHealth();
		}
	}
}
