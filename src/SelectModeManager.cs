/*
 * Manages a limited stock of up to 3 plays for an event mode, saved in PlayerPrefs, with one
 * refilled 10 minutes after a deadline passes. Start, Update and AddLeftNumber move the refill
 * deadline, which is stored as a binary DateTime string through WriteTimestamp and ReadTimestamp.
 * Plays are spent by SpendLeftToPlay, which loads the event level, and bought back with gems or a
 * rewarded ad. CheckLeftNumber must run after every change to the count, because it picks the
 * visible buttons and stops the timer when the stock is full. ShowNotifyMenuIdle and
 * ShowNotifyMenuIdleClose animate the popup and own the Escape-key subscription.
 */
using System;
using Assets.Plugins.EntityToPlayerPrefs;
using DarkTonic.MasterAudio;
using DG.Tweening;
using Firebase.Analytics;
using MoreMountains.Tools;
using Sgk;
using Spine.Unity;
using TinyTeam.UI;
using UniRx;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using EasyMobile;

public class SelectModeManager : Singleton<SelectModeManager>
{
    public SkeletonGraphic skeNotify;
    public GameObject panelButtonPoup;
    public Text txtLeftNumber;
    public Text txtTimerLeft;
    public Button btnFighter;
    public Button btnFreeToPlay;
    public Button btnSpendGemToPlay;

    /// <summary>
    /// True while a refill deadline is pending; Update only counts down and refills while it is
    /// set.
    /// </summary>
    public bool runningTimerMode;

    private int numberLeftSelectNewMode;
    /// <summary>
    /// Deadline of the next refill, taken from UnbiasedTime rather than the device clock.
    /// </summary>
    private DateTime unbisedTimeLeftNumber;
    private TimeSpan unbiasedRemaining;
    private string formatTime = "{0:D2}:{1:D2}:{2:D2}";

    [Sirenix.OdinInspector.BoxGroup("Noel Event")]
    public GameObject panelNoel;

    protected override void Awake()
    {
        base.Awake();
        // A first run with no saved count starts with 0 plays.
        numberLeftSelectNewMode = PlayerPrefs.GetInt("NumberLeftSelectNewMode", 0);
    }

    /// <summary>
    /// Holds the popup's Escape-key subscription; Clear ends it but leaves the container usable,
    /// while Dispose in OnDestroy ends it for good.
    /// </summary>
    private CompositeDisposable disEsc = new CompositeDisposable();

    private void OnDestroy()
    {
        disEsc.Dispose();
        Advertising.RewardedAdCompleted -= ViewAdsCompleteToPlay;

    }

    void Start()
    {
        // Removing before adding keeps a single subscription if Start runs again on a reused
        // object.
        Advertising.RewardedAdCompleted -= ViewAdsCompleteToPlay;
        Advertising.RewardedAdCompleted += ViewAdsCompleteToPlay;

        // With no saved deadline the default is now, so remaining time comes out at or just below
        // zero and a refill is granted.
        unbisedTimeLeftNumber = ReadTimestamp("unbisedTimeLeftNumber", UnbiasedTime.Instance.Now());
        unbiasedRemaining = unbisedTimeLeftNumber - UnbiasedTime.Instance.Now();
        // Only one play is added however long the deadline has been passed; for example, a count
        // of 1 with a deadline 30 minutes gone becomes 2, with a new deadline 10 minutes ahead.
        if (numberLeftSelectNewMode < 3 && unbiasedRemaining.TotalSeconds <= 0)
        {
            numberLeftSelectNewMode++;
            if (numberLeftSelectNewMode > 3)
            {
                numberLeftSelectNewMode = 3;
            }
            PlayerPrefs.SetInt("NumberLeftSelectNewMode", numberLeftSelectNewMode);
            runningTimerMode = true;
            unbisedTimeLeftNumber = UnbiasedTime.Instance.Now().AddMinutes(10);
            WriteTimestamp("unbisedTimeLeftNumber", unbisedTimeLeftNumber);
        }
        else if (numberLeftSelectNewMode < 3)
        {
            // A refill still pending from the last run keeps counting down.
            runningTimerMode = true;
        }

        CheckLeftNumber();

        panelButtonPoup.SetActive(false);
        panelNoel.SetActive(false);
    }

