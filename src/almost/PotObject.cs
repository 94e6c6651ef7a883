/*
 * Models a placed plant pot whose quality works as wear. Quality drops with time, picks the intact
 * or broken mesh, is copied into a Destructible's hit points, and marks the pot busted once it
 * reaches zero. Using a strain item on an empty pot plants it through the PotManager. Supplements
 * are kept as attached children whose data lives in Data.supplements. Attaching or detaching one
 * rebuilds activeBoosts through RecalculateBoosts, which then tells the planted weed, and
 * GetBoostValue adds the parent setup's boost on top.
 */
namespace almost
{
  using System.Collections.Generic;
  using System.Linq;
  using DarkTonic.MasterAudio;
  using Opsive.Shared.Events;
  using Opsive.Shared.Game;
  using UnityEngine;
  using DestroyIt;

  public class PotObject : PlacableBaseObject<PotData>
  {
     /// <summary>
     /// Index 0 is shown while quality is above zero and index 1 at zero or below, so the array
     /// needs at least two renderers.
     /// </summary>
     public MeshRenderer[] meshes;

     public Transform weedAnchor;

     private WeedObject weed;

     /// <summary>
     /// Keyed by boost type and holds only types whose summed amount is positive; CalculateBoost
     /// adds, updates or drops each entry.
     /// </summary>
     public Dictionary<Value.Type, BoostData> activeBoosts = new Dictionary<Value.Type, BoostData>();

     /// <summary>
     /// PoolManager pool that supplement effects are spawned from.
     /// </summary>
     private const string supplementPool = "SupplyPool";

     private DestroyIt.Destructible destructible;

     /// <summary>
     /// Set by Break the first time quality reaches zero; nothing in this class clears it.
     /// </summary>
     public bool IsBusted { get; set; }

     /// <summary>
     /// The quality suffix truncates through the int cast, so quality 0.739 shows as "[73%]".
     /// </summary>
     public override string ItemName
     {
        get => base.ItemName + (this.IsBusted
           ? this.ColorString("#EC7F5FFF", "  [BUSTED]")
           : this.ColorString("#70FF8EFF", "  [" + ((int)(this.itemData.quality * 100)).ToString() + "%]"));
     }

     public WeedObject Weed
     {
        get
        {
           return weed;
        }

        set
        {
           weed = value;
        }
     }
     /// <summary>
     /// Null when the pot's parent is not a SetupObject; WaterCapacity and GetBoostValue then use
     /// the pot's own values only.
     /// </summary>
     public SetupObject GrowSetup => this.parentBO as SetupObject;

     /// <summary>
     /// Only an intact pot with nothing planted can go back into the inventory.
     /// </summary>
     public override bool CanAddToInventory => !this.IsBusted && this.Weed == null;

     protected override void OnEnable()
     {
        base.OnEnable();
        // Registered on this game object, so only items used on this pot reach UseInventoryItem;
        // OnDisable removes the same handler.
        EventHandler.RegisterEvent<InventoryItem>(this.gameObject, "UseInventoryItem", this.UseInventoryItem);
     }

     protected override void OnDisable()
     {
        base.OnDisable();
        EventHandler.UnregisterEvent<InventoryItem>(this.gameObject, "UseInventoryItem", this.UseInventoryItem);
     }

     protected override void OnSetup(ItemData data)
     {
        base.OnSetup(data);

        // The mesh is picked from the loaded quality, and Break below repeats it for a pot that
        // ends up busted.
        meshes[0].enabled = data.quality > 0;
        meshes[1].enabled = data.quality <= 0;

        // Must be fetched before Break, because ApplyDamage reads it to copy quality into hit
        // points.
        destructible = GetComponent<Destructible>();

        // A pot loaded at zero or lower quality is flagged busted here. A pot with quality left
        // has its Destructible hit points matched to it.
        this.Break();

        // Rebuilds activeBoosts from the saved supplement list.
        this.RecalculateBoosts();
     }

     public float WaterCapacity
     {
        get
        {
           // With item capacity 10: a broken pot returns 5, an intact pot with no setup or a dry
           // setup returns 10, and an intact pot whose setup has 3 water left returns 3.
           if (GrowSetup == null || GrowSetup.WaterRemaining <= 0 || Data.quality <= 0)
              return (this.Data.Item as PotItem).WaterCapacity * (Data.quality <= 0 ? 0.5f : 1);
           else return GrowSetup.WaterRemaining;
        }
     }
     private void UseInventoryItem(InventoryItem item)
     {
        // Only an empty pot takes a strain, and only while the stack still has units.
        if (this.Weed == null && item.Item is StrainItem && item.Quantity > 0)
        {
           this.PlantWeed(item, 0.0f);
           // The interaction runs 0.05 s later and reads Weed at that time, so it relies on
           // PlantSeed having set Weed by then.
           SchedulerBase.Schedule(0.05f, () =>
           {
              Weed.Interact(character);
           });
        }
     }

