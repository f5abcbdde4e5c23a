/// <summary>
/// Keys for AchievementBuffRewarder.GetFreeGemWithVideoReward: what a rewarded video grants.
/// </summary>
public static class KeyPlaneToWatch
{
    public const int FreeGem = 0, Buff = 2, ReleasePlane = 4;
}
