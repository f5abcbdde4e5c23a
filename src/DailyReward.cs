/*
 * Decides once per calendar day whether the daily gift is due, using a date and a day counter
 * stored in PlayerPrefs. SetupDaily loads the saved state, compares the stored day, month and year
 * with today, and passes the result to RewardDailyProcess. When a gift is due, that method rolls
 * the special-offer and misc settings and stores them in PlayerPrefs. GetGift then advances the
 * day counter, records the current time and saves. Either way, the home page is shown and the
 * daily page closed.
 */
using Assets.Plugins.EntityToPlayerPrefs;
using MoreMountains.Tools;
using TinyTeam.UI;
using UnityEngine;
using UnityEngine.UI;

public class DailyReward : MonoBehaviour
{
    public DataDailyReward dataDaily;
    public GameObject gift1;
    public GameObject gift2;
    public Image imgGift1;
    public Text txtGift1;
    public Image imgGift2;
    public Text txtGift2;
    public Animator boxAnim;

    /// <summary>
    /// Index into dataDaily.dataR; runs from 0 to MaxDayCount - 1 and wraps back to 0.
    /// </summary>
    private int DaysCount;
    private int MaxDayCount = 20;
    /// <summary>
    /// Saved as a long date string, so the time of day is lost on reload; only day, month and year
    /// are compared.
    /// </summary>
    private System.DateTime LastGiftDateTime;

    /// <summary>
    /// Set by SetupDaily; GetGift advances the counter only while this is true.
    /// </summary>
    private bool CanUserGetGift;

    private int firstRewardAmount;//luu kq
    private int secondRewardAmount;//luu kq
    public ParticleSystem particleGift;

    public void SetupDaily()
    {
        Load();
        System.DateTime timeNow = System.DateTime.Now;

        // The gift is withheld only when the last gift was recorded today; a gift from yesterday,
        // an older gift, or no stored date all allow it.
        if (timeNow.AddDays(-1).Day == LastGiftDateTime.Day &&
            timeNow.AddDays(-1).Month == LastGiftDateTime.Month &&
            timeNow.AddDays(-1).Year == LastGiftDateTime.Year)
        {
            CanUserGetGift = true;
        }
        else if (timeNow.Day == LastGiftDateTime.Day &&
            timeNow.Month == LastGiftDateTime.Month &&
            timeNow.Year == LastGiftDateTime.Year)
        {
            CanUserGetGift = false;
        }
        else
        {
            CanUserGetGift = true;
        }
        RewardDailyProcess(CanUserGetGift);

        Debug.Log("Thời gian hôm nay: " + timeNow.ToString());
        Debug.Log("Số ngày đã nhận được: " + this.DaysCount);
    }

    /// <summary>
    /// DaysCount and the date are written together so the next Load sees a matching pair.
    /// </summary>
    private void Save()
    {
        PlayerPrefs.SetInt("DaysCount", this.DaysCount);
        PlayerPrefs.SetString("LastGiftDateTime", this.LastGiftDateTime.ToLongDateString());
    }

    private void Load()
    {
        // GetInt returns 0 when nothing is stored; without the date key, LastGiftDateTime keeps
        // its default value.
        DaysCount = PlayerPrefs.GetInt("DaysCount");
        if (PlayerPrefs.HasKey("LastGiftDateTime"))
        {
            LastGiftDateTime = System.DateTime.Parse(PlayerPrefs.GetString("LastGiftDateTime"));
        }
    }

    /// <summary>
    /// Advances the day counter once per allowed gift, so 19 becomes 20 and wraps to 0. Save runs
    /// even when no gift was due.
    /// </summary>
    public void GetGift()
    {
        if (CanUserGetGift)
        {
            DaysCount += 1;
            if (DaysCount == MaxDayCount)
            {
                DaysCount = 0;
            }

            LastGiftDateTime = System.DateTime.Now;
            CanUserGetGift = false;
        }
        Save();
    }

