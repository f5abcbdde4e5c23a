/*
 * Fills a level's pre-play panel from saved progress: the level title, the difficulty label, and
 * the state of the three missions as reward icons and ticks. While touch is set, it starts the
 * fight when the player taps outside any UI. Both calculation methods load the same DataLevel
 * record from PlayerPrefs and choose the mission flags by ControlModeCompain: 0 is normal, 1 is
 * hard and 2 is crazy. Any other mode value leaves the label, icons and ticks unchanged.
 */
using UnityEngine;
using UnityEngine.UI;
using Assets.Plugins.EntityToPlayerPrefs;
using MoreMountains.Tools;
using MovementEffects;

public class RateStarInBuyItemUI : MonoBehaviour
{
    public bool touch;
    public Text titleLevel;

    public GameObject missionTickOne;
    public GameObject missionTickTwo;
    public GameObject missionTickThree;
    public Text txtRewardMissionOne;
    public Text txtRewardMissionTwo;
    public Text txtRewardMissionThree;
    public Image iconCom1;
    public Image iconCom2;
    public Image iconCom3;
    public Text txtSelectMode;
    public Sprite sprCompleteMission;


    public void RunFirst()
    {
        CalculateRatingBonusMission();
        CalculateStar();
    }

    public void CalculateRatingBonusMission()
    {
        if (titleLevel != null)
        {
            // IDLevel is zero-based, so the title adds one; IDLevel 0 shows "LEVEL 1".
            titleLevel.text = "LEVEL " + (Singleton<SetupDataLevel>.Instance.levelProcessScript.IDLevel + 1);

        }

        // Number selects which saved level record Load fills; the mission flags are read only
        // after loading.
        var dl = new DataLevel { Number = Singleton<SetupDataLevel>.Instance.levelProcessScript.IDLevel };
        PlayerPrefsMapper.Load(dl);
        txtRewardMissionOne.text = GetGemBonusStar().ToString();
        // All three reward texts start with the same gem amount, and SetIconMisson then clears the
        // text of each completed mission.
        txtRewardMissionTwo.text = txtRewardMissionThree.text = txtRewardMissionOne.text;
        // Each mode has its own three flags: no suffix for normal, suffix 2 for hard and suffix 3
        // for crazy.
        if (PersistentSingleton<DataEntitySys>.Instance.dataPlayer.ControlModeCompain.Equals(0))
        {
            txtSelectMode.text = "- NORMAL -";
            if (dl.missionOnePass == true)
            {
                SetIconMisson(0);
            }
            if (dl.missionTwoPass == true)
            {
                SetIconMisson(1);
            }
            if (dl.missionThreePass == true)
            {
                SetIconMisson(2);
            }

        }
        else if (PersistentSingleton<DataEntitySys>.Instance.dataPlayer.ControlModeCompain.Equals(1))
        {
            txtSelectMode.text = "- HARD -";
            if (dl.missionOnePass2 == true)
            {
                SetIconMisson(0);
            }
            if (dl.missionTwoPass2 == true)
            {
                SetIconMisson(1);
            }
            if (dl.missionThreePass2 == true)
            {
                SetIconMisson(2);
            }
        }
        else if (PersistentSingleton<DataEntitySys>.Instance.dataPlayer.ControlModeCompain.Equals(2))
        {
            txtSelectMode.text = "- CRAZY -";
            if (dl.missionOnePass3 == true)
            {
                SetIconMisson(0);
            }
            if (dl.missionTwoPass3 == true)
            {
                SetIconMisson(1);
            }
            if (dl.missionThreePass3 == true)
            {

                SetIconMisson(2);

            }
        }
    }


