/*
 * The popup page for the daily gift. Each activation prepares the DailyReward component found on
 * the page's root. The continue button claims the gift and closes the popup when its press
 * animation completes.
 */
using DG.Tweening;
using MoreMountains.Tools;
using Sgk;
using TinyTeam.UI;
using UniRx;
using UnityEngine;

public class UiDailyGift : TTUIPage
{
	public UiDailyGift() : base(UIType.PopUp, UIMode.HideOther, UICollider.None){ 
		name = uiPath = "UiDailyGift";
	}
	
	private DailyReward dailyCom;
	
	public override void Awake(GameObject go)
	{
		dailyCom = transform.GetComponent<DailyReward>();
	}
	
	public override void Active()
	{
		base.Active();
		// The rewards are set up before the button is rewired, so a claim uses this activation's
		// state.
		dailyCom.SetupDaily();
		
		// Replaces the listener of an earlier activation, so one click claims the gift once.
		var continueTween = transform.Find("btnCountinue").GetComponent<DOTweenAnimation>();
		continueTween.onComplete.RemoveAllListeners();
		continueTween.onComplete.AddListener(
			() =>
			{
				MenuManager.Instance.PlaySoundClickButtonHome();
				dailyCom.GetGift();
				DailyReward.CloseUiDailyPage();
			});
	}
	
	public override void Hide()
	{
		base.Hide();
	}
}
