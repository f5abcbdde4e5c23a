/*
 * An empty page that hides all others; the event-mode launch shows it while the next scene loads.
 */
using Sgk;
using TinyTeam.UI;
using UnityEngine;

public class UiBlank : TTUIPage
{
    public UiBlank() : base(UIType.Normal, UIMode.HideOther, UICollider.None)
    {
        name = uiPath = "UiBlank";
    }

    public override void Awake(GameObject go)
    {
        base.Awake(go);
    }

    public override void Active()
    {
        base.Active();
    }

    public override void Hide()
    {
        base.Hide();
    }
}
