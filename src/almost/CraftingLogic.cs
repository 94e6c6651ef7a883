/*
 * Base controller for a crafting station: it switches this object's child colliders on and off and
 * drives an instruction clipboard through Opsive events. Start listens for "OnClipboardAttached"
 * on the clipboard target and turns the colliders off. CraftingTableObject later calls
 * EnableColliders(true) when use begins, which asks for the clipboard once and then refreshes
 * instructions. Subclasses override UpdateInstructions and OnCancel to add step logic.
 */
using Opsive.Shared.Events;
using UnityEngine;
namespace almost
{
    public class CraftingLogic : MonoBehaviour
    {
        public Transform clipboardTarget;

        public CraftingTableObject table;

        Collider[] colliders;

        /// <summary>
        /// Set by the "OnClipboardAttached" event; it stops EnableColliders from requesting the
        /// clipboard again and tells OnDestroy to detach it.
        /// </summary>
        bool gotClipboard;
        protected virtual void Start()
        {
            EventHandler.RegisterEvent(clipboardTarget.gameObject, "OnClipboardAttached", OnClipBoardAttached);
            colliders = GetComponentsInChildren<Collider>();
            EnableColliders(false);
        }

        protected virtual void OnDestroy()
        {
            EventHandler.UnregisterEvent(clipboardTarget.gameObject, "OnClipboardAttached", OnClipBoardAttached);
            if (gotClipboard)
            {
                EventHandler.ExecuteEvent<Transform, bool>("AttachClipboard", clipboardTarget, false);
            }
        }

        public void SetClipboardText(string text)
        {
            EventHandler.ExecuteEvent<string>(clipboardTarget.gameObject, "SetClipboardMessage", text);
        }
        public virtual void EnableColliders(bool isEnable)
        {
            if (colliders != null)
            {
                foreach (Collider c in colliders)
                {
                    // Colliders tagged EssentialCollider keep whatever state they already have.
                    if (c.CompareTag("EssentialCollider"))
                    {
                        continue;
                    }

                    c.enabled = isEnable;
                }
            }
            if (isEnable)
            {
                if (!gotClipboard)
                {
                    EventHandler.ExecuteEvent<Transform, bool>("AttachClipboard", clipboardTarget, true);
                }
                UpdateInstructions();
            }

        }

        public void OnClipBoardAttached()
        {
            gotClipboard = true;
        }

        public virtual void UseInventoryItem(InventoryItem item)
        {
            UpdateInstructions();
        }

        public virtual void UpdateInstructions()
        {
        }

        public virtual void OnCancel()
        {
        }
    }
}
