/*
 * Runs the home screen's sale buttons, offer popups and in-app purchase rewards. Awake subscribes
 * to IAPManager.PurchaseCompleted and decides from PlayerPrefs flags which offer buttons to show.
 * When the special-offer button is shown, an 8-hour countdown is started or resumed. Its end time
 * is stored under "timerSpecialOffers", reloaded in Start and on resume, and ticked down in
 * Update. Opening a popup remembers the pack object, plays a Spine intro, and after 0.5 s shows
 * the pack and lets Escape close it. Closing reverses that. PurchaseCompletedHandler grants each
 * product's rewards, saves them and hides the button that sold it.
 */
using System;
using Sirenix.OdinInspector;
using Assets.Plugins.EntityToPlayerPrefs;
using DG.Tweening;
using EasyMobile;
using MoreMountains.Tools;
using Spine;
using Spine.Unity;
using TinyTeam.UI;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Serialization;
using UnityEngine.UI;
using AnimationState = Spine.AnimationState;
using Random = UnityEngine.Random;
using UniRx;

public class SaleoffManager : Singleton<SaleoffManager>
{

    public GameObject btnStartedPack, btnSpecialOffers;
    public Text timerSpcialOffers;
    public GameObject btnFirstRecharge;
    public GameObject btnBestDeal;
    public GameObject btnEventOpen;

    public GameObject[] listPackBestDeal;
    /// <summary>
    /// OpenPopupSpecialOffer reads indices 0 to 8 and OpenPopupBestDeal reads 3 to 5, so this array
    /// needs at least nine entries.
    /// </summary>
    public GameObject[] listPackSpecialOffers;
    public GameObject[] listPackOthers;
    /// <summary>
    /// Set by OpenPopupOthers so that ShowNotifyMenuIdleClose hides the same pack that was shown.
    /// </summary>
    private GameObject popupPackSave;

    public GameObject panelNotify;
    public SkeletonGraphic skeNotify;
    [SerializeField] public GameObject buttonExitPopup;

    /// <summary>
    /// Two-digit hours, minutes and seconds: 7 h 5 m 9 s formats as "07:05:09".
    /// </summary>
    private string formatTime = "{0:D2}:{1:D2}:{2:D2}";

    /// <summary>
    /// Holds the Escape-key subscription for the open popup. Clear disposes the current
    /// subscription but keeps the container reusable; Dispose in OnDestroy ends it.
    /// </summary>
    CompositeDisposable disEsc = new CompositeDisposable();

    public enum StateSpecialOffers
    {
        Deactive = 0,
        Active = 1,
    };

    /// <summary>
    /// Update ticks the countdown only while this is Active.
    /// </summary>
    public StateSpecialOffers stateSpecialOffer;

    /// <summary>
    /// End time of the special offer, taken from UnbiasedTime.Instance.Now() plus the offer length.
    /// </summary>
    private DateTime unbisedTimeSpecialOffer;
    private TimeSpan unbiasedRemaining;

    protected override void Awake()
    {
        base.Awake();
        // The subscription comes first, so purchase events are handled from the start.
        // CheckActiveSpecialOffer then sets button visibility and may write a fresh end time.
        SubcriberShopBuyPlane();
        CheckActiveSpecialOffer();
    }
	
    // Use this for initialization
    void Start()
    {
        // Runs after Awake, so an end time that SetupTimerSpecialOffer has just written is read
        // back unchanged. Any end time stored earlier replaces the default. With no stored time,
        // the default of now plus 1 s ends the countdown almost at once.
        unbisedTimeSpecialOffer =
            ReadTimestamp("timerSpecialOffers", UnbiasedTime.Instance.Now().AddSeconds(1));
    }

    #region Read & Write Current time, private time player quit game (PlayerPrefs)

    public DateTime ReadTimestamp(string key, DateTime defaultValue)
    {
        // Timestamps are stored as the decimal string of DateTime.ToBinary. A missing key reads as
        // "0" and returns defaultValue, and a non-numeric string makes Convert.ToInt64 throw.
        long tmp = Convert.ToInt64(PlayerPrefs.GetString(key, "0"));
        if (tmp == 0)
        {
            return defaultValue;
        }

        return DateTime.FromBinary(tmp);
    }

    public void WriteTimestamp(string key, DateTime time)
    {
        // ToBinary keeps the DateTime kind, so FromBinary in ReadTimestamp restores the same
        // instant.
        PlayerPrefs.SetString(key, time.ToBinary().ToString());
    }

