/*
 * Shop page whose BACK button returns to whichever screen opened it. The destination is chosen by
 * the id the opener sets after ShowPage. While the page is active it turns off the player pool,
 * and Escape plays the back animation unless the static flagEsc has been cleared.
 */
using System;
using DarkTonic.MasterAudio;
using DG.Tweening;
using MoreMountains.Tools;
using TinyTeam.UI;
using UniRx;
using UnityEngine;

public class UiShop : TTUIPage
{
    /// <summary>
    /// Public so other code can block Escape here; Active sets it back to true.
    /// </summary>
    public static bool flagEsc = true;
    public UiShop() : base (UIType.Normal, UIMode.HideOther, UICollider.None)
    {
        name = "UiShop";
        uiPath = "UiShop";
    }

    private DOTweenAnimation backButton;
    private CompositeDisposable backDis;

    public override void Awake (GameObject go)
    {
        backButton = transform.Find ("BACK").GetComponent<DOTweenAnimation> ();
        backButton.onComplete.AddListener (() => {
            Singleton<MenuManager>.Instance.PlaySoundClickButtonHome ();
            Back ();
        });
    }

    public override void Active ()
    {
        base.Active ();
        flagEsc = true;
        Singleton<HomeManager>.Instance.TurnOffPlayerPool ();

        backDis = new CompositeDisposable ();
        Observable.EveryUpdate ().Subscribe (_ => {
            if (flagEsc && Input.GetKeyDown (KeyCode.Escape)) {
                backButton.DOPlay ();
            }
        }).AddTo (backDis);

        FirebaseLogger.LogButtonClick ("Menu", "Shop");
    }

    public override void Hide ()
    {
        Singleton<ShopManager>.Instance.ShowNotifyMenuIdleClose ();
        backDis.Dispose ();
        base.Hide ();
    }

    private void Back ()
    {
        // id 1 returns home and 2 goes home and then to the buy-plane popup. 3 opens the
        // achievement menu, while 4 and 5 reopen the select-level or upgrade panels; any other id
        // only hides.
        if (id == 1) {
            Singleton<HomeManager>.Instance.TurnOnPlayerPool ();
            ShowPage<UiHome> ();
        } else if (id == 2) {
            Singleton<HomeManager>.Instance.TurnOnPlayerPool ();
            ShowPage<UiHome> ();
            ShowPage<UiShopBuyPlane> ();
        } else if (id == 3) {
            Singleton<HomeManager>.Instance.TurnOnPlayerPool ();
            ShowPage<UiAchievementMenu> ();
        } else if (id == 4) {
            Singleton<SelectLevelManager>.Instance.backEscape = true;
            Singleton<SelectLevelManager>.Instance.uISelectLevel.SetActive (true);
        } else if (id == 5) {
            Singleton<UpgradeSystem>.Instance.backEscape = true;
            Singleton<UpgradeSystem>.Instance.panelUpgradeSys.SetActive (true);
            Singleton<UpgradeSystem>.Instance.RunFirst ();
        }

        // Hide runs after the destination is shown, and it also closes the shop's idle notice.
        Hide ();
    }
}
