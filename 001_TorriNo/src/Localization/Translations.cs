namespace TorriNo.Localization
{
    /// <summary>
    /// Texts of the library's own windows.
    /// </summary>
    public static class Translations
    {
        public static string NewsTitle { get { return "Novinky"; } }
        public static string Close { get { return "Zavřít"; } }
    }
}
