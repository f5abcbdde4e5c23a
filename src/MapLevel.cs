/*
 * One level button on the world map. A click reaches SelectLevel, which acts only when the level
 * is unlocked. It then stores the level's ID and GameObject name in static fields and asks
 * SelectLevelManager to move to that map. LevelProcessManager.GetLevel later reads those static
 * fields. ActiveModeStar switches the button between difficulty modes by setting unlock and
 * refreshing visuals through InitOnceLevel. It then picks the star-rating sprite for that mode's
 * star count. ForceLock and ForceUnlock override the lock state directly.
 */
using System;
using MoreMountains.Tools;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.UI;

public class MapLevel : MonoBehaviour
{
    #region Data World

    public Text titleLevel;
    public Button rateStar;

    public int numberStar; //Star in Level Normal
    public int numberStar2; //Star in Level Hard
    public int numberStar3; //Star in Level Super Hard

    /// <summary>
    /// imgLevelUnlock and imgLevelLock are shown one at a time; InitOnceLevel switches between them
    /// from unlock.
    /// </summary>
    public GameObject imgLevelUnlock, imgLevelLock;

    public int IDLevel;

    [HideInInspector] public bool unlock;
    [HideInInspector] public bool unlockNormal;

    public bool isBossHere;
    public GameObject avatarUnlockBoss;

    #endregion

    private bool overMouse;

    // Use this for initialization
    void Awake()
    {
        // Needs a Button component on the same GameObject; without one, GetComponent returns null
        // and this line throws.
        GetComponent<Button>().onClick.AddListener(delegate { SelectLevel(); });
    }

    /// <summary>
    /// Static, so every MapLevel shares one value and the most recently selected level overwrites
    /// it.
    /// </summary>
    public static int levelIDSave;
    public static string nameLevel;

    public void SelectLevel()
    {
        if (unlock)
        {
            // The GameObject's name serves both as the stored level name and as the map key passed
            // to TransitionMap.
            nameLevel = name;
            levelIDSave = IDLevel;

            SelectLevelManager.Instance.TransitionMap(name);
        }
    }

    /// <summary>
    /// The Odin Button attribute exposes this method as a clickable button in the inspector.
    /// </summary>
    [Button(ButtonSizes.Small)]
    public void InitOnceLevel()
    {
        // When unlocked, the rating, title and unlock image are shown and the lock image is
        // hidden. Otherwise the opposite set is shown.
        if (unlock)
        {
            rateStar.gameObject.SetActive(true);
            titleLevel.gameObject.SetActive(true);
            imgLevelUnlock.SetActive(true);
            imgLevelLock.SetActive(false);

            return;
        }

        rateStar.gameObject.SetActive(false);
        titleLevel.gameObject.SetActive(false);
        imgLevelUnlock.SetActive(false);
        imgLevelLock.SetActive(true);
        return;
    }

    #region Set Active & Count Star from each level

    public void ActiveModeStar(int mode)
    {
        // Mode 0 can only set unlock to true, never clear it, so a level already unlocked stays
        // unlocked even when unlockNormal is false. Modes 1 and 2 unlock exactly when that mode's
        // star count is nonzero. For example, numberStar2 = 2 in mode 1 unlocks the level and
        // shows the two-star sprite.
        if (mode.Equals(0))
        {
            if (unlockNormal)
            {
                unlock = true;
            }
            InitOnceLevel();
            rateStar.GetComponent<Image>().sprite = GetSprRatingStar(numberStar);
        }
        else if (mode.Equals(1))
        {
            if (numberStar2 != 0)
            {
                unlock = true;
            }
            else
            {
                unlock = false;
            }
            InitOnceLevel();
            rateStar.GetComponent<Image>().sprite = GetSprRatingStar(numberStar2);
        }
        else if (mode.Equals(2))
        {
            if (numberStar3 != 0)
            {
                unlock = true;
            }
            else
            {
                unlock = false;
            }
            InitOnceLevel();
            rateStar.GetComponent<Image>().sprite = GetSprRatingStar(numberStar3);
        }
    }

    /// <summary>
    /// Maps star counts 0 to 3 onto EnvScrollMap sprites, where 0 gives the locked rating. Any
    /// other count returns null, leaving the Image without a sprite.
    /// </summary>
    public Sprite GetSprRatingStar(int star)
    {
        if (star.Equals(0))
        {
            return EnvScrollMap.Instance.sprRatingLock;
        }

        if (star.Equals(1))
        {
            return EnvScrollMap.Instance.sprRatingOneStarActive;
        }

        if (star.Equals(2))
        {
            return EnvScrollMap.Instance.sprRatingTwoStarActive;
        }

        if (star.Equals(3))
        {
            return EnvScrollMap.Instance.sprRatingThreeStarActive;
        }

        return null;
    }

    #endregion

    #region Force Control Mode Locking Data

    public void ForceLock()
    {
        // The title is 1-based: IDLevel 0 displays "1".
        titleLevel.text = (IDLevel + 1).ToString();
        unlock = false;
        if(isBossHere)
        {
            avatarUnlockBoss.SetActive(false);
        }
        InitOnceLevel();
    }

    public void ForceUnlock()
    {
        // Only the flag and rating sprite change here; the title and lock images keep their state
        // until InitOnceLevel runs again.
        unlock = true;
        rateStar.GetComponent<Image>().sprite = GetSprRatingStar(0);
    }

    #endregion
}
