/*
 * Keeps the highest unlocked product level and decides which products can be bought. When the
 * inventory loads, it takes the highest unlocked level. An "onUnlockedProduct" message raises that
 * level to one past the new product and unlocks every product up to it, announcing each one.
 * Purchases are allowed up to levelLock levels below the current level.
 */
using almost.WF;
using com.ootii.Messages;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ProductUnlockTracker : MonoBehaviour
{
    public MR mr;
    /// <summary>
    /// Starts at 1 even when nothing higher is unlocked.
    /// </summary>
    int currentLevel = 1;
    public int levelLock = 3;

    private void OnEnable()
    {
        MessageDispatcher.AddListener("onInventoryReady", OnInventoryReady);
        MessageDispatcher.AddListener("onUnlockedProduct", OnUnlockedProduct);
        mr.productUnlock = this; 
    }

    private void OnDisable()
    {
        MessageDispatcher.RemoveListener("onInventoryReady", OnInventoryReady);
        MessageDispatcher.RemoveListener("onUnlockedProduct", OnUnlockedProduct);
    }

    void OnInventoryReady(IMessage rMessage)
    {
        foreach (ProductItem item in WFDB.database.FindAll(p => p.type == Type.Product).ToList())
        {
            if (item.IsUnlocked)
            {
                if (item.level > currentLevel)
                {
                    currentLevel = item.level;
                }
            }
        }
        MessageDispatcher.SendMessage("onUnlockReady");
    }

    void OnUnlockedProduct(IMessage rMessage)
    {
        ProductItem newProduct = rMessage.Data as ProductItem;
        currentLevel = newProduct.level + 1;
        // e.g. a new level-6 product sets the level to 7 and unlocks any locked products at level
        // 7 or below, lowest first.
        IOrderedEnumerable<WFItem> current = WFDB.database.FindAll(p => p.type == Type.Product && p.level <= currentLevel).ToList().OrderBy(p => p.level);
        int i = 0;
        foreach (ProductItem item in current)
        {
            if (!item.IsUnlocked)
            {
                item.IsUnlocked = true;
                if (currentLevel < item.level)
                {
                    currentLevel = item.level;
                }
                // Each announcement is delayed a further 0.3 s, so they appear one after another.
                MessageDispatcher.SendMessage(this, "showUnlockedProduct", WFDB.GetProductLevel(item.level - 1), i * 0.3f);
                i++;
            }
        }
    }

    public List<ProductItem> GetProductShopList()
    {
        List<ProductItem> shopList = new List<ProductItem>();
        // Lists every product in database order, locked or not.
        foreach (ProductItem item in WFDB.database.FindAll(p => p.type == Type.Product).ToList())
        {
            shopList.Add(item);
        }
        return shopList;
    }

    public bool CanPurchaseProduct(ProductItem product)
    {
        // With current level 10 and levelLock 3, levels up to 7 can be bought.
        if (product.level <= (currentLevel - levelLock))
        {
            return true;
        }
        else
            return false;
    }

    public int CurrentLevel { get { return currentLevel; } }
}
