/*
 * Runs a buff cycle that goes Ready, then Active after a rewarded video, then Wait, then back to
 * Ready. It keeps the phase, the chosen buff and one shared end timestamp in PlayerPrefs so the
 * cycle survives restarts. Time comes from UnbiasedTime rather than the device clock.
 * RunFirstBuffManager has to run first, because it restores the saved state and turns on the
 * per-frame timer in Update. When Update sees a phase expire, it starts the next phase and
 * persists it.
 */
using System;
using MoreMountains.Tools;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class BuffManager : Singleton<BuffManager>
{
    public DataBuff dataBuff;

    public Text timer;
    public Image iconBuff;
     
    public Button imgBuffStatus;
    public Text txtBuffReady;

    public StatusBuff statusB;

    public Text txtNumberGemBonus;

    /// <summary>
    /// One end time is shared by the Active and Wait phases; statusB decides which phase it belongs
    /// to.
    /// </summary>
    private DateTime unbiasedTimerEndTimestamp;
    private TimeSpan unbiasedRemaining;

    /// <summary>
    /// Update does nothing until RunFirstBuffManager sets this.
    /// </summary>
    private bool runTimer = false;
    private string formatTime = "{0:D2}:{1:D2}";
    /// <summary>
    /// These keys match the four cases in ProcessRandomBuffIcon.
    /// </summary>
    int[] listKeyBuff = new int[] { 0, 1, 2, 3 };
    /// <summary>
    /// Integer values are persisted under KeyStatusBuff, so reordering members changes the meaning
    /// of saved data; Ready is 0, which is also what a missing key reads as.
    /// </summary>
    public enum StatusBuff
    {
        Ready, Complete, Active, Wait
    }
     
    public void RunFirstBuffManager()
    {
        int ValueBonus = RemoteConfigManager.Instance.numberGemBonusViewAds;
        txtNumberGemBonus.text = "+" + ValueBonus;

        //First Run =======
        int statusBuff = PlayerPrefs.GetInt("KeyStatusBuff");

        // With no saved timestamp, the end is set one second ahead, so the ready label stays
        // hidden on first load.
        unbiasedTimerEndTimestamp = ReadTimestamp("timerBuff", UnbiasedTime.Instance.Now().AddSeconds(1));

        // Any other stored value, such as Complete, leaves statusB unchanged.
        if (statusBuff == (int)StatusBuff.Ready)
        {
            statusB = StatusBuff.Ready;
        }
        else if (statusBuff == (int)StatusBuff.Active)
        {
            int buffCurrentKey = PlayerPrefs.GetInt("KeyBuff");
            // Restores the icon without showing the notification text.
            ProcessRandomBuffIcon(buffCurrentKey);

            //Timer
            statusB = StatusBuff.Active;
        }
        else if (statusBuff == (int)StatusBuff.Wait)
        {
            statusB = StatusBuff.Wait;
        }

        ShowStatusBuffButton();
        runTimer = true;
    }

    void Update()
    {
        if (runTimer == true)
        {
            if (statusB == StatusBuff.Active)
            {
                // Example: end 10:05:00 and now 10:03:30 gives 90 seconds, shown as "01:30"; hours
                // are not shown in this phase.
                unbiasedRemaining = unbiasedTimerEndTimestamp - UnbiasedTime.Instance.Now();

                if (unbiasedRemaining.TotalSeconds > 0)
                {
                    timer.text = string.Format(formatTime, unbiasedRemaining.Minutes, unbiasedRemaining.Seconds);
                }
                else
                {
                    // On expiry, the Active phase hands over to Wait: a new end time is set and
                    // written at once, and the phase is saved.
                    iconBuff.sprite = dataBuff.imgIconNotBuff;

                    //Time wait buff
                    int timeWaitBuff = dataBuff.timeSecondWaitBuff;
                    unbiasedTimerEndTimestamp = UnbiasedTime.Instance.Now().AddSeconds(timeWaitBuff);
                    WriteTimestamp("timerBuff", unbiasedTimerEndTimestamp);
                    // This runs after the new end time is set, so the ready label stays cleared
                    // during Wait.
                    ShowStatusBuffButton();

                    //Processed Buff Done ->>>
                    PlayerPrefs.SetInt("KeyStatusBuff", (int)StatusBuff.Wait);
                    statusB = StatusBuff.Wait;
                }
            }

            // This is a separate if rather than else-if, so a phase that just turned to Wait is
            // ticked in the same frame.
            if (statusB == StatusBuff.Wait)
            {
                unbiasedRemaining = unbiasedTimerEndTimestamp - UnbiasedTime.Instance.Now();

                if (unbiasedRemaining.TotalSeconds > 0)
                {
                    // Example: 3725 seconds left shows "1:02:05"; days are not shown.
                    timer.text = String.Format("{0}:{1:D2}:{2:D2}", unbiasedRemaining.Hours, unbiasedRemaining.Minutes, unbiasedRemaining.Seconds);
                }
                else
                {
                    timer.text = string.Empty;
                    // The end time has passed, so this shows the ready label.
                    ShowStatusBuffButton();

                    PlayerPrefs.SetInt("KeyStatusBuff", (int)StatusBuff.Ready);
                    statusB = StatusBuff.Ready;
                }
            }
        }
    }

    /// <summary>
    /// Pausing saves the end time, and resuming reloads it, so time spent in the background still
    /// counts against the timer.
    /// </summary>
    void OnApplicationPause(bool paused)
    {
        if (paused)
        {
            WriteTimestamp("timerBuff", unbiasedTimerEndTimestamp);
        }
        else
        {
            unbiasedTimerEndTimestamp = ReadTimestamp("timerBuff", UnbiasedTime.Instance.Now().AddSeconds(1));
        }
    }

    void OnApplicationQuit()
    {
        SaveTimer();
    }

    public void SaveTimer()
    {
        WriteTimestamp("timerBuff", unbiasedTimerEndTimestamp);
    }

    public void AcceptBuff()
    {
        // Only acts in Ready; it tags the coming rewarded video with the Buff purpose before
        // showing it.
        if (statusB == StatusBuff.Ready)
        {
            AchievementBuffRewarder.Instance.GetFreeGemWithVideoReward(KeyPlaneToWatch.Buff);

            IronSource.Agent.showRewardedVideo();
            FirebaseLogger.LogVideoShowStart(0, "Admob", "Menu", "Get_Buff");
        }
    }

     
    public void RewardBuffFromAds()
    {
        // Random.Range with int bounds excludes the upper bound, so index is 0 to 3.
        int index = Random.Range(0, listKeyBuff.Length);
        int randomKeyBuff = listKeyBuff[index];
        int timeBuff = dataBuff.timeSecondBuff;
        // Starts the Active phase; the end time, buff key and status are all persisted so a
        // restart resumes it.
        unbiasedTimerEndTimestamp = UnbiasedTime.Instance.Now().AddSeconds(timeBuff);
        WriteTimestamp("timerBuff", unbiasedTimerEndTimestamp);

        PlayerPrefs.SetInt("KeyBuff", randomKeyBuff);
        ProcessRandomBuffIcon(randomKeyBuff, true);
        ShowStatusBuffButton();

        PlayerPrefs.SetInt("KeyStatusBuff", (int)StatusBuff.Active);
        statusB = StatusBuff.Active;
    }

    /// <summary>
    /// An unknown key leaves the icon unchanged; showtext only adds the on-screen notification.
    /// </summary>
    private void ProcessRandomBuffIcon(int buffKey, bool showtext = false)
    {
        switch (buffKey)
        {
            case 0:
                if (showtext == true)
                {
                    MenuManager.Instance.ShowNotifyMenuSmall("BUFF MAGNETIC");
                }
                iconBuff.sprite = dataBuff.iconBuffMagnetic;
                break;

            case 1:
                if (showtext == true)
                {
                    MenuManager.Instance.ShowNotifyMenuSmall("BUFF MAX POWER DAMAGE");
                }
                iconBuff.sprite = dataBuff.iconBuffMaxPowerDamage;
                break;

            case 2:
                if (showtext == true)
                {
                    MenuManager.Instance.ShowNotifyMenuSmall("UP DURATION SHIELD");
                }
                iconBuff.sprite = dataBuff.iconBuffUpDurationShield;
                break;

            case 3:
                if (showtext == true)
                {
                    MenuManager.Instance.ShowNotifyMenuSmall("BUFF DOUBLE GEMS");
                }
                iconBuff.sprite = dataBuff.iconBuffDoubleGems;                
                break;
        }
    }

    private void ShowStatusBuffButton()
    {
        TimeSpan timeCal = unbiasedTimerEndTimestamp - UnbiasedTime.Instance.Now();

        // The label appears once less than one second remains; for example, 0.4 seconds left shows
        // "BuffS".
        if (timeCal.TotalSeconds >= 1)
        {
            txtBuffReady.text = string.Empty;
        }
        else
        {
            txtBuffReady.text = "BuffS";
        }
    }

    /// <summary>
    /// Timestamps are stored as DateTime.ToBinary strings, and a missing key reads as "0", which
    /// returns defaultValue; Convert.ToInt64 throws on non-numeric text.
    /// </summary>
    public static DateTime ReadTimestamp(string key, DateTime defaultValue)
    {
        long temp = Convert.ToInt64(PlayerPrefs.GetString(key, "0"));

        if (temp == 0)
        {
            return defaultValue;
        }
        return DateTime.FromBinary(temp);
    }

    public void WriteTimestamp(string key, DateTime time)
    {
        PlayerPrefs.SetString(key, time.ToBinary().ToString());
    }
}
