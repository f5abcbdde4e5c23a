/// <summary>
/// Gives each UI screen or popup one shared string name as a compile-time constant.
/// </summary>
public class ConstUI
{
    /// <summary>
    /// Const values are copied into callers at compile time, so changing one means rebuilding every
    /// assembly that uses it.
    /// </summary>
    public const string UIBlank = "UiBlank";

    public const string UIDailyGift = "UiDailyGift";

    public const string UIHome = "UiHome";

    public const string UIQuitGame = "UiQuitGame";

    public const string UISettings = "UiSettings";

    public const string UIAchievement = "UiAchievement";

    public const string UIShop = "UiShop";

    public const string UIShopBuyPlane = "UiShopBuyPlane";

    /// <summary>
    /// From here on, each value is spelled exactly like its constant's name, with "UI" rather than
    /// "Ui".
    /// </summary>
    public const string UIInGame = "UIInGame";

    public const string UIBuyItem = "UIBuyItem";

    public const string UIPause = "UIPause";

    public const string UIContinueReborn = "UIContinueReborn";

    public const string UIResult = "UIResult";

    public const string UIPopupSelectMode = "UIPopupSelectMode";

    public const string UIEventShop = "UIEventShop";
}
