// Stand-in for I2 Localization's LocalizationManager: looks terms up in the language sources added in code, for the current language.
using System;
using System.Collections.Generic;

namespace I2.Loc
{
    public static class LocalizationManager
    {
        public static List<LanguageSourceData> Sources = new List<LanguageSourceData>();
        static string currentLanguage;
        public static event Action OnLocalizeEvent;

        public static void AddSource(LanguageSourceData source) { if (!Sources.Contains(source)) Sources.Add(source); }
        public static void RemoveSource(LanguageSourceData source) => Sources.Remove(source);

        // With no language chosen, the first enabled language of the first source that has one.
        public static string CurrentLanguage
        {
            get
            {
                if (currentLanguage != null) return currentLanguage;
                foreach (var s in Sources) foreach (var l in s.mLanguages) if (l.IsEnabled()) return l.Name;
                return "";
            }
            set { if (currentLanguage == value) return; currentLanguage = value; OnLocalizeEvent?.Invoke(); }
        }

        public static string CurrentLanguageCode
        {
            get
            {
                foreach (var s in Sources) { int i = s.GetLanguageIndex(CurrentLanguage); if (i >= 0) return s.mLanguages[i].Code; }
                return "";
            }
        }

        public static bool HasLanguage(string language) { foreach (var s in Sources) if (s.GetLanguageIndex(language) >= 0) return true; return false; }

        public static List<string> GetAllLanguages(bool skipDisabled = true)
        {
            var all = new List<string>();
            foreach (var s in Sources) foreach (var n in s.GetLanguages(skipDisabled)) if (!all.Contains(n)) all.Add(n);
            return all;
        }

        public static bool TryGetTranslation(string term, out string translation, string overrideLanguage = null)
        {
            translation = null;
            if (string.IsNullOrEmpty(term)) return false;
            foreach (var s in Sources) if (s.TryGetTranslation(term, out translation, overrideLanguage)) return true;
            translation = null;
            return false;
        }

        // Null when no loaded source holds a translation of the term for the language, as I2 gives.
        public static string GetTranslation(string Term, bool FixForRTL = true, int maxLineLengthForRTL = 0, bool ignoreRTLnumbers = true, bool applyParameters = false, UnityEngine.GameObject localParametersRoot = null, string overrideLanguage = null) =>
            TryGetTranslation(Term, out var translation, overrideLanguage) ? translation : null;

        public static TermData GetTermData(string term) { foreach (var s in Sources) { var d = s.GetTermData(term); if (d != null) return d; } return null; }

        public static void LocalizeAll(bool force = false) => OnLocalizeEvent?.Invoke();
    }
}
