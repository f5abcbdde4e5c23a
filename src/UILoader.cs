/*
 * Resolves page-name strings to UI GameObjects assigned in the inspector, and installs that lookup
 * as TinyTeam's synchronous page loader when the singleton wakes. When TTUIPage loads a page by
 * name, it calls BindUI on the surviving instance and gets back this object's matching field.
 * Names that match no case get a newly created placeholder object instead of a page.
 */
using DG.Tweening;
using MoreMountains.Tools;
using TinyTeam.UI;
using UnityEngine;

public class UILoader : PersistentSingleton<UILoader>
{
    // Hands BindUI to TinyTeam's page loading (the surviving instance's).
    protected override void Awake()
    {
        base.Awake();
        TTUIPage.delegateSyncLoadUI = Instance.BindUI;
    }

    #region MenuUiObject
    [Header("UI-Home-Menu")]
    public GameObject uiBlank;
    public GameObject uiDailyGift;
    public GameObject uiHome;
    public GameObject uiQuitGame;
    public GameObject uiSettings;
    public GameObject uiAchievement;
    public GameObject uiShop;
    public GameObject uiShopBuyPlane;

    [Header("In-Game-Level")]
    public GameObject uiInGame;
    public GameObject uiBuyItem;
    public GameObject uiPause;
    public GameObject uiCountineReborn;
    public GameObject uiResult;

    [Header("Event")]
    public GameObject uiPopupSelectMode;
    public GameObject uiEventShop;

    /// <summary>
    /// Matching is exact and case-sensitive, and the prefixes differ by group: home-menu keys use
    /// "Ui" while in-game and event keys use "UI", so "UIHome" or "UiPause" falls through to the
    /// fallback. A matched key whose field was left unassigned returns that empty field rather than
    /// the fallback.
    /// </summary>
    public Object BindUI(string pageName)
    {
        switch (pageName)
        {
            case "UiBlank":
                {
                    return uiBlank;
                }
            case "UiDailyGift":
                {
                    return uiDailyGift;
                }
            case "UiHome":
                {
                    return uiHome;
                }
            case "UiQuitGame":
                {
                    return uiQuitGame;
                }
            case "UiSettings":
                {
                    return uiSettings;
                }
            case "UiAchievement":
                {
                    return uiAchievement;
                }
            case "UiShop":
                {
                    return uiShop;
                }
            case "UiShopBuyPlane":
                {
                    return uiShopBuyPlane;
                }
            case "UIInGame":
                {
                    return uiInGame;
                }
            case "UIBuyItem":
                {
                    return uiBuyItem;
                }
            case "UIPause":
                {
                    return uiPause;
                }
            // The key spells "Continue" while the field is uiCountineReborn; callers must use the
            // key as written here.
            case "UIContinueReborn":
                {
                    return uiCountineReborn;
                }
            case "UIResult":
                {
                    return uiResult;
                }
            case "UIPopupSelectMode":
                {
                    return uiPopupSelectMode;
                }
            case "UIEventShop":
                {
                    return uiEventShop;
                }
        }
        // Each unmatched call creates a new empty GameObject named "BIND UI ERROR" in the active
        // scene, so repeated misses leave one such object per call.
        return new GameObject("BIND UI ERROR");
    }
    #endregion
}
