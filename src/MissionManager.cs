/*
 * Persists seven daily-mission completion flags through PlayerPrefsMapper and runs one active
 * mission at a time on the level-select screen. MissionDataEntity seeds the seven records once,
 * then loads them as an array that MissionManager keeps, while the active mission index lives in
 * the "KeyMission" pref and its stage in "KeyStatusMission". Start loads this state and calls
 * ProgressRandomMission, which picks an incomplete mission while in the select stage and sets the
 * status icon. GetRewardDailyMission pays the gem reward, marks the mission complete and triggers
 * the next pick. AnimationMission and ResetUI open and close the notice panel, toggling
 * SelectLevelManager.isSelectLevel so that screen's Escape handling pauses while the panel is up.
 */
using System.Collections.Generic;
using DarkTonic.MasterAudio;
using DG.Tweening;
using MovementEffects;
using MoreMountains.Tools;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One persisted record per daily mission: number is the key the mapper stores under through Id,
/// and complete is the only saved field.
/// </summary>
[System.Serializable]
public class MissionDataEntity
{
    public int number;
    [Assets.Plugins.EntityToPlayerPrefs.PlayerPrefsField]
    public bool complete;

    private MissionDataEntity[] arrayMission;

    [Assets.Plugins.EntityToPlayerPrefs.PlayerPrefsEntityId]
    public string Id
    {
        get { return (number.ToString()); }
    }

    public void CreateEntity()
    {
        // The "SetUpMissionDaily" flag makes seeding run once, so existing complete flags are not
        // overwritten here afterwards; an unset key reads as 0, so a fresh install seeds seven
        // records numbered 0 to 6.
        if (PlayerPrefs.GetInt("SetUpMissionDaily") == 0)
        {
            for (int i = 0; i < 7; i++)
            {
                MissionDataEntity missionDataEntity = new MissionDataEntity()
                {
                    number = i,
                    complete = false
                };
                Assets.Plugins.EntityToPlayerPrefs.PlayerPrefsMapper.Save(missionDataEntity);
            }
            PlayerPrefs.SetInt("SetUpMissionDaily", 1);
        }
    }

    public MissionDataEntity[] LoadEntity(int numberMission = 7)
    {
        // Builds blank records keyed 0 to numberMission-1 and lets the mapper fill their saved
        // fields in place; the same array is kept in arrayMission and returned.
        arrayMission = new MissionDataEntity[numberMission];
        for (int i = 0; i < numberMission; i++)
        {
            arrayMission[i] = new MissionDataEntity()
            {
                number = i
            };
        }
        Assets.Plugins.EntityToPlayerPrefs.PlayerPrefsMapper.Load(arrayMission);
        return arrayMission;
    }

    public void SaveEntity(MissionDataEntity data)
    {
        Assets.Plugins.EntityToPlayerPrefs.PlayerPrefsMapper.Save(data);
    }
}
public class MissionManager : Singleton<MissionManager>
{
    public MissionDaily dataMission;
    public StatusMission statusMission;

    public GameObject panelNotify;
    public GameObject iconRewardMission;
    public SkeletonGraphic skeNotify;
    public Image imgStatusMission;
    public Button btnGetReward;
    public Text txtContentMission;

    public static string descriptionMission;
    public static int valueProcessMission = 0;
    public enum StatusMission
    {
        SelectMission,
        ProgressMission,
        CompleteMission
    }
    private Vector3 vt3BgMission = new Vector3(1, 0, 1);
    private MissionDataEntity missionEntity = new MissionDataEntity();
    private MissionDataEntity[] arrayMission = new MissionDataEntity[7];
    private List<int> completedMissions = new List<int>();
    void Start()
    {
        missionEntity.CreateEntity();
        // CreateEntity has to run before LoadEntity so that all seven records exist to load on
        // first launch.
        arrayMission = missionEntity.LoadEntity(7);
        valueProcessMission = -1;

        // Stored stage values are 0 select, 1 progress and 2 complete; any other value leaves
        // statusMission at its serialized value.
        int currentState = PlayerPrefs.GetInt("KeyStatusMission");
        if (currentState == 0) statusMission = StatusMission.SelectMission;
        else if (currentState == 1) statusMission = StatusMission.ProgressMission;
        else if (currentState == 2) statusMission = StatusMission.CompleteMission;

        ProgressRandomMission();
    }

