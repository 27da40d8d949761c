// Stand-in for the PreciseLocale plug-in: the device's locale, read from the process's current
// culture and its region.
using System.Globalization;

public static class PreciseLocale
{
    static RegionInfo Region
    {
        get { return CultureInfo.CurrentCulture.Name.Length > 0 ? new RegionInfo(CultureInfo.CurrentCulture.Name) : RegionInfo.CurrentRegion; }
    }

    public static string GetLanguageID() { return CultureInfo.CurrentCulture.Name.Replace('-', '_'); }

    public static string GetLanguage() { return CultureInfo.CurrentCulture.TwoLetterISOLanguageName; }

    public static string GetRegion() { return Region.TwoLetterISORegionName; }

    public static string GetCurrencyCode() { return Region.ISOCurrencySymbol; }

    public static string GetCurrencySymbol() { return Region.CurrencySymbol; }
}
