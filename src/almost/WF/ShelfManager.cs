/*
 * Manages the grid of shelves and the products on them, driven by messages through the com.ootii
 * MessageDispatcher. When the inventory is ready, it loads saved shelf data and has the sibling
 * ShelfGenerator build the grid. It then sets up each saved slot and adds shelves up to a minimum
 * before sending "onShelvesReady". Shelves are activated in grid index order, and AddNewShelf
 * takes activeShelves.Count as the next grid slot. A dropped product goes to the nearest active
 * shelf in range, where it moves there, swaps places, returns to its own shelf or merges.
 */
using System.Collections.Generic;
using System.Linq;
using com.ootii.Messages;
using UnityEngine;

namespace almost.WF
{

    public class ShelfManager : MonoBehaviour 
    {
        /// <summary>
        /// Shared reference: Awake stores this manager on it, and its db and Data are read when
        /// shelves are added.
        /// </summary>
        public MR mr;
        [HideInInspector] public ShelfContainer shelfContainer;
        public Transform shelfParent;
        public Transform productParent;

        // business
        [HideInInspector] public List<ShelfScript> activeShelves;
        /// <summary>
        /// Collects the active shelves whose IsEmpty is true and picks one at random, or returns
        /// null if there are none; with 3 empty shelves, the int overload Random.Range(0, 3) yields
        /// 0, 1 or 2.
        /// </summary>
        public ShelfScript EmptyShelf
        {
            get
            {
                var list = activeShelves.FindAll(s => s.IsEmpty).ToList();
                if (list.Count < 1) return null;
                return list[Random.Range(0, list.Count)];
            }
        }

        public int ActiveShelfCount { get { return activeShelves.Count; } }
        public ShelfItem starterShelf;
        private ShelfGenerator generator;
        /// <summary>
        /// A shelf's product anchor must be strictly closer than this to the dropped product to
        /// count as a target.
        /// </summary>
        public float maxDropDistance;
        /// <summary>
        /// AddMinShelves tops the active shelves up to this count after saved shelves are restored.
        /// </summary>
        public int minimumShelvesOnStart;
        /// <summary>
        /// Saved under the "shelfData" key; entry i is applied to grid slot i in SetAllShelfData,
        /// and AddNewShelf appends to it.
        /// </summary>
        public List<ShelfData> shelfData;
        /// <summary>
        /// Stays false until SetAllShelfData has finished and "onShelvesReady" is about to be sent.
        /// </summary>
        public bool IsReady { get; set; }
        /// <summary>
        /// GetComponent means the ShelfGenerator must sit on the same GameObject.
        /// </summary>
        private void Awake()
        {
            IsReady = false;
            mr.shelfManager = this;
            generator = GetComponent<ShelfGenerator>();
        }

        /// <summary>
        /// Each listener added here is removed in OnDisable, so a disabled manager ignores these
        /// messages.
        /// </summary>
        void OnEnable()
        {
            MessageDispatcher.AddListener("onInventoryReady", OnGameLoaded);
            MessageDispatcher.AddListener("onGameSave", OnGameSave);
            MessageDispatcher.AddListener("onGameReset", OnGameReset);
            MessageDispatcher.AddListener("onAddNewProduct", OnAddNewProduct);
            MessageDispatcher.AddListener("onReward", OnReward);
            MessageDispatcher.AddListener("onDragProduct", OnDragProduct);
        }
        void OnDisable()
        {
            MessageDispatcher.RemoveListener("onInventoryReady", OnGameLoaded);
            MessageDispatcher.RemoveListener("onGameSave", OnGameSave);
            MessageDispatcher.RemoveListener("onGameReset", OnGameReset);
            MessageDispatcher.RemoveListener("onAddNewProduct", OnAddNewProduct);
            MessageDispatcher.RemoveListener("onReward", OnReward);
            MessageDispatcher.RemoveListener("onDragProduct", OnDragProduct);
        }

