/*
 * Plays a scripted series of named waves through FreeWaveDesign, each aimed at this manager's
 * transform. After each entry it waits delayNextTurn seconds before the next, and the coroutine
 * stops if this GameObject is destroyed.
 */
using UnityEngine;
using System.Collections.Generic;
using MoreMountains.Tools;
using ZenveZa;
using MovementEffects;
using Sirenix.OdinInspector;

public class NoelInGameManager : Singleton<NoelInGameManager>
{
    public List<DataWaveNoel> dataNoel;

    public void CallTurn(string nameTurn)
    {
        FreeWaveDesign.Instance.StartTurn(nameTurn, this.transform);
    }

    [Button(ButtonSizes.Small)]
    public void StartEventNoel()
    {
        Timing.RunCoroutine(_TimerStartEventNoel().CancelWith(gameObject));
    }
    IEnumerator<float> _TimerStartEventNoel()
    {
        foreach (var wave in dataNoel)
        {
            FreeWaveDesign.Instance.StartTurn(wave.nameTurn, this.transform);
            // The delay counts from the start of this wave, not from its end.
            yield return Timing.WaitForSeconds(wave.delayNextTurn);
        }
    }

    [System.Serializable]
    public class DataWaveNoel
    {
        public float delayNextTurn;
        public string nameTurn;
    }
}
