/*
 * Stores Dialogue System saved-game data through Easy Save 3 and ties saving and loading to the
 * game's "OnSave" and "OnLoaded" events, both of which use slot 0. The slot-number parameters are
 * ignored, so every slot reads and writes the same ES3 location built from the key field, and
 * deleting does nothing.
 */
using PixelCrushers.DialogueSystem;
using Opsive.Shared.Events;
using System;
using PathologicalGames;
using UnityEngine;
using PixelCrushers;
using EventHandler = Opsive.Shared.Events.EventHandler;

namespace almost
{
    public class DialogSystemSaveES3 : SavedGameDataStorer 
    {
        private string key="DS";
        protected virtual void OnEnable()
        {
            EventHandler.RegisterEvent("OnSave", new Action(this.OnSave));
            EventHandler.RegisterEvent("OnLoaded", new Action(this.OnLoaded));
        }

        protected virtual void OnDisable()
        {
            EventHandler.UnregisterEvent("OnSave", new Action(this.OnSave));
            EventHandler.UnregisterEvent("OnLoaded", new Action(this.OnLoaded));
        }

        public void OnLoaded()
        {
            SaveSystem.LoadFromSlot(0);
        }

        public void OnSave()
        {
            SaveSystem.SaveToSlotImmediate(0);
        }

        public override void DeleteSavedGameData(int slotNumber)
        {
        }

        public override bool HasDataInSlot(int slotNumber)
        {
            // Each of the three ES3 calls passes the key field as its second argument, so
            // existence checks, loads and saves all address the same location.
            return ES3.KeyExists("", key);
        }

        public override SavedGameData RetrieveSavedGameData(int slotNumber)
        {
            if (!HasDataInSlot(slotNumber)) return null;
            else
            {
                var val = ES3.Load<string>("",key);
                // The data is kept as one serialized string and is turned back into SavedGameData
                // here, the reverse of StoreSavedGameData.
                return SaveSystem.Deserialize<SavedGameData>(val);
            }
                
        }

        public override void StoreSavedGameData(int slotNumber, SavedGameData savedGameData)
        {
            var val = SaveSystem.Serialize(savedGameData);
            ES3.Save("",val,key);
        }
    }
}
