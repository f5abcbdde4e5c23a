/*
 * Keeps the home-screen buttons in step with game state. Every frame it sets the upgrade button
 * sprite by checking whether the player's gems exceed the price of any component upgrade. The
 * achievement sprite and the free-gem and free-buff buttons change only when CheckAchievement or
 * CheckFreeGemViewAds is called. Prices come from a fixed base table scaled by each component's
 * level, and player data is read from DataEntitySys, BuffManager and AchievementBuffRewarder.
 */
using MoreMountains.Tools;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

public class EffectButtonHome : Singleton<EffectButtonHome>
{
    public Image btnUpgrade;
    public Sprite sprSpriteUpgradeReady;
    public Button btnViewAds;
    public Image btnAchievemnt;
    public Sprite sprAchievementNotReady;
    public Sprite sprAchievementReady;

    public DataProperty dataUpgrade;
    public Sprite spriteNone;
    /// <summary>
    /// Base upgrade prices, one per component; CheckUpgrade pairs each level in the list with the
    /// entry at the same index.
    /// </summary>
    private int[] initPrice = {2000,1500,1000,1500,1250,2500};

    public GameObject animGetFreeGems;
    public GameObject animGetFreeBuff;
    void Start()
    {
        // AddTo ties the per-frame subscription to this component, so it ends when the component
        // is destroyed.
        Observable.EveryUpdate().Subscribe(_ =>
        {
            CheckNotifyUpgrade();
        }).AddTo(this);
    }

    public void CheckFreeGemViewAds()
    {
        // Each control changes only when its state differs, so each animation is switched once per
        // change and not on every call.
        if (IronSource.Agent.isRewardedVideoAvailable())
        {
            if (!btnViewAds.interactable)
            {   
                btnViewAds.interactable = true;
                animGetFreeGems.SetActive(true);
            }

            if (!Singleton<BuffManager>.Instance.imgBuffStatus.interactable)
            {
                Singleton<BuffManager>.Instance.txtBuffReady.color =
                    PersistentSingleton<DataEntitySys>.Instance.defaultColorTxtBuff;
                Singleton<BuffManager>.Instance.imgBuffStatus.interactable = true;
                animGetFreeBuff.SetActive(true);
            }
        }
        else
        {
            if (btnViewAds.interactable)
            {
                btnViewAds.interactable = false;
                animGetFreeGems.SetActive(false);
            }
            // With no video available, the buff is disabled only while its status is Ready.
            if (Singleton<BuffManager>.Instance.statusB.Equals(BuffManager.StatusBuff.Ready) && Singleton<BuffManager>.Instance.imgBuffStatus.interactable)
            {
                Singleton<BuffManager>.Instance.txtBuffReady.color =
                    PersistentSingleton<DataEntitySys>.Instance.disableColorTxtBuff;
                Singleton<BuffManager>.Instance.imgBuffStatus.interactable = false;
                animGetFreeBuff.SetActive(false);
            }
        }
    }

    public void CheckNotifyUpgrade()
    {       
        CheckUpgrade(PersistentSingleton<DataEntitySys>.Instance.listId.ToArray());
    }

    private void CheckUpgrade(int[] upgradeLevels)
    {
        for (int i=0; i < upgradeLevels.Length; i++)
        {
            int price = GetPriceUpgradeComponent(i, upgradeLevels[i]);
            // The first affordable upgrade sets the ready sprite and stops the loop. An
            // unaffordable one sets the empty sprite, which a later affordable one can still
            // replace. A zero price, or an empty list, leaves the sprite as it is.
            if (price!=0)
            {
                // The comparison is strict, so gems exactly equal to the price do not count as
                // enough.
                if (PersistentSingleton<DataEntitySys>.Instance.dataPlayer.currentGems > price)
                {
                    btnUpgrade.sprite = sprSpriteUpgradeReady;
                    break;
                }
                else
                {
                    btnUpgrade.sprite = spriteNone;
                }   
            }
        }
    }

    private int GetPriceUpgradeComponent(int currentIndex, int keyUpgrade)
    {
        // Price grows linearly with level: base times (level + 1), e.g. index 0 at level 2 gives
        // 2000 + 4000 = 6000.
        return initPrice[currentIndex] + (initPrice[currentIndex] * keyUpgrade);
    }

    public void CheckAchievement()
    {
        for (int i = 0; i < PersistentSingleton<AchievementBuffRewarder>.Instance.LoadAchievementData().Length; i++)
        {
            int progress = PersistentSingleton<AchievementBuffRewarder>.Instance.LoadAchievementData()[i].valueProgressA;
            int target = PersistentSingleton<AchievementBuffRewarder>.Instance.LoadAchievementData()[i].targetAchievement;
            // The ready sprite shows as soon as any achievement has reached its target. An empty
            // data array leaves the sprite unchanged.
            if (progress >= target)
            {
                btnAchievemnt.sprite = sprAchievementReady;
                break;
            }
            else
            {
                btnAchievemnt.sprite = sprAchievementNotReady;
            }   
        }
    }
}
