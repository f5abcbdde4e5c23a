/*
 * Popup page for choosing a game mode; it hides other pages when shown, and each activation asks
 * SelectModeManager to show its idle notice.
 */
using MoreMountains.Tools;
using TinyTeam.UI;

public class UiPopupSelectMode : TTUIPage
{
    public UiPopupSelectMode() : base(UIType.PopUp, UIMode.HideOther, UICollider.None)
    {
        name = uiPath = "UIPopupSelectMode";
    }

    public override void Awake(UnityEngine.GameObject go)
    {
        base.Awake(go);
    }

    public override void Active()
    {
        base.Active();
        Singleton<SelectModeManager>.Instance.ShowNotifyMenuIdle();
    }

    public override void Hide()
    {
        base.Hide();
    }
}
