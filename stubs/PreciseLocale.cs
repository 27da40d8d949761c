// Stand-in for the PreciseLocale plug-in: the device's locale, read from the process's current
// culture and its region.
using System.Globalization;

public static class PreciseLocale
{
    static RegionInfo Region
    {
        // A culture without a region (en) takes its specific culture's (en-US).
        get
        {
            string name = CultureInfo.CreateSpecificCulture(CultureInfo.CurrentCulture.Name).Name;
            return name.Length > 0 ? new RegionInfo(name) : RegionInfo.CurrentRegion;
        }
    }

    public static string GetLanguageID() { return CultureInfo.CurrentCulture.Name.Replace('-', '_'); }

    public static string GetLanguage() { return CultureInfo.CurrentCulture.TwoLetterISOLanguageName; }

    public static string GetRegion() { return Region.TwoLetterISORegionName; }

    public static string GetCurrencyCode() { return Region.ISOCurrencySymbol; }

    public static string GetCurrencySymbol() { return Region.CurrencySymbol; }
}