    /// <summary>
    /// The deadline is saved when the app pauses and read back when it resumes; if nothing was
    /// saved, the resume default is one second ahead.
    /// </summary>
    void OnApplicationPause(bool paused)
    {
        if (paused)
        {
            WriteTimestamp("unbisedTimeLeftNumber", unbisedTimeLeftNumber);
        }
        else
        {
            unbisedTimeLeftNumber = ReadTimestamp("unbisedTimeLeftNumber", UnbiasedTime.Instance.Now().AddSeconds(1));
        }
    }

    void OnApplicationQuit()
    {
        WriteTimestamp("unbisedTimeLeftNumber", unbisedTimeLeftNumber);
    }

    /// <summary>
    /// Counts above zero show "n/3" and the play button; at zero the ad and gem buttons replace it.
    /// A full stock of 3 clears the timer text and stops the countdown.
    /// </summary>
    void CheckLeftNumber()
    {
        if (numberLeftSelectNewMode > 0)
        {
            txtLeftNumber.text = numberLeftSelectNewMode + "/3";
            btnFighter.gameObject.SetActive(true);
            btnFreeToPlay.gameObject.SetActive(false);
            btnSpendGemToPlay.gameObject.SetActive(false);
        }
        else
        {
            txtLeftNumber.text = "0/3";
            btnFighter.gameObject.SetActive(false);
            btnFreeToPlay.gameObject.SetActive(true);
            btnSpendGemToPlay.gameObject.SetActive(true);
        }

        if (numberLeftSelectNewMode == 3)
        {
            txtTimerLeft.text = string.Empty;
            runningTimerMode = false;
        }
    }

    /// <summary>
    /// Below 3 it adds one play and starts a fresh 10-minute deadline; at 3 it only saves the
    /// capped count.
    /// </summary>
    void AddLeftNumber()
    {
        if (numberLeftSelectNewMode < 3)
        {
            unbisedTimeLeftNumber = UnbiasedTime.Instance.Now().AddMinutes(10);
            WriteTimestamp("unbisedTimeLeftNumber", unbisedTimeLeftNumber);
            runningTimerMode = true;
            numberLeftSelectNewMode++;
            PlayerPrefs.SetInt("NumberLeftSelectNewMode", numberLeftSelectNewMode);
        }
        else
        {
            PlayerPrefs.SetInt("NumberLeftSelectNewMode", 3);
        }
        CheckLeftNumber();
    }

    void Update()
    {
        if (runningTimerMode)
        {
            // The text shows only the Hours, Minutes and Seconds parts, which cover the 10-minute
            // window.
            unbiasedRemaining = unbisedTimeLeftNumber - UnbiasedTime.Instance.Now();

            if (unbiasedRemaining.TotalSeconds > 0)
            {
                txtTimerLeft.text = string.Format(formatTime, unbiasedRemaining.Hours, unbiasedRemaining.Minutes, unbiasedRemaining.Seconds);
            }
            else
            {
                // Expiry adds one play: for example, 1 becomes 2 with a new deadline, and the
                // chain stops once CheckLeftNumber sees 3.
                runningTimerMode = false;
                AddLeftNumber();
            }
        }
    }


    /// <summary>
    /// A locked plane needs one of its remaining tries, which is used up here; an unlocked plane
    /// plays with no tries. The plane data is saved whether or not play went ahead.
    /// </summary>
    public void SpendLeftToPlay()
    {
        if (numberLeftSelectNewMode > 0)
        {
            int plane = PersistentSingleton<DataEntitySys>.Instance.dataPlayer.currentPlane;
            DataReleasePlane dataRelease = new DataReleasePlane { number = plane };
            PlayerPrefsMapper.Load(dataRelease);
            if (!dataRelease.unlockPlane)
            {
                if (dataRelease.numberRemains > 0)
                {
                    dataRelease.numberRemains--;
                    ForceClosePageNextModeEvent();
                }
            }
            else
            {
                ForceClosePageNextModeEvent();
            }
            PlayerPrefsMapper.Save(dataRelease);
        }
    }