    #endregion

    public void CheckActiveSpecialOffer()
    {
        // "BuyedStarterPack" is set to 1 by the starter-pack purchase, which hides this button for
        // good.
        if (PlayerPrefs.GetInt("BuyedStarterPack") == 0)
        {
            btnStartedPack.SetActive(true);
        }
        else
        {
            btnStartedPack.SetActive(false);
        }

        // "BuyedFirstRecharge" states: 0 means nothing bought, 1 means a purchase happened but the
        // reward is unclaimed, 2 means claimed. The button stays visible until the reward is
        // claimed.
        if (PlayerPrefs.GetInt("BuyedFirstRecharge") == 0 || PlayerPrefs.GetInt("BuyedFirstRecharge") == 1)
        {
            btnFirstRecharge.SetActive(true);
        }
        else
        {
            btnFirstRecharge.SetActive(false);
        }

        // Offer type 1 is a plane offer shown while that plane is still locked. Types 2 and 3 are
        // shown until "VertifyDay2Day3" becomes 1. Any other value leaves btnSpecialOffers as it
        // already is.
        int getRandomIndexSpecialOffer = PlayerPrefs.GetInt("SpecialOfferSaleOff");

        if (getRandomIndexSpecialOffer.Equals(1))
        {
            int getRandomPlane = PlayerPrefs.GetInt("WatchPlane");

            DataReleasePlane dataLoadReleasePlaneCurrent = new DataReleasePlane()
            {
                number = getRandomPlane
            };

            // Fills the rest of the DataReleasePlane, including unlockPlane, for the plane number
            // stored under "WatchPlane".
            PlayerPrefsMapper.Load(dataLoadReleasePlaneCurrent);

            if (dataLoadReleasePlaneCurrent.unlockPlane)
            {
                btnSpecialOffers.SetActive(false);
            }
            else
            {
                btnSpecialOffers.SetActive(true);
            }
        }
        else if (getRandomIndexSpecialOffer.Equals(2))
        {
            if (PlayerPrefs.GetInt("VertifyDay2Day3") == 0)
            {
                btnSpecialOffers.SetActive(true);
            }
            else
            {
                btnSpecialOffers.SetActive(false);
            }
        }
        else if (getRandomIndexSpecialOffer.Equals(3))
        {
            if (PlayerPrefs.GetInt("VertifyDay2Day3") == 0)
            {
                btnSpecialOffers.SetActive(true);
            }
            else
            {
                btnSpecialOffers.SetActive(false);
            }
        }

        // activeInHierarchy is also false when a parent is inactive; in that case the timer is not
        // started and the offer is marked Deactive.
        if (btnSpecialOffers.activeInHierarchy)
        {
            SetupTimerSpecialOffer();
        }
        else
        {
            // An end time 1 s ahead ensures that any later countdown reading this value expires
            // immediately.
            unbisedTimeSpecialOffer = UnbiasedTime.Instance.Now().AddSeconds(1);
            stateSpecialOffer = StateSpecialOffers.Deactive;
        }
    }

    private void SetupTimerSpecialOffer()
    {
        // The "RunSpecialOfferTimer" flag starts the 8-hour window only once; later calls keep the
        // end time already stored, which Start and OnApplicationPause reload.
        if (PlayerPrefs.GetInt("RunSpecialOfferTimer") == 0)
        {
            PlayerPrefs.SetInt("RunSpecialOfferTimer", 1);
            // For example, if the offer is first shown at 10:00, it ends at 18:00 unbiased time.
            unbisedTimeSpecialOffer = UnbiasedTime.Instance.Now().AddHours(8f);
            WriteTimestamp("timerSpecialOffers", unbisedTimeSpecialOffer);
            stateSpecialOffer = StateSpecialOffers.Active;
        }
        else
        {
            stateSpecialOffer = StateSpecialOffers.Active;
        }
    }

    void Update()
    {
        if (stateSpecialOffer == StateSpecialOffers.Active)
        {
            // Recomputed every frame. Hours, Minutes and Seconds are truncated parts, so 2 h 3 m
            // 4.7 s shows "02:03:04".
            unbiasedRemaining = unbisedTimeSpecialOffer - UnbiasedTime.Instance.Now();
            if (unbiasedRemaining.TotalSeconds > 0)
            {
                timerSpcialOffers.text = String.Format(formatTime, unbiasedRemaining.Hours,
                    unbiasedRemaining.Minutes, unbiasedRemaining.Seconds);
            }
            else
            {
                // Expiry hides the button and sets the state to Deactive, so Update does nothing
                // more until the state changes again.
                btnSpecialOffers.SetActive(false);
                stateSpecialOffer = StateSpecialOffers.Deactive;
            }
        }
    }

