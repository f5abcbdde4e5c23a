/*
 * Shop screen logic for unlocking the plane chosen in HomeManager (currentIDPlane). A plane can be
 * paid for with in-game gems, with a second special currency, or by in-app purchase. Gem purchases
 * deduct, save and unlock at once. An IAP purchase only starts the store flow, and
 * PurchaseCompletedHandler unlocks the plane once IAPManager raises PurchaseCompleted. Start
 * subscribes that handler. The in and out animations zoom the plane camera and fade the backdrop.
 * Rewarded-video buttons tag their purpose with AchievementBuffRewarder before showing the video.
 */
using System;
using DG.Tweening;
using EasyMobile;
using MoreMountains.Tools;
using Sandbox;
using Sandbox.Common;
using Sirenix.OdinInspector;
using TinyTeam.UI;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using static DailyRewardController;

public class BuyPlaneManager : Singleton<BuyPlaneManager>
{
    [BoxGroup("For In-app Purchase")]
    public Image priceSnowNoel;

    [BoxGroup("For In-app Purchase")]
    public Image priceCrytalInGame;

    [BoxGroup("For In-app Purchase")]
    public Image priceMoney;

    [BoxGroup("For In-app Purchase")]
    public Text txtPriceIAP;

    [BoxGroup("For In-app Purchase")]
    public Image backgroundBuyPlane;

    public Text txtGemPlayer;

    public GameObject buttonReleasePlane, buttonGetFreeGem;
    public Text txtGemBonusFreeAds;
    /// <summary>
    /// Shows the ad bonus and gem count, adds the gem text to MenuManager's shared list, and
    /// subscribes to purchase events.
    /// </summary>
    private void Start()
    {
        int ValueBonus = RemoteConfigManager.Instance.numberGemBonusViewAds;
        txtGemBonusFreeAds.text = "+" + ValueBonus;

        //Text Gem
        txtGemPlayer.text = FeatureScripts.XLPriceText(DataEntitySys.Instance.dataPlayer.currentGems);

        MenuManager.Instance.listTextGemPlayer.Add(txtGemPlayer);
        //Subcriber IAP
        SubcriberShopBuyPlane();
    }

    public void AnimationBuyPlaneIn()
    {
        // Lifts the plane avatar above the shop UI and zooms the camera in from 5.15, the size
        // AnimationBuyPlaneOut restores.
        HomeManager.Instance.avatarPlane.sortingOrder = 102;

        HomeManager.Instance.cameraPlane.DOOrthoSize(4.25f, .15f);

        backgroundBuyPlane.DOFade(.93f, 0.05f);

        FirebaseLogger.LogButtonClick("Menu", "Show_Detail_Plane");
    }

