/*
 * The achievements page hides other pages while it is open. Its BACK and shop buttons act when
 * their DOTween press animation completes. Escape plays the BACK animation, so the key and a tap
 * end in the same Back handler. Active creates a new Escape subscription and turns the home player
 * pool off; Hide and Back undo these.
 */
using DG.Tweening;
using MoreMountains.Tools;
using Sgk;
using TinyTeam.UI;
using UniRx;
using UnityEngine;
using UnityEngine.Events;

public class UiAchievementMenu : TTUIPage
{
    public UiAchievementMenu() : base(UIType.Normal, UIMode.HideOther, UICollider.None)
    {
        name = uiPath = "UiAchievement";
    }

    private CompositeDisposable backDis;

    public override void Awake(GameObject go)
    {
        base.Awake(go);

        // Listeners are added once in Awake, so they fire a single time per completed animation.
        transform.Find("BACK").GetComponent<DOTweenAnimation>().onComplete.AddListener(
            () =>
            {
                MenuManager.Instance.PlaySoundClickButtonHome();
                Back();
            });

        transform.Find("btnOpenShop").GetComponent<DOTweenAnimation>().onComplete.AddListener(
            () =>
            {
                MenuManager.Instance.PlaySoundClickButtonHome();
                TTUIPage.ShowPage<UiShop>();
                TTUIPage page = MenuManager.GetPage("UiShop");
                // Opens the shop with page id 3.
                page.id = 3;
            });
        // Runs once when the page is first created, before any activation.
        AchievementManager.Instance.RunFirst();
    }

    public override void Active()
    {
        base.Active();
        HomeManager.Instance.TurnOffPlayerPool();
        // A new container for each activation, because Hide disposes the last one.
        backDis = new CompositeDisposable();
        Observable.EveryUpdate().Subscribe(_ =>
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                transform.Find("BACK").GetComponent<DOTweenAnimation>().DOPlay();
            }
        }).AddTo(backDis);

        FirebaseLogger.LogButtonClick("Menu", "Progress");
        AchievementManager.Instance.ShowUIAchievement();
    }

    public override void Hide()
    {
        base.Hide();
        backDis.Dispose();
    }

    private void Back()
    {
        TTUIPage.ShowPage<UiHome>();
        HomeManager.Instance.TurnOnPlayerPool();
    }
}
