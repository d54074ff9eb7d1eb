// Stand-in for I2 Localization's LocalizationManager, the localisation plug-in: it holds the language last set.
namespace I2.Loc
{
    public static class LocalizationManager
    {
        public static string CurrentLanguage { get; set; }
    }
}