    public void ChangePricePlane()
    {
        //idPlane
        int tempID = HomeManager.Instance.currentIDPlane;

        priceSnowNoel.sprite = HomeManager.Instance.getInfoPlane[tempID].imageIAPGemType2;

        priceCrytalInGame.sprite = HomeManager.Instance.getInfoPlane[tempID].imageIAPGem;

        // Offline, the configured dollar price is shown; online, the store's localized price is
        // used when the product is found, and otherwise the text is left as it was.
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            txtPriceIAP.text = "$" + HomeManager.Instance.getInfoPlane[tempID].priceMoney;
        }
        else
        {
            //Set Text Price IAP
            string idProductPlane = string.Empty;

            // Plane ids 1 to 4 map to product names; this mapping must match BuyPlane and
            // PurchaseCompletedHandler.
            switch (tempID)
            {
                case 1:
                    idProductPlane = "PurpleRaider";
                    break;

                case 2:
                    idProductPlane = "RaidenAlpha";
                    break;

                case 3:
                    idProductPlane = "AgniAvenger";
                    break;

                case 4:
                    idProductPlane = "unlockfrozenaceplane";
                    break;
            }

            var productData = IAPManager.GetProductLocalizedData(idProductPlane);
            if (productData != null)
            {
                txtPriceIAP.text = productData.localizedPriceString;
            }
        }
    }

    public void AnimationBuyPlaneOut()
    {
        HomeManager.Instance.avatarPlane.sortingOrder = 0;

        // The camera zoom-out and page close wait until the fade finishes.
        backgroundBuyPlane.DOFade(0f, 0.05f).OnComplete(() =>
        {
            HomeManager.Instance.cameraPlane.DOOrthoSize(5.15f, .15f);
            TTUIPage.ClosePage<UiShopBuyPlane>();

        });
    }

    /// <summary>
    /// key 0 pays in gems, 1 starts an in-app purchase, and 2 pays in the special currency; any
    /// other key does nothing.
    /// </summary>
    public void BuyPlane(int key)
    {
        //idPlane
        int tempID = HomeManager.Instance.currentIDPlane;

        //Coin Buy Plane
        if (key.Equals(0))
        {
            int priceGemBuy = HomeManager.Instance.getInfoPlane[tempID].priceCrystalInGame;

            // Example: 500 gems against a price of 300 leaves 200, which is saved before the
            // unlock; with too few gems nothing changes, but the click is still logged.
            if (DataEntitySys.Instance.dataPlayer.currentGems >= priceGemBuy)
            {
                DataEntitySys.Instance.dataPlayer.currentGems -= priceGemBuy;
                DataEntitySys.Instance.SaveEntityPlayer();

                HomeManager.Instance.DoneBuyPlane(tempID);

                // Plane 1 also sets the starter-pack flag, as the IAP handler does for
                // PurpleRaider.
                if (tempID == 1)
                {
                    PlayerPrefs.SetInt("BuyedStarterPack", 1);
                }
            }

            FirebaseLogger.LogButtonClick("Menu", "Unlock_Plane");
        }

        //IAP
        else if (key.Equals(1))
        {
            // This only starts the purchase; the unlock happens in PurchaseCompletedHandler.
            if (IAPManager.IsInitialized())
            {
                switch (tempID)
                {
                    case 1:
                        IAPManager.Purchase("PurpleRaider");
                        break;

                    case 2:
                        IAPManager.Purchase("RaidenAlpha");
                        break;

                    case 3:
                        IAPManager.Purchase("AgniAvenger");
                        break;

                    case 4:
                        IAPManager.Purchase("unlockfrozenaceplane");
                        break;
                }
            }
            else
            {
                MenuManager.Instance.ShowNotifyMenuSmall("BUY PLANE ERROR. \n CONNECT INTERNET ...");
            }
            FirebaseLogger.LogButtonClick("Menu", "Unlock_Plane");
        }

        //Gem Candy
        else if (key.Equals(2))
        {
            int priceGemBuy = HomeManager.Instance.getInfoPlane[tempID].priceGemType2;
            int currentGem = DataEntitySys.Instance.dataPlayer.currentGemSpecial;

            // Unlike the gem path, a shortfall here shows a notice and skips the log.
            if (currentGem >= priceGemBuy)
            {
                DataEntitySys.Instance.dataPlayer.currentGemSpecial -= priceGemBuy;
                DataEntitySys.Instance.SaveEntityPlayer();

                HomeManager.Instance.DoneBuyPlane(tempID);
                FirebaseLogger.LogButtonClick("Menu", "Unlock_Plane");
            }

            else
            {
                MenuManager.Instance.ShowNotifyMenuSmall("YOU COLLECT MORE CANDY");
            }
        }
    }

    public void SubcriberShopBuyPlane()
    {
        // Removing before adding keeps exactly one subscription, even if this runs more than once.
        IAPManager.PurchaseCompleted -= PurchaseCompletedHandler;
        IAPManager.PurchaseCompleted += PurchaseCompletedHandler;
    }

     

    void PurchaseCompletedHandler(IAPProduct product)
    {
        // Product names not listed here are ignored.
        switch (product.Name)
        {
            case "PurpleRaider":
                PlayerPrefs.SetInt("BuyedStarterPack", 1);
                HomeManager.Instance.DoneBuyPlane(1);
                break;

            case "RaidenAlpha":
                HomeManager.Instance.DoneBuyPlane(2);
                break;

            case "AgniAvenger":
                HomeManager.Instance.DoneBuyPlane(3);
                break;

            case "unlockfrozenaceplane":
                HomeManager.Instance.DoneBuyPlane(4);
                break;
        }
    }

    public void GetReleasePlane()
    {
        // The video is shown only when one is available, tagged as ReleasePlane first.
        if (IronSource.Agent.isRewardedVideoAvailable())
        {
            AchievementBuffRewarder.Instance.GetFreeGemWithVideoReward(KeyPlaneToWatch.ReleasePlane);

            IronSource.Agent.showRewardedVideo();
            FirebaseLogger.LogVideoShowStart(0, "Admob", "Menu", "Get_Release_Plane");

        }

        // The watched plane id is stored even when no video was available.
        PlayerPrefs.SetInt("WatchPlane", HomeManager.Instance.currentIDPlane);
        FirebaseLogger.LogButtonClick("Menu", "Get_Release_Plane");
    }

    public void GetFreeGem()
    {
        // Shows a rewarded video tagged FreeGem only when one is available; otherwise nothing
        // happens.
        if (IronSource.Agent.isRewardedVideoAvailable())
        {
            AchievementBuffRewarder.Instance.GetFreeGemWithVideoReward(KeyPlaneToWatch.FreeGem);

            IronSource.Agent.showRewardedVideo();
            FirebaseLogger.LogVideoShowStart(0, "Admob", "Menu", "Get_Free_Gem");
        }
    }
}
