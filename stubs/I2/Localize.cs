// Stand-in for I2 Localization's Localize component: holds a term and writes its translation into the text component beside it.
using UnityEngine;
using TMPro;

namespace I2.Loc
{
    public class Localize : MonoBehaviour
    {
        public string mTerm = "";
        public string Term { get => mTerm; set { mTerm = value; OnLocalize(); } }
        public string FinalTerm => mTerm;

        void OnEnable() { LocalizationManager.OnLocalizeEvent += Relocalize; OnLocalize(); }
        void OnDisable() => LocalizationManager.OnLocalizeEvent -= Relocalize;
        void Relocalize() => OnLocalize();

        public void SetTerm(string primary) => Term = primary;

        public void OnLocalize(bool Force = false)
        {
            var translation = LocalizationManager.GetTranslation(mTerm);
            if (translation == null) return;
            var tmp = GetComponent<TMP_Text>();
            if (tmp != null) { tmp.text = translation; return; }
            var text = GetComponent<UnityEngine.UI.Text>();
            if (text != null) text.text = translation;
        }

        // The text currently shown by the main target, which is what the term's source text is taken from.
        public string GetMainTargetsText()
        {
            var tmp = GetComponent<TMP_Text>();
            if (tmp != null) return tmp.text;
            var text = GetComponent<UnityEngine.UI.Text>();
            return text != null ? text.text : mTerm;
        }
    }
}