        #region Command Callbacks
        /// <summary>
        /// Data is cast straight to bool: true for a drag start and false for a drop.
        /// </summary>
        public void OnDragProduct(IMessage message)
        {
            var product = message.Sender as ProductScript;
            bool isDrag = (bool)message.Data;
            if (isDrag) OnDragProduct(product);
            else OnDropProduct(product);
        }

        public void OnAddNewProduct(IMessage message)
        {
            var shelfScript = message.Sender as ShelfScript;
            var productData = message.Data as ProductData;
            AddNewProduct(shelfScript, productData);
        }

        /// <summary>
        /// Only rewards whose item is a ShelfItem are handled, and "onGotNewShelf" is sent before
        /// the shelf is actually added.
        /// </summary>
        void OnReward(IMessage message)
        {
            LevelReward reward = message.Data as LevelReward;
            if (reward.rewardItem != null && reward.rewardItem is ShelfItem)
            {
                MessageDispatcher.SendMessage(this, "onGotNewShelf", reward.rewardItem as ShelfItem, 0);
                AddNewShelf(reward.rewardItem as ShelfItem);
            }
        }
        void OnGameReset(IMessage rMessage)
        {
            DestroyShelves();
        }
        void OnGameLoaded(IMessage message)
        {
            // Falls back to an empty list when nothing has been saved, so every shelf then comes
            // from AddMinShelves.
            shelfData = VSS.Get("shelfData", new List<ShelfData>());
            GenerateShelves();
        }
        void OnGameSave(IMessage message)
        {
            VSS.Set("shelfData", shelfData);
        }
        #endregion Command Callbacks


        #region Shelf Methods
        /// <summary>
        /// Each shelf's product is destroyed before the shelf itself. All three collections are
        /// then replaced, so the next load starts from nothing.
        /// </summary>
        void DestroyShelves()
        {
            if (shelfContainer != null && shelfContainer.shelves.Count > 0)
            {
                foreach (var shelf in shelfContainer.shelves)
                {
                    if (shelf.ProductScript != null)
                        Destroy(shelf.ProductScript.gameObject);
                    shelf.OnDisable();
                    Destroy(shelf.gameObject);
                }
            }
            shelfContainer = null;
            shelfData = new List<ShelfData>();
            activeShelves = new List<ShelfScript>();
        }
        void GenerateShelves()
        {
            shelfContainer = generator.GenerateShelfGrid(shelfParent);
            SetAllShelfData();
        }

        /// <summary>
        /// Grid slots that have saved data are set up, restocked with their saved product,
        /// activated and announced. The remaining slots are only set up blank and stay inactive.
        /// For example, with 12 slots and 4 saved entries, slots 0 to 3 are active.
        /// </summary>
        public void SetAllShelfData()
        {
            activeShelves = new List<ShelfScript>();
            for (int i = 0; i < shelfContainer.shelves.Count; i++)
            {
                if (i < shelfData.Count)
                {
                    shelfContainer.shelves[i].Setup(mr, shelfData[i]);
                    if (shelfData[i].productData != null)
                        AddNewProduct(shelfContainer.shelves[i], shelfData[i].productData);
                    activeShelves.Add(shelfContainer.shelves[i]);
                    MessageDispatcher.SendMessage(this, "onNewShelfAdded", shelfContainer.shelves[i], 0);
                    continue;
                }
                shelfContainer.shelves[i].Setup(mr);

            }            
            // Runs after the restore loop so saved shelves keep their own slots. With a minimum of
            // 6 and 4 restored, slots 4 and 5 are added.
            AddMinShelves();
            IsReady = true;
            MessageDispatcher.SendMessage("onShelvesReady");
        }

        void AddMinShelves()
        {
            // The count is captured before the loop because AddNewShelf grows activeShelves. With
            // 2 active and a minimum of 5, three random shelves are added.
            var count = activeShelves.Count;
            if (count < minimumShelvesOnStart)
            {
                for (var i = 0; i < minimumShelvesOnStart - count; i++)
                    AddNewShelf(mr.db.GetRandomShelf());
            }
        }

