/*
 * Base MonoBehaviour for scene objects that carry an ItemData record, belong to a Shop and one of
 * its managers, and can hold attached child objects. Each Init overload sets up the shop and data
 * and then calls Setup. Setup parents the object, applies the stored local pose, looks up the
 * manager through the shop and then calls the OnSetup hook. Despawn either returns the object to
 * its pool or destroys it. OnDespawned, which OnDestroy also reaches, runs its cleanup once per
 * spawn: it hands qualifying children back to shop inventory, detaches from the parent object and
 * leaves the manager.
 */
using System.Collections.Generic;
using UnityEngine;
using PathologicalGames;
using DarkTonic.MasterAudio;
using Opsive.Shared.Events;
using DG.Tweening;
using Opsive.UltimateCharacterController.Character;

namespace almost
{
	/// <summary>
	/// Also serves as an IActionProvider: the members at the end expose the ActionSet's list, this
	/// GameObject and the item name.
	/// </summary>
	public class BO : MonoBehaviour, IActionProvider
	{

		public ActionSet actions;
		
		// childs for save/load
		public List<BO> attachedObjects = new List<BO>();

		/// <summary>
		/// Setup reads position and rotation from this record as the local pose, and
		/// UpdatePositionData writes the current pose back into it.
		/// </summary>
		public ItemData itemData; // contains parent has to revert when pickedup 

		protected string playerTag = "Player";

		// management
		public bool canAddToInventory = true;
		public BaseManager baseManager;
		public BO parentBO;

		/// <summary>
		/// Stays null until BaseObject.Interact stores the last character that interacted.
		/// </summary>
		protected GameObject character;
		public GameObject InteractedBy { get { return character; } }

		// shop shortform
		public virtual Shop shop { get; set; }

		/// <summary>
		/// Set only by OnSpawned; while it is null, Despawn destroys the GameObject instead of
		/// pooling it.
		/// </summary>
		private SpawnPool pool;
		public IMovable m_Movable;

		/// <summary>
		/// Guards OnDespawned so its cleanup runs once between spawns, even when a pooled despawn
		/// is followed later by OnDestroy.
		/// </summary>
		public bool IsDespawned { get; set; } = false; // fix for double call
		public virtual bool IsPickedUp { get; set; } = false;
		public virtual bool IsDropped { get; set; } = false;
		public virtual bool CanAddToInventory { get { return canAddToInventory; } set { canAddToInventory = value; } }
		public virtual bool CanPlaceAttachment => false;
		public virtual string ItemName
		{
			get
			{
				// Gives an empty string rather than null when there is no data or no item.
				return itemData != null && itemData.Item != null ? itemData.Item.ItemName : "";
			}
		}

		protected virtual void Awake()
		{
			m_Movable = GetComponent<IMovable>();
			// Registered in Awake and removed only in OnDestroy, so these events still reach the
			// object while it is disabled.
			EventHandler.RegisterEvent(gameObject, "OnStartThrow", OnStartThrow);
			EventHandler.RegisterEvent(gameObject, "UpdatePositionData", UpdatePositionData);
		}

		protected virtual void OnEnable()
		{
		}

		protected virtual void OnDisable()
		{
		}

		// spawn
		public virtual void Init(Shop shop, InventoryItem inventoryItem, Transform parent)
		{
			this.shop = shop;
			// The fresh record copies only Item and SimpleQuality, so Setup positions the object
			// with whatever pose a new ItemData holds.
			this.itemData = new ItemData
			{
				Item = inventoryItem.Item,
				Quality = inventoryItem.SimpleQuality
			};
			Setup(itemData, parent);
		}

		// Init used for new bo spawn inside manager: no inventory associate, no data associate
		public void Init(Shop shop, ItemData itemData, Transform parent)
		{
			this.shop = shop;
			Setup(itemData, parent);
		}

		// Init used for save/load instantiation
		public void Init(BO boParent, ItemData itemData, Transform parent)
		{
			// The child takes the parent's shop so that Setup can resolve a manager for it.
			this.shop = boParent.shop;
			this.parentBO = boParent; // since this item doesn't go inventory, this prefab is used only for display in shop : immediate family
			Setup(itemData, parent);
		}

		protected void Setup(ItemData data, Transform parent)
		{
			itemData = data;
			// Parenting happens before the pose is set so that the stored position and rotation
			// apply relative to the new parent.
			transform.SetParent(parent);
			transform.localPosition = itemData.position;
			transform.localRotation = itemData.rotation;
			
			// Without a shop, baseManager is left as it is and no manager is looked up.
			if (shop != null)
			{
				shop.GetManager(this);
				baseManager = shop.GetManager(this);
			}
			// OnSetup runs last so overrides see the final parent, pose and manager.
			OnSetup(data);
		}

