/*
 * Settings page. Awake wires the back button, three buttons that only show a short notice, and a
 * credits button, then runs the first settings setup after 0.05 s. While the page is active it
 * turns off the player pool and polls Escape to play the back animation; Hide reverses both.
 */
using System;
using DG.Tweening;
using DarkTonic.MasterAudio;
using MoreMountains.Tools;
using TinyTeam.UI;
using UniRx;
using UnityEngine;
using UnityEngine.UI;


public class UiSettings : TTUIPage
{
    public UiSettings() : base(UIType.Normal, UIMode.HideOther, UICollider.None)
    {
        name = uiPath = "UiSettings";
    }
    private CompositeDisposable backDis;

    public override void Awake(GameObject go)
    {
        base.Awake(go);

        transform.Find("BACK").GetComponent<DOTweenAnimation>().onComplete.AddListener(() =>
        {
            Singleton<MenuManager>.Instance.PlaySoundClickButtonHome();
            ClosePage();
        });

        transform.Find("Panel/btnAchievement").GetComponent<Button>().onClick.AddListener(() =>
        {
            Singleton<MenuManager>.Instance.ShowNotifyMenuSmall("Achievement updating ...");
        });

        transform.Find("Panel/btnLeaderboard").GetComponent<Button>().onClick.AddListener(() =>
        {
            Singleton<MenuManager>.Instance.ShowNotifyMenuSmall("Leaderboard updating ...");
        });

        transform.Find("Panel/btnLogin").GetComponent<Button>().onClick.AddListener(() =>
        {
            Singleton<MenuManager>.Instance.ShowNotifyMenuSmall("Sign In updating ...");
        });

        transform.Find("Panel/btnCreate").GetComponent<Button>().onClick.AddListener(() =>
        {
            Singleton<SettingsManager>.Instance.RunPanelShowCredit();
        });

        // Deferred by 0.05 s through LeanTween rather than run inside Awake.
        LeanTween.delayedCall(0.05f, () =>
        {
            Singleton<SettingsManager>.Instance.RunFirstSettings();
        });
    }

    public override void Active()
    {
        base.Active();

        Singleton<HomeManager>.Instance.TurnOffPlayerPool();

        backDis = new CompositeDisposable();
        Observable.EveryUpdate().Subscribe(_ =>
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                // Escape replays the BACK tween, so closing goes through its onComplete handler.
                transform.Find("BACK").GetComponent<DOTweenAnimation>().DOPlay();
            }
        }).AddTo(backDis);
    }

    public override void Hide()
    {
        // The player pool is turned back on before base.Hide, matching the TurnOffPlayerPool call
        // in Active.
        Singleton<HomeManager>.Instance.TurnOnPlayerPool();
        // Assumes Active created backDis.
        backDis.Dispose();
        base.Hide();
    }
}
