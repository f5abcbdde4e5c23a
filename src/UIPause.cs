/*
 * Pause popup that hides other pages and wires buttons to resume, replay, return home and toggle
 * music, sound and touch control. Active refreshes the settings display and then runs a full
 * garbage collection.
 */
using System;
using DarkTonic.MasterAudio;
using MoreMountains.Tools;
using TinyTeam.UI;
using UnityEngine;
using UnityEngine.UI;
using MovementEffects;

public class UIPause : TTUIPage
{
    public UIPause() : base(UIType.PopUp, UIMode.HideOther, UICollider.None)
    {
        name = uiPath = "UIPause";
    }


    public override void Awake(GameObject go)
    {
        base.Awake(go);
        transform.Find("btnCountinue").GetComponent<Button>().onClick.AddListener(() =>
        {
            Singleton<SetupDataLevel>.Instance.UnPauseGame();
        });

        transform.Find("btnReplay").GetComponent<Button>().onClick.AddListener(() =>
        {
            // Page nodes are cleared before the level reloads, as the home button also does before
            // going to the menu.
            TTUIPage.ClearNodes();
            Singleton<SetupDataLevel>.Instance.ReplayLevel();
        });
        transform.Find("btnHome").GetComponent<Button>().onClick.AddListener(() =>
        {
            TTUIPage.ClearNodes();
            Singleton<SetupDataLevel>.Instance.GoBackMenu();
        });
        transform.Find("btnMusic").GetComponent<Button>().onClick.AddListener(() =>
        {
            Singleton<SettingsManager>.Instance.SwitchControlMusic();
        });
        transform.Find("btnSound").GetComponent<Button>().onClick.AddListener(() =>
        {
            Singleton<SettingsManager>.Instance.SwitchControlSound();
        });
        transform.Find("btnControlTouch").GetComponent<Button>().onClick.AddListener(() =>
        {
            // The touch setting is switched first, and only then is the plane's control switched
            // by SetupDataLevel.
            Singleton<SettingsManager>.Instance.SwitchControlTouch();
            Singleton<SetupDataLevel>.Instance.SwitchControlPlane();
        });
    }

    public override void Active()
    {
        base.Active();
        // First settings run before the in-game settings view opens.
        Singleton<SettingsManager>.Instance.RunFirstSettings();
        Singleton<SettingsManager>.Instance.SettingInGameOpen();
        GC.Collect();
    }

    public override void Hide()
    {
        base.Hide();
    }
}
