/*
 * Holds a gem bonus count and an event popup switch in a persistent singleton.
 */
using MoreMountains.Tools;

public class RemoteConfigManager : PersistentSingleton<RemoteConfigManager>
{
    public int numberGemBonusViewAds;

    public bool autoOpenEventPopup;
}
