/*
 * Asset holding dialog lines for one target gender and group type; CreateList rebuilds the line
 * list by splitting one pasted text block on a separator.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[System.Serializable]
[CreateAssetMenu(fileName = "DialogText", menuName = "WeedShop3/Dialog")]
public class Dialog : ScriptableObject
{
    public almost.NPC.Gender targetGender;
    public almost.NPCGroup.GroupType groupType;

    [TextArea]
    public List<string> text;

    [TextArea]
    public string seedDictionary;

    public string splitBy = " - ";
    public void CreateList()
    {
        if (!string.IsNullOrEmpty(seedDictionary))
        {
            // StringSplitOptions.None keeps empty pieces, so two separators in a row add an empty
            // line; a null or empty seed leaves text as it was.
            var arr = seedDictionary.Split(new string[] { splitBy }, System.StringSplitOptions.None);
            text = arr.ToList();
        }
    }
}
