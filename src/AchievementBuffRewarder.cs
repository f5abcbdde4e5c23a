/*
 * Keeps the persisted achievement progress and turns rewarded-video outcomes into rewards.
 * SetupDataAchievementFromEntity builds eight entries, numbers them and loads them through
 * PlayerPrefsMapper; the progress methods then change and save one entry at a time. Callers set
 * keyFreeVideoReward before a video is shown. The IronSource open, reward and close events set and
 * read acceptRewardedVideo, so a close that follows a reward runs the grant branch and any other
 * close runs the cancel branch. Both branches reset the key to -1.
 */
using UnityEngine;
using MoreMountains.Tools;
using UnityEngine.SceneManagement;
using Assets.Plugins.EntityToPlayerPrefs;
using IronSourceCallback = IronSourceEvents;

public class AchievementBuffRewarder : PersistentSingleton<AchievementBuffRewarder>
{
    public MissionDaily missionDailyAsset;

    /// <summary>
    /// Fixed at eight slots, and each slot's index is also its number, so keys passed to the
    /// progress methods must be 0 to 7 or the indexer throws.
    /// </summary>
    public ProgressTargetAchievement[] listProgressA = new ProgressTargetAchievement[8];
    
    public DataBuff dataBuff;

    /// <summary>
    /// Default value only; it is overwritten from remote config each time the free-gem reward is
    /// granted.
    /// </summary>
    int bonusGemViewAds = 1000;

    /// <summary>
    /// Picks the reward a finished video grants: 0 free gems, 1 reborn, 2 buff, 3 double gems, 4
    /// release plane; -1 means nothing is pending.
    /// </summary>
    public int keyFreeVideoReward = -1;
    private bool acceptRewardedVideo = false;
#region SetupDataFromSingleton
    public void SetupDataAchievementFromEntity()
    {
        Debug.Log("Create Entity Achievements");
        for (int i = 0; i < listProgressA.Length; i++)
        {
            listProgressA[i] = new ProgressTargetAchievement();
            listProgressA[i].number = i;
        }
        PlayerPrefsMapper.Load(listProgressA);
    }

    public ProgressTargetAchievement[] LoadAchievementData()
    {
        return listProgressA;
    }

    public void ProcessAchievementsKey(int keyAchievement, int valuesProgress)
    {
        // receivedValueProgressA keeps only the latest delta, while valueProgressA accumulates;
        // for example, progress 5 plus 3 gives 8 with 3 recorded as received.
        listProgressA[keyAchievement].receivedValueProgressA = valuesProgress;
        listProgressA[keyAchievement].valueProgressA += valuesProgress;
        PlayerPrefsMapper.Save(listProgressA[keyAchievement]);
    }

    public void SubtractProcessAchievementsKey(int keyAchievement, int valuesProgress)
    {
        listProgressA[keyAchievement].receivedValueProgressA = valuesProgress;
        // The subtraction is not clamped, so the stored progress can drop below zero.
        listProgressA[keyAchievement].valueProgressA -= valuesProgress;
        PlayerPrefsMapper.Save(listProgressA[keyAchievement]);
    }
    public ProgressTargetAchievement LoadEntityOnlyAchievementData(int key)
    {
        return listProgressA[key];
    }
#endregion
    void Start()
    {
        // Subscriptions made here stay in place until UnSubcriberRewardAd is called.
        SubriberRewardAd();
    }

    public void GetFreeGemWithVideoReward(int keyFree)
    {
        keyFreeVideoReward = keyFree;
    }

#region ShowAds
    public void SubriberRewardAd()
    {
        IronSourceCallback.onRewardedVideoAdOpenedEvent += OpenRewardVideo;
        IronSourceCallback.onRewardedVideoAdClosedEvent += ClosedRewardVideo;
        IronSourceCallback.onRewardedVideoAdRewardedEvent += CompleteRewardedVideo;
    }

    public void UnSubcriberRewardAd()
    {
        IronSourceCallback.onRewardedVideoAdOpenedEvent -= OpenRewardVideo;
        IronSourceCallback.onRewardedVideoAdClosedEvent -= ClosedRewardVideo;
        IronSourceCallback.onRewardedVideoAdRewardedEvent -= CompleteRewardedVideo;
    }

    void OpenRewardVideo()
    {
        // Cleared on open so a reward flag left by an earlier video cannot carry over to this one.
        acceptRewardedVideo = false;
    }

    void CompleteRewardedVideo(IronSourcePlacement obj)
    {
        // Only records the reward; the grant itself waits for ClosedRewardVideo.
        acceptRewardedVideo = true;
    }

    void ClosedRewardVideo()
    {
        // The flag is cleared before granting so that a later close without a reward takes the
        // cancel path.
        if (acceptRewardedVideo == true)
        {
            acceptRewardedVideo = false;
            RewardedAdCompletedHandler();
        }
        else
        {
            RewardVideoAdClosedHandler();
        }
    }

