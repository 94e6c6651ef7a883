/*
 * Keeps a summary of nine save slots and forwards save, load, delete and reset requests to ASS.
 * Awake builds the list. SaveGame and DeleteGame rebuild it after changing a slot, so the save
 * window sees current data. LoadGame and RestartGame leave the list as it is.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace almost
{
    public class SaveGameManager : Singleton<SaveGameManager>
    {
        public SaveGameData[] saves;
        int slotCount = 9;

        private void Awake()
        {
            LoadSaveList();
            
        }

        public void LoadSaveList()
        {
            // Builds a fresh array on every call; a slot with no file stays null, which SaveSlot
            // shows as empty.
            saves = new SaveGameData[slotCount];
            for (int i = 0; i < slotCount; i++)
            {
                saves[i] = GetSaveData(i);
            }
        }

        SaveGameData GetSaveData(int no)
        {
            if (ASS.IsFileExists(no))
            {
                SaveGameData sg = new SaveGameData();
                sg.slot = no;
                float time = ASS.LoadFromSlot<float>(no, "", "TM", 0f);
                // When the "ws" entry is missing, the default array gives cash 0, xp 0 and level
                // 1.
                int[] stats = ASS.LoadFromSlot<int[]>(no, "", "ws", new int[] { 0, 0, 1 });
                sg.cash = stats[0];
                sg.xp = stats[1];
                sg.level = stats[2];
                sg.timePlayed = time;
                sg.date = ASS.LoadFromSlot<string>(no, "", "date", "");

                return sg;
            }
            return null;
        }

        public void SaveGame(int no)
        {
            ASS.SaveSlot(no);
            LoadSaveList();
        }

        public void LoadGame(SaveGameData data)
        {
            ASS.LoadSlot(data.slot);


        }

        public void DeleteGame(SaveGameData data)
        {
            ASS.DeleteSlot(data.slot);
            LoadSaveList();
        }

        void DestroyShit()
        {
            DestroyImmediate(Camera.main.gameObject);
            DestroyImmediate(GameObject.Find("GAME"));
            DestroyImmediate(GameObject.Find("DLCManager"));
        }

        public void RestartGame()
        {
            ASS.ResetProgress();
        }

    }
}
