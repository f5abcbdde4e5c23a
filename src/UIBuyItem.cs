/*
 * Drives the pre-game shop page, where a shield costs 500 gems and a skill costs 1000. Awake
 * caches the child texts and wires each buy to the onComplete of that button's DOTweenAnimation,
 * so a purchase happens when the animation finishes. Active starts the star rating, refreshes the
 * counts and shows or hides the mission line. Each successful purchase changes the player data,
 * logs to Firebase, saves and redraws the counts.
 */
using DarkTonic.MasterAudio;
using DG.Tweening;
using MoreMountains.Tools;
using TinyTeam.UI;
using UnityEngine;
using UnityEngine.UI;

public class UIBuyItem : TTUIPage
{
    private Text txtCurrentGem;
    private Text txtNumberCurrentShield;
    private Text txtNumberCurrentSkill;
    private Text txtDesMission;
    public RateStarInBuyItemUI rateStarScript;

    public UIBuyItem() : base(UIType.Normal, UIMode.HideOther, UICollider.None)
    {
        name = uiPath = "UIBuyItem";
    }

    public override void Awake(GameObject go)
    {
        base.Awake(go);
        transform.Find("PanelBuyItem/buyShield").GetComponent<DOTweenAnimation>().onComplete.AddListener(() =>
        {
            BuyItemReadyGameShieldAndSkill(0);
        });
        // The plane index selects which sprite from sprItemBuyInGame the skill icon shows.
        int planeIndex = PersistentSingleton<DataEntitySys>.Instance.dataPlayer.currentPlane;
        transform.Find("PanelBuyItem/buySkill").GetComponent<DOTweenAnimation>().onComplete.AddListener(() =>
        {
            BuyItemReadyGameShieldAndSkill(1);
        });
        transform.Find("PanelBuyItem/imgSkill").GetComponent<Image>().sprite =
            PersistentSingleton<DataEntitySys>.Instance.sprItemBuyInGame[planeIndex];
        txtCurrentGem = transform.Find("PanelBuyItem/txtGemsShop").GetComponent<Text>();
        txtNumberCurrentShield = transform.Find("PanelBuyItem/imgShield/txtShieldB").GetComponent<Text>();
        txtNumberCurrentSkill = transform.Find("PanelBuyItem/imgSkill/txtSkillB").GetComponent<Text>();
        txtDesMission = transform.Find("PanelBuyItem/txtDesMission").GetComponent<Text>();
        rateStarScript = transform.GetComponent<RateStarInBuyItemUI>();
    }

    public override void Active()
    {
        base.Active();
        rateStarScript.RunFirst();
        UpdateTextUI();
        
        // Endless mode keeps "COMPLETE", and so does a mission whose upper-cased description
        // equals it; either way the mission image is hidden.
        string txtMission = "COMPLETE";
        if (!Singleton<SetupDataLevel>.Instance.IsEndLess)
        {
            txtMission = MissionManager.descriptionMission.ToUpper();
        }

        if (txtMission.Equals("COMPLETE"))
        {
            transform.Find("PanelBuyItem/imgMission").gameObject.SetActive(false);
        }
        else
        {
            txtDesMission.text = txtMission;
        }
        
    }

    public override void Hide()
    {
        base.Hide();
    }

    public void BuyItemReadyGameShieldAndSkill(int a)
    {
        if (a == 0)
        {
            // With too few gems nothing happens and no message is shown. For example, 700 gems
            // buys a shield and leaves 200, but cannot buy a skill.
            if (PersistentSingleton<DataEntitySys>.Instance.dataPlayer.currentGems >= 500)
            {
                PersistentSingleton<DataEntitySys>.Instance.dataPlayer.currentGems -= 500;
                PersistentSingleton<DataEntitySys>.Instance.dataPlayer.currentShield += 1;
                FirebaseLogger.LogButtonClick("InGame", "Buy_Item_Shield");
                // Saving right after the change keeps the stored gems and items matching what was
                // just spent.
                PersistentSingleton<DataEntitySys>.Instance.SaveEntityPlayer();
                UpdateTextUI();
            }
        }
        else
        {
            if (PersistentSingleton<DataEntitySys>.Instance.dataPlayer.currentGems >= 1000)
            {
                PersistentSingleton<DataEntitySys>.Instance.dataPlayer.currentGems -= 1000;
                PersistentSingleton<DataEntitySys>.Instance.dataPlayer.currentSkill += 1;
                FirebaseLogger.LogButtonClick("InGame", "Buy_Item_Skill");
                PersistentSingleton<DataEntitySys>.Instance.SaveEntityPlayer();
                UpdateTextUI();
            }
        }
    }

    private void UpdateTextUI()
    {
        txtCurrentGem.text = FeatureScripts.XLPriceText(PersistentSingleton<DataEntitySys>.Instance.dataPlayer.currentGems);
        int shieldCount = PersistentSingleton<DataEntitySys>.Instance.dataPlayer.currentShield;
        int skillCount = PersistentSingleton<DataEntitySys>.Instance.dataPlayer.currentSkill;

        // Counts above 99 are shown as "99+"; for example, 150 displays as "99+".
        if (shieldCount <= 99)
        {
            txtNumberCurrentShield.text = shieldCount.ToString();
        }
        else
        {
            txtNumberCurrentShield.text = "99+";
        }

        if (skillCount <= 99)
        {
            txtNumberCurrentSkill.text = skillCount.ToString();
        }
        else
        {
            txtNumberCurrentSkill.text = "99+";
        }
    }
}
