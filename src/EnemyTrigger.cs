/*
 * Routes hits on an enemy's collider to its BaseEnemy. A DeadZone contact kills the enemy with
 * EnemyKilledBy.DeadZone, and player bullets deal damage chosen by bullet type. Start runs a
 * coroutine that computes those damage values from the current plane's attributes and upgrade
 * multipliers in the DataEntitySys singleton. Bullet hits count only after that coroutine has run
 * and while SafeEnemy has not switched damage off.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using ZenveZa;
using Sirenix.OdinInspector;
using MoreMountains.Tools;
using MovementEffects;

public class EnemyTrigger : MonoBehaviour
{
	public BaseEnemy	m_BaseEnemy;
	[DisplayAsString]
	public int damageBulletMissile;
	[DisplayAsString]
	public int damageBulletWingMan;
	[DisplayAsString]
	public int damageBulletSkillSpecial;
	[DisplayAsString]
	public List<int> damageBulletNormal = new List<int> ();
	private bool enemyCanTakeDamage;
	// Use this for initialization
	void Start ()
	{
		Timing.RunCoroutine (SetupDamageBullet ().CancelWith (gameObject));
	}

	void OnTriggerEnter2D (Collider2D col)
	{
		if (col.CompareTag ("DeadZone")) {
			// The dead zone kills the enemy whether or not bullet damage is enabled.
			m_BaseEnemy.Die (EnemyKilledBy.DeadZone);
		} else if (col.CompareTag ("PlayerBullet")) {
			// The hit sound plays for every player bullet, even while damage is switched off.
			DarkTonic.MasterAudio.MasterAudio.PlaySound ("Enemy_trungdan");
			WwBullet b = col.GetComponent<WwBullet> ();
			if (enemyCanTakeDamage) {
				if (b.typeBullet.Equals (WwBullet.TypeBullet.PBulletNormal)) {
					int damage = damageBulletNormal [b.levelBullet];
					m_BaseEnemy.OnTakeDamage (damage);
					b.DespawnBulletWithExp ();
				} else if (b.typeBullet.Equals (WwBullet.TypeBullet.PBulletMissile)) {
					m_BaseEnemy.OnTakeDamage (damageBulletMissile);
					b.DespawnBulletWithExp ();
				} else if (b.typeBullet.Equals (WwBullet.TypeBullet.PBulletWingMan)) {
					m_BaseEnemy.OnTakeDamage (damageBulletWingMan);
					b.DespawnBulletWithExp ();
				} else if (b.typeBullet.Equals (WwBullet.TypeBullet.PBulletSkillSpecial)) {
					m_BaseEnemy.OnTakeDamage (damageBulletSkillSpecial);
					b.DespawnBulletWithExp ();
				} else if (b.typeBullet.Equals (WwBullet.TypeBullet.PBulletSkillSpecialNotDestroy)) {
					// The not-destroy special bullet deals damage but is not despawned.
					m_BaseEnemy.OnTakeDamage (damageBulletSkillSpecial);
				}
			}
		}
	}

	IEnumerator<float> SetupDamageBullet ()
	{
		int idPlane = PersistentSingleton<DataEntitySys>.Instance.dataPlayer.currentPlane;
		DataAttributePlayer data = PersistentSingleton<DataEntitySys>.Instance.listAttrPlane [idPlane];
		damageBulletMissile = data.damageMissile + (int)(data.damageMissile * PersistentSingleton<DataEntitySys>.Instance.damageMissile);
		damageBulletWingMan = data.damageGunWingMan + (int)(data.damageGunWingMan * PersistentSingleton<DataEntitySys>.Instance.damageWingMan);
		foreach (LevelGunStandard item in data.levelGun) {
			if (item != null) {
				// A damageGunStandard of 15 with a multiplier of 0.5 gives 15 + (int)7.5 = 22.
				int damage = item.damageGunStandard + (int)(item.damageGunStandard * PersistentSingleton<DataEntitySys>.Instance.damageGunStandard);
				damageBulletNormal.Add (damage);
			}
		}
		if (idPlane.Equals (1)) {
			damageBulletSkillSpecial = (int)(PersistentSingleton<DataEntitySys>.Instance.damageSkill [1]);
		} else if (idPlane.Equals (2)) {
			damageBulletSkillSpecial = (int)(PersistentSingleton<DataEntitySys>.Instance.damageSkill [2]);
		} else if (idPlane.Equals (3)) {
			damageBulletSkillSpecial = (int)(PersistentSingleton<DataEntitySys>.Instance.damageSkill [3]);
		} else if (idPlane.Equals (0)) {
			damageBulletSkillSpecial = (int)(PersistentSingleton<DataEntitySys>.Instance.damageSkill [0]);
		} else if (idPlane.Equals (5)) {
			damageBulletSkillSpecial = (int)(PersistentSingleton<DataEntitySys>.Instance.damageSkill [0]);
		}
		enemyCanTakeDamage = true;
		yield return Timing.WaitForOneFrame;
	}

	/// <summary>
	/// While switched off, bullets pass through with no damage and no despawn until UnsafeEnemy is
	/// called.
	/// </summary>
	public void SafeEnemy ()
	{
		enemyCanTakeDamage = false;
	}

	public void UnsafeEnemy ()
	{
		enemyCanTakeDamage = true;
	}
}
