/*
 * Typed layer over BO for objects that can be picked up, carried and placed, exposing their record
 * as DT and their manager as BaseObjectManager<DT>. Place, pickup and drop arrive as events that
 * are registered only while the object is enabled. PlaceObject reparents to the manager's anchor,
 * records the pose and adds the object and its data to the manager, while PickupObject removes
 * both. Interact stores the character and raises interaction and highlight events, and CanInteract
 * admits only that character while the object is carried.
 */
using Opsive.Shared.Events;
using Opsive.UltimateCharacterController.Traits;
using UnityEngine.Events;
using UnityEngine;

namespace almost
{
	[System.Serializable]
	public class ObjectPickupEvent : UnityEvent
	{
	}

	[System.Serializable]
	public class ObjectPlaceEvent : UnityEvent
	{

	}

	public abstract class BaseObject<DT> : BO, IInteractableTarget, IInteractableMessage where DT : ItemData, new()
	{
		public string placementSound;
		public bool disableShadowsOnPlaced;

		/// <summary>
		/// Returns null when itemData is not a DT.
		/// </summary>
		public DT Data
		{
			get { return itemData as DT; }
			set { itemData = value; }
		}
		/// <summary>
		/// Returns null when baseManager is a different kind of manager.
		/// </summary>
		public BaseObjectManager<DT> Manager
		{
			get { return baseManager as BaseObjectManager<DT>; }
			set { baseManager = value; }
		}
		public ObjectPickupEvent OnPickup;
		public ObjectPlaceEvent OnPlace;

		protected override void OnEnable()
		{
			base.OnEnable();
			// Unlike BO's events, these are removed in OnDisable, so disabled or pooled objects
			// ignore them.
			EventHandler.RegisterEvent<GameObject>(this.gameObject, "PlaceObject", this.PlaceObject);
			EventHandler.RegisterEvent(this.gameObject, "PickupObject", this.PickupObject);
			EventHandler.RegisterEvent(this.gameObject, "OnDropped", OnDropped);
		}

		protected override void OnDisable()
		{
			base.OnDisable();
			EventHandler.UnregisterEvent<GameObject>(this.gameObject, "PlaceObject", this.PlaceObject);
			EventHandler.UnregisterEvent(this.gameObject, "PickupObject", this.PickupObject);
			EventHandler.UnregisterEvent(this.gameObject, "OnDropped", OnDropped);
		}

		public override void Init(Shop shop, InventoryItem inventoryItem, Transform parent)
		{
			// Spawning from inventory starts in the carried state. Until the object is placed,
			// thrown or dropped, CanInteract passes only for the character stored by Interact.
			IsPickedUp = true;
			this.shop = shop;
			// The new() constraint lets this build the subclass's own data type instead of the
			// plain ItemData that BO builds.
			DT dt = new DT();
			dt.Item = inventoryItem.Item;
			dt.Quality = inventoryItem.SimpleQuality;
			this.Data = dt;
			Setup(itemData, parent);
		}

		protected override void OnSetup(ItemData data)
		{
			DisableShadows(true);
			base.OnSetup(data);
			if (Manager != null)
			{
				// The manager then spawns the attachments listed in Data.
				Manager.OnInstantiated(this, Data);
			}
		}

		public virtual void OnInstantiatedOnLoad()
		{
			DisableShadows(true);
		}

		public virtual void PlaceObject(GameObject parentObject)
		{
			if (itemData == null) return;
			PlayPlacementSound();
			if (parentObject != null)
				Debug.Log("Placed on object " + parentObject + " has Bo : " + parentObject.GetComponent<BO>());

			if (Manager != null)
			{
				// Reparenting before reading the local pose stores the pose relative to the
				// anchor, which is the parent that loading uses.
				transform.parent = Manager.anchor;
				Data.position = transform.localPosition;
				Data.rotation = transform.localRotation;
				// Resolves to the typed overload. Passing true adds Data to dataList so that it
				// gets saved, and no UpdateShopProbes event is raised here.
				Manager.AddObject(this, true);
			}

			IsPickedUp = false;
			EventHandler.ExecuteEvent<BO>("OnPlacedObject", this);
			OnPlace.Invoke();

			// Highlights only when the stored character has the player tag.
			if(character!=null && character.CompareTag(playerTag))
				EventHandler.ExecuteEvent<Transform>("OnHighlight", HighlightTarget);

			DisableShadows(true);
		}

		public void PlayPlacementSound()
		{
			if (string.IsNullOrEmpty(placementSound))
			{
				// Falls back to the "placeItem" sound when no placementSound is set.
				DarkTonic.MasterAudio.MasterAudio.PlaySound3DAtTransformAndForget("placeItem", transform);
			}
			else
			{
				DarkTonic.MasterAudio.MasterAudio.PlaySound3DAtTransformAndForget(placementSound, transform);
			}
		}

		public virtual void PickupObject()
		{
			// Restores shadows while the object is carried.
			DisableShadows(false);

			if (Manager != null)
			{
				// The typed overload drops both the object and its data, so a carried object is
				// not saved with the manager.
				Manager.RemoveObject(this);
			}

			IsPickedUp = true;
			IsDropped = false;
			OnPickup.Invoke();
			if(character!=null && character.CompareTag(playerTag))
				EventHandler.ExecuteEvent<Transform>("OnHighlight", null);
		}
		protected virtual void OnDropped()
		{
			IsPickedUp = false;
			IsDropped = true;
		}

		public virtual bool CanInteract(GameObject character)
		{
			// For example, character A carrying the object passes, B is refused, and anyone passes
			// once it has been placed.
			return !IsPickedUp || this.character == character;
		}

		public virtual void Interact(GameObject character)
		{
			this.character = character;
			if (character != null && gameObject != null)
				EventHandler.ExecuteEvent<GameObject, GameObject>(character, "OnInteract", character, gameObject);
			EventHandler.ExecuteEvent(this.gameObject, "OnInteractStarted");
			// A null character sends null, which clears the highlight. No highlight is raised
			// while the object is carried.
			if (!IsPickedUp)
				EventHandler.ExecuteEvent<Transform>("OnHighlight", character != null ? HighlightTarget : null);
		}

		protected virtual Transform HighlightTarget
		{
			get { return transform; }
		}

		public virtual string AbilityMessage()
		{
			// Also returns an empty string when the item's name is null.
			return itemData == null || itemData.Item == null || itemData.Item.ItemName == null ? "" : ItemName;
		}
        public override void DisableShadows(bool isDisable)
        {
            if (disableShadowsOnPlaced == false)
                return;
            // Renderers are cached on the first call, so ones added later are not affected.
            if (shadowRenderers == null)
            {
                shadowRenderers = GetComponentsInChildren<Renderer>();
                if (shadowRenderers == null)
                    return;
            }
            for (int i = 0; i < shadowRenderers.Length; i++)
            {
                shadowRenderers[i].shadowCastingMode = isDisable ?
                    UnityEngine.Rendering.ShadowCastingMode.Off : UnityEngine.Rendering.ShadowCastingMode.On;
            }
        }

        private Renderer[] shadowRenderers;
    }
}
