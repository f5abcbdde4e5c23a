/*
 * Runs an upgrade screen for six gem-priced components, indexed 0 to 5 throughout. On Awake it
 * copies saved levels from DataEntitySys into currentIndexLevel, caches each row's bar images, and
 * draws prices, tier numbers, bar fill and button visibility. RunUpgradeData handles a purchase:
 * it checks and deducts gems, raises one level, redraws that row with a blinking tween, writes the
 * level into the player data, saves and logs. lockUpgrade keeps purchases one at a time and also
 * blocks Escape. backEscape decides whether Escape goes to the screen's own back tween or to the
 * notify popup's per-frame listener held in disEsc.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using DG.Tweening;
using TinyTeam.UI;
using UnityEngine.UI;
using UniRx;
using System;
using Spine.Unity;
using DarkTonic.MasterAudio;
using MoreMountains.Tools;
using Sirenix.OdinInspector;
/// <summary>
/// One row of the screen, matched by list index to currentIndexLevel and initPrice, so listUI must
/// not hold more than six rows.
/// </summary>
[Serializable]
public class UpradeSystemUI
{
    public string nameUpgrade;
    public GameObject barItem;
    [HideInInspector]
    public Image[] imgBarItems;
    public Text txtPrice;
    public Text txtLevelUpgrade;
    public Button btnInfo;
    public Image btnUpgrade;
}
public class UpgradeSystem : Singleton<UpgradeSystem>
{
    /// <summary>
    /// Entry point flag: 1 hides the background in Start, 0 makes CloseUpgradeSystem return to the
    /// home menu, and any other value returns to level select.
    /// </summary>
    public static int idGoUpgrade = 0;
    public DataProperty dataGamePlayer;
    public Sprite sprBtnUpgradeReady;
    public Sprite sprBtnUpgradeNotReady;
    public Image infoUpgradeImage;
    public Text infoUpgradeText;
    public Text textCurrentCrystal;
    public Sprite[] listInfoUpgradeImageSwitch;
    public List<UpradeSystemUI> listUI;
    [DisplayAsString]
    public int[] currentIndexLevel;
    /// <summary>
    /// Row of the purchase in progress, set by RunUpgradeData and read by ChangeUIUpgradeActive.
    /// </summary>
    private int keyUpgradeBtn;
    public Color transparent;
    /// <summary>
    /// True from the start of a purchase until its blink tween completes, or until a failed attempt
    /// is rejected.
    /// </summary>
    private bool lockUpgrade;
    public GameObject backgroundObject;
    public GameObject panelUpgradeSys;
    public GameObject panelNotify;
    public SkeletonGraphic skeNotify;
    public Text contentNotifyMenu;
    public GameObject btnClosed;
    /// <summary>
    /// Base price per component; the price at level L is base × (L + 1).
    /// </summary>
    private int[] initPrice = new int[6] { 2050, 1450, 1000, 2100, 1300, 2150};
    /// <summary>
    /// Exact multiples of ten at which a row shows a full bar instead of an empty one.
    /// </summary>
    private int[] arrayCheckUpLevel = new int[12] { 10, 20, 30, 40, 50, 60, 70, 80, 90, 100, 110, 120};

    [HideInInspector]
    public bool backEscape = true;
    CompositeDisposable disEsc = new CompositeDisposable();

    protected override void Awake()
    {
        base.Awake();
        RunFirst();
    }
    public void RunFirst()
    {
        // Levels must be loaded before the loop, because UpdateLevelTextUpgrade and
        // ChangeUIUpgrade both read currentIndexLevel.
        SetupCurrenIndexLevel();
        for (int index = 0; index < listUI.Count; index++)
        {
            listUI[index].imgBarItems = listUI[index].barItem.transform.GetComponentsInChildren<Image>();
            UpdateLevelTextUpgrade(index);
        }
        textCurrentCrystal.text = FeatureScripts.XLPriceText(PersistentSingleton<DataEntitySys>.Instance.dataPlayer.currentGems);
        Singleton<MenuManager>.Instance.listTextGemPlayer.Add(textCurrentCrystal);
        // This must follow the loop, since bar filling reads the imgBarItems cached there.
        ChangeUIUpgrade(currentIndexLevel);
    }

    void Start()
    {
        if(idGoUpgrade == 1)
        {
            backgroundObject.SetActive(false);
        }
    }

    private void SetupCurrenIndexLevel()
    {
        PersistentSingleton<DataEntitySys>.Instance.SetupDataPlayerEntity();
        PersistentSingleton<DataEntitySys>.Instance.EntitySys();

        // ToArray gives this screen its own array, so level changes reach the player data only
        // through ApplyToPlayer.
        currentIndexLevel = PersistentSingleton<DataEntitySys>.Instance.listId.ToArray();
    }

	#region Upgrade
    public void SwitchInfoUpgradeImage(int key)
    {
        infoUpgradeImage.sprite = listInfoUpgradeImageSwitch[key];
        // key indexes the sprite array; ShowIfoUpgrade has no default case, so a key outside 0 to
        // 5 leaves the previous text showing.
        ShowIfoUpgrade(key);
    }
    private void ShowIfoUpgrade(int key)
    {
        switch (key)
        {
            case 0:
                {
                    infoUpgradeText.text = "increases your main weapon attack power and firing speed";
                    break;
                }
            case 1:
                {
                    infoUpgradeText.text = "increases your wingman weapon attack power and firing speed";
                    break;
                }
            case 2:
                {
                    infoUpgradeText.text = "increases your missile attack power and firing speed";
                    break;
                }
            case 3:
                {
                    infoUpgradeText.text = "make the cool down time longer to use max power-up";
                    break;
                }
            case 4:
                {
                    infoUpgradeText.text = "permanent power up all spaceship skills";
                    break;
                }
            case 5:
                {
                    infoUpgradeText.text = "increases shield items duration";
                    break;
                }
        }
    }
    private int GetPriceUpgradeComponent(int currentIndex, int keyUpgrade)
    {
        // Example: row 0 at level 3 costs 2050 + 2050 × 3 = 8200, and row 5 at level 99 costs 2150
        // × 100 = 215000.
        return initPrice[currentIndex] + (initPrice[currentIndex] * keyUpgrade);
    }

    private void ChangeUIUpgrade(int[] levels)
    {
        for (int index = 0; index < listUI.Count; index++)
        {
            int price = GetPriceUpgradeComponent(index, levels[index]);
            if (price != 0)
            {
                listUI[index].txtPrice.text = FeatureScripts.XLPriceText(price);
            }
            else
            {
                listUI[index].txtPrice.text = string.Empty;
            }
            CheckUpgradeFullIndex(index);
            Image[] barItems = listUI[index].imgBarItems;

            int number = 0;
            // Lit bar count is the level's last digit. At 10, 20 … 120 it becomes 10 for a full
            // bar, while level 0 stays empty. Level 23 lights 3 bars, 30 lights 10 and 100 lights
            // 10.
            var t = levels[index] % 10;
            if (t == 0 && CheckUpLevelUpgrade(levels[index], arrayCheckUpLevel))
            {
                t = 10;
            }

            // Walks from the last image backwards, so the final t images are lit; with fewer
            // images than t, all are lit.
            for (int i = barItems.Length - 1; i >= 0; i--)
            {
                if (number < t)
                {
                    barItems[i].enabled = true;
                }
                else
                {
                    barItems[i].enabled = false;
                }
                number++;
            }
        }
    }
    private void ChangeUIUpgradeActive(int[] levels)
    {
        int key = keyUpgradeBtn;

        int price = GetPriceUpgradeComponent(key, levels[key]);
        if (price != 0)
        {
            listUI[key].txtPrice.text = FeatureScripts.XLPriceText(price);
        }
        else
        {
            listUI[key].txtPrice.text = string.Empty;
        }

        // Every row is rechecked because the gem total just dropped, which can make other rows
        // unaffordable.
        for (int i = 0; i < listUI.Count; i++)
        {
            CheckUpgradeFullIndex(i);
        }
        //UI
        Image[] barItems = listUI[key].imgBarItems;

        int number = 0;
        var t = levels[key] % 10;
        if (t == 0 && CheckUpLevelUpgrade(levels[key], arrayCheckUpLevel))
        {
            t = 10;
        }

        for (int i = barItems.Length - 1; i >= 0; i--)
        {
            if (number < t)
            {
                barItems[i].enabled = true;
            }
            else
            {
                barItems[i].enabled = false;
            }
            // Only the newest lit bar blinks: 6 yoyo loops of 0.15 s, about 0.9 s, which end back
            // at its starting color. This OnComplete is the only place that clears lockUpgrade
            // after a successful purchase, so a row needs at least t bar images for the lock to
            // release.
            if (number == t - 1)
            {
                barItems[i].DOColor(transparent, 0.15f).SetLoops(6, LoopType.Yoyo).OnComplete(() =>
                {
                    lockUpgrade = false;
                });
            }
            number++;
        }
    }

    public void RunUpgradeData(int key)
    {
        if (!lockUpgrade)
        {
            lockUpgrade = true;
            keyUpgradeBtn = key;
            int currentLevel = currentIndexLevel[key];

            // Levels 0 to 99 can still be bought, so 100 is the ceiling.
            if (currentLevel < 100)
            {
                int price = GetPriceUpgradeComponent(key, currentLevel);
                // A price equal to the gem total is affordable and leaves zero gems.
                if (price <= PersistentSingleton<DataEntitySys>.Instance.dataPlayer.currentGems)
                {
                    PersistentSingleton<DataEntitySys>.Instance.dataPlayer.currentGems -= price;
                    MasterAudio.PlaySound("bullet_upgrade");
                    // The level rises before the redraw so that the row shows the new fill and the
                    // next price. Gems were already deducted, so ApplyToPlayer saves both changes
                    // together.
                    currentIndexLevel[key] += 1;
                    ChangeUIUpgradeActive(currentIndexLevel);
                    UpdateLevelTextUpgrade(key);
                    ShowIfoUpgrade(key);
                    ApplyToPlayer(key, currentIndexLevel[key]);
                    FirebaseLogger.LogCoinChange("Gem", -price, PersistentSingleton<DataEntitySys>.Instance.dataPlayer.currentGems, FirebaseLogger.EVENT_UPGRADE_ACTION);
                }
                else
                {
                    // Failed attempts start no tween, so the lock is released here at once.
                    lockUpgrade = false;
                    MasterAudio.PlaySound("Clicks_button");
                    ShowNotifyMenuSmall("UPGRADE FAILED. MORE GEM");
                }
            }
            else
            {
                lockUpgrade = false;
                MasterAudio.PlaySound("Clicks_button");
                ShowNotifyMenuSmall("UPGRADE FULL");
            }
        }
    }
	#endregion
    private void CheckUpgradeFullIndex(int i)
    {
        if (currentIndexLevel[i] >= 100)
        {
            // A zero-duration DOFade sets alpha at once; the button image is hidden when the row
            // is maxed or unaffordable.
            listUI[i].btnUpgrade.DOFade(0f, 0f);
        }
        else
        {
            int currentLevel = currentIndexLevel[i];
            int price = GetPriceUpgradeComponent(i, currentLevel);
            if (price <= PersistentSingleton<DataEntitySys>.Instance.dataPlayer.currentGems)
            {
                listUI[i].btnUpgrade.DOFade(1f, 0f);
            }else
            {
                listUI[i].btnUpgrade.DOFade(0f, 0f);
            }
        }
    }
    private void ApplyToPlayer(int keyIndex, int value)
    {
        switch (keyIndex)
        {
            case 0:
                {
                    PersistentSingleton<DataEntitySys>.Instance.dataPlayer.indexCannon = value;
                    break;
                }
            case 1:
                {
                    PersistentSingleton<DataEntitySys>.Instance.dataPlayer.indexWingMan = value;
                    break;
                }
            case 2:
                {
                    PersistentSingleton<DataEntitySys>.Instance.dataPlayer.indexMissile = value;
                    break;
                }
            case 3:
                {
                    PersistentSingleton<DataEntitySys>.Instance.dataPlayer.indexMaxPowerUp = value;
                    break;
                }
            case 4:
                {
                    PersistentSingleton<DataEntitySys>.Instance.dataPlayer.indexSkill = value;
                    break;
                }
            case 5:
                {
                    PersistentSingleton<DataEntitySys>.Instance.dataPlayer.indexShield = value;
                    break;
                }
        }

        // This runs once per successful purchase, before the save.
        PersistentSingleton<AchievementBuffRewarder>.Instance.ProcessAchievementsKey(4, 1);
        PersistentSingleton<DataEntitySys>.Instance.SaveEntityPlayer();
        Singleton<MenuManager>.Instance.UpdateTextGem();
    }
    private void UpdateLevelTextUpgrade(int key)
    {
        // Integer division, so level 37 shows "3" and level 100 shows "10".
        int tier = currentIndexLevel[key] / 10;
        listUI[key].txtLevelUpgrade.text = tier + string.Empty;
    }
    private bool CheckUpLevelUpgrade(int level, int[] fullLevels)
    {
        for (int index = 0; index < fullLevels.Length; index++)
        {
            if (level.Equals(fullLevels[index]))
            {
                return true;
            }
        }
        return false;
    }

    public void CloseUpgradeSystem()
    {
        if(idGoUpgrade == 0)
        {
            // Both branches unload the "UpgradeSys" scene by name after restoring the screen the
            // player came from.
            Singleton<HomeManager>.Instance.TurnOnPlayerPool();
            Singleton<MenuManager>.Instance.backgroundMenu.SetActive(true);
            TTUIPage.ShowPage<UiHome>();
            StartCoroutine(UnloadScene("UpgradeSys"));
        }else
        {
            PersistentSingleton<DataEntitySys>.Instance.playlistBgCtrl.TriggerPlaylistClip("SelectLevel");
            Singleton<SelectLevelManager>.Instance.uISelectLevel.SetActive(true);
            Singleton<SelectLevelManager>.Instance.backEscape = true;
            StartCoroutine(UnloadScene("UpgradeSys"));
        }
    }

    #region Event

    public void OpenShopInUpgradeSystem()
    {
        // Turning backEscape off stops Update from handling Escape while the shop is open; it is
        // not turned back on here.
        backEscape = false;
        TTUIPage.ShowPage<UiShop>();
        TTUIPage shop = MenuManager.GetPage("UiShop");
        shop.id = 5;
        panelUpgradeSys.SetActive(false);
    }
    #endregion
    IEnumerator UnloadScene(string name)
    {
        // Yielding the AsyncOperation makes the coroutine wait until the unload finishes.
        yield return SceneManager.UnloadSceneAsync(name);
    }

    void OnDestroy()
    {
        // Disposing ends any Escape listener the notify popup left running.
        disEsc.Dispose();
    }

    void Update()
    {
        // The back tween plays only when no popup is open and no purchase is in progress.
        if (Input.GetKeyDown(KeyCode.Escape) && backEscape && !lockUpgrade)
        {
            DOTween.Play("BACK_UPGRADE_SYS");
        }
    }

    public void ShowNotifyMenuSmall(string content)
    {
        // Clearing drops any previous listener, so repeated popups don't stack Escape handlers.
        disEsc.Clear();
        backEscape = false;
        panelNotify.SetActive(true);
        skeNotify.AnimationState.SetAnimation(0, "start_smallnoti", false);
        skeNotify.AnimationState.AddAnimation(0, "idle_smallnoti", false, 0);

        // The close button, the text and the Escape listener appear only after a 0.45 s delay,
        // which lets the start animation play first.
        LeanTween.delayedCall(0.45f, () =>
        {
            Observable.EveryUpdate()
                .Subscribe(_ =>
                {
                    if (Input.GetKeyDown(KeyCode.Escape) && !backEscape && !lockUpgrade)
                    {
                        ShowNotifyMenuSmallClose();
                    }
                }).AddTo(disEsc);
            btnClosed.SetActive(true);
            contentNotifyMenu.text = content;
        });
    }

    public void ShowNotifyMenuSmallClose()
    {
        // The listener is removed at once, but backEscape comes back only after the 0.45 s end
        // animation, so Escape does nothing while the popup closes.
        disEsc.Clear();
        contentNotifyMenu.text = string.Empty;
        btnClosed.SetActive(false);
        skeNotify.AnimationState.SetAnimation(0, "end_smallnoti", false);
        LeanTween.delayedCall(0.45f, () =>
        {
            backEscape = true;
            panelNotify.SetActive(false);
        });
    }
}
