/*
 * Fills one row of the save list from a SaveGameData summary, or shows the row as empty when the
 * summary is null, and passes clicks back to its SaveWindow. SaveGameData is the plain record that
 * SaveGameManager builds for each slot.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace almost
{
    public class SaveSlot : MonoBehaviour
    {
        public Text slotName;
        public SaveInfo[] info;
        public GameObject slotParent;
        public SaveGameData data;
        public int slotNo;
        SaveWindow page;

        public void Init(SaveWindow p, SaveGameData save, int no)
        {
            page = p;
            data = save;
            slotNo = no;
            // Passing false for worldPositionStays keeps the prefab's local layout under the list
            // parent.
            transform.SetParent(page.listParent, false);
            if (data != null)
            {
                slotParent.SetActive(false);

                slotName.text = data.date;

                foreach (SaveInfo si in info)
                    si.gameObject.SetActive(true);

                // info needs at least four entries: level, cash, xp, then time played.
                info[0].Init(data.level.ToString());
                info[1].Init(data.cash.ToString());
                info[2].Init(data.xp.ToString());

                System.TimeSpan t = System.TimeSpan.FromSeconds(data.timePlayed);
                string timeP;
                // Seconds are dropped from the display. For example, 93784 seconds is 1 day 2
                // hours 3 minutes and shows as "1D 2H 3M", while 3725 seconds shows as "1H 2M".
                if (t.Days > 0)
                    timeP = string.Format("{0:D1}D {1:D1}H {2:D1}M", t.Days, t.Hours, t.Minutes);
                else
                    timeP = string.Format("{0:D1}H {1:D1}M",  t.Hours, t.Minutes);
                info[3].Init(timeP);
            }
            else
            {
                slotParent.SetActive(true);
                slotName.text = "EMPTY";



                foreach (SaveInfo si in info)
                    si.gameObject.SetActive(false);
            }
        }

        public void OnClick()
        {
            page.OnClick(this);
        }
    }
    [System.Serializable]
    public class SaveGameData
    {
        public int slot;
        public int level;
        public int cash;
        public int xp;
        public float timePlayed;
        public string date;
    }
}
