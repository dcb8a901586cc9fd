namespace TellaRa.CustomViews.HtmlCommonResources
{
    /// <summary>
    /// Style rules shared by the HTML the app shows in web views.
    /// </summary>
    public static class HtmlCommonResourcesUtils
    {
        /// <summary>
        /// @font-face rules that give the "Lato" and "Lato-Bold" families HtmlUtils' styles use,
        /// from the app's font files where it has them, else from the same-named fonts of the
        /// device.
        /// </summary>
        public static string LoadCommonFonts()
        {
            return @"
@font-face {
    font-family: Lato;
    src: local('Lato'), local('Lato-Regular'), url('fonts/Lato-Regular.ttf');
}
@font-face {
    font-family: Lato-Bold;
    src: local('Lato Bold'), local('Lato-Bold'), url('fonts/Lato-Bold.ttf');
}
";
        }
    }
}
