/*
 * Drives the main shop screen: switching tabbed layouts, starting IAP purchases, and crediting
 * each completed product by name in PurchaseCompletedHandler. Rewards go into DataEntitySys, which
 * is saved after every change, or into PlayerPrefs flags and counters that other code reads. Each
 * reward opens an animated notification panel. The panel's Escape listener lives in disEsc and is
 * armed only after the opening animation's delay; closing clears it and hides the panel once the
 * closing animation has played. Start unsubscribes before subscribing so the purchase handlers are
 * never added twice.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.Plugins.EntityToPlayerPrefs;
using EasyMobile;
using MoreMountains.Tools;
using DG.Tweening;
using DarkTonic.MasterAudio;
using Facebook.Unity;
using Sgk;
using Spine.Unity;
using UniRx;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;


/// <summary>
/// One shop tab: its button image, the sprite shown in imgActiveShop while the tab is open, and the
/// layout root that is shown or hidden.
/// </summary>
[System.Serializable]
public class Shop
{
    public Image buttonGemShop;
    public Sprite imageActiveShop;
    public GameObject layout;
}

public class ShopManager : Singleton<ShopManager>
{
    public List<Shop> listShop;

    public Image imgActiveShop;
    /// <summary>
    /// Starts at -1 so the first OpenShop(0) call is not skipped as a repeat.
    /// </summary>
    private int tempKeyShop = -1;
    private float moneySpend;
    private int keyPackItem;
    private string namePack;

    public Text txtCurrentGemsEntity;
    public GameObject panelNotify;
    public SkeletonGraphic skeNotify;
    public Text contentNotifyMenuShop;
    public GameObject buttonCloseNotify;


    /// <summary>
    /// Clears any earlier Escape subscription so only one listener exists, and sets UiShop.flagEsc
    /// false while the panel is open. The text, the close button and the Escape listener appear
    /// only after a 0.42 s delay for the opening animation. Escape then closes the panel only while
    /// flagEsc is still false.
    /// </summary>
    public void ShowNotifyMenuIdle(string content)
    {
        MasterAudio.PlaySound("Clicks_button");
        disEsc.Clear();
        UiShop.flagEsc = false;
        panelNotify.SetActive(true);
        // The idle animation is queued on track 0 to play after the start animation, and neither
        // one loops.
        skeNotify.AnimationState.SetAnimation(0, "start_bignoti", false);
        skeNotify.AnimationState.AddAnimation(0, "idle_bignoti", false, 0f);
        LeanTween.delayedCall(0.42f, () =>
        {
            Observable.EveryUpdate().Subscribe(_ =>
            {
                if (Input.GetKeyDown(KeyCode.Escape) && !UiShop.flagEsc)
                {
                    ShowNotifyMenuIdleClose();
                }
            }).AddTo(disEsc);
            buttonCloseNotify.SetActive(true);
            contentNotifyMenuShop.text = content;
        });
    }

    /// <summary>
    /// Clears the Escape listener first so a repeated Escape press cannot close the panel twice. It
    /// does nothing when the panel is already hidden; otherwise it plays the end animation and, 0.4
    /// s later, sets flagEsc back to true and hides the panel.
    /// </summary>
    public void ShowNotifyMenuIdleClose()
    {
        disEsc.Clear();
        if (panelNotify.activeInHierarchy)
        {
            contentNotifyMenuShop.text = string.Empty;
            buttonCloseNotify.SetActive(false);
            skeNotify.AnimationState.SetAnimation(0, "end_bignoti", false);
            LeanTween.delayedCall(0.4f, () =>
            {
                UiShop.flagEsc = true;
                panelNotify.SetActive(false);
            });
        }
    }

    /// <summary>
    /// PurchaseGem, PurchasePack and PurchaseMisc behave the same way: when IAP is not initialized
    /// they do nothing. The key must match a case name in PurchaseCompletedHandler for the purchase
    /// to be credited.
    /// </summary>
    public void PurchaseGem(string keyGem)
    {
        if (IAPManager.IsInitialized())
        {
            IAPManager.Purchase(keyGem);
        }
    }

    public void PurchasePack(string keyPack)
    {
        if (IAPManager.IsInitialized())
        {
            IAPManager.Purchase(keyPack);
        }
    }

    public void PurchaseMisc(string keyMisc)
    {
        if (IAPManager.IsInitialized())
        {
            IAPManager.Purchase(keyMisc);
        }
    }

    static Dictionary<string, int> amz;

    /// <summary>
    /// Adds the gems, saves, plays the DOTween tweens with id "TXT_GEM_SHOP", refreshes the gem
    /// labels and logs the change with the new total.
    /// </summary>
    public void ApplyProductGem(int numberGemPack)
    {
        PersistentSingleton<DataEntitySys>.Instance.dataPlayer.currentGems += numberGemPack;
        PersistentSingleton<DataEntitySys>.Instance.SaveEntityPlayer();

        DOTween.Play("TXT_GEM_SHOP");
        Singleton<MenuManager>.Instance.UpdateTextGem();
        FirebaseLogger.LogCoinChange("Gem", numberGemPack,
            PersistentSingleton<DataEntitySys>.Instance.dataPlayer.currentGems,
            FirebaseLogger.COIN_CHANGE_TYPE_BUY_IAP);
    }


    /* GEM SHOP*/
    public void OpenShop(int keyShop)
    {
        // Choosing the tab already open does nothing. Otherwise every layout is hidden and the
        // chosen one is shown, so OpenShop(2) with three tabs leaves only the third visible. An
        // index outside listShop throws ArgumentOutOfRangeException.
        if (keyShop == tempKeyShop)
        {
            return;
        }

        for (int i = 0; i < listShop.Count; i++)
        {
            listShop[i].layout.SetActive(false);
        }

        listShop[keyShop].layout.SetActive(true);
        imgActiveShop.sprite = listShop[keyShop].imageActiveShop;
        tempKeyShop = keyShop;
    }

    /// <summary>
    /// Unloads the additively loaded "Shop1" scene asynchronously in a coroutine.
    /// </summary>
    public void UnloadCurrentScene()
    {
        StartCoroutine(UnloadScene("Shop1"));
    }

    IEnumerator UnloadScene(string name)
    {
        yield return SceneManager.UnloadSceneAsync(name);
    }

    /// <summary>
    /// Holds the Escape-key subscription; it is cleared on each open and close and disposed when
    /// this object is destroyed.
    /// </summary>
    UniRx.CompositeDisposable disEsc = new UniRx.CompositeDisposable();

    /// <summary>
    /// The gem label is registered with MenuManager before the handlers are subscribed, and tab 0
    /// is opened last.
    /// </summary>
    void Start()
    {
        UnSubcriberShop();
        txtCurrentGemsEntity.text =
            FeatureScripts.XLPriceText(PersistentSingleton<DataEntitySys>.Instance.dataPlayer.currentGems);
        Singleton<MenuManager>.Instance.listTextGemPlayer.Add(txtCurrentGemsEntity);
        SubcriberShop();
        OpenShop(0);
    }

    void OnDestroy()
    {
        UnSubcriberShop();
        disEsc.Dispose();
    }

    #region IAP

    /// <summary>
    /// Adds both handlers without removing them first, so calling this twice without
    /// UnSubcriberShop would credit each purchase twice.
    /// </summary>
    public void SubcriberShop()
    {
        IAPManager.PurchaseCompleted += PurchaseCompletedHandler;
        IAPManager.PurchaseFailed += PurchaseFailedHandler;
    }

    public void UnSubcriberShop()
    {
        IAPManager.PurchaseCompleted -= PurchaseCompletedHandler;
        IAPManager.PurchaseFailed -= PurchaseFailedHandler;
    }

    /// <summary>
    /// Failed purchases change nothing and show no message.
    /// </summary>
    private void PurchaseFailedHandler(IAPProduct product)
    {
    }

    /// <summary>
    /// ShopEventManager subscribes to the same static event, so a completed purchase reaches both
    /// handlers while both exist. Their product names do not overlap, so each credits only its own
    /// products.
    /// </summary>
    private void PurchaseCompletedHandler(IAPProduct product)
    {
        if (PlayerPrefs.GetInt("BuyedFirstRecharge") == 0)
        {
            PlayerPrefs.SetInt("BuyedFirstRecharge", 1);
        }
        
        switch (product.Name)
        {
            //buy gem
            case "ItemG1":
                ApplyProductGem(10000);
                ShowNotifyMenuIdle("YOU RECEIVED 10,000 GEMS");
                break;

            case "ItemG2":
                ApplyProductGem(25000);
                ShowNotifyMenuIdle("YOU RECEIVED 25,000 GEMS");
                break;

            case "ItemG3":
                ApplyProductGem(40000);
                ShowNotifyMenuIdle("YOU RECEIVED 40,000 GEMS");
                break;

            // ItemG4 to ItemG6, ItemP1, ItemP2, ItemP4 and the unlock and booster packs also set
            // ControlAdsFullScreen to 1. ItemG1 to ItemG3, ItemP3, ItemP5 and ItemP6 do not.
            case "ItemG4":
                PlayerPrefs.SetInt("ControlAdsFullScreen", 1);
                ApplyProductGem(75000);
                ShowNotifyMenuIdle("YOU RECEIVED 75,000 GEMS");
                    
                break;

            case "ItemG5":
                PlayerPrefs.SetInt("ControlAdsFullScreen", 1);
                ApplyProductGem(200000);
                ShowNotifyMenuIdle("YOU RECEIVED 200,000 GEMS");
                    
                break;

            case "ItemG6":
                PlayerPrefs.SetInt("ControlAdsFullScreen", 1);
                ApplyProductGem(500000);
                ShowNotifyMenuIdle("YOU RECEIVED 500,000 GEMS");
                    
                break;

            // SetMAXUPGRADE changes the player data, which is then saved.
            case "ItemP1":
                PlayerPrefs.SetInt("ControlAdsFullScreen", 1);
                PersistentSingleton<DataEntitySys>.Instance.SetMAXUPGRADE();
                PersistentSingleton<DataEntitySys>.Instance.SaveEntityPlayer();
                ShowNotifyMenuIdle("UNLOCK MAX UPGRADE 1 LEVEL");

                break;

            // Adds the gems directly rather than through ApplyProductGem, so the "TXT_GEM_SHOP"
            // tween does not play.
            case "ItemP2":
                PlayerPrefs.SetInt("ControlAdsFullScreen", 1);
                PersistentSingleton<DataEntitySys>.Instance.dataPlayer.currentGems += 5000;
                PersistentSingleton<DataEntitySys>.Instance.SaveEntityPlayer();
                Singleton<MenuManager>.Instance.UpdateTextGem();
                FirebaseLogger.LogCoinChange("Gem", 1000,
                    PersistentSingleton<DataEntitySys>.Instance.dataPlayer.currentGems,
                    FirebaseLogger.COIN_CHANGE_TYPE_BUY_IAP);
                ShowNotifyMenuIdle("REMOVE ADS AND RECEIVE 1000 GEMS");

                break;

            // No ads flag is set here; shields, skills and gems are added together and saved once.
            case "ItemP3":
                PersistentSingleton<DataEntitySys>.Instance.dataPlayer.currentShield += 10;
                PersistentSingleton<DataEntitySys>.Instance.dataPlayer.currentSkill += 10;
                PersistentSingleton<DataEntitySys>.Instance.dataPlayer.currentGems += 20000;
                PersistentSingleton<DataEntitySys>.Instance.SaveEntityPlayer();
                Singleton<MenuManager>.Instance.UpdateTextGem();
                FirebaseLogger.LogCoinChange("Gem", 5000,
                    PersistentSingleton<DataEntitySys>.Instance.dataPlayer.currentGems,
                    FirebaseLogger.COIN_CHANGE_TYPE_BUY_IAP);
                ShowNotifyMenuIdle("YOU RECEIVED COMBO PACK 10 SHIELD, 10 SKILL, 5000 GEMS");

                break;
            
            //starter pack
            case "ItemP4":
                PlayerPrefs.SetInt("ControlAdsFullScreen", 1);
                PlayerPrefs.SetInt("BuyedStarterPack", 1);
                PlayerPrefs.SetInt("AUNLOCPLA", 1);
                for (int i = 0; i < 20; i++)
                {
                    DataReleasePlane releasePlane = new DataReleasePlane {number = i, unlockPlane = true};
                    PlayerPrefsMapper.Save(releasePlane);
                }

                Singleton<HomeManager>.Instance.lockPlaneObject.SetActive(false);
                ShowNotifyMenuIdle("UNLOCK ALL PLANE AVAIABLE");

                break;

            case "ItemP5":
                PersistentSingleton<DataEntitySys>.Instance.dataPlayer.currentShield += 30;
                PersistentSingleton<DataEntitySys>.Instance.SaveEntityPlayer();
                ShowNotifyMenuIdle("RECEIVED 30 SHIELD");

                break;

            case "ItemP6":
                PersistentSingleton<DataEntitySys>.Instance.dataPlayer.currentSkill += 30;
                PersistentSingleton<DataEntitySys>.Instance.SaveEntityPlayer();
                ShowNotifyMenuIdle("RECEIVED 30 SKILL");

                break;

            case "doublegem":
                PlayerPrefs.SetInt("ControlAdsFullScreen", 1);
                PlayerPrefs.SetInt("ControlDoubleGem", 1);
                ShowNotifyMenuIdle("ENABLE AUTO DOUBLE GEM EVERY LEVEL");

                break;

            case "maxpowerup":
                PlayerPrefs.SetInt("ControlAdsFullScreen", 1);
                PlayerPrefs.SetInt("ControlMaxPowerUp", 1);

                ShowNotifyMenuIdle("FULL MAX POWER - UP EVERY LEVEL");

                break;

            // The counter goes up by one for each purchase: a missing key reads 0, so the first
            // purchase stores 1 and the second stores 2.
            case "onemorelives":
                PlayerPrefs.SetInt("ControlAdsFullScreen", 1);
                int timesPlayEachLimit = PlayerPrefs.GetInt("ControlOneMoreLives");
                timesPlayEachLimit += 1;
                PlayerPrefs.SetInt("ControlOneMoreLives", timesPlayEachLimit);
                ShowNotifyMenuIdle("THREE LIVES EVERY LEVEL");

                break;

            // Unlocks plane number 3 and adds 20000 gems; the lock overlay is hidden only when
            // plane 3 is the selected plane.
            case "unlockagniavengerwithbonus"://pack for unlock new plane
                PlayerPrefs.SetInt("ControlAdsFullScreen", 1);
                PersistentSingleton<DataEntitySys>.Instance.dataPlayer.currentGems += 20000;
                PersistentSingleton<DataEntitySys>.Instance.SaveEntityPlayer();
                DataReleasePlane dataReleasePlaneNew = new DataReleasePlane {number = 3, unlockPlane = true};
                if (Singleton<HomeManager>.Instance.currentIDPlane.Equals(3))
                {
                    Singleton<HomeManager>.Instance.lockPlaneObject.SetActive(false);
                }

                PlayerPrefsMapper.Save(dataReleasePlaneNew);
                ShowNotifyMenuIdle("UNLOCK SPACESHIP AGNI AVENGER COMPLETE");

                break;

            // Unlocks plane number 2 and adds 5 shields, 5 skills and 15000 gems; the overlay is
            // hidden only when plane 2 is selected.
            case "unlockpurpleraiderwithbonus":
                PlayerPrefs.SetInt("ControlAdsFullScreen", 1);
                PersistentSingleton<DataEntitySys>.Instance.dataPlayer.currentShield += 5;
                PersistentSingleton<DataEntitySys>.Instance.dataPlayer.currentSkill += 5;
                PersistentSingleton<DataEntitySys>.Instance.dataPlayer.currentGems += 15000;
                PersistentSingleton<DataEntitySys>.Instance.SaveEntityPlayer();
                DataReleasePlane dataReleasePlane = new DataReleasePlane {number = 2, unlockPlane = true};
                if (Singleton<HomeManager>.Instance.currentIDPlane.Equals(2))
                {
                    Singleton<HomeManager>.Instance.lockPlaneObject.SetActive(false);
                }

                PlayerPrefsMapper.Save(dataReleasePlane);
                ShowNotifyMenuIdle("UNLOCK SPACESHIP RAIDEN ALPHA COMPLETE");
                break;
        }
    }

    #endregion
}
