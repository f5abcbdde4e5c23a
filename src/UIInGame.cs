/*
 * Builds the in-game HUD page. Awake wires the skill, shield and pause buttons to the level's
 * player and hands the texts, the shield cooldown image and the heart images to HudManager. Active
 * re-arms the skill button and hides the page on a first play.
 */
using DarkTonic.MasterAudio;
using MoreMountains.Tools;
using ZenveZa;
using TinyTeam.UI;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using MovementEffects;
using UniRx;

public class UIInGame : TTUIPage
{
    public UIInGame() : base(UIType.Normal, UIMode.HideOther, UICollider.None)
    {
        name = uiPath = "UIInGame";
    }


    public override void Awake(GameObject go)
    {
        base.Awake(go);
        transform.Find("btnSkill").GetComponent<Button>().onClick.AddListener(() =>
        {
            // The static spamSkill flag lets one tap through, and further taps do nothing until
            // Active resets it to false.
            if (!SkillCallSupport.spamSkill)
            {
                SkillCallSupport.spamSkill = true;
                Singleton<SetupDataLevel>.Instance.ps.GetComponent<PlayerState>().ActiveSkillPlane();
            }
        });
        transform.Find("btnShield").GetComponent<Button>().onClick.AddListener(() =>
        {
            Singleton<SetupDataLevel>.Instance.ps.GetComponent<PlayerState>().PowerShieldActive();
        });

        Singleton<HudManager>.Instance.txtCurrentSkill = transform.Find("btnSkill/txtSkill").GetComponent<Text>();
        int planeIndex = PersistentSingleton<DataEntitySys>.Instance.dataPlayer.currentPlane;
        // The skill icon is chosen by the current plane index, so sprItemButtonInGame needs an
        // entry for every plane index in use.
        transform.Find("btnSkill/Image").GetComponent<Image>().sprite = PersistentSingleton<DataEntitySys>.Instance.sprItemButtonInGame[planeIndex];
        Singleton<HudManager>.Instance.txtCurrentShield = transform.Find("btnShield/txtShield").GetComponent<Text>();
        Singleton<HudManager>.Instance.txtSkillInGame = transform.Find("btnSkill/txtSkillInGame").GetComponent<Text>();
        Singleton<HudManager>.Instance.txtShieldInGame = transform.Find("btnShield/txtShieldInGame").GetComponent<Text>();

        transform.Find("uiTop/btnPause").GetComponent<Button>().onClick.AddListener(() =>
        {
            Singleton<SetupDataLevel>.Instance.PauseGame();
        });
        Singleton<HudManager>.Instance.txtGems = transform.Find("uiTop/textScoreValue").GetComponent<Text>();
        Singleton<HudManager>.Instance.fillbarCooldownShield = transform.Find("btnShield/cooldownShield").GetComponent<Image>();
        Transform heartRoot = transform.Find("uiHearth");
        int countHeart = heartRoot.childCount;
        // Hearts are appended in child order to whatever HudManager's list already holds.
        for (int i = 0; i < countHeart; i++)
        {
            Singleton<HudManager>.Instance.heart.Add(heartRoot.GetChild(i).GetComponent<Image>());
        }
    }

    public override void Active()
    {
        base.Active();
        SkillCallSupport.spamSkill = false;

        // GetInt returns 0 when the key is missing, so a fresh install also hides the page here.
        if (PlayerPrefs.GetInt("FirstPlayGame") == 0)
        {
            gameObject.SetActive(false);
        }
    }

    public override void Hide()
    {
        base.Hide();
    }
}
