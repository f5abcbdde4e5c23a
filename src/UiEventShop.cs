/*
 * The event shop page shows the special-gem balance and checks for new planes when it opens. It
 * hides the shared buy-plane page while the shop is visible. Escape plays the BACK animation,
 * whose completion turns the home player pool back on and returns to UiHome.
 */
using DG.Tweening;
using MoreMountains.Tools;
using Sgk;
using TinyTeam.UI;
using UniRx;
using UnityEngine;
using UnityEngine.Events;

public class UiEventShop : TTUIPage
{
    public UiEventShop() : base(UIType.Normal, UIMode.HideOther, UICollider.None)
    {
        name = uiPath = "UIEventShop";
    }

    private CompositeDisposable backDis;

    public override void Awake(GameObject go)
    {
        base.Awake(go);

        transform.Find("BACK").GetComponent<DOTweenAnimation>().onComplete.AddListener(
            () =>
            {
                MenuManager.Instance.PlaySoundClickButtonHome();
                HomeManager.Instance.TurnOnPlayerPool();
                TTUIPage.ShowPage<UiHome>();
            });
    }

    public override void Active()
    {
        base.Active();
        ShopEventManager.Instance.txtCurrentGemType2.text = PersistentSingleton<DataEntitySys>.Instance.dataPlayer.currentGemSpecial.ToString();

        ShopEventManager.Instance.CheckNewPlaneInEvent();

        // UiShopBuyPlane.page can be null, so it is checked before use.
        if (UiShopBuyPlane.page != null)
        {
            UiShopBuyPlane.page.SetActive(false);
        }

        HomeManager.Instance.TurnOffPlayerPool();
        backDis = new CompositeDisposable();
        // A new subscription for each activation, disposed again in Hide.
        Observable.EveryUpdate().Subscribe(_ =>
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                transform.Find("BACK").GetComponent<DOTweenAnimation>().DOPlay();
            }
        }).AddTo(backDis);
        FirebaseLogger.LogButtonClick("Menu", "Event_Shop");
    }

    public override void Hide()
    {
        backDis.Dispose();
        // Hide inverts the buy-plane page's visibility; since Active hid it, it is usually shown
        // again here.
        if (UiShopBuyPlane.page != null)
        {
            if (UiShopBuyPlane.page.activeInHierarchy)
            {
                UiShopBuyPlane.page.SetActive(false);
            }
            else
            {
                UiShopBuyPlane.page.SetActive(true);
            }
        }
        base.Hide();
    }
}
