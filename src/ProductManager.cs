/*
 * Runs the grow-and-harvest loop that fills shelves with product boxes, and settles idle time when
 * the game resumes. GrowRoutine raises a progress value from 0 to 1 over growSpeed seconds, and
 * taps add to it. At 1, GrownRoutine waits for an empty shelf, harvests, places a box that makes
 * startProduct, then starts growing again. Purchased products in the inventory take a free shelf
 * before growing starts. Upgrade messages set growSpeed, startProduct and maxIdleTime. The product
 * list built from "onProductAdded" gives the cash-per-second used for idle earnings.
 */
using almost.WF;
using com.ootii.Messages;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ProductManager : MonoBehaviour
{
    public MR mr;
    public ProductItem productBox;
    public ProductItem purchasedBox;
    public ProductItem startProduct;

    public float growSpeed;
    /// <summary>
    /// Grow progress from 0 to 1; reaching 1 leads to a harvest.
    /// </summary>
    float potheadProgress = 0;
    float cashPerSecond = 0;
    public float maxIdleTime;

    /// <summary>
    /// canGrow is true only while GrowRoutine is filling progress; idleHarvest is true during
    /// GrownRoutine's one-second wait. Either one lets taps through in OnTapPothead.
    /// </summary>
    bool canGrow = false;
    bool isActive = false; // indicates that the game has started
    bool isResuming = false;
    bool growReset = false;
    bool idleHarvest = false;
    List<ProductScript> products = new List<ProductScript>();

    void OnEnable()
    {

        MessageDispatcher.AddListener("onTutorialDone", OnTutorial);
        MessageDispatcher.AddListener("onPause", OnPause);
        MessageDispatcher.AddListener("onTapPothead", OnTapPothead);
        MessageDispatcher.AddListener("onProductAdded", OnProductAdded);
        MessageDispatcher.AddListener("onMergeProduct", OnMergeProduct);

        MessageDispatcher.AddListener("onUpgraded", OnUpgraded);
        MessageDispatcher.AddListener("onNewItemAdded", OnUpgraded);

        MessageDispatcher.AddListener("onReward", OnReward);

        // Publishes this instance on the shared MR object.
        mr.productManager = this;
    }


    void OnDisable()
    {
        MessageDispatcher.RemoveListener("onPause", OnPause);
        MessageDispatcher.RemoveListener("onTapPothead", OnTapPothead);
        MessageDispatcher.RemoveListener("onProductAdded", OnProductAdded);
        MessageDispatcher.RemoveListener("onMergeProduct", OnMergeProduct);
        MessageDispatcher.RemoveListener("onTutorialDone", OnTutorial);
        MessageDispatcher.RemoveListener("onUpgraded", OnUpgraded);
        MessageDispatcher.RemoveListener("onNewItemAdded", OnUpgraded);
        MessageDispatcher.RemoveListener("onReward", OnReward);
    }

    void Start()
    {
        potheadProgress = 0;
        // The last argument is the dispatch delay in seconds.
        MessageDispatcher.SendMessage(this, "onProgressChanged", potheadProgress, 0.05f);
    }

    private void OnReward(IMessage message)
    {
        LevelReward reward = message.Data as LevelReward;
        if (reward.rewardItem != null)
        {
            // Only product rewards are handled, forwarded as one unit added to that item.
            if(reward.rewardItem is ProductItem)
            {
                MessageDispatcher.SendMessage(reward.rewardItem, "onAddItem", 1);
            }
        }
    }

    void OnUpgraded(IMessage rMessage)
    {
        InventoryItemWF wfItem = rMessage.Data as InventoryItemWF;

        switch (wfItem.Item.type)
        { 
            case Type.SpeedUpgrade:
                // The quantity acts as the upgrade level; e.g. level 1 gives 5 seconds per grow.
                growSpeed = (wfItem.Item as UpgradeItem).DeliverySpeed(wfItem.quantity);
                break;
            case Type.ProductUpgrade:
                ProductItem newStartProduct = (wfItem.Item as UpgradeItem).InitialProduct(wfItem.quantity);
                if (newStartProduct != null)
                {
                    startProduct = newStartProduct;
                    if (!newStartProduct.IsUnlocked)
                    {
                        MessageDispatcher.SendMessage(this, "onUnlockedProduct", newStartProduct);
                    }
                }
                break;
            case Type.IdleUpgrade:
                // Converts hours to seconds: level 1 gives 6 hours, so 21600.
                maxIdleTime = (wfItem.Item as UpgradeItem).MaxIdleTime(wfItem.quantity) * 60 * 60;
                break;
            case Type.Product:
                // Places the purchase only when a shelf is free; Product entries left in
                // mr.inventory are placed later by AddProductFromInventory.
                if (mr.shelfManager.EmptyShelf)
                {
                    AddBoughtProduct(wfItem.Item as ProductItem);
                }
                break;
            case Type.Box:
            case Type.Background:
                break;
        }
    }

    void OnTutorial(IMessage message)
    {
        int tutorialStep = (int)message.Data;
        // Steps up to 1 leave the game inactive; later steps start growing.
        if (tutorialStep > 1)
        {
            isActive = true;
            StartGrow();
        }
    }

    void OnPause(IMessage message)
    {
        bool isPaused = (bool)message.Data;
        // Only unpausing a started game settles the time spent away.
        if (!isPaused)
        {
            if (isActive)
            {
                ResumeGame();
            }
        }
    }

    void OnTapPothead(IMessage message)
    {
        // Taps are ignored only in a started game that is neither growing nor waiting to harvest;
        // before the tutorial ends, every tap counts. Each tap adds 0.1, and a tap at full
        // progress harvests at once.
        if (!canGrow && !idleHarvest)
        {
            if (isActive)
                return;
        }
        if (potheadProgress >= 1f)
        {
            OnGrown();
        }
        else
        {
            potheadProgress += 0.1f;
            UpdateProgress();
        }
    }

    void OnProductAdded(IMessage message)
    {
        ProductScript product = message.Sender as ProductScript;
        bool added = (bool)message.Data;

        // Keeps the list free of duplicates. Removing a product that is not listed changes
        // nothing, but the rate is recomputed either way.
        if (added && !products.Contains(product))
        {
            products.Add(product);
        }
        else
        {
            if (!added && products.Contains(product))
            {
                products.Remove(product);
            }
        }
        CalculateCashPerSecond();
    }

    void OnMergeProduct(IMessage message)
    {
        ProductScript productOld = message.Sender as ProductScript;
        // XP equals the level of the product that sent the merge.
        int xpGain = productOld.Data.Product.level;
        MessageDispatcher.SendMessage(productOld, "onAwardXP", xpGain);
    }

    void ResumeGame()
    {
        // Blocks overlapping runs until CalculateCashMade finishes.
        if (isResuming)
            return;

        isResuming = true;

        StartCoroutine("CalculatePlantsGrown");
        StartCoroutine("CalculateCashMade");
    }

    IEnumerator CalculatePlantsGrown()
    {
        // Both coroutines wait until the shelves and upgrades report ready before reading them.
        while (!mr.shelfManager.IsReady || !Singleton<UpgradeManager>.Instance.IsReady)
        {
            yield return null;
        }

        // Elapsed seconds divided by growSpeed, clamped to 0..25: 120 s away at 10 s per grow
        // gives 12 boxes. Iterations that find no empty shelf place nothing.
        int grows = Mathf.Clamp(Mathf.FloorToInt((float)mr.Time.Subtract(mr.Data.PauseTime).TotalSeconds / growSpeed), 0, 25);
        for (int i = 0; i < grows; i++)
        {
            ShelfScript shelf = mr.shelfManager.EmptyShelf;

            if (shelf)
            {
                MessageDispatcher.SendMessage(shelf, "onAddNewProduct", CreateProductData(productBox, startProduct));
            }
        }
    }

    IEnumerator CalculateCashMade()
    {
        while (!mr.shelfManager.IsReady || !Singleton<UpgradeManager>.Instance.IsReady)
        {
            yield return null;
        }

        CalculateCashPerSecond();
        float diffTime = (float)mr.Time.Subtract(mr.Data.PauseTime).TotalSeconds;
        // Idle seconds are capped at maxIdleTime. A rate of 10.6 truncates to 10, so 7200 s away
        // gives 72000, which is reported only when more than 60 s and more than 100 cash.
        long cashTimed = (long)Mathf.Clamp(diffTime, 0, maxIdleTime);// time limit to idle

        // cash diff
        long money = (long)cashPerSecond * cashTimed;
        // idle calc.
        if(diffTime > 60 && money > 100)
            MessageDispatcher.SendMessage(this, "onResumeGame", new IdleData() { secondsPassed = cashTimed, cashMade = money, maxIdleTime = maxIdleTime });

        isResuming = false;
    }

    void CalculateCashPerSecond()
    {
        cashPerSecond = 0;
        for (int i = 0; i < products.Count; i++)
        {
            cashPerSecond += products[i].Data.Product.Profit;
        }

        // The idle rate is a fifth of the summed profit: profits of 10 and 40 give 10 per second.
        cashPerSecond *= 0.2f;
        MessageDispatcher.SendMessage(this, "onPerSecondChanged", (long)cashPerSecond);
    }

    void StartGrow()
    {
        // Stopping by name first keeps a single GrowRoutine running, which works because it is
        // always started by name.
        StopCoroutine("GrowRoutine");
        StartCoroutine("GrowRoutine");
    }

    public IEnumerator GrowRoutine()
    {
        canGrow = false;

        UpdateProgress();
        while (!mr.shelfManager.IsReady)
        {
            yield return new WaitForEndOfFrame();
        }

        yield return new WaitForEndOfFrame();
        // While every shelf is full, "onFull" is sent as true; once one frees, it is sent as
        // false.
        if (mr.shelfManager.EmptyShelf == null)
        {
            Singleton<AudioManager>.Instance.PlaySound("on_full");
            MessageDispatcher.SendMessage(this, "onFull", true);
            while (mr.shelfManager.EmptyShelf == null)
            {
                yield return new WaitForEndOfFrame();
            }
            MessageDispatcher.SendMessage(this, "onFull", false);
        }

        // A purchased product takes the free shelf instead of a grown one, and growing restarts so
        // the next purchase is checked.
        if(AddProductFromInventory())
        {
            StartGrow();
            yield break;
        }

        canGrow = true;
        // Progress per second: growSpeed 10 fills from 0 in 10 s, or sooner with taps, since
        // progress is not reset here.
        float speed = 1f / growSpeed;
        bool grow = true;
        MessageDispatcher.SendMessage("onGrow");
        while (grow)
        {
            potheadProgress += Time.deltaTime * speed;
            UpdateProgress();
            if (potheadProgress > 1)
            {
                potheadProgress = 1f;
                grow = false;
            }
            yield return null;
        }

        OnGrown();
    }

    void UpdateProgress()
    {
        MessageDispatcher.SendMessage(this, "onProgressChanged", potheadProgress);
    }

    void OnGrown()
    {
        // Stopping and then starting by name means a tap and the grow loop both reaching OnGrown
        // still leave one GrownRoutine.
        StopCoroutine("GrownRoutine");
        StartCoroutine("GrownRoutine");
    }

    IEnumerator GrownRoutine()
    {
        canGrow = false;
        ShelfScript shelf;
        while ((shelf = mr.shelfManager.EmptyShelf) == null)
        {
            yield return new WaitForSeconds(1f);
        }

        MessageDispatcher.SendMessage("onReady");

        // On the first pass this waits a second with idleHarvest set. A tap then restarts the
        // routine, which sees the flag and harvests immediately.
        if (!idleHarvest)
        {
            idleHarvest = true;
            yield return new WaitForSeconds(1f);
        }

        idleHarvest = false;

        MessageDispatcher.SendMessage("onHarvest");
        Singleton<AudioManager>.Instance.PlaySound("weedHarvest");

        // The shelf may have been taken during the wait, so it is looked up again.
        while ((shelf = mr.shelfManager.EmptyShelf) == null)
        {
            yield return new WaitForSeconds(0.1f);
        }

        MessageDispatcher.SendMessage(shelf, "onAddNewProduct", CreateProductData(productBox, startProduct));
        potheadProgress = 0;
        UpdateProgress();

        yield return new WaitForSeconds(0.1f);
        StartGrow();
    }

    /// <summary>
    /// Payload of "onResumeGame": the capped idle seconds, the cash earned in them and the cap.
    /// </summary>
    [System.Serializable]
    public class IdleData
    {
        public float secondsPassed;
        public long cashMade;
        public float maxIdleTime;
    }

    bool AddProductFromInventory()
    {
        // Only the first Product-type entry is used per call.
        List<InventoryItemWF> purchased = mr.inventory.inventory.FindAll(p => p.Item.type == almost.WF.Type.Product).ToList();
        if (purchased.Count > 0)
        {
            AddBoughtProduct(purchased[0].Item as ProductItem);
            return true;
        }
        else
        {
            return false;
        }
    }

    void AddBoughtProduct(ProductItem productItem)
    {
        MessageDispatcher.SendMessage(mr.shelfManager.EmptyShelf, "onAddNewProduct", CreateProductData(purchasedBox, productItem));
        // Removes one unit through a message sent to the placed item.
        MessageDispatcher.SendMessage(productItem, "onRemoveItem", 1);
    }


    ProductData CreateProductData(ProductItem productItem, ProductItem makesProduct)
    {
        return new ProductData() { Product = productItem, MakesProduct = makesProduct };
    }

    public ProductData CreateProductData()
    {
        return new ProductData() { Product = productBox, MakesProduct = startProduct };
    }
}
