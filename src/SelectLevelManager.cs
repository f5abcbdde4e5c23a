/*
 * Drives the campaign level-select screen: loads each level's saved stars and unlock flag, chooses
 * a difficulty mode, opens the next level and starts loading a level or side screen. Awake runs
 * InitStateLevel first so totalStar is summed before SelectModeCampain checks it against the star
 * gates for modes 1 and 2. Update plays the back tween on Escape only while backEscape and
 * isSelectLevel are both true, and popups, the shop, the upgrade screen, level loading and the
 * mission panel clear one of them. The small notice installs its own per-frame Escape listener in
 * disEsc, which is cleared before each new notice or screen change.
 */
using System.Collections;
using System.Collections.Generic;
using DarkTonic.MasterAudio;
using DG.Tweening;
using MoreMountains.NiceVibrations;
using MoreMountains.Tools;
using Plugins.TinyTeam.UI;
using Spine.Unity;
using TinyTeam.UI;
using UniRx;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Saved per-level state keyed by Number through Id; ratingStar, ratingStar2 and ratingStar3 hold
/// the stars read for modes 0, 1 and 2 by InitStateLevel and SelectModeCampain.
/// </summary>
[System.Serializable]
public class DataLevel
{
    public int Number;

    [Assets.Plugins.EntityToPlayerPrefs.PlayerPrefsField]
    public bool unlock;

    [Assets.Plugins.EntityToPlayerPrefs.PlayerPrefsField]
    public int highScore;

    [Assets.Plugins.EntityToPlayerPrefs.PlayerPrefsField]
    public int ratingStar;

    [Assets.Plugins.EntityToPlayerPrefs.PlayerPrefsField]
    public int ratingStar2;

    [Assets.Plugins.EntityToPlayerPrefs.PlayerPrefsField]
    public int ratingStar3;

    [Assets.Plugins.EntityToPlayerPrefs.PlayerPrefsField]
    public bool missionOnePass;
    [Assets.Plugins.EntityToPlayerPrefs.PlayerPrefsField]
    public bool missionTwoPass;
    [Assets.Plugins.EntityToPlayerPrefs.PlayerPrefsField]
    public bool missionThreePass;

    [Assets.Plugins.EntityToPlayerPrefs.PlayerPrefsField]
    public bool missionOnePass2;
    [Assets.Plugins.EntityToPlayerPrefs.PlayerPrefsField]
    public bool missionTwoPass2;
    [Assets.Plugins.EntityToPlayerPrefs.PlayerPrefsField]
    public bool missionThreePass2;

    [Assets.Plugins.EntityToPlayerPrefs.PlayerPrefsField]
    public bool missionOnePass3;
    [Assets.Plugins.EntityToPlayerPrefs.PlayerPrefsField]
    public bool missionTwoPass3;
    [Assets.Plugins.EntityToPlayerPrefs.PlayerPrefsField]
    public bool missionThreePass3;

    [Assets.Plugins.EntityToPlayerPrefs.PlayerPrefsEntityId]
    public string Id
    {
        get
        {
            return (Number.ToString());
        }
    }
}


public class SelectLevelManager : Singleton<SelectLevelManager>
{
    public LayerMask LevelLayer;
    public GameObject nextLevelAnim;

    public bool isSelectLevel = false;   
    public Text txtCurrentGems;

    [SerializeField]
    private int forceScrollCurrentLv = 0;
    
    public ScrollRect scrollRect;
    public GameObject TipLoading;
    public bl_SceneLoader loadingScript;
    public GameObject uISelectLevel;
    public List<MapLevel> MapLevels;
    public Image imgNormalMode, imgHardMode, imgInsanceMode;
    
    public Text txtTotalStar;

    [SerializeField]
    public GameObject[] listBGMode;

    [SerializeField]
    private int totalStar = 0;
    [SerializeField]
    private float offsetScroll = 0.1f;

    [HideInInspector]
    public bool backEscape = true;
    [SerializeField]
    private bool isCheckConditionMode = true; //true ~ auto set up condition, false - disable check condition
    public GameObject panelNotify;
    public SkeletonGraphic skeNotify;
    public Text contentNotifyMenu;
    public GameObject btnClosed;

    private AsyncOperation synSceneSelectLevel = new AsyncOperation();
    private UniRx.CompositeDisposable disEsc = new UniRx.CompositeDisposable();
    protected override void Awake()
    {
        base.Awake();
        InitSelectLevel();
    }