    void RewardVideoAdClosedHandler()
    {
        // Keys 0, 2, 3 and 4 only log the cancel; key 1 also resumes play.
        if (keyFreeVideoReward == 0)
        {
            FirebaseLogger.LogVideoCancel(0, "Admob", "InGame", "Get_Free_Gem");
        }
        else if (keyFreeVideoReward == 1)
        {
            // Restores normal time, shows the blank page, then after 0.35 s runs the level
            // cooldown and logs the cancel.
            Time.timeScale = 1;
            TinyTeam.UI.TTUIPage.ShowPage<UiBlank>();
            LeanTween.delayedCall(0.35f, () =>{

                Singleton<SetupDataLevel>.Instance.ProcessCoolDown();
                FirebaseLogger.LogVideoCancel(0, "Admob", "InGame", "Reborn_Player");
            });
        }       
        else if (keyFreeVideoReward == 2)
        {
            FirebaseLogger.LogVideoCancel(0, "Admob", "InGame", "Get_Buff");

        }
        else if (keyFreeVideoReward == 3)
        {
            FirebaseLogger.LogVideoCancel(0, "Admob", "InGame", "Double_Gem");
        }
        else if (keyFreeVideoReward == 4)
        {
            FirebaseLogger.LogVideoCancel(0, "Admob", "InGame", "Get_Release_Plane");

        }
        
        // Reset on every close so a stale key cannot grant a reward on the next video.
        keyFreeVideoReward = -1;
    }

    void RewardedAdCompletedHandler()
    {
        Debug.Log("Rewarded ad has completed. The user should be rewarded now.");

        if (keyFreeVideoReward == 0)
        {
            // The amount is read at grant time; for example, with 1000 a player at 200 gems ends
            // at 1200, which is saved and logged with the new total.
            bonusGemViewAds = PersistentSingleton<RemoteConfigManager>.Instance.numberGemBonusViewAds;
            Singleton<MenuManager>.Instance.ShowNotifyMenuSmall("RECEIVED FREE " + bonusGemViewAds + " GEMS");
            PersistentSingleton<DataEntitySys>.Instance.dataPlayer.currentGems += bonusGemViewAds;
            PersistentSingleton<DataEntitySys>.Instance.SaveEntityPlayer();
            Singleton<MenuManager>.Instance.UpdateTextGem();
            FirebaseLogger.LogVideoComplete(0, "Admob", "Menu", "Get_Free_Gem");
            FirebaseLogger.LogCoinChange("Gem", bonusGemViewAds, PersistentSingleton<DataEntitySys>.Instance.dataPlayer.currentGems, FirebaseLogger.COIN_CHANGE_TYPE_VIEW_VIDEO);
        }
        else if (keyFreeVideoReward == 1)
        {
            Singleton<SetupDataLevel>.Instance.RebornPlane(1);
            FirebaseLogger.LogVideoComplete(0, "Admob", "InGame", "Reborn_Player");
        }
        else if (keyFreeVideoReward == 2)
        {
            Singleton<BuffManager>.Instance.RewardBuffFromAds();
            FirebaseLogger.LogVideoComplete(0, "Admob", "Menu", "Get_Buff");
        }
        else if (keyFreeVideoReward == 3)
        {
            Singleton<ResultManager>.Instance.RewardAdsDoubleComplete();
            FirebaseLogger.LogVideoComplete(0, "Admob", "InGame", "Double_Gem");
        }
        else if (keyFreeVideoReward == 4)
        {
            GetReleasePlane();
            FirebaseLogger.LogVideoComplete(0, "Admob", "Menu", "Get_Release_Plane");

        }
        keyFreeVideoReward = -1;
    }
#endregion
    #region Function
    void GetReleasePlane()
    {
        // Loads the stored record for the plane selected on the home screen, sets numberRemains to
        // 3 whatever it was before, and saves it back.
        int currentPlaneId = Singleton<HomeManager>.Instance.currentIDPlane;
        DataReleasePlane dataReleaseTemp = new DataReleasePlane();
        dataReleaseTemp.number = currentPlaneId;
        PlayerPrefsMapper.Load(dataReleaseTemp);
        dataReleaseTemp.numberRemains = 3;
        PlayerPrefsMapper.Save(dataReleaseTemp);
        Singleton<BuyPlaneManager>.Instance.AnimationBuyPlaneOut();
    }


    public int GetBuffEffect()
    {
        // The buff key is returned only when the status equals Activated_Free, and -1 otherwise;
        // GetInt yields 0 for a missing key.
        int key = PlayerPrefs.GetInt("KeyStatusBuff");
        if (key == (int)KEY_BUFF_VALUE.Activated_Free)
        {
            return PlayerPrefs.GetInt("KeyBuff");
        }
        return -1;

    }
    #endregion

}