    void OnApplicationPause(bool paused)
    {
        // Pausing saves the end time and resuming reloads it; with no saved key, the reload falls
        // back to now plus 1 s.
        if (paused)
        {
            WriteTimestamp("timerSpecialOffers", unbisedTimeSpecialOffer);
        }
        else
        {
            unbisedTimeSpecialOffer =
                ReadTimestamp("timerSpecialOffers", UnbiasedTime.Instance.Now().AddSeconds(1));
        }
    }

    void OnApplicationQuit()
    {
        SaveTimer();
    }

    /// <summary>
    /// OnApplicationQuit calls this, and callers can also use it to store the current end time.
    /// </summary>
    public void SaveTimer()
    {
        WriteTimestamp("timerSpecialOffers", unbisedTimeSpecialOffer);
    }

    public void OpenPopupOthers(GameObject imgPack)
    {
        // The pack object must be stored before ShowNotifyMenuIdle, whose delayed callback
        // activates it.
        MenuManager.Instance.PlaySoundClickButtonHome();
        popupPackSave = imgPack;
        ShowNotifyMenuIdle();
    }

    public void OpenPopupSpecialOffer()
    {
        // Type 1 maps "WatchPlane" values 1, 2 and 3 to packs 0, 1 and 2, and any other plane
        // value to pack 0. Type 2 maps "getRandomIndexSpecialOffer" values 0 to 3 to packs 3 to 6.
        // Every other type, including 3, maps "getRandomIndexMisc" values 0 and 1 to packs 7 and
        // 8. Values outside these ranges open no popup.
        int getRandomIndexSpecialOffer = PlayerPrefs.GetInt("SpecialOfferSaleOff");

        if (getRandomIndexSpecialOffer.Equals(1))
        {
            int getRandomPlane = PlayerPrefs.GetInt("WatchPlane");

            if (getRandomPlane == 1)
            {
                OpenPopupOthers(listPackSpecialOffers[0]);
            }
            else if (getRandomPlane == 2)
            {
                OpenPopupOthers(listPackSpecialOffers[1]);
            }
            else if (getRandomPlane == 3)
            {
                OpenPopupOthers(listPackSpecialOffers[2]);
            }
            else
            {
                OpenPopupOthers(listPackSpecialOffers[0]);
            }
        }
        else if (getRandomIndexSpecialOffer.Equals(2))
        {
            int getRandomSale50Gem = PlayerPrefs.GetInt("getRandomIndexSpecialOffer");

            if (getRandomSale50Gem == 0)
            {
                OpenPopupOthers(listPackSpecialOffers[3]);
            }
            else if (getRandomSale50Gem == 1)
            {
                OpenPopupOthers(listPackSpecialOffers[4]);
            }
            else if (getRandomSale50Gem == 2)
            {
                OpenPopupOthers(listPackSpecialOffers[5]);
            }
            else if (getRandomSale50Gem == 3)
            {
                OpenPopupOthers(listPackSpecialOffers[6]);
            }
        }
        else
        {
            int getRandomMiscSale50 = PlayerPrefs.GetInt("getRandomIndexMisc");

            if (getRandomMiscSale50 == 0)
            {
                OpenPopupOthers(listPackSpecialOffers[7]);
            }
            else if (getRandomMiscSale50 == 1)
            {
                OpenPopupOthers(listPackSpecialOffers[8]);
            }
        }
    }

    public void OpenPopupBestDeal()
    {
        // The integer Random.Range excludes its upper bound, so this picks 0, 1 or 2, giving packs
        // 3, 4 or 5 with equal chance.
        int RandomBestDeal = Random.Range(0, 3);

        if (RandomBestDeal == 0)
        {
            OpenPopupOthers(listPackSpecialOffers[3]);
        }
        else if (RandomBestDeal == 1)
        {
            OpenPopupOthers(listPackSpecialOffers[4]);
        }
        else if (RandomBestDeal == 2)
        {
            OpenPopupOthers(listPackSpecialOffers[5]);
        }
    }

