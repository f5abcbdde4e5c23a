/// <summary>
/// Named only by BuyPlaneManager's "using static"; nothing in it is read.
/// </summary>
public static class DailyRewardController
{
}
