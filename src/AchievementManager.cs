/*
 * Shows eight achievements and pays out their gem rewards. RunFirst must run before
 * ShowUIAchievement or AcceptRewardAchievement, because it replaces the local array with the one
 * held by AchievementBuffRewarder, so both classes then share the same entry objects.
 * ShowUIAchievement fills each row and enables its claim button only when progress has reached the
 * target. AcceptRewardAchievement adds the gems, raises the level, recomputes target and reward
 * from data, saves, and then redraws.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using MoreMountains.Tools;
using Assets.Plugins.EntityToPlayerPrefs;
using UnityEngine.SceneManagement;

/// <summary>
/// Widget references for one achievement row, assigned in the Inspector; nameA is the label used by
/// every row except the endless one.
/// </summary>
[System.Serializable]
public class UIAchievement
{
    public string nameA;
    public Image imgMedalA;
    public Text uiTxtNameA, uiTxtProgressA;
    public ProgressBarPro barProgress;
    public Text uiTxtRewardA;
    public Button btnGetRewardA;
}
public class AchievementManager : Singleton<AchievementManager>
{
    public Color colorCompleteA, colorInCompelteA;
    public GameObject panelA;

    public Sprite imgMedalClaim, imgMedalInComplete;

    public Text txtCurrentGems;

    /// <summary>
    /// Holds eight nulls until RunFirst swaps in the shared array.
    /// </summary>
    ProgressTargetAchievement[] listProgressA = new ProgressTargetAchievement[8];

    public AchievementsInGame data;

    public List<UIAchievement> uiAchievements;
    void Start()
    {

    }

    public void RunFirst()
    {
        
        txtCurrentGems.text = FeatureScripts.XLPriceText(PersistentSingleton<DataEntitySys>.Instance.dataPlayer.currentGems) ;
        Singleton<MenuManager>.Instance.listTextGemPlayer.Add(txtCurrentGems);

        listProgressA = AchievementBuffRewarder.Instance.LoadAchievementData();
    }
    public void ShowUIAchievement()
    {
        // The loop bound is uiAchievements.Count, so the list must not hold more rows than
        // listProgressA's eight entries.
        for (int i = 0; i < uiAchievements.Count; i++)
        {
            int valueProgress = listProgressA[i].valueProgressA;
            int targetAchievement = listProgressA[i].targetAchievement;
            ShowInfoAchievement(i, valueProgress, targetAchievement);
            // Equality already counts as complete, so progress 10 of 10 enables the claim button.
            if (valueProgress >= targetAchievement)
            {
                uiAchievements[i].uiTxtRewardA.color = uiAchievements[i].uiTxtProgressA.color = uiAchievements[i].uiTxtNameA.color = colorCompleteA;
                uiAchievements[i].btnGetRewardA.interactable = true;
            }
            else
            {
                uiAchievements[i].uiTxtRewardA.color = uiAchievements[i].uiTxtProgressA.color = uiAchievements[i].uiTxtNameA.color = colorInCompelteA;
                uiAchievements[i].btnGetRewardA.interactable = false;
            }
        }
    }

    void ShowInfoAchievement(int i, int progress, int target)
    {
        // Row 7 is the endless-score achievement: it sets no bar value and no progress text, and
        // shows the target inside its name.
        if (i != 7)
        {
            // The ratio is capped at 1; for example, 15/10 gives 1.5, which becomes 1.
            float currentValueTracking = (float)progress / target;
            if (currentValueTracking > 1)
            {
                currentValueTracking = 1;
            }
            uiAchievements[i].barProgress.Value = currentValueTracking;
            uiAchievements[i].uiTxtNameA.text = uiAchievements[i].nameA;
            uiAchievements[i].uiTxtProgressA.text = progress + "/" + target;
            uiAchievements[i].uiTxtRewardA.text = "+" + listProgressA[i].rewardTargetAchievement;
        }
        else
        {
            uiAchievements[i].uiTxtNameA.text = "Reach " + target + " points Endless";
            uiAchievements[i].uiTxtProgressA.text = string.Empty;
            uiAchievements[i].uiTxtRewardA.text = "+" + listProgressA[i].rewardTargetAchievement;

        }

    }
    public void UnloadCurrentScene(string name)
    {
        StartCoroutine(UnloadScene(name));
    }

    IEnumerator UnloadScene(string name)
    {
        PersistentSingleton<DataEntitySys>.Instance.menuIsHere = true;
        yield return SceneManager.UnloadSceneAsync(name);
    }


    public void AcceptRewardAchievement(int key)
    {
        Debug.Log("Nhan thuong: "+ listProgressA[key].rewardTargetAchievement);
        int rewardReceived = listProgressA[key].rewardTargetAchievement;

        Singleton<MenuManager>.Instance.PlaySoundClickButtonHome();
        // Gems are added before the level rises, so the payout is the reward of the level just
        // finished.
        PersistentSingleton<DataEntitySys>.Instance.dataPlayer.currentGems += listProgressA[key].rewardTargetAchievement;
        PlayerPrefsMapper.Save(PersistentSingleton<DataEntitySys>.Instance.dataPlayer);
        txtCurrentGems.text = FeatureScripts.XLPriceText(PersistentSingleton<DataEntitySys>.Instance.dataPlayer.currentGems);
        Singleton<MenuManager>.Instance.UpdateTextGem();

        listProgressA[key].levelAchievement++;
        int levelAchievement = listProgressA[key].levelAchievement;
        // Target grows linearly as init × (level + 1), so init 10 at level 2 gives 30; reward is
        // init + level × increase, so 50 + 2 × 20 gives 90.
        listProgressA[key].targetAchievement = data.dataAchievements[key].initTargetAchievement + (levelAchievement * data.dataAchievements[key].initTargetAchievement);
        listProgressA[key].rewardTargetAchievement = data.dataAchievements[key].initRewardAchivement + (levelAchievement * data.dataAchievements[key].increaseRewardAchievement);
        // Any computed reward above 300 is replaced by 350; for example, 310 becomes 350.
        if (listProgressA[key].rewardTargetAchievement > 300)
        {
            listProgressA[key].rewardTargetAchievement = 350;
        }
        PlayerPrefsMapper.Save(listProgressA[key]);
        ShowUIAchievement();
        FirebaseLogger.LogCoinChange("Gem", rewardReceived, PersistentSingleton<DataEntitySys>.Instance.dataPlayer.currentGems, FirebaseLogger.COIN_CHANGE_TYPE_ACHIEVEMENT);
    }
}