     public void PlantWeed(InventoryItem inventoryItem, float delay = 0)
     {
        (this.Manager as PotManager).PlantSeed(this, inventoryItem.Item as StrainItem, delay);

        // One unit is consumed immediately, even when the planting itself is delayed.
        inventoryItem.Quantity--;
     }

     public void AddSupplement(InventoryItem inventoryItem, float delay = 0)
     {

        // The supplement lasts for its item's Capacity value in the same time units that
        // ReduceSupplementTimes subtracts.
        SupplementData sd = new SupplementData
        {
           Item = inventoryItem.Item,
           timeRemaining = (inventoryItem.Item as SupplementItem).GetRealValue(Value.Type.Capacity) * 1f
        };

        if ((inventoryItem.Item as SupplementItem).GetRealValue(Value.Type.CureMites) > 0 ||
            (inventoryItem.Item as SupplementItem).GetRealValue(Value.Type.CureMites2) > 0 ||
            (inventoryItem.Item as SupplementItem).GetRealValue(Value.Type.CureMold) > 0)
        {
           // Cure supplements never expire, because infinity minus any elapsed time stays
           // positive.
           sd.timeRemaining = float.PositiveInfinity;
        }

        SupplementObject so = null;
        // If the same item is already attached, its remaining time grows instead of a new
        // attachment being made, e.g. 30 left plus a new 20 gives 50.
        for (int i = 0; i < this.attachedObjects.Count; i++)
        {
           if (this.attachedObjects[i].itemData.Item == sd.Item)
           {
              so = this.attachedObjects[i] as SupplementObject;
              (so.itemData as SupplementData).timeRemaining += sd.timeRemaining;
           }
        }

        if (so == null)
        {
           so = this.Manager.InstantiateAttachment(this, sd, this.transform).GetComponent<SupplementObject>();
        }

        // One unit is consumed whether the time was extended or a new attachment was made.
        inventoryItem.Quantity--;

        GameObject sup = (inventoryItem.Item as SupplementItem).supplementFX;
        // Without an effect prefab the method returns here, which also skips handing the
        // supplement to the weed below.
        if (sup == null)
           return;

        // The effect targets the setup's interactor first, then the weed's, then the pot's own
        // character.
        var interacted = Weed != null ? Weed.InteractedBy : this.character;
        if (GrowSetup != null && GrowSetup.InteractedBy != null)
           interacted = GrowSetup.InteractedBy;

        if (delay > 0)
        {
           SchedulerBase.Schedule(delay, () =>
           {
              ShowSupplementFX(interacted, sup, so);
           });
        }
        else
        {
           ShowSupplementFX(interacted, sup, so);
        }
        // The weed receives the new SupplementData, not the one extended on an existing
        // attachment.
        if (this.Weed != null)
        {
           this.Weed.AddSupplement(sd);
        }
     }

     private void ShowSupplementFX(GameObject character, GameObject sup, SupplementObject so)
     {

        // No effect is spawned without a character or when the game's quality setting is 0.
        // Otherwise it appears one unit above the character.
        if (character == null)
           return;
        if (Singleton<GameSettingManager>.Instance.Quality > 0)
           PathologicalGames.PoolManager.Pools[supplementPool].Spawn(sup)
              .GetComponent<SupplementFX>().Init(character.transform.position + Vector3.up, so);
     }

     public void ReduceQuality(float time)
     {
        if (this.Data == null)
        {
           Debug.Log(this.name + " data is null");
           return;
        }

        // Quality falls by time divided by the item's Durability, e.g. 25 time on durability 100
        // removes 0.25.
        this.Data.quality -= time / (this.Data.Item as ShopItem).GetRealValue(Value.Type.Durability);

        this.Break();
     }