    void ShowNotifyMenuIdle()
    {
        // flagEsc stays false while the popup is open; the Escape handler below acts only while it
        // is false, and closing sets it back to true after 0.45 s.
        UiHome.flagEsc = false;

        if (disEsc != null)
        {
            // Clearing first drops any Escape subscription left from an earlier open, so one key
            // press never triggers several closes.
            disEsc.Clear();
        }

        panelNotify.SetActive(true);
        skeNotify.AnimationState.SetAnimation(0, "start_bignoti2", false);
        // The idle animation is queued on track 0 to start as soon as the intro finishes.
        skeNotify.AnimationState.AddAnimation(0, "idle_bignoti2", false, 0f);
        // After the 0.5 s delay, the Escape handler is subscribed and the exit button and stored
        // pack are shown.
        LeanTween.delayedCall(.5f, () =>
        {
            Observable.EveryUpdate().Subscribe(_ =>
                {
                    if (Input.GetKeyDown(KeyCode.Escape) && !UiHome.flagEsc)
                    {
                        ShowNotifyMenuIdleClose();
                    }
                })
                .AddTo(disEsc);

            buttonExitPopup.SetActive(true);

            popupPackSave.SetActive(true);
        });
    }

    private void OnDestroy()
    {
        // PurchaseCompleted is a static event, so the handler must be removed here or the event
        // would keep calling into this destroyed instance.
        disEsc.Dispose();
        IAPManager.PurchaseCompleted -= PurchaseCompletedHandler;
    }

    /// <summary>
    /// Needs popupPackSave to have been set by OpenPopupOthers; while it is null, this method
    /// throws when hiding the pack.
    /// </summary>
    public void ShowNotifyMenuIdleClose()
    {
        if (disEsc != null)
        {
            disEsc.Clear();
        }

        buttonExitPopup.SetActive(false);

        popupPackSave.SetActive(false);

        skeNotify.AnimationState.SetAnimation(0, "end_bignoti2", false);

        // The 0.45 s delay leaves time for the end animation before the panel is hidden and Escape
        // handling elsewhere is restored.
        LeanTween.delayedCall(.45f, () =>
        {
            panelNotify.SetActive(false);
            UiHome.flagEsc = true;
        });
    }

    #region buy iap successfuly

    public void SubcriberShopBuyPlane()
    {
        // Removing before adding keeps exactly one subscription even if this method is called more
        // than once.
        IAPManager.PurchaseCompleted -= PurchaseCompletedHandler;
        IAPManager.PurchaseCompleted += PurchaseCompletedHandler;
    }

