// Stand-in for PixelCrushers' Save System: SaveSystem (instance, Serialize/Deserialize as JSON, slots), SavedGameData (string data by key) and SavedGameDataStorer; the saved data holds the Dialogue System's Lua variables; slots go to the storer on the SaveSystem's object (or any in the scene), else to a file per slot under persistentDataPath.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;
using PixelCrushers.DialogueSystem;

namespace PixelCrushers
{
    [Serializable]
    public class SavedGameData
    {
        [Serializable]
        public class SaveRecord
        {
            public string key;
            public int sceneIndex;
            public string data;
        }

        public int version;
        public string sceneName;
        public List<SaveRecord> saveRecords = new List<SaveRecord>();

        public string GetData(string key) => saveRecords.Find(r => r.key == key)?.data;

        public void SetData(string key, int sceneIndex, string data)
        {
            var r = saveRecords.Find(x => x.key == key);
            if (r == null) saveRecords.Add(r = new SaveRecord { key = key });
            r.sceneIndex = sceneIndex;
            r.data = data;
        }

        public void DeleteData(string key) => saveRecords.RemoveAll(r => r.key == key);
    }

    public abstract class SavedGameDataStorer : MonoBehaviour
    {
        public abstract bool HasDataInSlot(int slotNumber);
        public abstract void StoreSavedGameData(int slotNumber, SavedGameData savedGameData);
        public abstract SavedGameData RetrieveSavedGameData(int slotNumber);
        public abstract void DeleteSavedGameData(int slotNumber);
    }

    public class SaveSystem : MonoBehaviour
    {
        public const string DialogueSystemKey = "DialogueSystem";
        static SaveSystem m_instance;

        public static SaveSystem instance => m_instance != null ? m_instance : m_instance = FindObjectOfType<SaveSystem>() ?? new GameObject("Save System").AddComponent<SaveSystem>();
        public static SavedGameData currentSavedGameData { get; private set; } = new SavedGameData();

        protected virtual void Awake() { if (m_instance == null) m_instance = this; }
        protected virtual void OnDestroy() { if (m_instance == this) m_instance = null; }

        /// <summary>
        /// With no storer component this stub reads and writes a JSON file per slot itself, while
        /// the real Save System adds a PlayerPrefs storer in that case.
        /// </summary>
        static SavedGameDataStorer storer
        {
            get
            {
                var s = instance.GetComponent<SavedGameDataStorer>();
                return s != null ? s : FindObjectOfType<SavedGameDataStorer>();
            }
        }

        static readonly JsonSerializerSettings json = new JsonSerializerSettings { ObjectCreationHandling = ObjectCreationHandling.Replace, ReferenceLoopHandling = ReferenceLoopHandling.Ignore };

        public static string Serialize(object data) => JsonConvert.SerializeObject(data, json);

        public static T Deserialize<T>(string s, T data = default)
        {
            if (string.IsNullOrEmpty(s)) return data;
            if (data != null && !typeof(T).IsValueType) { JsonConvert.PopulateObject(s, data, json); return data; }
            return JsonConvert.DeserializeObject<T>(s, json);
        }

        /// <summary>
        /// Only the Lua variables are recorded, under DialogueSystemKey with scene index 0, while
        /// the real Save System gathers data from every Saver it has registered.
        /// </summary>
        public static SavedGameData RecordSavedGameData()
        {
            var data = new SavedGameData();
            data.SetData(DialogueSystemKey, 0, Serialize(new Dictionary<string, object>(Lua.variables)));
            currentSavedGameData = data;
            return data;
        }

        public static void ApplySavedGameData(SavedGameData data)
        {
            if (data == null) return;
            currentSavedGameData = data;
            var s = data.GetData(DialogueSystemKey);
            if (s == null) return;
            Lua.variables.Clear();
            foreach (var kv in JsonConvert.DeserializeObject<Dictionary<string, object>>(s, json))
                Lua.variables[kv.Key] = kv.Value is long l ? (double)l : kv.Value;
        }

        static string SlotPath(int slot) => Path.Combine(Application.persistentDataPath, "save_" + slot + ".dat");

        public static bool HasSavedGameInSlot(int slotNumber) => storer != null ? storer.HasDataInSlot(slotNumber) : File.Exists(SlotPath(slotNumber));

        public static void SaveToSlotImmediate(int slotNumber)
        {
            var data = RecordSavedGameData();
            var s = storer;
            if (s != null) s.StoreSavedGameData(slotNumber, data);
            else File.WriteAllText(SlotPath(slotNumber), Serialize(data));
        }

        /// <summary>
        /// The data is applied at once with no scene load, unlike the real LoadFromSlot, which
        /// loads the saved scene before applying the data.
        /// </summary>
        public static void LoadFromSlot(int slotNumber)
        {
            var s = storer;
            var data = s != null ? s.RetrieveSavedGameData(slotNumber)
                : File.Exists(SlotPath(slotNumber)) ? Deserialize<SavedGameData>(File.ReadAllText(SlotPath(slotNumber))) : null;
            ApplySavedGameData(data);
        }
    }
}
