/*
 * Runs the revive page, where the player revives for gems or through a rewarded ad before a
 * five-step countdown ends. Active sets the gem price from the campaign mode, enables the buttons,
 * starts the countdown and subscribes to Escape. Cancel, Escape and the end of the countdown all
 * take the same exit: the tween is killed, SetupDataLevel.ProcessCoolDown runs and UiBlank is
 * shown. Hide kills the countdown and disposes the Escape subscription.
 */
using DarkTonic.MasterAudio;
using DG.Tweening;
using IronSourceJSON;
using MoreMountains.Tools;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using TinyTeam.UI;

public class UICountinueReborn : TTUIPage
{
    /// <summary>
    /// This is static, and Awake and every RunCoolDown reset it to 5.
    /// </summary>
    public static int numberCoolDownReborn = 5;
    private Tween tweenCoolDown;
    private Text txtCoolDownReborn;
    private Button btnRPGems;
    private Button btnRPFreeAds;
    private Text txtCurrentGem;

    private CompositeDisposable dispose;

    private int gemReborn;

    //REBORN PLANE

    public UICountinueReborn() : base(UIType.Normal, UIMode.HideOther, UICollider.None)
    {
        name = uiPath = "UIContinueReborn";
    }

    public override void Awake(GameObject go)
    {
        base.Awake(go);
        numberCoolDownReborn = 5;
        txtCoolDownReborn = transform.Find("txtCoolDownReborn").GetComponent<Text>();
        btnRPGems = transform.Find("btnAddLive500Gem").GetComponent<Button>();
        btnRPFreeAds = transform.Find("btnAddLiveFreeAds").GetComponent<Button>();
        transform.Find("btnCancel").GetComponent<Button>().onClick.AddListener(() =>
        {
            MasterAudio.PlaySound("Clicks_button");
            tweenCoolDown.Kill();
            Singleton<SetupDataLevel>.Instance.ProcessCoolDown();
            TTUIPage.ShowPage<UiBlank>();
        });
        txtCurrentGem = transform.Find("txtGemsShop").GetComponent<Text>();
    }

    public override void Active()
    {
        base.Active();
        var dataGameId = PersistentSingleton<DataEntitySys>.Instance.dataPlayer.ControlModeCompain;
        var txtGemRebornPlane = transform.Find("txtGemReborn").GetComponent<Text>();
        // Modes 0, 1 and 2 cost 1000, 1500 and 2000 gems. Any other mode leaves the price at 0,
        // which enables the gems button whenever the player's gems are at least 0.
        gemReborn = 0;
        if (dataGameId.Equals(0))
        {
            gemReborn = 1000;
        }
        else if (dataGameId.Equals(1))
        {
            gemReborn = 1500;
        }
        else if (dataGameId.Equals(2))
        {
            gemReborn = 2000;
        }

        txtGemRebornPlane.text = gemReborn.ToString();
        CheckRebornPlaneReady();
        RunCoolDown();
        txtCurrentGem.text =
            FeatureScripts.XLPriceText(PersistentSingleton<DataEntitySys>.Instance.dataPlayer.currentGems);
        // Each activation makes a new container, which Hide disposes, so Escape is only watched
        // while the page is shown.
        dispose = new CompositeDisposable();

        Observable.EveryUpdate().Subscribe(_ =>
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                tweenCoolDown.Kill();
                Singleton<SetupDataLevel>.Instance.ProcessCoolDown();
                TTUIPage.ShowPage<UiBlank>();
            }
        }).AddTo(dispose);
        System.GC.Collect();
    }

    public override void Hide()
    {
        tweenCoolDown.Kill();
        dispose?.Dispose();
        base.Hide();
    }

    private void RunCoolDown()
    {
        numberCoolDownReborn = 5;
        // The true flag makes the delay ignore Time.timeScale. The five one-second loops show 4,
        // 3, 2, 1, 0, and then the completion closes the page.
        tweenCoolDown =
        DOVirtual.DelayedCall(1, () =>
        {
            numberCoolDownReborn--;
            txtCoolDownReborn.text = numberCoolDownReborn.ToString();
        }, true).SetLoops(5).OnComplete(() =>
        {
            Singleton<SetupDataLevel>.Instance.ProcessCoolDown();
            TTUIPage.ShowPage<UiBlank>();
        });
    }

    private void CheckRebornPlaneReady()
    {
        // Button states are computed once per activation; gems or ad availability that change
        // afterwards are not reflected.
        if (PersistentSingleton<DataEntitySys>.Instance.dataPlayer.currentGems >= gemReborn)
        {
            btnRPGems.interactable = true;
        }
        else
        {
            btnRPGems.interactable = false;
        }

        if (IronSource.Agent.isRewardedVideoAvailable())
        {
            btnRPFreeAds.interactable = true;
        }
        else
        {
            btnRPFreeAds.interactable = false;
        }
        // Cancel comes back after an ad revive locked it.
        transform.Find("btnCancel").GetComponent<Button>().interactable = true;

        // Listeners are cleared before adding because this runs on every activation, and otherwise
        // clicks would stack handlers.
        btnRPGems.onClick.RemoveAllListeners();
        btnRPGems.onClick.AddListener(() =>
        {
            tweenCoolDown.Kill();
            Singleton<SetupDataLevel>.Instance.UseRebornPlane(0);
        });

        btnRPFreeAds.onClick.RemoveAllListeners();
        btnRPFreeAds.onClick.AddListener(() =>
        {
            tweenCoolDown.Kill();
            // All three buttons are locked so that, during the ad, a second choice cannot be made
            // from this page.
            btnRPGems.interactable = false;
            btnRPFreeAds.interactable = false;
            transform.Find("btnCancel").GetComponent<Button>().interactable = false;
            Singleton<SetupDataLevel>.Instance.UseRebornPlane(1);
        });
    }
}