    void InitSelectLevel()
    {
        InitLevel();
        SelectModeCampain(PersistentSingleton<DataEntitySys>.Instance.dataPlayer.ControlModeCompain);
        HomeManager.Instance.cameraMenu.enabled = false;
        isSelectLevel = true;

        txtCurrentGems.text = FeatureScripts.XLPriceText(PersistentSingleton<DataEntitySys>.Instance.dataPlayer.currentGems);
        // The gem text joins MenuManager's list here and is removed from it again in
        // CloselectLevel.
        MenuManager.Instance.listTextGemPlayer.Add(txtCurrentGems);
    }

    void InitLevel()
    {
        InitStateLevel();
        TipLoading.GetComponent<DOTweenAnimation>().DOPlay();
    }

    public void TransitionMap(string nameLevel)
    {
        DataLevel dataLevel = new DataLevel()
        {
            Number = MapLevel.levelIDSave
        };
        Assets.Plugins.EntityToPlayerPrefs.PlayerPrefsMapper.Load(dataLevel);

        // Entering a level depends on the selected plane: an unlocked plane loads straight away,
        // while a locked one may still fly if it has remaining uses, each entry spending one; e.g.
        // numberRemains 3 is saved as 2 and the level loads, and at 0 only the notice appears.
        int currentPlane = PersistentSingleton<DataEntitySys>.Instance.dataPlayer.currentPlane;
        DataReleasePlane dataReleasePlane = new DataReleasePlane()
        {
            number = currentPlane
        };
        Assets.Plugins.EntityToPlayerPrefs.PlayerPrefsMapper.Load(dataReleasePlane);

        if (dataReleasePlane.unlockPlane)
        {
            DataLevelCollect(); //collect data - load scene
            loadingScript.LoadLevel(nameLevel);
        }
        else
        {
            int keyGen;
            keyGen = dataReleasePlane.numberRemains;

            if (keyGen.Equals(0))
            {
                MenuManager.Instance.ShowNotifyMenuSmall("YOUR PLANE NOT UNLOCK!");
            }
            else
            {
                dataReleasePlane.numberRemains -= 1;
                Assets.Plugins.EntityToPlayerPrefs.PlayerPrefsMapper.Save(dataReleasePlane);

                DataLevelCollect(); //collect data - load scene
                loadingScript.LoadLevel(nameLevel);
            }
        }
    }

    /// <summary>
    /// Shared setup before a level loads: clears both Escape flags so the back tween cannot fire
    /// during the transition, empties the UI page stack and logs the start of MapLevel.levelIDSave.
    /// </summary>
    void DataLevelCollect()
    {
        backEscape = false;

        isSelectLevel = false; //enable play
        TTUIPage.ClearNodes();
        TTUIPage.ClosePage();


        FirebaseLogger.LogLevelStart(MapLevel.levelIDSave, 0);
        System.GC.Collect();
    }

    /// <summary>
    /// Leaves the level-select scene: removes the gem text from MenuManager's list, restores the
    /// home camera, players and background, shows the home page, then unloads the "SelectLevel"
    /// scene asynchronously.
    /// </summary>
    public void CloselectLevel()
    {
        MenuManager.Instance.listTextGemPlayer.Remove(txtCurrentGems);

        HomeManager.Instance.cameraMenu.enabled = true;
        HomeManager.Instance.TurnOnPlayerPool();
        MenuManager.Instance.backgroundMenu.SetActive(true);

        TTUIPage.ShowPage<UiHome>();

        StartCoroutine(UnloadScene("SelectLevel"));
    }
    IEnumerator UnloadScene(string nameL)
    {
        yield return SceneManager.UnloadSceneAsync(nameL);
    }

    public void OpenShopInLevel()
    {
        // Clearing backEscape keeps Escape from playing the back tween while the shop page covers
        // this screen.
        backEscape = false;
        TTUIPage.ShowPage<UiShop>();
        TTUIPage page = MenuManager.GetPage("UiShop");
        page.id = 4;
        uISelectLevel.SetActive(false);
    }

    public void PlaySoundButton()
    {
        MasterAudio.PlaySound("Clicks_button");
    }

