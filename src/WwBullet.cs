/*
 * Pairs with a pooled UbhBullet. Entering a trigger tagged "DeadZoneBullet" sends the bullet back
 * to UbhObjectPool. DespawnBulletWithExp first spawns its explosion effect from "ExplosionPool" at
 * the bullet's position.
 */
using PathologicalGames;
using UnityEngine;

using Sirenix.OdinInspector;

public class WwBullet : MonoBehaviour {

	public TypeBullet typeBullet;
	public ParticleSystem explosion;

	[ValueDropdown("LevelGunValue")]
	public int levelBullet;

	[ValueDropdown("ValueTypeDamageTag")]
	public string targetDamageTag;

	/// <summary>
	/// These arrays feed the Odin dropdowns, so in the inspector levelBullet is limited to 0 to 3
	/// and targetDamageTag to the two tags.
	/// </summary>
	private int[] LevelGunValue = new int[]{0,1,2,3};
	private string[] ValueTypeDamageTag = new string[]{"PlayerPos", "Enemy"};

	private UbhBullet comBulletHell;

	private void Awake()
	{
		comBulletHell = this.GetComponent<UbhBullet>();
	}

	private void OnTriggerEnter2D(Collider2D c)
	{
		if(c.CompareTag("DeadZoneBullet"))
		{
			DespawnBullet();
		}
	}

	public void DespawnBullet()
	{
		// A call on an inactive bullet does nothing, so nothing is released to the pool for it.
		if(this.gameObject.activeInHierarchy)
			UbhSingletonMonoBehavior<UbhObjectPool>.instance.ReleaseBullet(comBulletHell, false);
	}

	public void DespawnBulletWithExp()
	{
		if(this.gameObject.activeInHierarchy)
		{
			PoolManager.Pools ["ExplosionPool"].Spawn (explosion, this.transform.position, Quaternion.identity);
			UbhSingletonMonoBehavior<UbhObjectPool>.instance.ReleaseBullet(comBulletHell, false);
		}
	}

	public enum TypeBullet
	{
		PBulletNormal,
		PBulletMissile,
		PBulletWingMan,
		PBulletSkillSpecial,
		PBulletSkillSpecialNotDestroy
	}

}