    /// <summary>
    /// Uses the same mode branching and flags as CalculateRatingBonusMission, but turns on the tick
    /// objects instead of swapping icons. It also writes the same mode label again.
    /// </summary>
    public void CalculateStar()
    {
        var dl = new DataLevel { Number = Singleton<SetupDataLevel>.Instance.levelProcessScript.IDLevel };
        PlayerPrefsMapper.Load(dl);
        if (PersistentSingleton<DataEntitySys>.Instance.dataPlayer.ControlModeCompain.Equals(0))
        {
            txtSelectMode.text = "- NORMAL -";
            if (dl.missionOnePass == true)
            {
                SetIconStar(0);
            }
            if (dl.missionTwoPass == true)
            {
                SetIconStar(1);
            }
            if (dl.missionThreePass == true)
            {
                SetIconStar(2);
            }

        }
        else if (PersistentSingleton<DataEntitySys>.Instance.dataPlayer.ControlModeCompain.Equals(1))
        {
            txtSelectMode.text = "- HARD -";
            if (dl.missionOnePass2 == true)
            {
                SetIconStar(0);
            }
            if (dl.missionTwoPass2 == true)
            {
                SetIconStar(1);
            }
            if (dl.missionThreePass2 == true)
            {
                SetIconStar(2);
            }
        }
        else if (PersistentSingleton<DataEntitySys>.Instance.dataPlayer.ControlModeCompain.Equals(2))
        {
            txtSelectMode.text = "- CRAZY -";
            if (dl.missionOnePass3 == true)
            {
                SetIconStar(0);
            }
            if (dl.missionTwoPass3 == true)
            {
                SetIconStar(1);
            }
            if (dl.missionThreePass3 == true)
            {
                SetIconStar(2);
            }
        }
    }

    /// <summary>
    /// Reads rewardGemsStar from entry 0 of datamodelevel.level, in the settings for the current
    /// mode, and returns 0 for any other mode value.
    /// </summary>
    private int GetGemBonusStar()
    {
        if (PersistentSingleton<DataEntitySys>.Instance.dataPlayer.ControlModeCompain.Equals(0))
        {
            return PersistentSingleton<DataEntitySys>.Instance.datamodelevel.level[0].normalMode.rewardGemsStar;
        }
        if (PersistentSingleton<DataEntitySys>.Instance.dataPlayer.ControlModeCompain.Equals(1))
        {
            return PersistentSingleton<DataEntitySys>.Instance.datamodelevel.level[0].hardMode.rewardGemsStar;
        }
        if (PersistentSingleton<DataEntitySys>.Instance.dataPlayer.ControlModeCompain.Equals(2))
        {
            // insanceMode supplies the value for mode 2, labelled CRAZY.
            return PersistentSingleton<DataEntitySys>.Instance.datamodelevel.level[0].insanceMode.rewardGemsStar;
        }
        return 0;
    }

    /// <summary>
    /// Marks mission i (0 to 2) as complete by switching its icon to sprCompleteMission and
    /// clearing its reward text; any other value does nothing.
    /// </summary>
    private void SetIconMisson(int i)
    {
        switch (i)
        {
            case 0:
                {
                    iconCom1.sprite = sprCompleteMission;
                    txtRewardMissionOne.text = string.Empty;
                }
                break;
            case 1:
                {
                    iconCom2.sprite = sprCompleteMission;
                    txtRewardMissionTwo.text = string.Empty;
                }
                break;
            case 2:
                {
                    iconCom3.sprite = sprCompleteMission;
                    txtRewardMissionThree.text = string.Empty;
                }
                break;
        }

    }

    /// <summary>
    /// Only turns the tick for mission i (0 to 2) on; any other value does nothing.
    /// </summary>
    private void SetIconStar(int i)
    {
        switch (i)
        {
            case 0:
                {
                    missionTickOne.SetActive(true);
                }
                break;
            case 1:
                {
                    missionTickTwo.SetActive(true);
                }
                break;
            case 2:
                {
                    missionTickThree.SetActive(true);
                }
                break;
        }
    }

    /// <summary>
    /// While touch is set, a left click or tap that is not over a UI element starts the fight for
    /// the current level.
    /// </summary>
    private void Update()
    {
        if (touch == true)
        {
            // The UI check comes first so that taps on the panel's own buttons do not also start
            // the fight.
            if (!ZenveZa.Fu.IsPointerOverUIObject())
            {
                if (Input.GetMouseButtonDown(0))
                {
                    Singleton<SetupDataLevel>.Instance.Fighter();
                }
            }

        }
    }

}
