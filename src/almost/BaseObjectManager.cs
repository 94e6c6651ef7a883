/*
 * For one shop, keeps the saved records and the live objects of one data type DT and one set of
 * categories, and saves them with ASS under the shop's ID and ManagerID. OnLoaded reads dataList
 * and spawns each record from the "ObjectPool" pool when it exists, or with Instantiate. Each
 * object's Init and OnSetup then call OnInstantiated, which spawns its attachments, and those
 * attachments spawn their own attachments in turn. The add and remove methods keep objectList and
 * dataList in step and adjust the shop's value totals. OnSave calls OnPreSave on every object
 * before writing.
 */
using System.Collections.Generic;
using UnityEngine;
using PathologicalGames;
using System.Linq;

namespace almost
{
	public abstract class BaseObjectManager<DT> : BaseManager where DT : ItemData, new()
	{
		/// <summary>
		/// A default manager accepts every item and adds "_D" to ManagerID, so it saves under a
		/// different key from a non-default manager of the same type.
		/// </summary>
		public bool isDefault;
		public List<Category> manageCategories = new List<Category>();

		// data
		public List<DT> dataList = new List<DT>();

		// objs
		public List<BaseObject<DT>> objectList = new List<BaseObject<DT>>();

		private SpawnPool pool;

		private Vector3 offset = Vector3.zero;
		private bool portInProgress;

		void Awake()
		{
			// If no pool has that name, pool stays null and objects are created with Instantiate.
			if (PoolManager.Pools.ContainsKey("ObjectPool"))
			{
				pool = PoolManager.Pools["ObjectPool"];
			}
		}

		// to distinguish between managers
		public override string ManagerID => base.ManagerID + (isDefault ? "_D" : "");

		// type checking
		public override bool IsManager(BI baseItem)
		{
			if(isDefault)
				return true;
			return manageCategories.Contains(baseItem.category);
		}

		public override bool IsManager(BO baseObject)
		{
			return (baseObject.itemData as DT) != null && IsManager(baseObject.itemData.Item);
		}

		// instantiation
		void InstantiateObjects()
		{
			if (shop != null && shop.structureController != null)
			{
				// Because false is passed as the default, port mode is on whenever the stored flag
				// is false or missing.
				portInProgress = !ASS.Load<bool>("PortML", shop.shopID, false);
			}

			if(portInProgress)  // porting
			{
				// For example, an outdoor parent at (10,0,0) and an indoor parent at (0,0,0) give
				// an offset of (10,0,0).
				offset = shop.structureController.outdoorParent.position - shop.structureController.indoorParent.position;
			}

			for (int i = 0; i < dataList.Count; i++)
			{
				InstantiateObject(dataList[i]);
			}

			// Reset so that later single spawns are not shifted.
			portInProgress = false;
		}

		public virtual void InstantiateObject(DT dt)
		{
			DT data = dt;
			if (data.Item == null || data.Item.Prefab == null)
				return;

			GameObject go;

			if(pool != null)
			{
				go = pool.Spawn(data.Item.Prefab, data.position, data.rotation).gameObject;
			}
			else
			{
				go = GameObject.Instantiate(data.Item.Prefab, data.position, data.rotation);
			}

			BaseObject<DT> bo = go.GetComponent<BaseObject<DT>>();
			// The shift changes the record itself before Init applies it as the local pose, so the
			// next save keeps the moved position.
			if(portInProgress)
            {
				data.position += offset;
			}
			
			if (bo != null)
			{
				bo.Init(this.shop, dt, anchor);
				// false, because the record is already in dataList.
				this.AddObject(bo, false);
                bo.OnInstantiatedOnLoad();
			}
		}

		public virtual void OnInstantiated(BaseObject<DT> bo, DT dt)
		{
			// instantiate all attachments
			InstantiateAttachmentList<ItemData>(bo, dt.attachedItems);
		}

		protected void InstantiateAttachmentList<LT>(BaseObject<DT> bo, List<LT> items) where LT : ItemData, new()
		{
			if (items.Count > 0)
			{
				foreach (LT item in items)
				{
					InstantiateAttachment<LT>(bo, item, bo.transform);
				}
			}
		}

