/*
 * Save and load menu page that lists one SaveSlot row per entry of SaveGameManager.saves and
 * enables its buttons for the selected row. Each destructive action goes through a confirmation
 * popup, raised as an Opsive "ShowPopup" event whose first action runs the work. After a save or a
 * delete, the list is rebuilt from the manager's refreshed data, which also clears the selection.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

using Opsive.Shared.Events;
using EventHandler = Opsive.Shared.Events.EventHandler;

namespace almost
{
    public class SaveWindow : MenuWindow
    {
        [Header("CUSTOM UI SETTINGS")]
        public Transform listParent;
        public SaveSlot itemPrefab;

        public Button saveButton;
        public Button loadButton;
        public Button deleteButton;

        public Button resetButton;
        SaveSlot selectedSlot;


        public void OnEnable()
        {
            GetSavedGames();
        }

        /// <summary>
        /// Rebuilds the rows, empty slots included, using the row index as the slot number. It then
        /// deselects, so all three buttons start disabled.
        /// </summary>
        void GetSavedGames()//refreshes ui
        {
            foreach (SaveSlot slot in listParent.GetComponentsInChildren<SaveSlot>())
                Destroy(slot.gameObject);

            for (int i = 0; i < Singleton<SaveGameManager>.Instance.saves.Length; i++)
            {
                SaveSlot slot = Instantiate(itemPrefab);
                slot.Init(this, Singleton<SaveGameManager>.Instance.saves[i], i);
            }
            OnClick(null);
        }
        public void OnClick(SaveSlot slot)
        {
            // A null slot clears the selection and disables the save, delete and load buttons.
            selectedSlot = slot;
            if (selectedSlot == null)
            {
                saveButton.interactable = false;
                deleteButton.interactable = false;
                loadButton.interactable = false;
                return;
            }
            // On the title screen the save button stays disabled, since every refresh resets it to
            // false and only this branch turns it on.
            if (!menu.isTitle)
            {
                saveButton.interactable = true;
            }
            if (slot.data == null)
            {
                deleteButton.interactable = false;
                loadButton.interactable = false;
            }
            else
            {
                deleteButton.interactable = true;
                loadButton.interactable = true;
            }
            
        }

        public void OnSaveClick()
        {
            // Only an occupied slot asks for confirmation before being overwritten; an empty slot
            // saves at once.
            if (selectedSlot.data != null)
                ShowPopup("WARNING! YOU'RE ABOUT TO OVERWRITE AN EXISTING SAVE!",
                    "ARE YOU SURE YOU WANT TO DO THIS?",
                "OVERWRITE SAVE", "CANCEL", Save, null);

            else
                Save();
        }

        void Save()
        {
            Singleton<SaveGameManager>.Instance.SaveGame(selectedSlot.slotNo);
            GetSavedGames();
        }

        public void OnLoadClick()
        {
            ShowPopup("WARNING! YOU'RE ABOUT TO LOAD A SAVE WHICH WILL REPLACE YOUR CURRENT GAME PROGRESS!",
                "ARE YOU SURE YOU WANT TO DO THIS?",
                "LOAD GAME", "CANCEL", Load, null);
        }

        /// <summary>
        /// The list is not rebuilt after loading.
        /// </summary>
        void Load()
        {
            Singleton<SaveGameManager>.Instance.LoadGame(selectedSlot.data);
        }

        public void OnDeleteClick()
        {
            ShowPopup("WARNING! YOU'RE ABOUT DELETE THE SAVE DATA FROM THE SELECTED SLOT!",
                "ARE YOU SURE YOU WANT TO DO THIS?",
                "DELETE SAVE", "CANCEL", Delete, null);
        }

        void Delete()
        {
            Singleton<SaveGameManager>.Instance.DeleteGame(selectedSlot.data);
            GetSavedGames();
        }

        public void OnResetClick()
        {
            ShowPopup("WARNING! YOU'RE ABOUT WIPE YOUR CURRENT GAME PROGRESS AND START A NEW GAME!",
                "ARE YOU SURE YOU WANT TO DO THIS?",
                "RESTART GAME", "CANCEL", Reset, null);
        }

        void Reset()
        {
            Singleton<SaveGameManager>.Instance.RestartGame();
        }

        void ShowPopup(string title, string message, string button1, string button2, Action action1, Action action2)
        {
            // The listener must be registered under this same event name with the same six generic
            // argument types to receive the call.
            Opsive.Shared.Events.EventHandler.ExecuteEvent<string, string, string, string, Action, Action>("ShowPopup", title, message, 
                button1, button2, action1, action2);
        }
    }
}