    public void SelectModeCampain(int keyModeSelect)
    {
        // With the check on, mode 0 is always accepted, mode 1 needs 20 total stars and mode 2
        // needs 35; a refused mode leaves ControlModeCompain as it was, so the rest of the method
        // redraws the previously saved mode, and values outside 0 to 2 save nothing. With the
        // check off any value is saved as given.
        if (isCheckConditionMode)
        {
            if (keyModeSelect.Equals(0))
            {
                PersistentSingleton<DataEntitySys>.Instance.dataPlayer.ControlModeCompain = keyModeSelect;
                PersistentSingleton<DataEntitySys>.Instance.SaveEntityPlayer();
            }
            else if (keyModeSelect.Equals(1))
            {
                if (totalStar >= 20)
                {
                    PersistentSingleton<DataEntitySys>.Instance.dataPlayer.ControlModeCompain = keyModeSelect;
                    PersistentSingleton<DataEntitySys>.Instance.SaveEntityPlayer();
                }
                else
                {
                    ShowNotifyMenuSmall("GET 20 STARS UNLOCK HARD MODE");
                }
            }
            else if (keyModeSelect.Equals(2))
            {
                if (totalStar >= 35)
                {
                    PersistentSingleton<DataEntitySys>.Instance.dataPlayer.ControlModeCompain = keyModeSelect;
                    PersistentSingleton<DataEntitySys>.Instance.SaveEntityPlayer();
                }
                else
                {
                    ShowNotifyMenuSmall("GET 35 STARS UNLOCK CRAZY MODE");
                }
            }
        }
        else
        {
            PersistentSingleton<DataEntitySys>.Instance.dataPlayer.ControlModeCompain = keyModeSelect;
            PersistentSingleton<DataEntitySys>.Instance.SaveEntityPlayer();
        }

        int valueMode = PersistentSingleton<DataEntitySys>.Instance.dataPlayer.ControlModeCompain;
        bool foundOpenLevel = false;
        int currentKeyLevel = 0;

        int index = 0;
        // Every map is locked and shown with the current mode's stars, then the first map with
        // zero stars in that mode is unlocked and initialised; currentKeyLevel is its 1-based
        // position and stays 0 when every level already has stars.
        foreach (MapLevel map in MapLevels)
        {
            index += 1;
            map.ForceLock();
            map.ActiveModeStar(valueMode);

            if (valueMode.Equals(1))
            {
                if (map.numberStar2.Equals(0) && !foundOpenLevel)
                {
                    foundOpenLevel = true;
                    map.ForceUnlock();
                    map.InitOnceLevel();
                    currentKeyLevel = index;
                }
            }
            else if (valueMode.Equals(2))
            {
                if (map.numberStar3.Equals(0) && !foundOpenLevel)
                {
                    foundOpenLevel = true;
                    map.ForceUnlock();
                    map.InitOnceLevel();
                    currentKeyLevel = index;
                }
            }
            else if (valueMode.Equals(0))
            {
                if (map.numberStar.Equals(0) && !foundOpenLevel)
                {
                    foundOpenLevel = true;
                    map.ForceUnlock();
                    map.InitOnceLevel();
                    currentKeyLevel = index;
                }
            }
        }

        for (int i = 0; i < listBGMode.Length; i++)
        {
            listBGMode[i].SetActive(false);
        }
        // listBGMode needs an entry for every mode value that can be saved, since it is indexed by
        // the mode directly.
        listBGMode[valueMode].SetActive(true);

        if (valueMode.Equals(0))
        {
            imgNormalMode.sprite = EnvScrollMap.Instance.normalModeActive;
            imgHardMode.sprite = EnvScrollMap.Instance.hardModeDeactive;
            imgInsanceMode.sprite = EnvScrollMap.Instance.insanceModeDeactive;
        }
        else if (valueMode.Equals(1))
        {
            imgNormalMode.sprite = EnvScrollMap.Instance.normalModeDeactive;
            imgHardMode.sprite = EnvScrollMap.Instance.hardModeActive;
            imgInsanceMode.sprite = EnvScrollMap.Instance.insanceModeDeactive;
        }
        else if (valueMode.Equals(2))
        {
            imgNormalMode.sprite = EnvScrollMap.Instance.normalModeDeactive;
            imgHardMode.sprite = EnvScrollMap.Instance.hardModeDeactive;
            imgInsanceMode.sprite = EnvScrollMap.Instance.insanceModeActive;
        }

        //scroll auto start level
        int targetIndex = 0;
        // With no open level found, the view falls back to the first map.
        if (currentKeyLevel != 0)
        {
            targetIndex = currentKeyLevel - 1;
        }
        RectTransform targetLevel = MapLevels[targetIndex].GetComponent<RectTransform>();
        // The target's height above the first level, divided by 3324 and reduced by offsetScroll,
        // becomes the normalized scroll position clamped to 0..1; e.g. a 1662-unit rise with
        // offsetScroll 0.1 gives 0.5 - 0.1 = 0.4.
        float valueScrollCurrent = targetLevel.anchoredPosition.y - MapLevels[0].GetComponent<RectTransform>().anchoredPosition.y;
        float tempScroll = valueScrollCurrent / 3324;
        float valueReal = Mathf.Clamp01(tempScroll - offsetScroll);

        scrollRect.DOVerticalNormalizedPos(valueReal, 0.3f).SetEase(Ease.Flash);
        // The next-level marker sits 30 units below the target level's position.
        nextLevelAnim.GetComponent<RectTransform>().anchoredPosition = new Vector2(targetLevel.anchoredPosition.x, targetLevel.anchoredPosition.y - 30f);

        //check boss ?
        if (MapLevels[targetIndex].isBossHere)
        {
            MapLevels[targetIndex].avatarUnlockBoss.SetActive(true);
        }
        MapLevels[targetIndex].imgLevelUnlock.SetActive(false);
    }

