/*
 * Starts a wave and shows its warning. Boss waves switch the playlist to boss music and show a
 * pooled warning for durationShowWarningBoss seconds. Other waves spawn warningObject once at each
 * listed position. The wave's game object name is kept in the static nameWave.
 */
using System.Collections;
using System.Collections.Generic;
using DarkTonic.MasterAudio;
using MoreMountains.Tools;
using PathologicalGames;
using ZenveZa;
using Sirenix.OdinInspector;
using UnityEngine;
using DG.Tweening;
using MovementEffects;

public class WaveDesign : WaveManager
{
    [BoxGroup("WARNING", true, true)] public GameObject warningObject;
    [BoxGroup("WARNING")] public List<Vector2> positionWarning;
    [BoxGroup("WARNING")] public bool isBoss;
    [BoxGroup("WARNING")] [SerializeField] float durationShowWarningBoss = 3;
    public static string nameWave;
    const string nameBossFiile = "WarningBossSpine";

    public override void StartWave()
    {
        base.StartWave();
        nameWave = gameObject.name;
        if (isBoss)
        {
            // CancelWith stops the coroutine together with this game object.
            Timing.RunCoroutine(_ShowWarningBoss().CancelWith(this.gameObject));
        }
        else
        {
            if (warningObject != null)
            {
                Timing.RunCoroutine(_LoopWarning().CancelWith(this.gameObject));
            }
        }
    }
    IEnumerator<float> _ShowWarningBoss()
    {
        PersistentSingleton<DataEntitySys>.Instance.playlistBgCtrl.TriggerPlaylistClip("BossMusic");
        Transform warning = PoolManager.Pools["ExplosionPool"].Spawn(nameBossFiile, new Vector3(0, 3f, 0), Quaternion.identity);
        // Defaults to 3 seconds and can be set in the inspector.
        yield return Timing.WaitForSeconds(durationShowWarningBoss);
        PoolManager.Pools["ExplosionPool"].Despawn(warning);
    }

    IEnumerator<float> _LoopWarning()
    {
        for (int i = 0; i < positionWarning.Count; i++)
        {
            warningObject.SpawnExplosion(positionWarning[i], Quaternion.identity);
            // Spawns one warning per frame, so n positions take n frames.
            yield return Timing.WaitForOneFrame;
        }
    }
}
