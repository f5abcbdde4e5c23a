/*
 * Tracks progress toward praise notifications in a static counter that every instance shares. Each
 * assignment through ValueEnemyProgressTimer checks for the milestones 10, 25, 35, 45, 55 and 70,
 * and spawns the matching HudManager praise object into the notification pool at a fixed position.
 * Reaching 70 spawns the last praise object and resets the counter to 0, which starts the cycle
 * again.
 */
using DarkTonic.MasterAudio;
using MovementEffects;
using MoreMountains.Tools;
using PathologicalGames;
using Spine;
using Spine.Unity;
using DG.Tweening;
using UnityEngine;

public class PlayerAttribute : MonoBehaviour
{
	private static int numberEnemyProgressTimer;

	private static string namePoolNotify = "NotifyInGame";

	public static int ValueEnemyProgressTimer
	{
		get
		{
			return numberEnemyProgressTimer;
		}
		set
		{
			numberEnemyProgressTimer = value;
			// Milestones fire only on an exact match, so a counter that jumps past one, for
			// example from 9 to 11, skips that praise.
			if (ValueEnemyProgressTimer == 10)
			{
				PoolManager.Pools[namePoolNotify].Spawn(Singleton<HudManager>.Instance.praiseObject[0], new Vector3(-0.77f, 3.55f, 0f), Quaternion.identity);
			}
			else if (ValueEnemyProgressTimer == 25)
			{
				PoolManager.Pools[namePoolNotify].Spawn(Singleton<HudManager>.Instance.praiseObject[1], new Vector3(-0.77f, 3.55f, 0f), Quaternion.identity);
			}
			else if (ValueEnemyProgressTimer == 35)
			{
				PoolManager.Pools[namePoolNotify].Spawn(Singleton<HudManager>.Instance.praiseObject[2], new Vector3(0.11f, 3.55f, 0f), Quaternion.identity);
			}
			else if (ValueEnemyProgressTimer == 45)
			{
				PoolManager.Pools[namePoolNotify].Spawn(Singleton<HudManager>.Instance.praiseObject[3], new Vector3(0.64f, 3.55f, 0f), Quaternion.identity);
			}
			else if (ValueEnemyProgressTimer == 55)
			{
				PoolManager.Pools[namePoolNotify].Spawn(Singleton<HudManager>.Instance.praiseObject[4], new Vector3(-0.04f, 3.55f, 0f), Quaternion.identity);
			}
			else if (ValueEnemyProgressTimer == 70)
			{
				PoolManager.Pools[namePoolNotify].Spawn(Singleton<HudManager>.Instance.praiseObject[5], new Vector3(0.76f, 3.55f, 0f), Quaternion.identity);
				// Resetting through the property runs the setter again with 0, which matches no
				// milestone, so nothing else spawns.
				ValueEnemyProgressTimer = 0;
			}
		}
	}

	private void Start()
	{
		// The counter is static, so any instance that starts resets it for all instances.
		ValueEnemyProgressTimer = 0;
	}

	private void CalRewardTimerEnemyDie(int n)
	{
		// This writes the field directly and skips the setter, so subtracting never spawns praise.
		// The result is clamped at 0: 3 minus 5 gives 0.
		int remaining = numberEnemyProgressTimer - n;
		if (remaining < 0)
		{
			remaining = 0;
		}
		numberEnemyProgressTimer = remaining;
	}
}
