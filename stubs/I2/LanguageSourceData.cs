// Stand-in for I2 Localization's LanguageSourceData, TermData and LanguageData: a source of terms and their translations held in memory.
using System;
using System.Collections.Generic;

namespace I2.Loc
{
    [Serializable]
    public class LanguageData
    {
        public string Name;
        public string Code;
        public byte Flags;
        public bool IsEnabled() => (Flags & 1) == 0;
        public void SetEnabled(bool enabled) => Flags = (byte)(enabled ? Flags & ~1 : Flags | 1);
    }

    [Serializable]
    public class TermData
    {
        public string Term;
        public string Description;
        public string[] Languages = new string[0];
        public byte[] Flags = new byte[0];

        // Specializations (e.g. "[i2s_Touch]") are not kept apart here: every specialization reads the plain translation.
        public string GetTranslation(int idx, string specialization = null, bool editMode = false) =>
            idx >= 0 && idx < Languages.Length ? Languages[idx] : null;
        public void SetTranslation(int idx, string translation, string specialization = null) { if (idx >= 0 && idx < Languages.Length) Languages[idx] = translation; }
    }

    [Serializable]
    public class LanguageSourceData
    {
        public List<TermData> mTerms = new List<TermData>();
        public List<LanguageData> mLanguages = new List<LanguageData>();
        readonly Dictionary<string, TermData> dictionary = new Dictionary<string, TermData>();

        public static void ValidateFullTerm(ref string term)
        {
            term = term.Replace('\\', '/').Trim();
            while (term.Contains("//")) term = term.Replace("//", "/");
            term = term.Trim('/');
        }

        public static string GetKeyFromFullTerm(string fullTerm, bool onlyMainCategory = false)
        {
            fullTerm = fullTerm.Replace('\\', '/');
            int i = onlyMainCategory ? fullTerm.IndexOf('/') : fullTerm.LastIndexOf('/');
            return i < 0 ? fullTerm : fullTerm.Substring(i + 1);
        }

        public int GetLanguageIndex(string language, bool allowDiscartingRegion = true, bool skipDisabled = true)
        {
            for (int i = 0; i < mLanguages.Count; i++)
                if ((!skipDisabled || mLanguages[i].IsEnabled()) && string.Equals(mLanguages[i].Name, language, StringComparison.OrdinalIgnoreCase)) return i;
            if (allowDiscartingRegion && language != null)
            {
                string bare = language.Split('(')[0].Trim();
                for (int i = 0; i < mLanguages.Count; i++)
                    if ((!skipDisabled || mLanguages[i].IsEnabled()) && mLanguages[i].Name != null && string.Equals(mLanguages[i].Name.Split('(')[0].Trim(), bare, StringComparison.OrdinalIgnoreCase)) return i;
            }
            return -1;
        }

        public void AddLanguage(string languageName, string languageCode)
        {
            if (GetLanguageIndex(languageName, false, false) >= 0) return;
            mLanguages.Add(new LanguageData { Name = languageName, Code = languageCode });
            foreach (var t in mTerms) { Array.Resize(ref t.Languages, mLanguages.Count); Array.Resize(ref t.Flags, mLanguages.Count); }
        }

        public List<string> GetLanguages(bool skipDisabled = true)
        {
            var names = new List<string>();
            foreach (var l in mLanguages) if (!skipDisabled || l.IsEnabled()) names.Add(l.Name);
            return names;
        }

        public TermData GetTermData(string term, bool allowCategoryMistmatch = false)
        {
            if (string.IsNullOrEmpty(term)) return null;
            if (dictionary.Count != mTerms.Count) UpdateDictionary();
            if (dictionary.TryGetValue(term, out var data)) return data;
            if (allowCategoryMistmatch)
            {
                string key = GetKeyFromFullTerm(term);
                foreach (var t in mTerms) if (GetKeyFromFullTerm(t.Term) == key) return t;
            }
            return null;
        }

        public bool ContainsTerm(string term) => GetTermData(term) != null;

        public TermData AddTerm(string term)
        {
            ValidateFullTerm(ref term);
            var data = GetTermData(term);
            if (data != null) return data;
            data = new TermData { Term = term, Languages = new string[mLanguages.Count], Flags = new byte[mLanguages.Count] };
            mTerms.Add(data);
            dictionary[term] = data;
            return data;
        }

        public void RemoveTerm(string term) { var data = GetTermData(term); if (data != null) { mTerms.Remove(data); dictionary.Remove(data.Term); } }

        public bool TryGetTranslation(string term, out string translation, string overrideLanguage = null)
        {
            translation = null;
            int index = GetLanguageIndex(overrideLanguage ?? LocalizationManager.CurrentLanguage);
            var data = GetTermData(term);
            if (index < 0 || data == null) return false;
            translation = data.GetTranslation(index);
            return !string.IsNullOrEmpty(translation);
        }

        public void UpdateDictionary(bool force = false)
        {
            dictionary.Clear();
            foreach (var t in mTerms) if (t != null && t.Term != null) dictionary[t.Term] = t;
        }
    }
}