    private void PurchaseCompletedHandler(IAPProduct product)
    {
        // Any completed purchase moves the first-recharge state from 0 to 1, which lets
        // GetFirstRecharge grant its reward. States 1 and 2 are left unchanged.
        if (PlayerPrefs.GetInt("BuyedFirstRecharge") == 0)
        {
            PlayerPrefs.SetInt("BuyedFirstRecharge", 1);
        }

        switch (product.Name)
        {
            // The starter pack gives 3 shields, 3 skills and 10000 gems, saves the player, and
            // stores plane 1 as unlocked.
            case "starterpack":

                PlayerPrefs.SetInt("BuyedStarterPack", 1);

                PersistentSingleton<DataEntitySys>.Instance.dataPlayer.currentShield += 3;
                PersistentSingleton<DataEntitySys>.Instance.dataPlayer.currentSkill += 3;
                PersistentSingleton<DataEntitySys>.Instance.dataPlayer.currentGems += 10000;
                PersistentSingleton<DataEntitySys>.Instance.SaveEntityPlayer();

                MenuManager.Instance.UpdateTextGem();

                var planeStarterPack = new DataReleasePlane()
                {
                    number = 1,
                    unlockPlane = true
                };

                // If the home screen is currently showing plane 1, its lock overlay is hidden at
                // once.
                if (HomeManager.Instance.currentIDPlane.Equals(1))
                {
                    HomeManager.Instance.lockPlaneObject.SetActive(false);
                }

                PlayerPrefsMapper.Save(planeStarterPack);

                btnStartedPack.SetActive(false);
                
                ShowNotifyMenuIdleClose();

                break;

            // This product has no reward in this handler. Unknown product names also match no
            // case, so they only change the first-recharge flag above.
            case "unlockallspaceshipsale50":
                break;

            case "sale50purleraider":
                // Every sale50 case that grants something sets "ControlAdsFullScreen" to 1.
                PlayerPrefs.SetInt("ControlAdsFullScreen", 1);
                PersistentSingleton<DataEntitySys>.Instance.dataPlayer.currentShield += 20;
                PersistentSingleton<DataEntitySys>.Instance.dataPlayer.currentSkill += 20;
                PersistentSingleton<DataEntitySys>.Instance.dataPlayer.currentGems += 20000;
                PersistentSingleton<DataEntitySys>.Instance.SaveEntityPlayer();

                MenuManager.Instance.UpdateTextGem();

                btnSpecialOffers.SetActive(false);
                ShowNotifyMenuIdleClose();
                break;

            // Gives 5 shields, 5 skills and 15000 gems, and unlocks plane 2.
            case "sale50raidenalpha":
                PlayerPrefs.SetInt("ControlAdsFullScreen", 1);
                PersistentSingleton<DataEntitySys>.Instance.dataPlayer.currentShield += 5;
                PersistentSingleton<DataEntitySys>.Instance.dataPlayer.currentSkill += 5;
                PersistentSingleton<DataEntitySys>.Instance.dataPlayer.currentGems += 15000;
                PersistentSingleton<DataEntitySys>.Instance.SaveEntityPlayer();

                MenuManager.Instance.UpdateTextGem();

                var getSaleDragonSovereign = new DataReleasePlane()
                {
                    number = 2,
                    unlockPlane = true
                };

                if (HomeManager.Instance.currentIDPlane.Equals(2))
                {
                    HomeManager.Instance.lockPlaneObject.SetActive(false);
                }

                PlayerPrefsMapper.Save(getSaleDragonSovereign);
                btnSpecialOffers.SetActive(false);
                ShowNotifyMenuIdleClose();

                break;

            // Gives 20000 gems and unlocks plane 3, with no shields or skills.
            case "sale50agniavenger":
                PlayerPrefs.SetInt("ControlAdsFullScreen", 1);
                PersistentSingleton<DataEntitySys>.Instance.dataPlayer.currentGems += 20000;
                PersistentSingleton<DataEntitySys>.Instance.SaveEntityPlayer();

                MenuManager.Instance.UpdateTextGem();

                var getSaleNJR999F = new DataReleasePlane()
                {
                    number = 3,
                    unlockPlane = true
                };

                if (HomeManager.Instance.currentIDPlane.Equals(3))
                {
                    HomeManager.Instance.lockPlaneObject.SetActive(false);
                }

                PlayerPrefsMapper.Save(getSaleNJR999F);
                btnSpecialOffers.SetActive(false);
                ShowNotifyMenuIdleClose();

                break;

            // Gem packs log the amount added and the new balance to Firebase. Setting
            // "VertifyDay2Day3" to 1 makes CheckActiveSpecialOffer hide offer types 2 and 3 on
            // later checks.
            case "sale50gempack1":
                PlayerPrefs.SetInt("ControlAdsFullScreen", 1);
                PersistentSingleton<DataEntitySys>.Instance.dataPlayer.currentGems += 75000;
                PersistentSingleton<DataEntitySys>.Instance.SaveEntityPlayer();

                MenuManager.Instance.UpdateTextGem();

                FirebaseLogger.LogCoinChange("Gem", 75000, PersistentSingleton<DataEntitySys>.Instance.dataPlayer.currentGems,
                    FirebaseLogger.COIN_CHANGE_TYPE_BUY_IAP);
                PlayerPrefs.SetInt("VertifyDay2Day3", 1);
                btnSpecialOffers.SetActive(false);
                ShowNotifyMenuIdleClose();
                break;

            case "sale50gempack2":
                PlayerPrefs.SetInt("ControlAdsFullScreen", 1);
                PersistentSingleton<DataEntitySys>.Instance.dataPlayer.currentGems += 200000;
                PersistentSingleton<DataEntitySys>.Instance.SaveEntityPlayer();

                MenuManager.Instance.UpdateTextGem();

                FirebaseLogger.LogCoinChange("Gem", 200000,
                    PersistentSingleton<DataEntitySys>.Instance.dataPlayer.currentGems,
                    FirebaseLogger.COIN_CHANGE_TYPE_BUY_IAP);
                PlayerPrefs.SetInt("VertifyDay2Day3", 1);
                btnSpecialOffers.SetActive(false);
                ShowNotifyMenuIdleClose();
                break;

            case "sale50gempack3":
                PlayerPrefs.SetInt("ControlAdsFullScreen", 1);
                PersistentSingleton<DataEntitySys>.Instance.dataPlayer.currentGems += 500000;
                PersistentSingleton<DataEntitySys>.Instance.SaveEntityPlayer();

                MenuManager.Instance.UpdateTextGem();

                FirebaseLogger.LogCoinChange("Gem", 500000,
                    PersistentSingleton<DataEntitySys>.Instance.dataPlayer.currentGems,
                    FirebaseLogger.COIN_CHANGE_TYPE_BUY_IAP);
                PlayerPrefs.SetInt("VertifyDay2Day3", 1);
                btnSpecialOffers.SetActive(false);
                ShowNotifyMenuIdleClose();

                break;

            //Misc Option
            case "sale50doublegem":
                PlayerPrefs.SetInt("ControlAdsFullScreen", 1);
                PlayerPrefs.SetInt("ControlDoubleGem", 1);
                PlayerPrefs.SetInt("VertifyDay2Day3", 1);
                btnSpecialOffers.SetActive(false);
                ShowNotifyMenuIdleClose();
                break;

            case "sale50onemorelive":
                PlayerPrefs.SetInt("ControlAdsFullScreen", 1);
                PlayerPrefs.SetInt("ControlOneMoreLives", 1);
                PlayerPrefs.SetInt("VertifyDay2Day3", 1);
                btnSpecialOffers.SetActive(false);
                ShowNotifyMenuIdleClose();
                break;

            case "sale50maxpowerup":
                PlayerPrefs.SetInt("ControlAdsFullScreen", 1);
                PlayerPrefs.SetInt("ControlMaxPowerUp", 1);
                PlayerPrefs.SetInt("VertifyDay2Day3", 1);
                btnSpecialOffers.SetActive(false);
                ShowNotifyMenuIdleClose();
                break;
        }
    }

