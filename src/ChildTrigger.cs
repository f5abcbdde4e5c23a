/*
 * Gives a destructible child part its own hit points and applies player bullet damage to it. Start
 * launches a coroutine that reads the current plane's attributes and upgrade multipliers from the
 * DataEntitySys singleton and fills the damage value for each bullet type; OnTriggerEnter2D
 * accepts hits only after that has run. Each accepted hit goes through OnTakeDamage, which flashes
 * the avatar and lowers currentHP. When HP reaches zero or below, GunDead hides the object, fires
 * eventGunDead, spawns the explosion and decrements the manager's child-gun counter.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Com.LuisPedroFonseca.ProCamera2D;
using ZenveZa;
using Sirenix.OdinInspector;
using MoreMountains.Tools;
using UnityEngine.Events;
using MovementEffects;

public class ChildTrigger : MonoBehaviour
{
	public int			maxHP;
	public MultiTwoManager manager;
	[Header ("Avatar Blink")]
	public SpriteRenderer 	avatar;
	/// <summary>
	/// Set from maxHP in Start and lowered only by OnTakeDamage.
	/// </summary>
	int currentHP;
	bool enemyCanTakeDamage;
	[DisplayAsString]
	public int damageBulletMissile;
	[DisplayAsString]
	public int damageBulletWingMan;
	[DisplayAsString]
	public int damageBulletSkillSpecial;
	string tagPlayerBullet = "PlayerBullet";
	/// <summary>
	/// Holds one entry per LevelGunStandard in the plane's levelGun, in order, so a normal bullet's
	/// levelBullet must be a valid index into it.
	/// </summary>
	List<int> damageBulletNormal = new List<int> ();
	public bool shakeCamera;
	public GameObject dieExplosion;
	public UnityEvent eventGunDead;

	// Use this for initialization
	void Start ()
	{
		Timing.RunCoroutine (SetupDamageBullet ().CancelWith (gameObject));
		currentHP = maxHP;
	}

	void OnTriggerEnter2D (Collider2D col)
	{
		if (col.CompareTag (tagPlayerBullet)) {
			WwBullet b = col.GetComponent<WwBullet> ();
			// Stays false until SetupDamageBullet has filled the damage fields, so bullets
			// arriving before then pass through with no damage and no despawn.
			if (enemyCanTakeDamage) {
				if (b.typeBullet.Equals (WwBullet.TypeBullet.PBulletNormal)) {
					int damage = damageBulletNormal [b.levelBullet];
					OnTakeDamage (damage);
					b.DespawnBulletWithExp ();
				} else if (b.typeBullet.Equals (WwBullet.TypeBullet.PBulletMissile)) {
					OnTakeDamage (damageBulletMissile);
					b.DespawnBulletWithExp ();
				} else if (b.typeBullet.Equals (WwBullet.TypeBullet.PBulletWingMan)) {
					OnTakeDamage (damageBulletWingMan);
					b.DespawnBulletWithExp ();
				} else if (b.typeBullet.Equals (WwBullet.TypeBullet.PBulletSkillSpecial)) {
					OnTakeDamage (damageBulletSkillSpecial);
					b.DespawnBulletWithExp ();
				} else if (b.typeBullet.Equals (WwBullet.TypeBullet.PBulletSkillSpecialNotDestroy)) {
					OnTakeDamage (damageBulletSkillSpecial);
				}
			}
		}
	}

	private void OnTakeDamage (int damage)
	{
		// GunDead deactivates the object, so any later hit fails this check and GunDead runs at
		// most once per activation.
		if (gameObject.activeInHierarchy) {
			if (avatar != null) {
				// Reading .material gives this renderer its own material instance, so the flash
				// does not tint other sprites that share the material; a LeanTween delayed call
				// clears the flash after 0.1 s.
				avatar.material.SetFloat ("_FlashAmount", 0.3f);
				LeanTween.delayedCall (0.1f, () => {
					avatar.material.SetFloat ("_FlashAmount", 0f);
				});
			}
			currentHP -= damage;
			// With maxHP 100, hits of 60 and 50 leave 40 and then -10, and the second hit calls
			// GunDead.
			if (currentHP <= 0) {
				GunDead ();
			}
		}
	}

	void GunDead ()
	{
		gameObject.SetActive (false);
		eventGunDead.Invoke ();
		Fu.SpawnExplosion (dieExplosion, transform.position, Quaternion.identity);
		if (shakeCamera) {
			ProCamera2DShake.Instance.Shake ("ShakeHit");
		}
		manager.ValNumberGunChild--;
	}

	IEnumerator<float> SetupDamageBullet ()
	{
		int idPlane = PersistentSingleton<DataEntitySys>.Instance.dataPlayer.currentPlane;
		DataAttributePlayer data = PersistentSingleton<DataEntitySys>.Instance.listAttrPlane [idPlane];
		// Damage is the base plus the base times the upgrade multiplier, truncated. A base of 20
		// with a multiplier of 0.25 gives 20 + 5 = 25; with 0.33 it gives 20 + (int)6.6 = 26.
		damageBulletMissile = data.damageMissile + (int)(data.damageMissile * PersistentSingleton<DataEntitySys>.Instance.damageMissile);
		damageBulletWingMan = data.damageGunWingMan + (int)(data.damageGunWingMan * PersistentSingleton<DataEntitySys>.Instance.damageWingMan);
		foreach (LevelGunStandard item in data.levelGun) {
			int damage = item.damageGunStandard + (int)(item.damageGunStandard * PersistentSingleton<DataEntitySys>.Instance.damageGunStandard);
			damageBulletNormal.Add (damage);			
		}
		// Only plane ids 0 to 3 set the special damage; any other id leaves its previous value.
		if (idPlane.Equals (1)) {
			damageBulletSkillSpecial = (int)(PersistentSingleton<DataEntitySys>.Instance.damageSkill [1]);
		}else if(idPlane.Equals(2)){
			damageBulletSkillSpecial = (int)(PersistentSingleton<DataEntitySys>.Instance.damageSkill [2]);
		}else if(idPlane.Equals(3)){
			damageBulletSkillSpecial = (int)(PersistentSingleton<DataEntitySys>.Instance.damageSkill [3]);
		}else if(idPlane.Equals(0)){
			damageBulletSkillSpecial = (int)(PersistentSingleton<DataEntitySys>.Instance.damageSkill [0]);
		}
		enemyCanTakeDamage = true;
		yield return Timing.WaitForOneFrame;
	}
}