		protected virtual void OnSetup(ItemData data)
		{

		}

		protected virtual void OnRemove()
		{
			// when remove, return all attached objects
			if(shop != null && attachedObjects.Count > 0)
			{
				// Runs backwards because despawning a pooled child calls OnChildDetached on this
				// object, which removes that child from attachedObjects while the loop is running.
				for(int i = attachedObjects.Count - 1; i >= 0;i--)
				{
					BO bo = attachedObjects[i];
					// Children with no data, no item, or a quality of zero or less are skipped:
					// they are neither returned nor despawned.
					if(bo != null && bo.itemData!=null && bo.itemData.Item!=null && bo.itemData.Quality > 0)
					{
						shop.shopInventory.Add(bo.itemData.Item, bo.itemData.Quality, 1);
						bo.Despawn();
					}
				}
			}
		}

		// call when added from this to inventory
		public virtual void OnAddToInventory()
		{
			
		}

		protected virtual void OnStartThrow()
		{
			IsPickedUp = false;
		}

		// callback for childbo : for removing data when despawn
		public virtual void OnChildAttached(BO childBO)
		{
			// The Contains check stops the same child from being listed twice.
			if(!attachedObjects.Contains(childBO))
			{
				attachedObjects.Add(childBO);
			}
		}

		public virtual void OnChildDetached(BO childBO)
		{
			if(attachedObjects.Contains(childBO))
			{
				attachedObjects.Remove(childBO);
			}
		}

		/// <summary>
		/// Builds an id of the form seconds:rnd1:rnd2, from whole seconds since the Unix epoch and
		/// two ints that integer Random.Range draws from 0 to 999999.
		/// </summary>
		protected string uniqueID()
		{
			System.DateTime epochStart = new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc);
			int cur_time = (int)(System.DateTime.UtcNow - epochStart).TotalSeconds;
			int rnd1 = Random.Range(0, 1000000);
			int rnd2 = Random.Range(0, 1000000);
        
			return cur_time + ":" + rnd1 + ":" + rnd2;
	    }


		/// <summary>
		/// For example, ColorString("red", "10") returns "&lt;color=red&gt;10&lt;/color&gt;".
		/// </summary>
		public string ColorString(string color, string price)
		{
			return "<color=" + color +
				   ">" +
				   price +
				   "</color>";
		}

		public virtual void Despawn()
		{
			// A pooled object runs OnDespawned at once. A destroyed one reaches it later through
			// OnDestroy.
			if (pool != null)
			{
				pool.Despawn(transform);
				OnDespawned();
			}
			else
			{
				Destroy(gameObject);
			}
		}

		public virtual void OnSpawned(SpawnPool pool)
		{
			// Clearing IsDespawned lets the next despawn run its cleanup again.
			this.pool = pool;
			IsDespawned = false;
		}

		public virtual void OnDespawned()
		{
			if(IsDespawned == true)
				return;

			IsDespawned = true;

			// recursively remove, drop all children when despawned
			OnRemove();

            if (parentBO!=null)
            {
				parentBO.OnChildDetached(this);
			}
			// Clearing these links means an object reused from the pool starts with no parent
			// object and no manager.
			parentBO = null;
			if (baseManager != null)
			{
				baseManager.RemoveObject(this);
			}
			baseManager = null;
		}

		protected virtual void OnDestroy()
		{
			// Does nothing further if a pooled despawn has already run the cleanup.
			OnDespawned();
			EventHandler.UnregisterEvent(gameObject, "OnStartThrow", OnStartThrow);
			EventHandler.UnregisterEvent(gameObject, "UpdatePositionData", UpdatePositionData);
		}

		public virtual bool IsNotObject
		{
			get
			{
				return false;
			}
		}

		// data save load
		public virtual void OnPreSave()
		{
			// update all child level data before sending to manager to save
			for(int i = 0; i<attachedObjects.Count;i++)
			{
				// Recurses depth-first, so grandchildren update before their parents' data is
				// saved.
				attachedObjects[i].OnPreSave();
			}
		}

		/// <summary>
		/// Runs on the "UpdatePositionData" event and copies the current local pose into itemData.
		/// </summary>
		private void UpdatePositionData()
		{
			if(itemData!=null)
			{
				itemData.position = transform.localPosition;
				itemData.rotation = transform.localRotation;
			}
		}

		/// <summary>
		/// Returns null when no ActionSet is assigned.
		/// </summary>
		public virtual List<ActionBase> Actions => actions != null ? actions.actions : null;
		public virtual GameObject ActionTarget => gameObject;
		public virtual string ActionName => ItemName;

        public virtual void DisableShadows(bool isDisable)
        {

        }
    }
}