    #endregion

    #region purchase iap notsale

    public void PurchaseStarterPack()
    {
        IAPManager.Purchase("starterpack");
    }

    #endregion

    #region purchase iap sale off

    public void SelectPurchasePackSaleOff(string name)
    {
        IAPManager.Purchase(name);
    }

    #endregion

    #region first purchase

    public void GetFirstRecharge()
    {
        // State 1 grants the reward of 5 shields, 5 skills and 10000 gems, then moves the state to
        // 2, which hides the button on every later check.
        if (PlayerPrefs.GetInt("BuyedFirstRecharge") == 1)
        {
            PersistentSingleton<DataEntitySys>.Instance.dataPlayer.currentShield += 5;
            PersistentSingleton<DataEntitySys>.Instance.dataPlayer.currentSkill += 5;
            PersistentSingleton<DataEntitySys>.Instance.dataPlayer.currentGems += 10000;
            PersistentSingleton<DataEntitySys>.Instance.SaveEntityPlayer();
            
            PlayerPrefs.SetInt("BuyedFirstRecharge", 2);
            btnFirstRecharge.SetActive(false);
            ShowNotifyMenuIdleClose();
        }
        else
        {
            // Otherwise the popup closes, and after 0.4 s the shop page opens with its id set to 1
            // and OpenShop(0) called.
            ShowNotifyMenuIdleClose();

            LeanTween.delayedCall(.4f, () =>
            {
                TTUIPage.ShowPage<UiShop>();
                TTUIPage getPageShop = MenuManager.GetPage("UiShop");
                getPageShop.id = 1;
                ShopManager.Instance.OpenShop(0);
            });
        }
    }

    #endregion

    #region open popup shop event

    public void ClosePopupAndOpenShopEvent()
    {
        ShowNotifyMenuIdleClose();

        // Waits the same 0.45 s as the close animation before the panel hides, and then opens the
        // event shop.
        LeanTween.delayedCall(.45f, () => { OpenEventShopUI(); });
    }

    public void ClosePoupupAndOpenEventMode()
    {
        ShowNotifyMenuIdleClose();
        // Waits the same 0.45 s delay before showing the mode-selection page.
        LeanTween.delayedCall(.45f, () => { TTUIPage.ShowPage<UiPopupSelectMode>(); });
    }

    public void OpenEventShopUI()
    {
        TTUIPage.ShowPage<UiEventShop>();
    }

    #endregion
}