        /// <summary>
        /// The next unused grid slot, activeShelves.Count, serves as both the grid index and the
        /// shelfNo stored in the new data.
        /// </summary>
        public void AddNewShelf(ShelfItem shelfItem)
        {
            var shelfNo = activeShelves.Count;
            var data = mr.Data;
            var shelfScript = shelfContainer.shelves[shelfNo];
            var newShelfData = new ShelfData() { shelfNo = shelfNo, Shelf = shelfItem };
            shelfData.Add(newShelfData);
            // The ShelfScript returned by Setup is what gets tracked as active.
            activeShelves.Add(shelfContainer.shelves[shelfNo].Setup(mr, newShelfData));
            MessageDispatcher.SendMessage(this, "onNewShelfAdded", shelfContainer.shelves[shelfNo], 0);
        }

        public void UpgradeShelf(ShelfScript shelfScript, ShelfItem shelfItem)
        {
            shelfScript.SetupShelf(shelfItem);
        }

        /// <summary>
        /// Returns without doing anything if there is no data or product. Otherwise the product is
        /// spawned under productParent at the shelf's anchor, then handed to the shelf through
        /// MoveToShelf.
        /// </summary>
        public void AddNewProduct(ShelfScript targetShelf, ProductData productData)
        {
            if (productData == null || productData.Product == null)
                return;
            var prodGO = Instantiate(productData.Product.prefab, productParent);
            var prodScript = prodGO.GetComponent<ProductScript>();
            prodScript.Setup(mr, productData);
            prodGO.transform.position = targetShelf.productAnchor.transform.position;
            prodScript.MoveToShelf(targetShelf);
        }
        #endregion      



        void OnDragProduct(ProductScript productScript)
        {

        }

        /// <summary>
        /// Checks run in this order: no shelf in range, an empty shelf or the product's own shelf,
        /// a box, a different product, and finally a merge of matching products.
        /// </summary>
        void OnDropProduct(ProductScript productScript)
        {
            var targetShelf = GetClosestShelf(productScript);
            if (targetShelf == null)
            {
                Singleton<AudioManager>.Instance.PlaySound("product_drag_fail");
                productScript.MoveToShelf(productScript.ShelfScript);
                return;
            }
            // if there's no product, or you dragged the product over itself, move it along
            if (targetShelf.IsEmpty || targetShelf.ProductScript == productScript)
            {
                Singleton<AudioManager>.Instance.PlaySound(targetShelf.IsEmpty ? "swish" : "product_drag_fail");
                productScript.MoveToShelf(targetShelf);
                return;
            }
            // if box, return product back
            if (targetShelf.ProductScript.Data.Product.type == Type.Box) 
            {
                Singleton<AudioManager>.Instance.PlaySound("product_drag_fail");
                productScript.MoveToShelf(productScript.ShelfScript);
                return;
            }
            // if there is a valid product, but it can't be merged, switch places
            if (targetShelf.ProductScript.Data.Product != productScript.Data.Product)
            {
                Singleton<AudioManager>.Instance.PlaySound("swish");
                targetShelf.ProductScript.MoveToShelf(productScript.ShelfScript);
                productScript.MoveToShelf(targetShelf);
                return;
            }
            // else merge the product
            MessageDispatcher.SendMessage(productScript, "onMergeProduct", productScript.Data.Product.level, 0);
            productScript.MergeProducts(targetShelf);
        }

        /// <summary>
        /// Linear scan where ties keep the earlier shelf. With maxDropDistance 1.5 and distances
        /// 2.0, 1.2 and 0.8, the third shelf wins; if every distance is 1.5 or more, the result is
        /// null.
        /// </summary>
        ShelfScript GetClosestShelf(ProductScript product)
        {
            float closest = Mathf.Infinity;
            ShelfScript targetShelf = null;
            for (var i = 0; i < activeShelves.Count; i++)
            {
                var dist = Vector3.Distance(activeShelves[i].productAnchor.position, product.transform.position);
                if (dist < closest && dist < maxDropDistance)
                {
                    closest = dist;
                    targetShelf = activeShelves[i];
                }
            }
            return targetShelf;
        }
    }
}
