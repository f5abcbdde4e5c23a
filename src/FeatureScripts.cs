using System.Globalization;

public static class FeatureScripts
{
    /// <summary>
    /// A price or gem count with thousands separators, e.g. 12500 gives "12,500".
    /// </summary>
    public static string XLPriceText(double number)
    {
        return number.ToString("#,0", CultureInfo.InvariantCulture);
    }
}