    /// <summary>
    /// Spends one play, ends the popup's Escape handling, and then swaps the UI to the blank page
    /// before loading the event scene.
    /// </summary>
    private void ForceClosePageNextModeEvent()
    {
        disEsc.Clear();
        UiHome.flagEsc = false;
        numberLeftSelectNewMode--;
        PlayerPrefs.SetInt("NumberLeftSelectNewMode", numberLeftSelectNewMode);
        CheckLeftNumber();
        // A timer that is already counting is not restarted.
        if (numberLeftSelectNewMode < 3 && !runningTimerMode)
        {
            runningTimerMode = true;
            unbisedTimeLeftNumber = UnbiasedTime.Instance.Now().AddMinutes(10);
            WriteTimestamp("unbisedTimeLeftNumber", unbisedTimeLeftNumber);
        }

        TTUIPage.ClosePage<UiPopupSelectMode>();
        TTUIPage.ShowPage<UiBlank>();
        TTUIPage.ClearNodes();

        MenuManager.Instance.loaderScene.LoadLevel("LevelEvent");
    }

    public void SpendGemToPlay()
    {
        // 1000 gems buy one play; the player data is saved before the count changes.
        if (PersistentSingleton<DataEntitySys>.Instance.dataPlayer.currentGems >= 1000)
        {
            PersistentSingleton<DataEntitySys>.Instance.dataPlayer.currentGems -= 1000;
            DataEntitySys.Instance.SaveEntityPlayer();
            numberLeftSelectNewMode++;
            PlayerPrefs.SetInt("NumberLeftSelectNewMode", numberLeftSelectNewMode);
            CheckLeftNumber();
        }
        else
        {
            // With too few gems the popup closes and the shop opens with page id 1 on tab 0.
            ShowNotifyMenuIdleClose();
            TTUIPage.ShowPage<UiShop>();
            TTUIPage page = MenuManager.GetPage("UiShop");
            page.id = 1;
            ShopManager.Instance.OpenShop(0);
        }
    }

    public void ViewAdsToPlay()
    {
        Advertising.ShowRewardedAd();
    }

    /// <summary>
    /// Adds a play only while this object is active in the hierarchy, so completed ads shown from
    /// elsewhere grant nothing here.
    /// </summary>
    void ViewAdsCompleteToPlay(RewardedAdNetwork arg1, AdLocation arg2)
    {
        if (this.gameObject.activeInHierarchy)
        {
            numberLeftSelectNewMode++;
            PlayerPrefs.SetInt("NumberLeftSelectNewMode", numberLeftSelectNewMode);
            CheckLeftNumber();
        }
    }

    public void ShowNotifyMenuIdle()
    {
        disEsc.Clear();
        UiHome.flagEsc = false;
        skeNotify.AnimationState.SetAnimation(0, "start_bignoti2", false);

        skeNotify.AnimationState.AddAnimation(0, "idle_bignoti2", false, 0);

        // The 0.42 second delay lets the start animation play before Escape handling and the
        // buttons become live.
        LeanTween.delayedCall(0.42f, () =>
        {
            Observable.EveryUpdate().Subscribe(_ =>
            {
                // flagEsc is false while this popup is open, which keeps it from taking an Escape
                // that another screen handles.
                if (Input.GetKeyDown(KeyCode.Escape) && !UiHome.flagEsc)
                {
                    ShowNotifyMenuIdleClose();
                }
            }).AddTo(disEsc);
            panelButtonPoup.SetActive(true);
            panelNoel.SetActive(true);
        });
    }

    public void ShowNotifyMenuIdleClose()
    {
        disEsc.Clear();
        panelButtonPoup.SetActive(false);
        panelNoel.SetActive(false);
        skeNotify.AnimationState.SetAnimation(0, "end_bignoti2", false);
        // The popup page closes and Escape goes back to other screens only after the 0.4 second
        // end animation.
        LeanTween.delayedCall(0.4f, () =>
        {
            UiHome.flagEsc = true;
            TTUIPage.ClosePage<UiPopupSelectMode>();
        });
    }

    public DateTime ReadTimestamp(string key, DateTime defaultValue)
    {
        // A stored "0" or a missing key gives defaultValue. Text that is not a number makes
        // Convert.ToInt64 throw.
        Int64 temp = Convert.ToInt64(PlayerPrefs.GetString(key, "0"));
        return temp == 0 ? defaultValue : DateTime.FromBinary(temp);
    }

    public void WriteTimestamp(string key, DateTime time)
    {
        PlayerPrefs.SetString(key, time.ToBinary().ToString());
    }
}
