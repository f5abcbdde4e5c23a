/*
 * Gives a skill's child object contact effects: touching an enemy deals a fixed 500 damage, and
 * touching an enemy bullet despawns it. The HP value starts at maxHP.
 */
using ZenveZa;
using UnityEngine;

public class SkillChild : MonoBehaviour
{
	public int maxHP;

	private int _hpChild;

	private string tagEnemy = "Enemy";

	private string tagEnemyBulet = "EnemyBullet";

	public int HPChildValue
	{
		get
		{
			return _hpChild;
		}
		set
		{
			_hpChild = value;
		}
	}

	private void Start()
	{
		_hpChild = maxHP;
	}

	private void OnTriggerEnter2D(Collider2D col)
	{
		if (col.CompareTag(tagEnemy))
		{
			col.GetComponent<BaseEnemy>().OnTakeDamage(500);
		}
		else if (col.CompareTag(tagEnemyBulet))
		{
			WwBullet component = col.GetComponent<WwBullet>();
			if (component != null)
			{
				component.DespawnBullet();
			}
		}
	}
}
