/*
 * Menu behaviour for the scrolling map: holds the star-rating and mode sprites, shows the
 * remote-config free-gem amount on start, and starts a free-gem rewarded video on request.
 */
using UnityEngine;
using UnityEngine.UI;
using MoreMountains.Tools;
using IronSourceCallback = IronSourceEvents;

public class EnvScrollMap : Singleton<EnvScrollMap>
{
    public Sprite sprRatingOneStarActive, sprRatingTwoStarActive, sprRatingThreeStarActive, sprRatingLock, spriteNone;
    public Sprite normalModeDeactive, hardModeDeactive, insanceModeDeactive;
    public Sprite normalModeActive, hardModeActive, insanceModeActive;
    public Text txtGemFree;
    // Start is called before the first frame update
    void Start()
    {
        txtGemFree.text = "+" + PersistentSingleton<RemoteConfigManager>.Instance.numberGemBonusViewAds;
    }

    public void ViewAdsGetFreeGem()
    {
        // Nothing happens when no video is ready; otherwise the key is set before showing, so
        // AchievementBuffRewarder's close handler knows to grant gems.
        if (IronSource.Agent.isRewardedVideoAvailable())
        {
            AchievementBuffRewarder.Instance.GetFreeGemWithVideoReward(KeyPlaneToWatch.FreeGem);
            IronSource.Agent.showRewardedVideo();
            FirebaseLogger.LogVideoShowStart(0, "Admob", "Menu", "Get_Free_Gem");
        }
    }

}
