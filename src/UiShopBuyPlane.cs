/*
 * Buy-plane popup. While it is open it disables the home page's details button and sets the home
 * id to 2, which blocks Escape on the home page; Hide restores id 1 and the button. BACK only
 * starts BuyPlaneManager's exit animation, and the open-shop button passes id 2 so the shop
 * returns here.
 */
using System;
using DG.Tweening;
using DarkTonic.MasterAudio;
using MoreMountains.Tools;
using TinyTeam.UI;
using UniRx;
using UnityEngine;

public class UiShopBuyPlane : TTUIPage
{
    /// <summary>
    /// Holds this page's object while it is active and is null after Hide; the Escape check reads
    /// it.
    /// </summary>
    public static GameObject page;

    public UiShopBuyPlane() : base(UIType.PopUp, UIMode.HideOther, UICollider.None)
    {
        name = uiPath = "UiShopBuyPlane";
    }

    private DOTweenAnimation backButton;
    private CompositeDisposable backDis;


    public override void Awake(GameObject go)
    {
        base.Awake(go);

        backButton = transform.Find("BACK").GetComponent<DOTweenAnimation>();
        backButton.onComplete.AddListener(() =>
        {
            Singleton<MenuManager>.Instance.PlaySoundClickButtonHome();
            Back();
        });

        transform.Find("btnOpenShop").GetComponent<DOTweenAnimation>().onComplete.AddListener(() =>
        {
            ShowPage<UiShop>();
            var pageUi = MenuManager.GetPage("UiShop");
            pageUi.id = 2;
            Hide();
        });

        Singleton<HomeManager>.Instance.groupBtnBuyPlane = transform.Find("btnBuy").gameObject;
        HomeManager.initOpenShop = true;
    }

    public override void Active()
    {
        base.Active();

        page = gameObject;

        Singleton<HomeManager>.Instance.LockImageProcess();
        UiHome.btnDetailPlane.interactable = false;
        var pageUi = MenuManager.GetPage("UiHome");
        pageUi.id = 2;

        backDis = new CompositeDisposable();
        Observable.EveryUpdate().Subscribe(_ =>
        {
            // Escape triggers only while the page object is active in the hierarchy.
            if (page.activeInHierarchy && Input.GetKeyDown(KeyCode.Escape))
            {
                backButton.DOPlay();
            }
        }).AddTo(backDis);
    }

    public override void Hide()
    {
        page = null;
        Singleton<HomeManager>.Instance.LockImageProcess();
        backDis.Dispose();
        var pageUi = MenuManager.GetPage("UiHome");
        // Restores id 1 so the home page handles Escape again.
        pageUi.id = 1;
        UiHome.btnDetailPlane.interactable = true;
        base.Hide();
    }

    private void Back()
    {
        Singleton<BuyPlaneManager>.Instance.AnimationBuyPlaneOut();
    }
}
