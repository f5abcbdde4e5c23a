/*
 * Runs a time-limited shop event that sells plane 4, gems, shields and skills for the special
 * currency (currentGemSpecial), and sells special-currency packs and the plane through IAPManager.
 * Start places the avatar object, shows the gem total, subscribes to purchase completions and
 * loads the event end time, which PlayerPrefs stores as a DateTime binary string under
 * "timerEvent". Update counts down from that end time and, once it passes, stops and hides
 * SaleoffManager's event button. Pause and quit write the end time back, and resume reads it
 * again, so ReadTimestamp and WriteTimestamp must stay symmetric.
 */
using System;
using Assets.Plugins.EntityToPlayerPrefs;
using EasyMobile;
using MoreMountains.CorgiEngine;
using MoreMountains.Tools;
using UnityEngine;
using UnityEngine.UI;

public class ShopEventManager : Singleton<ShopEventManager>
{
    public Text txtTimerEvent;
    public Text txtCurrentGemType2;
    public Text txtCurrentGem;
    public GameObject btnBuyPlaneEvent;
    public GameObject btnBuyPlaneEventIAP;


    public GameObject avatarNewPlaneObject;

    #region TIMER

    private bool runningEvent;
    private DateTime unbisedTimeEvent;
    private TimeSpan unbiasedRemaining;
    /// <summary>
    /// Days are not padded and the rest are two digits, so a remaining time of 2 days, 3 h, 4 min
    /// and 5 s shows as "2d03:04:05".
    /// </summary>
    private string formatTime = "{0}d{1:D2}:{2:D2}:{3:D2}";

    #endregion

    
    void Start()
    {
        Instantiate(avatarNewPlaneObject, new Vector3(10.49f, -6.6f, 0), Quaternion.identity);

        txtCurrentGem.text = FeatureScripts.XLPriceText(PersistentSingleton<DataEntitySys>.Instance.dataPlayer.currentGems);
        
        Singleton<MenuManager>.Instance.listTextGemPlayer.Add(txtCurrentGem);
        
        // Removing the handler before adding it keeps a second Start from registering it twice,
        // and removing a handler that was never added does nothing.
        IAPManager.PurchaseCompleted -= PurchaseCompletedHandler;
        IAPManager.PurchaseCompleted += PurchaseCompletedHandler;

        // ReadTimestamp falls back to the current time when the key is absent, so with no stored
        // end time the event counts as already over.
        unbisedTimeEvent = ReadTimestamp("timerEvent", UnbiasedTime.Instance.Now().AddSeconds(0));
        // The flag reads 0 until it is set, so only the first run sets the end time 21 days ahead
        // and saves it; every later run keeps the stored end time.
        if (PlayerPrefs.GetInt("SetupTimerEvent2") == 0)
        {
            unbisedTimeEvent = UnbiasedTime.Instance.Now().AddDays(21);
            WriteTimestamp("timerEvent", unbisedTimeEvent);
            PlayerPrefs.SetInt("SetupTimerEvent2", 1);
        }
        

        // Update checks expiry every frame, but an end time that has already passed also hides the
        // event button here straight away.
        runningEvent = true;
        unbiasedRemaining = unbisedTimeEvent - UnbiasedTime.Instance.Now();
        if (unbiasedRemaining.TotalSeconds < 0)
        {
            Singleton<SaleoffManager>.Instance.btnEventOpen.SetActive(false);
        }
    }

    void OnDestroy()
    {
        IAPManager.PurchaseCompleted -= PurchaseCompletedHandler;
    }


    /// <summary>
    /// Loads the saved unlock record for plane number 4 and, if it is unlocked, hides both the
    /// currency and IAP buy buttons.
    /// </summary>
    public void CheckNewPlaneInEvent()
    {
        DataReleasePlane dataReleasePlane = new DataReleasePlane {number = 4};
        PlayerPrefsMapper.Load(dataReleasePlane);
        if (dataReleasePlane.unlockPlane)
        {
            btnBuyPlaneEventIAP.SetActive(false);
            btnBuyPlaneEvent.SetActive(false);
        }
    }

