/*
 * Loads three name lists from text assets in Awake and builds random full names from them.
 */
using System.Linq;
using UnityEngine;

public class NameGenerator : Singleton<NameGenerator> {
   
    public TextAsset maleAsset;
    public TextAsset femaleAsset;
    public TextAsset lastAsset;

    string[] maleNames;
    string[] femaleNames;
    string[] lastNames;

    private void Awake() {
        maleNames = ProcessNames(maleAsset);
        femaleNames = ProcessNames(femaleAsset);
        lastNames = ProcessNames(lastAsset);
    }

    public string GetName(bool isMale) {
        // Random.Range with int arguments excludes its upper bound, so every index is valid. Each
        // list must have at least one entry.
        string first = isMale ? (maleNames[Random.Range(0, maleNames.Length)]) : (femaleNames[Random.Range(0, femaleNames.Length)]);
        string last = lastNames[Random.Range(0, lastNames.Length)];
        return CapitalizeFirst(first) + " " + CapitalizeFirst(last);
    }

    public string GetOccupation() {
        return "";
    }

    string CapitalizeFirst(string text) {
        // Keeps the first character and lowercases the rest, so "SMITH" becomes "Smith". The text
        // must not be empty.
        return text.Substring(0, 1) + text.Substring(1, text.Length - 1).ToLower();
    }

    public string[] ProcessNames(TextAsset asset) {
        // Splits on any line ending and drops blank lines.
        string[] tRes = asset.text.Split(new string[] { "\r\n", "\n", "\r" }, System.StringSplitOptions.RemoveEmptyEntries).ToArray();

        for (var i = 0; i < tRes.Length; i++) {
            // Keeps only the first space-separated word of each line, so "JAMES 3.318" becomes
            // "JAMES".
            tRes[i] = tRes[i].Split(new string[] { " " }, System.StringSplitOptions.RemoveEmptyEntries)[0];            
        }


        return tRes;
    }
}