		public BaseObject<LT> InstantiateAttachment<LT>(BaseObject<DT> bo, LT item, Transform parent) where LT : ItemData, new()
		{
			if (item.Item == null || item.Item.Prefab == null)
				return null;

			GameObject go;
			if(pool != null)
			{
				go = pool.Spawn(item.Item.Prefab, item.position, item.rotation, parent).gameObject;
			}
			else
			{
				go = GameObject.Instantiate(item.Item.Prefab, item.position, item.rotation, parent);
			}

			// case 1 instantiate object, child will add to respective manager by itself
			BaseObject<LT> baseObject = go.GetComponent<BaseObject<LT>>();
			if(baseObject != null)
			{
				// The child takes this object's shop and finds its own manager in Setup.
				baseObject.Init(bo, item as LT, bo.transform);

				if(baseObject.Manager != null)
				{
					baseObject.Manager.AddObject(baseObject, false);
				}
				
				bo.OnChildAttached(baseObject);
			}
			// case 2 instantiate object that will not be managed
			else
			{
				BO dummy = go.GetComponent<BO>();
				dummy.Init(bo, item, bo.transform);
				if(dummy.baseManager != null)
				dummy.baseManager.AddObject(dummy);
				bo.OnChildAttached(dummy);
			}

			// Returns null for unmanaged children even though they were spawned.
			return baseObject;
		}

		public virtual void AddObject(BaseObject<DT> bo, bool includeData)
		{
			if (bo == null)
				return;

			// Shop values are updated before the object joins the list, so the count of similar
			// objects leaves it out.
			if (!objectList.Contains(bo))
			{
				this.UpdateShopValues(bo, true);
			}
				
			
			if (!objectList.Contains(bo))
				objectList.Add(bo);

			// Contains checks keep either list from holding the same entry twice.
			if (includeData && !dataList.Contains(bo.Data))
				dataList.Add(bo.Data);
		}

		public virtual void RemoveObject(BaseObject<DT> bo)
		{
			if (bo == null)
				return;

			if (objectList.Contains(bo))
			{
				// Updated before removal, while the list still holds the object.
				this.UpdateShopValues(bo, false);
			}
			// The data goes even if the object was never listed.
			if (dataList.Contains(bo.Data))
				dataList.Remove(bo.Data);

			if (objectList.Contains(bo))
				objectList.Remove(bo);
			
		}

		// called from instantiated object
		public override void AddObject(BO bo)
		{
			base.AddObject(bo);
			// Objects that are not BaseObject<DT> become null and the typed overload ignores them.
			this.AddObject(bo as BaseObject<DT>, false);
			if (!shop.notAshop)
			{
				Opsive.Shared.Events.EventHandler.ExecuteEvent("UpdateShopProbes");
            }
		}
		public override void RemoveObject(BO bo)
		{
			base.RemoveObject(bo);
			this.RemoveObject(bo as BaseObject<DT>);
			if (!shop.notAshop)
			{
				Opsive.Shared.Events.EventHandler.ExecuteEvent("UpdateShopProbes");
			}
		}

		private void UpdateShopValues(BaseObject<DT> bo, bool isAdded)
		{
			if (shop != null && bo!=null && bo.itemData != null && bo.itemData.Item as ShopItem != null && objectList!=null)
			{
				List<BaseObject<DT>> similarObjects = objectList.FindAll(x => { 
					return x != null && x.itemData != null && x.itemData.Item == bo.itemData.Item; 
					});
				int listCount = similarObjects.Count;
				if(shop.shopValues != null)
				{
					// get current count of total object in list, if after add count is > 1 , means value is already been added , skip
					if ((bo.itemData.Item as ShopItem).stackable || ((isAdded == true && listCount < 1) || (isAdded==false && listCount == 1)))
					{
						foreach (ItemValue iv in (bo.itemData.Item as ShopItem).itemValues)
						{
							// Removal passes each value negated.
							shop.shopValues.SetValue(iv.valueType, isAdded ? iv.value : -iv.value);
						}
					}
				}
			}
		}

		// debugging
		public override List<BO> ManagedObjects
		{
			// Builds a new list on each call.
			get { return System.Linq.Enumerable.Cast<BO>(objectList).ToList(); }
		}

		// data save load
		public override void OnSave()
		{
			if (shop != null)
			{
				for(int i = 0;i<objectList.Count;i++)
				{
					objectList[i].OnPreSave();
				}
				dataList.TrimExcess();
				ASS.Save(shop.ID, ManagerID, dataList);
			}
		}

		public override void OnLoaded()
		{
			if (shop != null)
			{
				// Falls back to an empty list when nothing is stored under this key.
				dataList = ASS.Load<List<DT>>(shop.ID, ManagerID, new List<DT>());
			}

			InstantiateObjects();
		}

		public override void Delete()
		{
			if (shop != null)
			{
				ASS.Delete(shop.ID, ManagerID);
			}
			// Clears only the records; live objects stay in objectList.
			dataList = new List<DT>();
		}
	}
}