    private void RewardDailyProcess(bool canUserGetGift)
    {
        if (canUserGetGift)
        {
            PlayerPrefs.SetInt("SetUpMissionDaily", 0);
            //Setup SpecialOfferSaleOff
            //0: chưa setup
            //1: index daily reward 0 
            //2: index daily reward 1 
            //3: index daily reward 2
            int currentVertifyDay = PlayerPrefs.GetInt("SpecialOfferSaleOff");
            // SpecialOfferSaleOff cycles 0 to 1, 1 to 2, 2 to 3, then 3 back to 1. An unset value
            // starts at 1, and any value of 3 or more returns to 1.
            if (currentVertifyDay == 0) //chưa setup
                currentVertifyDay += 1;
            else if (currentVertifyDay == 1)
                currentVertifyDay += 1;
            else if (currentVertifyDay == 2) //nếu là 2 -> ngày mai là 3 -> reset
                currentVertifyDay += 1;
            else //khi đã là ngày 3 -> ngày mai phải reset
                currentVertifyDay = 1;

            PlayerPrefs.SetInt("SpecialOfferSaleOff", currentVertifyDay);

            //Turn Off nếu active
            PlayerPrefs.SetInt("RunSpecialOfferTimer", 0);

            //Setup gem hoặc double gen
            //index 0,1,2: daily reward bth
            //index 3: Bonus daily reward
            int indexSpecialOffer = Random.Range(0, 4);
            // Random.Range with ints excludes the upper bound, so the roll is 0 to 3; a 3 becomes
            // 2 when ControlDoubleGem is 1.
            if (indexSpecialOffer == 3 && PlayerPrefs.GetInt("ControlDoubleGem", 0) == 1)
                indexSpecialOffer = 2;

            // This flag and the timer flag above both start at 0 and become 1 only on day 3 of the
            // cycle, when the rolled misc index matches its control flag.
            PlayerPrefs.SetInt("VertifyDay2Day3", 0);//setup false
            // Rolls 0 or 1.
            int miscIndex = Random.Range(0, 2);
            if (currentVertifyDay == 3)
            {
                //0: add one more live
                if (miscIndex == 0 && PlayerPrefs.GetInt("ControlOneMoreLives", 0) == 1)
                {
                    PlayerPrefs.SetInt("VertifyDay2Day3", 1);
                    PlayerPrefs.SetInt("RunSpecialOfferTimer", 1);
                }
                //1: power up
                else if (miscIndex == 1 && PlayerPrefs.GetInt("ControlMaxPowerUp", 0) == 1)
                {
                    PlayerPrefs.SetInt("VertifyDay2Day3", 1);
                    PlayerPrefs.SetInt("RunSpecialOfferTimer", 1);
                }
            }

            PlayerPrefs.SetInt("getRandomIndexSpecialOffer", indexSpecialOffer);
            PlayerPrefs.SetInt("getRandomIndexMisc", miscIndex);
            PlayerPrefs.SetInt("NumberLeftSelectNewMode", 3);
            // GetGift saves the new counter and date before the home page opens.
            GetGift();
            CloseUiDailyPage();
        }
        else
        {
            CloseUiDailyPage();
        }
    }

    /// <summary>
    /// Shared close path: shows the home page, starts the home and buff managers, then closes the
    /// daily page.
    /// </summary>
    public static void CloseUiDailyPage()
    {
        TTUIPage.ShowPage<UiHome>();
        Singleton<HomeManager>.Instance.StartRunFirstHomeManager();
        Singleton<BuffManager>.Instance.RunFirstBuffManager();
        TTUIPage.ClosePage<UiDailyGift>();
    }

    /// <summary>
    /// The reward's type string picks which player total grows, and unknown types add nothing;
    /// DaysCount is used as the day index.
    /// </summary>
    private void RewardGift(int amount, int index)
    {
        switch (dataDaily.dataR[DaysCount].dataRewards[index].typeReward)
        {
            case "Gem":
                {
                    DataEntitySys.Instance.dataPlayer.currentGems += amount;
                    break;
                }
            case "Shield":
                {
                    DataEntitySys.Instance.dataPlayer.currentShield += amount;
                    break;
                }
            case "Skill":
                {
                    DataEntitySys.Instance.dataPlayer.currentSkill += amount;
                    break;
                }
        }
    }

    private void RewardGemEveryDayForPlayer(int day)
    {
        // Grants the first reward, plus the second only when the day has exactly two, then saves
        // the player data to PlayerPrefs.
        if (dataDaily.dataR[day].dataRewards.Count == 2)
        {
            RewardGift(firstRewardAmount, 0);
            RewardGift(secondRewardAmount, 1);
        }
        else
        {
            RewardGift(firstRewardAmount, 0);
        }
        PlayerPrefsMapper.Save(DataEntitySys.Instance.dataPlayer);
    }
    public void OpenBoxAnimator()
    {
        // Sets the Animator bool "OpenBox" to true.
        boxAnim.SetBool("OpenBox", true);
    }
}
