/*
 * A singleton that coordinates persistence. It answers the LoadGame, SaveGame, ResetGame and Pause
 * messages. Load fills MR's data, then sends "onGameLoaded" so other components read their own
 * stored data. Save writes MR's data, sends "onGameSave" so listeners write theirs, then calls
 * VSS.GetDataForCloud. The unPaused flag makes pause and resume act only when the state actually
 * changes.
 */
using UnityEngine;
using com.ootii.Messages;

namespace almost.WF
{
    public class SaveManager : Singleton<SaveManager>
    {
        public MR mr;

        public bool autoSave;
        public float autoSaveFrequency;

        /// <summary>
        /// True while running. It starts false until Start's OnPause(false) sets it.
        /// </summary>
        public bool unPaused;

        private void OnEnable()
        {
            MessageDispatcher.AddListener("LoadGame", DoLoad);
            MessageDispatcher.AddListener("SaveGame", DoSave);
            MessageDispatcher.AddListener("ResetGame", DoReset);
            MessageDispatcher.AddListener("Pause", Pause);
        }
        private void OnDisable()
        {
            MessageDispatcher.RemoveListener("LoadGame", DoLoad);
            MessageDispatcher.RemoveListener("SaveGame", DoSave);
            MessageDispatcher.RemoveListener("ResetGame", DoReset);
            MessageDispatcher.RemoveListener("Pause", Pause);
        }

        private void DoLoad(IMessage rMessage)
        {
            Load();
        }

        private void DoReset(IMessage rMessage)
        {
            Reset();
        }

        private void DoSave(IMessage rMessage)
        {
            Save();
        }

        public void Pause(IMessage rMessage)
        {
            // If the game is already paused, OnPause returns early, but the explicit Save below
            // still runs.
            OnPause(true);
            Save();
        }

        // Use this for initialization
        void Start()
        {
            Load();
            if (autoSave)
            {
                // Called by method name. The first save runs after autoSaveFrequency seconds, and
                // later saves repeat at the same interval.
                InvokeRepeating("Save", autoSaveFrequency, autoSaveFrequency);
            }

            // Because unPaused starts false, this call passes the guard, marks the game as running
            // and sends "onPause" false after 0.5 seconds.
            OnPause(false);
        }

        public void Load()
        {
            mr.LoadData();
            MessageDispatcher.SendMessage("onGameLoaded");
        }

        public void Save()
        {
            Debug.Log("########## Saving Game");
            mr.SaveData();
            // GameData is written first, then listeners store their own keys before the cloud data
            // is gathered.
            MessageDispatcher.SendMessage("onGameSave");
            Debug.Log("########## Saving DONE");
            VSS.GetDataForCloud();
        }
        public void Reset()
        {
            VSS.Reset();
            mr.Data = new GameData();
            Singleton<AlmostCloud>.Instance.Reset();
            MessageDispatcher.SendMessage("onGameReset");
            // Clears storage and replaces the data. After "onGameReset", LoadGame is queued with a
            // 0.1-second delay, and it reloads through DoLoad.
            MessageDispatcher.SendMessage("LoadGame", .1f);
        }

        public void OnApplicationQuit()
        {
            // Quitting is handled as a pause, so the pause time is saved.
            OnApplicationPause(true);
        }

        public void OnApplicationPause(bool pause)
        {
            OnPause(pause);
        }

        private void OnPause(bool isPause)
        {
            // Ignores a pause while already paused and a resume while already running. For
            // example, a quit that follows a background pause does nothing a second time.
            if (isPause && !unPaused || (!isPause && unPaused))
            {
                return;
            }

            unPaused = !isPause;
            if (isPause)
            {
                // The pause time is stamped in UTC before the save, so it is stored with the data.
                mr.Data.PauseTime = mr.Time;
                Save();
            }

            // A pause is broadcast at once; a resume is delayed by 0.5 seconds.
            MessageDispatcher.SendMessage(this, "onPause", isPause, isPause ? 0f : .5f);
        }
    }

}