    void InitStateLevel()
    {
        // Loads each map's saved record by index and copies its per-mode stars; a false unlock
        // leaves unlockNormal untouched. totalStar sums all three modes over all levels, e.g. a
        // level rated 3, 2 and 0 adds 5.
        for (int index = 0; index < MapLevels.Count; index++)
        {
            DataLevel dataLevel = new DataLevel()
            {
                Number = index
            };
            Assets.Plugins.EntityToPlayerPrefs.PlayerPrefsMapper.Load(dataLevel);

            MapLevels[index].IDLevel = index;
            if (dataLevel.unlock)
            {
                MapLevels[index].unlockNormal = true;
            }
            MapLevels[index].numberStar = dataLevel.ratingStar;
            MapLevels[index].numberStar2 = dataLevel.ratingStar2;
            MapLevels[index].numberStar3 = dataLevel.ratingStar3;

            totalStar += (MapLevels[index].numberStar + MapLevels[index].numberStar2 + MapLevels[index].numberStar3);
        }
        txtTotalStar.text = totalStar.ToString();
    }

    public void OpenUpgradeSys()
    {
        // Clearing disEsc drops any open notice's Escape listener before this screen is hidden.
        disEsc.Clear();

        backEscape = false;

        uISelectLevel.SetActive(false);

        MenuManager.Instance.PlaySoundClickButtonHome();
        StartCoroutine(ProcessLoadingMiniScene("UpgradeSys"));
        UpgradeSystem.idGoUpgrade = 1;
        FirebaseLogger.LogButtonClick("Menu", "Upgrade_System");
    }
    /// <summary>
    /// Loads the scene additively and finishes once its progress reaches 0.9; the AsyncOperation is
    /// kept in synSceneSelectLevel.
    /// </summary>
    IEnumerator ProcessLoadingMiniScene(string name)
    {
        synSceneSelectLevel = SceneManager.LoadSceneAsync(name, LoadSceneMode.Additive);
        while (synSceneSelectLevel.progress < 0.9f)
        {
            yield return null;
        }
    }

    private void OnDestroy()
    {
        // Disposing ends any Escape listener subscribed by ShowNotifyMenuSmall once this object is
        // destroyed.
        disEsc.Dispose();
    }
    /// <summary>
    /// The Escape tween "BACK_SELECT_LEVEL" plays only while no popup or sub-screen has cleared
    /// backEscape or isSelectLevel.
    /// </summary>
    private void Update()
    {
        if (backEscape && isSelectLevel)
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                DOTween.Play("BACK_SELECT_LEVEL");
            }
        }

    }


    public void ShowNotifyMenuSmall(string content)
    {
        // Only one notice listener exists at a time because the previous subscription is cleared
        // first, and backEscape stays false while the notice is up so Update's back tween is
        // blocked. After 0.45 s the close button and text appear and a per-frame check closes the
        // notice on Escape.
        disEsc.Clear();

        backEscape = false;
        
        panelNotify.SetActive(true);
        skeNotify.AnimationState.SetAnimation(0, "start_smallnoti", false);
        skeNotify.AnimationState.AddAnimation(0, "idle_smallnoti", false, 0f);
        LeanTween.delayedCall(0.45f, () => {
            UniRx.Observable.EveryUpdate().Subscribe(_ => {
                if (!backEscape && Input.GetKeyDown(KeyCode.Escape))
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
        // Dropping the listener first stops further Escape presses from closing again; backEscape
        // is restored only after the 0.45 s delay, so the Escape press that closes the notice
        // cannot also trigger Update's back tween.
        disEsc.Clear();

        contentNotifyMenu.text = string.Empty;
        btnClosed.SetActive(false);
        skeNotify.AnimationState.SetAnimation(0, "end_smallnoti", false);

        LeanTween.delayedCall(0.45f, () => {
            //set up esc event
            backEscape = true;
            panelNotify.SetActive(false);
        });
    }
}
