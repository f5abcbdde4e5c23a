/*
 * Chooses a sales popup to open, based on how many times the player has died this session.
 * ShowPopUp does nothing on the first launch. A pending starter pack takes priority after two
 * deaths. Otherwise the saved SpecialOfferSaleOff value picks which rule opens the special offer
 * after three deaths. Each popup that opens lowers the death counter, so the next offer needs
 * further deaths.
 */
using MoreMountains.Tools;
using UnityEngine;

using Assets.Plugins.EntityToPlayerPrefs;

public class PopupAutoManager : PersistentSingleton<PopupAutoManager>
{
    public int numberDeadInSession = 0;
    public bool eventSpecial;
    public bool showStarterPack;
    bool isCheckShowedEvent;
    bool isCheckShowedStarterPack;
    bool isShowSpecialOffer;

    public void ShowPopUp()
    {
        Debug.Log("Number Dead Session: " + numberDeadInSession);

        // eventSpecial is cleared on every call, including the first-launch return.
        eventSpecial = false;
        if (PlayerPrefs.GetInt("FirstPlayGame") == 0)
        {
            return;
        }

        

        // The starter pack opens once (showStarterPack is cleared) and only if it was never
        // bought. The counter drops to 1, so the next three-death offer needs two more deaths.
        if (showStarterPack && numberDeadInSession >= 2 && PlayerPrefs.GetInt("BuyedStarterPack") == 0)
        {
            numberDeadInSession = 1;
            showStarterPack = false;
            Singleton<SaleoffManager>.Instance.OpenPopupOthers(Singleton<SaleoffManager>.Instance.listPackOthers[1]);
            return;
        }
        int numberVertify = PlayerPrefs.GetInt("SpecialOfferSaleOff");
         if (numberVertify.Equals(1))
        {
            if (numberDeadInSession >= 3)
            {
                numberDeadInSession = 0;
                // With offer state 1, the offer is shown only if the plane stored under WatchPlane
                // is still locked. The counter resets either way.
                int index = PlayerPrefs.GetInt("WatchPlane");
                DataReleasePlane data = new DataReleasePlane { number = index };
                PlayerPrefsMapper.Load(data);
                if (!data.unlockPlane)
                {
                    if (!isShowSpecialOffer)
                    {
                        isShowSpecialOffer = true;
                    }
                    Singleton<SaleoffManager>.Instance.OpenPopupSpecialOffer();
                }
              
            }
        }
        else if (numberVertify.Equals(2))
        {           
            // States 2 and 3 follow the same rule: open the offer after three deaths while
            // VertifyDay2Day3 is 0. Other values open nothing.
            if (PlayerPrefs.GetInt("VertifyDay2Day3").Equals(0) && numberDeadInSession >= 3)
            {
                numberDeadInSession = 0;
                if (!isShowSpecialOffer)
                {
                    isShowSpecialOffer = true;
                }
                Singleton<SaleoffManager>.Instance.OpenPopupSpecialOffer();
            }
        }
        else if (numberVertify.Equals(3))
        {
            if (PlayerPrefs.GetInt("VertifyDay2Day3").Equals(0) && numberDeadInSession >= 3)
            {
                numberDeadInSession = 0;
                if (!isShowSpecialOffer)
                {
                    isShowSpecialOffer = true;
                }
                Singleton<SaleoffManager>.Instance.OpenPopupSpecialOffer();
            }
        }

    }
}
