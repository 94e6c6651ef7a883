// Stand-in for I2 Localization's GoogleTranslation: no translation web service exists here, so nothing can be translated.
namespace I2.Loc
{
    public static class GoogleTranslation
    {
        public static bool CanTranslate() => false;
        public static string ForceTranslate(string text, string LanguageCodeFrom, string LanguageCodeTo) => string.Empty;
    }
}
