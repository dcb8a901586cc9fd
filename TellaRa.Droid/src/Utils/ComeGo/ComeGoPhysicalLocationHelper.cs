namespace TellaRa.Droid.Utils.ComeGo
{
    /// <summary>
    /// The icon of a physical location: the drawable named "icon_location_" and the location's
    /// symbol in lower case; a location without a symbol or without such a drawable has no icon.
    /// </summary>
    public static class ComeGoPhysicalLocationHelper
    {
        public static int? GetLocationImageBundleString(string symbol) =>
            string.IsNullOrEmpty(symbol)
                ? null
                : ComeGoPresenceStatusHelper.GetDrawableByName("icon_location_" + symbol.ToLowerInvariant());
    }
}