    private void ProgressRandomMission()
    {
        if (statusMission == StatusMission.SelectMission)
        {
            // Retries random picks until it finds an incomplete mission. completedMissions
            // holds the distinct complete missions hit in this pick, so the loop ends only once
            // all seven are complete.
            completedMissions.Clear();
            while (true)
            {
                int randomMission = Random.Range(0, dataMission.missionDailys.Count);
                if (arrayMission[randomMission].complete == true)
                {
                    if (!completedMissions.Contains(randomMission))
                    {
                        completedMissions.Add(randomMission);
                    }
                    if (completedMissions.Count >= 7)
                    {
                        gameObject.SetActive(false);
                        PlayerPrefs.SetInt("KeyMission", -1);
                        PlayerPrefs.SetInt("KeyStatusMission", (int)StatusMission.SelectMission);
                        break;
                    }
                    continue;
                }
                else
                {
                    PlayerPrefs.SetInt("KeyMission", randomMission);
                    PlayerPrefs.SetInt("KeyStatusMission", (int)StatusMission.ProgressMission);
                    statusMission = StatusMission.ProgressMission;
                    break;
                }
            }
        }

        // A KeyMission of -1 marks that every mission is done and shows the "COMPLETE" description
        // instead of a mission text.
        int currentKeyMission = PlayerPrefs.GetInt("KeyMission");
        if (currentKeyMission != -1)
        {
            descriptionMission = dataMission.missionDailys[currentKeyMission].contentMission;
            if (statusMission == StatusMission.ProgressMission)
            {
                imgStatusMission.sprite = dataMission.sprIconMissionInComplete;
            }
            if (statusMission == StatusMission.CompleteMission)
            {
                imgStatusMission.sprite = dataMission.sprIconMissionComplete;
                // In the complete stage the notice panel opens by itself 0.15 s after the icon is
                // set, so a finished mission greets the player with its reward button.
                Timing.CallDelayed(0.15f, () =>
                {
                    AnimationMission();
                });
            }
        }
        else
        {
            descriptionMission = "COMPLETE";
        }
    }

    public void GetRewardDailyMission()
    {
        if (statusMission == StatusMission.CompleteMission) //complete
        {
            // Marks the active mission complete, saves it, adds its reward to the player's gems
            // and refreshes the gem text, e.g. 120 gems plus a 50-gem reward shows 170. The stage
            // is then reset to select so the ProgressRandomMission call below picks a fresh
            // mission.
            int currentKeyMission = PlayerPrefs.GetInt("KeyMission");
            arrayMission[currentKeyMission].complete = true;
            missionEntity.SaveEntity(arrayMission[currentKeyMission]);
            PersistentSingleton<DataEntitySys>.Instance.dataPlayer.currentGems += dataMission.missionDailys[currentKeyMission].rewardMission;
            PersistentSingleton<DataEntitySys>.Instance.SaveEntityPlayer();
            Singleton<SelectLevelManager>.Instance.txtCurrentGems.text = FeatureScripts.XLPriceText(PersistentSingleton<DataEntitySys>.Instance.dataPlayer.currentGems);

            btnGetReward.gameObject.SetActive(false);
            PlayerPrefs.SetInt("KeyStatusMission", (int)StatusMission.SelectMission);
            statusMission = StatusMission.SelectMission;
            ResetUI();
        }
        // Outside the complete stage nothing is paid and this call only refreshes the description
        // and icon.
        ProgressRandomMission();
    }

    public void AnimationMission()
    {
        int currentKeyMission = PlayerPrefs.GetInt("KeyMission");
        string contentMission = dataMission.missionDailys[currentKeyMission].contentMission;
        Singleton<SelectLevelManager>.Instance.isSelectLevel = false; //disable back esc
        panelNotify.SetActive(true);
        skeNotify.AnimationState.SetAnimation(0, "start_bignoti", false);
        skeNotify.AnimationState.AddAnimation(0, "idle_bignoti", false, 0f);
        // Icon, text and reward button appear 0.42 s after the start animation begins; the button
        // is shown only when the mission is in the complete stage.
        LeanTween.delayedCall(0.42f, () =>
        {
            iconRewardMission.SetActive(true);
            txtContentMission.text = contentMission;
            if(statusMission == StatusMission.CompleteMission)
            {
                btnGetReward.gameObject.SetActive(true);
            }
        });
        FirebaseLogger.LogButtonClick("Menu", "Mission_Special");
    }

    /// <summary>
    /// Plays the closing animation and clears the panel contents at once, then after 0.42 s hides
    /// the panel and gives Escape back to the level-select screen.
    /// </summary>
    public void ResetUI()
    {
        skeNotify.AnimationState.SetAnimation(0, "end_bignoti", false);  
        txtContentMission.text = string.Empty;
        btnGetReward.gameObject.SetActive(false);
        iconRewardMission.SetActive(false);
        LeanTween.delayedCall(0.42f, () => {
            panelNotify.SetActive(false);
            Singleton<SelectLevelManager>.Instance.isSelectLevel = true; //enable back esc
        });

    }
}
