/*
 * Confirmation page for leaving the game. YES quits after its press animation, and NO returns to
 * the home page. Escape plays the NO animation, so it takes the same path.
 */
using DG.Tweening;
using DarkTonic.MasterAudio;
using TinyTeam.UI;
using UniRx;
using UnityEngine;
using MoreMountains.Tools;

public class UiQuitGame : TTUIPage
{
    public UiQuitGame() : base(UIType.Normal, UIMode.HideOther, UICollider.None)
    {
        uiPath = name = "UiQuitGame";
    }

    private CompositeDisposable backDis;

    public override void Awake(GameObject go)
    {
        transform.Find("YES").GetComponent<DOTweenAnimation>().onComplete.AddListener(() =>
        {
            Singleton<MenuManager>.Instance.PlaySoundClickButtonHome();
            Application.Quit();
        });
        transform.Find("NO").GetComponent<DOTweenAnimation>().onComplete.AddListener(() =>
        {
            Singleton<MenuManager>.Instance.PlaySoundClickButtonHome();
            ShowPage<UiHome>();
        });
    }

    public override void Active()
    {
        base.Active();

        backDis = new CompositeDisposable();
        Observable.EveryUpdate().Subscribe(_ =>
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                Debug.LogWarning("BACK QUIT GAME");
                // Playing the tween, rather than calling ShowPage directly, reuses the NO
                // onComplete handler.
                transform.Find("NO").GetComponent<DOTweenAnimation>().DOPlay();
            }

        }).AddTo(backDis);

        // Opening the dialog is logged on every activation.
        FirebaseLogger.LogButtonClick ("Menu", "Quit_Game");
    }

    public override void Hide()
    {
        base.Hide();

        // backDis is created in Active, so Hide expects Active to have run first.
        backDis.Dispose();
    }
}
