/*
 * Goes through every term of the first I2 Localization source and asks a helper to localize each
 * one.
 */
using I2.Loc;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TranslateEverything : MonoBehaviour
{
    public List<TermData> terms;

    void TranslateNewLanguages()
    {
        terms = LocalizationManager.Sources[0].mTerms;
        // false is passed for this path and true for the overwrite path.
        StaticCoroutine.Start(TranslateAll(false));
    }

    void OverwriteTranslations()
    {
        terms = LocalizationManager.Sources[0].mTerms;
        StaticCoroutine.Start(TranslateAll(true));
    }

    public IEnumerator TranslateAll(bool overwrite)
    {
        foreach (var term in terms)
        {
            almost.TranslationHelper.LocalizeName(term.Term, null, true, overwrite);
            // Half a second passes between terms, so 100 terms take about 50 seconds.
            yield return new WaitForSeconds(0.5f);
        }

        Debug.Log("Translation Finished");
    }
}
