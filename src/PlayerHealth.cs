/*
 * Holds the player's lives, stored shields and skills, in-game shield and skill counts, and gem
 * counts. Most setters pass the new value to HudManager or to the ChangeGem callback.
 * SetupShieldAndSkill loads the stored shield and skill counts and the shield duration from
 * DataEntitySys when menuIsHere is false. SubtractHealth, which PlayerState calls on hits, removes
 * a life and shakes the camera. It then either ends the game when lives drop below zero or asks
 * PlayerState to protect the plane.
 */
using DarkTonic.MasterAudio;
using MoreMountains.Tools;
using System;

using Spine.Unity;
using Com.LuisPedroFonseca.ProCamera2D;

using UnityEngine;
using PathologicalGames;
using Sirenix.OdinInspector;
using ZenveZa;
using ZenveZa.QuickAccess;

public class PlayerHealth : APlayerHealth
{
	public GameObject explosionPrefab;

	public static bool PlayerCanTakeItem = true;

	/// <summary>
	/// This flag is static, so it gates damage for every instance. PlayerState checks it before it
	/// calls SubtractHealth.
	/// </summary>
	public static bool playerCanDead = true;

	[HideInInspector]
	public PlayerState playerS;

	private float _durationMaxPowerUp;

	private float _durationSkill;

	private float _durationShield;

	private int _live;

	private int _shield;

	private int _skill;

	[HideInInspector]
	private int _currentGems;

	public Action<int> ChangeGem;

	[SerializeField]
	private int _currentGemSpecial;

	private int _numberShieldIngame;

	private int _numberSkillInGame;

	public int ValueCGems
	{
		get
		{
			return _currentGems;
		}
		set
		{
			_currentGems = value;
			// ChangeGem is invoked without a null check, so a subscriber must be set before any
			// gem value is assigned.
			ChangeGem(ValueCGems);
		}
	}

	public float DurationMaxPowerUp
	{
		get
		{
			return _durationMaxPowerUp;
		}
		set
		{
			_durationMaxPowerUp = value;
		}
	}

	public float DurationShield
	{
		get
		{
			return _durationShield;
		}
		set
		{
			_durationShield = value;
		}
	}

	public int Live
	{
		get
		{
			return _live;
		}
		set
		{
			_live = value;
			// Lives are capped at 3 but have no lower bound. Assigning 5 stores 5, then runs the
			// setter again with 3, so ShowLive runs twice, with 3 both times.
			if (Live > 3)
			{
				Live = 3;
			}
			Singleton<HudManager>.Instance.ShowLive(Live);
		}
	}

	public int Shield
	{
		get
		{
			return _shield;
		}
		set
		{
			_shield = value;
			// A negative value runs the setter again with 0. The HUD then shows 0 twice.
			if (Shield < 0)
			{
				Shield = 0;
			}
			Singleton<HudManager>.Instance.ShowShield(Shield);
		}
	}

	public int Skill
	{
		get
		{
			return _skill;
		}
		set
		{
			_skill = value;
			if (Skill < 0)
			{
				Skill = 0;
			}
			Singleton<HudManager>.Instance.ShowSkill(Skill);
		}
	}

	public int ValueCGemSpecial
	{
		get
		{
			return _currentGemSpecial;
		}
		set
		{
			_currentGemSpecial = value;
			// This uses the same ChangeGem callback as ValueCGems, so the argument alone does not
			// show which count changed.
			ChangeGem(ValueCGemSpecial);
		}
	}

	private void Start()
	{
		playerS = GetComponentInParent<PlayerState>();
	}

	public void SetupShieldAndSkill()
	{
		if (!DataEntitySys.Instance.menuIsHere)
		{
			Shield = DataEntitySys.Instance.dataPlayer.currentShield;
			Skill = DataEntitySys.Instance.dataPlayer.currentSkill;
			DurationShield = DataEntitySys.Instance.durationShield;
			// The shield duration is multiplied by the achievement buff only when keyA equals 2.
			if (Singleton<SetupDataLevel>.Instance.keyA == 2)
			{
				DurationShield *= PersistentSingleton<AchievementBuffRewarder>.Instance.dataBuff.durationBuffShield;
			}
			if (Shield < 0)
			{
				Shield = 0;
			}
			if (Skill < 0)
			{
				Skill = 0;
			}
		}
	}

	public int ValueNumberShieldInGame
	{
		get
		{
			return _numberShieldIngame;
		}
		set
		{
			_numberShieldIngame = value;
			Singleton<HudManager>.Instance.ChangeShieldInGame(ValueNumberShieldInGame);
		}
	}

	public int ValueNumberSkillInGame
	{
		get
		{
			return _numberSkillInGame;
		}
		set
		{
			_numberSkillInGame = value;
			Singleton<HudManager>.Instance.ChangeSkillInGame(ValueNumberSkillInGame);
		}
	}

	public void ActiveShield()
	{
		ValueNumberShieldInGame++;
	}

	public void ActiveSkill()
	{
		ValueNumberSkillInGame++;
	}

	public void SubtractHealth()
	{
		// playerCanTakeDamage is false while PlayerShield is enabled, so hits during a shield cost
		// nothing.
		if (playerCanTakeDamage)
		{
			Live--;
			HudManager.HasShootDown = true;
			Singleton<HudManager>.Instance.RunTweenRedHit();
			ProCamera2DShake.Instance.Shake("ShakeHit");
			// Lives count down past zero before the game ends. With 3 lives, the hits that leave
			// 2, 1 and 0 each give a protection shield, and the fourth hit ends the game.
			if (Live < 0)
			{
				MasterAudio.PlaySound("Explode01");
				if (explosionPrefab != null)
				{
					Fu.SpawnExplosion(explosionPrefab, base.transform.position, Quaternion.identity);
				}
				// The null check is needed because there may be no listener for the game state
				// event.
				if (LevelManager.OnGameStateChange != null)
				{
					LevelManager.OnGameStateChange(GameStateType.Disconnected);
				}
			}
			else
			{
				SpawnAfterDie();
			}
		}
	}

	private void SpawnAfterDie()
	{
		playerS.ProtectedPlane();
	}
}