    #region TIMER

    /// <summary>
    /// The remaining time is worked out each frame from the stored end time, not from accumulated
    /// frame time, so time spent paused still counts. A remaining time of exactly zero takes the
    /// expired branch, and clearing runningEvent stops all further updates.
    /// </summary>
    void Update()
    {
        if (runningEvent)
        {
            unbiasedRemaining = unbisedTimeEvent - UnbiasedTime.Instance.Now();
            if (unbiasedRemaining.TotalSeconds > 0)
            {
                txtTimerEvent.text = string.Format(formatTime, unbiasedRemaining.Days, unbiasedRemaining.Hours, unbiasedRemaining.Minutes, unbiasedRemaining.Seconds);
            }
            else
            {
                runningEvent = false;
                txtTimerEvent.text = "EXPERIED";
                Singleton<SaleoffManager>.Instance.btnEventOpen.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Pausing saves the end time and resuming reads it back; the end time itself never changes,
    /// only the remaining time does.
    /// </summary>
    void OnApplicationPause(bool paused)
    {
        if (paused)
        {
            //Save the unbiasedTime when pausing
            WriteTimestamp("timerEvent", unbisedTimeEvent);
        }
        else
        {
            //Update the unbiasedTime after resuming
            unbisedTimeEvent = ReadTimestamp("timerEvent", UnbiasedTime.Instance.Now().AddSeconds(0));
        }
    }

    void OnApplicationQuit()
    {
        //Save the unbiasedTime when quiting
        WriteTimestamp("timerEvent", unbisedTimeEvent);
    }

    /// <summary>
    /// A stored "0", or no key at all, means no timestamp and returns defaultValue. Convert.ToInt64
    /// throws FormatException on a stored string that is not a number.
    /// </summary>
    public DateTime ReadTimestamp(string key, DateTime defaultValue)
    {
        var temp = Convert.ToInt64(PlayerPrefs.GetString(key, "0"));
        if (temp == 0)
        {
            return defaultValue;
        }

        return DateTime.FromBinary(temp);
    }

    /// <summary>
    /// ToBinary keeps the DateTime's Kind, so ReadTimestamp's FromBinary gives back the same
    /// instant.
    /// </summary>
    public void WriteTimestamp(string key, DateTime time)
    {
        PlayerPrefs.SetString(key, time.ToBinary().ToString());
    }
    #endregion
    
    /// <summary>
    /// Sets the first-recharge flag for any completed purchase, then credits by product name. Names
    /// not listed here change nothing else, which lets ShopManager's handler on the same static
    /// event handle its own products. The two packs add 6000 and 12000 special currency, save,
    /// refresh the label and notify.
    /// </summary>
    private void PurchaseCompletedHandler(IAPProduct product)
    {
        if (PlayerPrefs.GetInt("BuyedFirstRecharge") == 0)
        {
            PlayerPrefs.SetInt("BuyedFirstRecharge", 1);
        }
        
        switch (product.Name)
        {
            case "packbuygemspecial10000":
                PersistentSingleton<DataEntitySys>.Instance.dataPlayer.currentGemSpecial += 6000;
                PersistentSingleton<DataEntitySys>.Instance.SaveEntityPlayer();
                txtCurrentGemType2.text = PersistentSingleton<DataEntitySys>.Instance.dataPlayer.currentGemSpecial.ToString();
                Singleton<MenuManager>.Instance.ShowNotifyMenuSmall("PURCHASED 10000 CANDY SUCCESS");
                break;

            case "packbuygemspecial20000":
                PersistentSingleton<DataEntitySys>.Instance.dataPlayer.currentGemSpecial += 12000;
                PersistentSingleton<DataEntitySys>.Instance.SaveEntityPlayer();
                txtCurrentGemType2.text = PersistentSingleton<DataEntitySys>.Instance.dataPlayer.currentGemSpecial.ToString();
                Singleton<MenuManager>.Instance.ShowNotifyMenuSmall("PURCHASED 20000 CANDY SUCCESS");
                break;

            case "unlockfrozenaceplane":
                // The unlock is saved only while this object is active in the hierarchy; otherwise
                // this case saves nothing.
                if (gameObject.activeInHierarchy)
                {
                    DataReleasePlane dataReleasePlane = new DataReleasePlane {number = 4, unlockPlane = true};
                
                    // The home screen's lock overlay is hidden only when plane 4 is the selected
                    // plane; the unlock record is saved either way.
                    if (Singleton<HomeManager>.Instance.currentIDPlane.Equals(4))
                    {
                        Singleton<HomeManager>.Instance.lockPlaneObject.SetActive(false);
                    }
                
                    PlayerPrefsMapper.Save(dataReleasePlane);
                    btnBuyPlaneEvent.SetActive(false);
                    btnBuyPlaneEventIAP.SetActive(false);
                }

                break;
        }
    }


    /// <summary>
    /// Costs 12000 special currency, so a balance of 15000 drops to 3000. It saves the player,
    /// writes the plane 4 unlock record, hides both buy buttons and logs the click. Below 12000,
    /// nothing is deducted and only a message is shown.
    /// </summary>
    public void BuyPlaneFrozenAce()
    {
        var gemSpecial = PersistentSingleton<DataEntitySys>.Instance.dataPlayer.currentGemSpecial;
        if (gemSpecial >= 12000)
        {
            PersistentSingleton<DataEntitySys>.Instance.dataPlayer.currentGemSpecial -= 12000;
            PersistentSingleton<DataEntitySys>.Instance.SaveEntityPlayer();
            
            DataReleasePlane dataReleasePlane = new DataReleasePlane {number = 4, unlockPlane = true};
                
            if (Singleton<HomeManager>.Instance.currentIDPlane.Equals(4))
            {
                Singleton<HomeManager>.Instance.lockPlaneObject.SetActive(false);
            }
                
            PlayerPrefsMapper.Save(dataReleasePlane);
            
            
            Singleton<MenuManager>.Instance.ShowNotifyMenuSmall("PURCHASED FROZEN ACE SUCCESS");
            txtCurrentGemType2.text = PersistentSingleton<DataEntitySys>.Instance.dataPlayer.currentGemSpecial.ToString();
            btnBuyPlaneEventIAP.SetActive(false);
            btnBuyPlaneEvent.SetActive(false);
            FirebaseLogger.LogButtonClick("Menu", "Unlock_Plane");
        }
        else
        {
            Singleton<MenuManager>.Instance.ShowNotifyMenuSmall("YOU COLLECT MORE CANDY OR CHECK INTERNET");
        }
    }
    
    /// <summary>
    /// Trades 1000 special currency for 10000 gems, so 2500 special becomes 1500 and the gem total
    /// gains 10000. It then saves and refreshes both the gem label and the special-currency label.
    /// </summary>
    public void BuyGem()
    {
        
        var gemSpecial = PersistentSingleton<DataEntitySys>.Instance.dataPlayer.currentGemSpecial;
        if (gemSpecial >= 1000)
        {
            PersistentSingleton<DataEntitySys>.Instance.dataPlayer.currentGemSpecial -= 1000;
            PersistentSingleton<DataEntitySys>.Instance.dataPlayer.currentGems += 10000;
            PersistentSingleton<DataEntitySys>.Instance.SaveEntityPlayer();
            Singleton<MenuManager>.Instance.UpdateTextGem();
            Singleton<MenuManager>.Instance.ShowNotifyMenuSmall("PURCHASED 10000 GEM SUCCESS");
            txtCurrentGemType2.text = PersistentSingleton<DataEntitySys>.Instance.dataPlayer.currentGemSpecial.ToString();
        }
        else
        {
            Singleton<MenuManager>.Instance.ShowNotifyMenuSmall("YOU COLLECT MORE CANDY");
        }
    }

    /// <summary>
    /// Trades 500 special currency for 10 shields, and a balance of exactly 500 is enough because
    /// the test is &gt;=.
    /// </summary>
    public void BuyShield()
    {
        var gemSpecial = PersistentSingleton<DataEntitySys>.Instance.dataPlayer.currentGemSpecial;
        if (gemSpecial >= 500)
        {
            PersistentSingleton<DataEntitySys>.Instance.dataPlayer.currentGemSpecial -= 500;
            PersistentSingleton<DataEntitySys>.Instance.dataPlayer.currentShield += 10;
            PersistentSingleton<DataEntitySys>.Instance.SaveEntityPlayer();
            Singleton<MenuManager>.Instance.UpdateTextGem();
            Singleton<MenuManager>.Instance.ShowNotifyMenuSmall("PURCHASED 10 SHIELD SUCCESS");
            txtCurrentGemType2.text = PersistentSingleton<DataEntitySys>.Instance.dataPlayer.currentGemSpecial.ToString();
        }
        else
        {
            Singleton<MenuManager>.Instance.ShowNotifyMenuSmall("YOU COLLECT MORE CANDY");
        }
    }

    /// <summary>
    /// Trades 1000 special currency for 10 skills, saving before it refreshes the labels.
    /// </summary>
    public void BuySkill()
    {
        var gemSpecial = PersistentSingleton<DataEntitySys>.Instance.dataPlayer.currentGemSpecial;
        if (gemSpecial >= 1000)
        {
            PersistentSingleton<DataEntitySys>.Instance.dataPlayer.currentGemSpecial -= 1000;
            PersistentSingleton<DataEntitySys>.Instance.dataPlayer.currentSkill += 10;
            PersistentSingleton<DataEntitySys>.Instance.SaveEntityPlayer();
            Singleton<MenuManager>.Instance.UpdateTextGem();
            Singleton<MenuManager>.Instance.ShowNotifyMenuSmall("PURCHASED 10 SKILL SUCCESS");
            txtCurrentGemType2.text = PersistentSingleton<DataEntitySys>.Instance.dataPlayer.currentGemSpecial.ToString();
        }
        else
        {
            Singleton<MenuManager>.Instance.ShowNotifyMenuSmall("YOU COLLECT MORE CANDY");
        }
    }

    /// <summary>
    /// This only starts the purchase. The plane is unlocked later in PurchaseCompletedHandler,
    /// matched by the same product name "unlockfrozenaceplane", and when IAP is not initialized
    /// only a message is shown.
    /// </summary>
    public void BuyPackUnlockNewPlaneEvent()
    {
        if (IAPManager.IsInitialized())
        {
            IAPManager.Purchase("unlockfrozenaceplane");
        }
        else
        {
            Singleton<MenuManager>.Instance.ShowNotifyMenuSmall("FAILED IAP. CHECK INTERNET");
        }
    }

    /// <summary>
    /// Starts the purchase of the pack that PurchaseCompletedHandler credits with 6000 special
    /// currency.
    /// </summary>
    public void BuyPackGemSpecialOne()
    {
        if (IAPManager.IsInitialized())
        {
            IAPManager.Purchase("packbuygemspecial10000");
        }
        else
        {
            Singleton<MenuManager>.Instance.ShowNotifyMenuSmall("FAILED IAP. CHECK INTERNET");
        }
    }

    /// <summary>
    /// Starts the purchase of the pack that PurchaseCompletedHandler credits with 12000 special
    /// currency.
    /// </summary>
    public void BuyPackGemSpecialTwo()
    {
        if (IAPManager.IsInitialized())
        {
            IAPManager.Purchase("packbuygemspecial20000");
        }
        else
        {
            Singleton<MenuManager>.Instance.ShowNotifyMenuSmall("FAILED IAP. CHECK INTERNET");
        }
    }
}
