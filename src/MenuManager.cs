/*
 * Starts the menu scene and serves as its shared UI service. On Awake it shows the loading panel,
 * runs the one-time save migrations, sets up player and achievement data, and opens the daily gift
 * page. LoadingSceneAdditive starts an async additive load that is held before activation. Update
 * then animates progressCircle toward the load's progress and activates the scene when the fill
 * nearly completes. It also updates every gem label and shows a small notice whose Escape listener
 * lives in disEsc.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using MoreMountains.Tools;

using ZenveZa;

using UniRx;

using Sirenix.OdinInspector;

using TinyTeam.UI;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

using Assets.Plugins.EntityToPlayerPrefs;

using Spine.Unity;

using DarkTonic.MasterAudio;
public class MenuManager : Singleton<MenuManager> {

    [DisplayAsString] public List<Text> listTextGemPlayer;
    public GameObject backgroundMenu;
    public GameObject panelLoading;
    public Image progressCircle;
    public bl_SceneLoader loaderScene;

    public GameObject panelNotify;
    public SkeletonGraphic skeNotify;
    public Text contentNotifyMenu;
    public GameObject btnClosed;
    public AchievementsInGame data;

    /// <summary>
    /// Holds the Escape listener of the open notice. It is cleared on each open and close, so at
    /// most one listener is active, and disposed on destroy.
    /// </summary>
    CompositeDisposable disEsc = new CompositeDisposable();

    bool loading;
    float lerpValue;
    public float speedLoading = .1f;
    AsyncOperation synSceneSelectLevel = new AsyncOperation();

    string nameSound = "Clicks_button";

    protected override void Awake () {
        base.Awake ();
        panelLoading.SetActive (true);

        RunFirstMenuManager ();
    }

    private void Update () {
        UpdateProgressLoading ();
    }

    private void OnDestroy () {
        disEsc.Dispose ();
    }
    public void ShowNotifyMenuSmall (string content) {
        disEsc.Clear ();
        UiHome.flagEsc = false;
        panelNotify.SetActive (true);
        // The start animation plays once and the idle animation is queued after it on the same
        // track.
        skeNotify.AnimationState.SetAnimation (0, "start_smallnoti", false);
        skeNotify.AnimationState.AddAnimation (0, "idle_smallnoti", false, 0);
        // The close button, text and Escape listener appear only after 0.45 seconds, once the
        // opening animation has had time to play.
        LeanTween.delayedCall (.45f, () => {
            btnClosed.SetActive (true);
            contentNotifyMenu.text = content;
            Observable.EveryUpdate ().Subscribe (_ => {
                // Escape closes the notice only while flagEsc is false, the state set on opening,
                // so the same key press is not also handled by the home screen.
                if (this.gameObject.activeInHierarchy && Input.GetKeyDown (KeyCode.Escape) &&
                    !UiHome.flagEsc) {
                    ShowNotifyMenuSmallClose ();
                }
            }).AddTo (disEsc);
        });
    }

    public void ShowNotifyMenuSmallClose () {
        disEsc.Clear ();
        contentNotifyMenu.text = string.Empty;
        btnClosed.SetActive (false);
        skeNotify.AnimationState.SetAnimation (0, "end_smallnoti", false);
        // flagEsc is restored and the panel hidden 0.45 seconds later, leaving time for the end
        // animation.
        LeanTween.delayedCall (.45f, () => {
            UiHome.flagEsc = true;
            panelNotify.SetActive (false);
        });
    }

    public void RunFirstMenuManager () {
        TTUIPage.ShowPage<UiBlank> ();
        PersistentSingleton<DataEntitySys>.Instance.menuIsHere = true;
        PersistentAudioSettings.MixerVolume = 1;
        // The label list starts empty on each menu start.
        listTextGemPlayer = new List<Text> ();
        // Save migrations run before the DataEntitySys and achievement setup calls.
        CreateEntity ();
        PersistentSingleton<DataEntitySys>.Instance.SetupDataPlayerEntity ();
        PersistentSingleton<DataEntitySys>.Instance.EntitySys ();
        PersistentSingleton<AchievementBuffRewarder>.Instance.SetupDataAchievementFromEntity();
        TTUIPage.ShowPage<UiDailyGift> ();
        System.GC.Collect();
    }

    public void UpdateTextGem () {
        foreach (Text txtGem in listTextGemPlayer) {
            // Null entries, such as labels whose objects were destroyed, are skipped.
            if (txtGem != null) {
                txtGem.text = FeatureScripts.XLPriceText(PersistentSingleton<DataEntitySys>.Instance.dataPlayer.currentGems);
            }
        }
    }

    public void CreateEntity () {
        // Migration gated by a marker key, so it runs once per install. It resets the
        // special-offer state, rebuilds achievement and plane records, carries the old player
        // values into a fresh record and resets all level progress.
        if (PlayerPrefs.GetInt("Update2.0.4.1") == 0)
        {
            PlayerPrefs.SetInt("SpecialOfferSaleOff", 0);
            CreateAchievement ();
            CreateReleasePlane();
            DataPlayer old = new DataPlayer { number = 0 };
            PlayerPrefsMapper.Load(old);

            DataPlayer data = new DataPlayer
            {
                number = 0,
                currentGems = 0,
                currentGemSpecial = 0,
                currentShield = 3,
                currentSkill = 3,
                ControlTypeTouch = 1
            };
            // Old values are added on top of the new defaults, e.g. a saved shield count of 2
            // becomes 3 + 2 = 5. The upgrade indexes are copied as they are.
            data.currentGems += old.currentGems;
            data.currentGemSpecial += old.currentGemSpecial;
            data.currentShield += old.currentShield;
            data.currentSkill += old.currentSkill;
            data.indexCannon = old.indexCannon;
            data.indexMaxPowerUp = old.indexMaxPowerUp;
            data.indexMissile = old.indexMissile;
            data.indexShield = old.indexShield;
            data.indexSkill = old.indexSkill;
            data.indexWingMan = old.indexWingMan;
            PlayerPrefsMapper.Save(data);
            PlayerPrefs.SetInt("Update2.0.4.1", 1);
            SetupAttrLevelFromData();
        }
        
        // While this flag is 1, plane records 0 to 19 are written as unlocked on every menu start.
        if(PlayerPrefs.GetInt("AUNLOCPLA", 0) == 1)
        {
            for (int i = 0; i < 20; i++)
            {
                DataReleasePlane data = new DataReleasePlane
                {
                    number = i,
                    unlockPlane = true
                };
                PlayerPrefsMapper.Save(data);
            }
        }
    }

    private void CreateReleasePlane()
    {
        var listPlane = PersistentSingleton<DataEntitySys>.Instance.listAttrPlane;
        for (int i = 0; i < listPlane.Count; i++)
        {
            var temp = new DataReleasePlane
            {
                number = i
            };
            PlayerPrefsMapper.Load(temp);
            // Only already unlocked planes are rewritten, with their free-play count set to zero.
            // Locked planes keep their saved record.
            if (temp.unlockPlane)
            {
                temp = new DataReleasePlane
                {
                    number = i,
                    unlockPlane = true,
                    numberRemains = 0

                };
                PlayerPrefsMapper.Save(temp);
            }
        }
        // Plane 0 is always saved as unlocked, whatever was stored before.
        DataReleasePlane firstPlane = new DataReleasePlane
        {
            number = 0,
            unlockPlane = true
        };
        PlayerPrefsMapper.Save(firstPlane);
    }

    bool CheckConditionLevel () {
        // Returns true only the first time it is ever called, because the key is set to 1 right
        // away.
        if (PlayerPrefs.GetInt ("setupLevel").Equals (0)) {
            PlayerPrefs.SetInt ("setupLevel", 1);
            return true;
        }
        return false;
    }

    private void SetupAttrLevelFromData () {
        // Saves 40 level records as locked with no stars, then unlocks level 0 alone.
        for (int i = 0; i < 40; i++) {
            DataLevel data = new DataLevel {
                Number = i,
                ratingStar = 0,
                unlock = false
            };
            PlayerPrefsMapper.Save (data);
        }

        DataLevel dataL = new DataLevel {
            Number = 0,
            unlock = true
        };
        PlayerPrefsMapper.Save (dataL);
    }

    private void CreateAchievement () {
        for (int i = 0; i < data.dataAchievements.Count; i++) {
            // Each achievement record starts from its configured initial target and reward.
            ProgressTargetAchievement pg = new ProgressTargetAchievement {
                number = i,
                targetAchievement = data.dataAchievements[i].initTargetAchievement,
                rewardTargetAchievement = data.dataAchievements[i].initRewardAchivement

            };

            PlayerPrefsMapper.Save (pg);
        }
    }

    public void LoadingSceneAdditive (string nameScene) {
        // The menu background is hidden and the loading panel shown while the scene loads on top.
        backgroundMenu.SetActive (false);
        panelLoading.SetActive (true);
        TTUIPage.ShowPage<UiBlank> ();
        StartCoroutine (ProcessLoadingMiniScene (nameScene, true));
    }

    

    void UpdateProgressLoading () {
        if (loading) {
            // With activation held back, Unity's load progress stops at 0.9, so the extra 0.1 lets
            // the target reach 1.
            float targetProgress = synSceneSelectLevel.progress + 0.1f;
            // The factor is frame time plus speedLoading, e.g. 0.016 + 0.1 closes about 11.6% of
            // the gap each frame.
            lerpValue = Mathf.Lerp (lerpValue, targetProgress, Time.deltaTime + speedLoading);
            progressCircle.fillAmount = lerpValue;
            // Once the fill passes 0.99 or the load finishes, the loaded scene is allowed to
            // activate. The panel stays visible on the first launch.
            if (synSceneSelectLevel.isDone || lerpValue > .99f) {
                lerpValue = 0;
                loading = false;
                synSceneSelectLevel.allowSceneActivation = true;
                if (PlayerPrefs.GetInt ("FirstPlayGame") != 0) {
                    panelLoading.SetActive (false);
                }
            }
        }
    }

    IEnumerator ProcessLoadingMiniScene (string name, bool addtive) {
        loading = true;
        // The home plane and its tween are removed before the new scene loads over the home
        // screen.
        HomeManager.Instance.TurnOffPlayerPool ();
        if (addtive) {
            synSceneSelectLevel = SceneManager.LoadSceneAsync (name, LoadSceneMode.Additive);
        } else {
            synSceneSelectLevel = SceneManager.LoadSceneAsync (name, LoadSceneMode.Single);
        }
        synSceneSelectLevel.allowSceneActivation = false;
        // The coroutine only waits until loading reaches 0.9; UpdateProgressLoading decides when
        // activation happens.
        while (synSceneSelectLevel.progress < .9f) {
            yield return null;
        }
    }

    public void PlaySoundClickButtonHome () {
        MasterAudio.PlaySound (nameSound);
    }

    public static TTUIPage GetPage(string namePage)
    {
        // Returns the first open page whose name matches, or null if none does.
        foreach (var tt in TTUIPage.currentPageNodes)
        {
            if (tt.name.Equals(namePage))
            {
                return tt;
            }
        }
        return null;
    }
}
