/*
 * Shows the end-of-event summary: it counts the special-gem texts up from zero, then shows buttons
 * based on the remaining-replay counter stored in PlayerPrefs. RunAnimation has to run first,
 * because it loads that counter into the field that the button choice, ReplayLevel and the ad
 * callback all read and change. ReplayLevel spends one replay, saves the counter and reloads the
 * current level. A completed rewarded ad adds one replay and then goes through ReplayLevel.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DarkTonic.MasterAudio;
using DG.Tweening;
using EasyMobile;
using MoreMountains.Tools;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SumaryEventManager : Singleton<SumaryEventManager>
{
    public GameObject panelEvent;
    public Text txtNumberLeft;
    public Text txtNumberGemSpecialCollect;
    public Text txtNumberGemSpecialInStore;
    public Button btnHome;
    public Button btnFreeToPlay;
    public Button btnReplayLevel;
    public GameObject panelEventFistGamePlay;

    private int numberGemCollect;
    private int numberLeftSelectNewMode;
    private Sequence tweenGemSpecial;


    private void Start()
    {
        // Removing before adding keeps this instance's handler from being registered twice on the
        // static event.
        Advertising.RewardedAdCompleted -= CompleteViewAdsFreeToPlay;
        Advertising.RewardedAdCompleted += CompleteViewAdsFreeToPlay;
    }

    private void OnDestroy()
    {
        // The event is static, so without this it would keep calling into a destroyed object.
        Advertising.RewardedAdCompleted -= CompleteViewAdsFreeToPlay;
    }

    public void RunAnimation(int gemSpecialCollect)
    {
        numberGemCollect = gemSpecialCollect;
        // PlayerPrefs.GetInt returns 0 for a missing key, so a fresh install shows "0/3" and gets
        // Home plus FreeToPlay.
        numberLeftSelectNewMode = PlayerPrefs.GetInt("NumberLeftSelectNewMode");
        txtNumberLeft.text = numberLeftSelectNewMode + "/3";
        
        // Each run builds a new sequence. The collected-gem tween below is not appended to it, so
        // both counters animate together, and the wait covers only the 0.65 s store tween, which
        // is the longer of the two.
        tweenGemSpecial = DOTween.Sequence();
        StartCoroutine(SumaryGemSpecial());
    }

    IEnumerator SumaryGemSpecial()
    {
        txtNumberGemSpecialCollect.DOTextInt(0, numberGemCollect, 0.5f);
        tweenGemSpecial.Append(txtNumberGemSpecialInStore.DOTextInt(0,
            PersistentSingleton<DataEntitySys>.Instance.dataPlayer.currentGemSpecial, 0.65f));
        yield return tweenGemSpecial.WaitForCompletion();

        // With replays left, the player can replay directly; at zero, the free-to-play (ad) button
        // replaces replay.
        if (numberLeftSelectNewMode > 0)
        {
            btnHome.gameObject.SetActive(true);
            btnReplayLevel.gameObject.SetActive(true);
        }
        else
        {
            btnHome.gameObject.SetActive(true);
            btnFreeToPlay.gameObject.SetActive(true);
        }
    }

    public void GoBackHomeMenu()
    {
        TinyTeam.UI.TTUIPage.ClosePage();
        // Named MEC coroutines are killed before the scene load so their timers do not fire during
        // or after it.
        MovementEffects.Timing.KillCoroutines("BackResult");
        MovementEffects.Timing.KillCoroutines("TimerAutoGoMenu");
        TinyTeam.UI.TTUIPage.ClearNodes();
        HomeManager.keyAutoGoSelectLevel = 0;
        Singleton<SetupDataLevel>.Instance.loadingManager.LoadLevel("Menu");
    }

    public void ReplayLevel()
    {
        // Guard keeps the stored counter from going negative; at zero this does nothing, and an ad
        // adds the replay it spends.
        if (numberLeftSelectNewMode > 0)
        {
            numberLeftSelectNewMode--;
            PlayerPrefs.SetInt("NumberLeftSelectNewMode", numberLeftSelectNewMode);
            TinyTeam.UI.TTUIPage.ClosePage();
            MovementEffects.Timing.KillCoroutines("BackResult");
            MovementEffects.Timing.KillCoroutines("TimerAutoGoMenu");
            TinyTeam.UI.TTUIPage.ClearNodes();
            FirebaseLogger.LogButtonClick("InGame", "Replay_Level");
            GC.Collect();
            Singleton<SetupDataLevel>.Instance.loadingManager.LoadLevel(HudManager.nameLevel);
        }
    }

    public void ViewAdsFreeToPlayEvent()
    {
        Advertising.ShowRewardedAd();
    }

    private void CompleteViewAdsFreeToPlay(RewardedAdNetwork arg1, AdLocation arg2)
    {
        // RewardedAdCompleted fires for any rewarded ad, so only an active panel grants the
        // replay. With a count of 0 the increment makes it 1 and ReplayLevel saves 0 again, so the
        // ad costs the player no stored replay.
        if(gameObject.activeInHierarchy)
        {
            numberLeftSelectNewMode++;
            ReplayLevel();
        }
    }
}