     private void Break()
     {
        if (this.Data == null)
           return;

        // Hit points are synced on every call, while the busting block below runs only once
        // because of the IsBusted guard.
        ApplyDamage();
        if (this.Data.quality <= 0 && !this.IsBusted)
        {
           this.IsBusted = true;
           MasterAudio.PlaySound3DAtTransformAndForget("potBreak", this.transform);
           if (weed != null)
           {
              // A busted pot drains the planted weed's water to zero.
              weed.Data.waterRemaining = 0;
           }
           meshes[0].enabled = false;
           meshes[1].enabled = true;
        }
     }

     private void ApplyDamage()
     {
        // The comparison skips the write and the zero-amount ApplyDamage call when hit points
        // already equal the quality.
        if (destructible != null && (destructible.currentHitPoints != Data.Quality))
        {
           destructible.currentHitPoints = Data.Quality;
           destructible.ApplyDamage(0.0f);
        }
     }

     protected override void OnRemove()
     {
     }

     public override void OnChildAttached(BO childBO)
     {
        base.OnChildAttached(childBO);

        // Keeps the saved supplement list in step with attached children, without duplicates.
        if (!this.Data.supplements.Contains(childBO.itemData))
           Data.supplements.Add(childBO.itemData as SupplementData);
        RecalculateBoosts();
     }

     public override void OnChildDetached(BO childBO)
     {
        base.OnChildDetached(childBO);

        if (Data.supplements.Contains(childBO.itemData))
           Data.supplements.Remove(childBO.itemData as SupplementData);

        RecalculateBoosts();
     }

     public void ReduceSupplementTimes(float timePassed)
     {
        // Counts down from the end, so removing entries during the loop does not shift the ones
        // not yet visited.
        for (int i = Data.supplements.Count - 1; i >= 0; i--)
        {
           var sup = Data.supplements[i];
           sup.timeRemaining -= timePassed;
           if (sup.timeRemaining <= 0)
           {
              RemoveEmptySupplement(sup);
           }
        }
     }

     private void RemoveEmptySupplement(SupplementData sup)
     {
        // Destroys only the first attachment with the same item; this method does not remove the
        // list entry.
        var so = attachedObjects.FirstOrDefault(a => a.itemData.Item == sup.Item);
        if (so != null)
        {
           Destroy(so.gameObject);
        }
     }

     public void RecalculateBoosts()
     {
        // Six boost types are rebuilt, and the weed is refreshed afterwards so it sees the new
        // totals.
        CalculateBoost(Value.Type.BoostYield);
        CalculateBoost(Value.Type.BoostGrow);
        CalculateBoost(Value.Type.BoostQuality);
        CalculateBoost(Value.Type.PreventMites);
        CalculateBoost(Value.Type.PreventMites2);
        CalculateBoost(Value.Type.PreventMold);

        if (Weed != null)
        {
           Weed.OnDataChanged();
        }
     }

     public void CalculateBoost(Value.Type boostType)
     {
        int val = 0;
        Value type = null;
        for (int i = 0; i < Data.supplements.Count; i++)
        {
           SupplementData supData = Data.supplements[i];
           ItemValue boostValue = (supData.Item as ShopItem).GetValue(boostType);
           // Sums the value across every supplement that still has time left, e.g. two supplements
           // with 10 and 5 give 15; expired ones are skipped.
           if (boostValue != null && supData.timeRemaining > 0)
           {
              type = boostValue.valueType;
              val += boostValue.value;
           }
        }

        // If no live supplement carries this boost, any old entry for the type is dropped.
        if (type != null)
        {
           UpdateBoostValue(type, val);
        }
        else
        {
           if (activeBoosts.ContainsKey(boostType))
              activeBoosts.Remove(boostType);
        }
     }

     private void UpdateBoostValue(Value valueType, int value)
     {
        Value.Type t = valueType.type;
        if (activeBoosts.ContainsKey(t))
        {
           // A sum of zero or less removes the entry, or adds nothing if there was none.
           if (value > 0)
              activeBoosts[t].boostAmount = value;
           else
              activeBoosts.Remove(t);
        }
        else
        {
           if (value > 0)
           {
              activeBoosts.Add(t, new BoostData
              {
                 valueType = valueType,
                 boostAmount = value
              });
           }
        }
     }

     public int GetBoostValue(Value.Type boostType)
     {
        BoostData data = null;
        int val = 0;
        // Pot boost plus setup boost, e.g. 15 + 5 = 20, or 0 when neither has one.
        activeBoosts.TryGetValue(boostType, out data);
        if (data != null)
        {
            val += data.boostAmount;
        }
        if (GrowSetup != null)
        {
           val += GrowSetup.GetBoostValue(boostType);
        }

        return val;
     }
  }
}
