/*
 * A generic list view that keeps Data, the items, aligned index for index with holders, the
 * ItemHolder components under content. RegenerateHolders rebuilds the views, either at once or one
 * per instantiateDelay seconds through a coroutine. With usePool, poolSize holders are made up
 * front and are later hidden and reused instead of destroyed. Selection lives in activeIndex:
 * SetActiveIndex deselects the old holder, fires OnActiveChanged on a change and then selects the
 * new one. Subclasses fill Data and call RegenerateHolders, or use SetItems, AddItem and
 * RemoveItem.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

public class ListAdapter<IT> : MonoBehaviour
{
    [Header("List Adapter Settings")]
    public float instantiateDelay; //delay for slow instantiate
    public bool usePool;
    public int poolSize; // pool size
    public RectTransform content;
    public GameObject holderPrefab;

    [HideInInspector]
    public List<IT> Data = new List<IT>(); // list of actual items
    public List<ItemHolder<IT>> holders = new List<ItemHolder<IT>>(); // list of reusable item holders

    protected int activeIndex { get; set; }

    private bool poolReady;

    private void SetupPool()
    {
        // The pool is built only once; later regenerations reuse the same holders.
        if (poolReady) return;
        for (int i = 0; i < poolSize; i++)
        {
            InstantiateHolder(default(IT), i);
        }
        poolReady = true;
    }

    protected void RegenerateHolders()
    {

        if (usePool && !poolReady) SetupPool();

        // Stops a delayed build still running from an earlier call, so two coroutines do not both
        // fill holders.
        StopCoroutine("HolderRoutine");

        // Clear out the holders.
        for (int i = 0; i < holders.Count; ++i)
        {
            // Pooled holders are only hidden and kept in the list; unpooled ones are destroyed,
            // and the list is cleared below.
            if (usePool && holders[i] != null)
            {
                holders[i].SetActive(false);
            }
            else if (!usePool && holders[i] != null)
            {
                holders[i].Destroy();
            }

        }

        if (!usePool) holders.Clear();

        // Only a delay of exactly zero builds synchronously; any other value starts the coroutine.
        if (instantiateDelay == 0)
        {
            for (int i = 0; i < Data.Count; i++)
            {
                InstantiateHolder(Data[i], i);
            }
        }
        else
        {
            StartCoroutine("HolderRoutine");
        }
    }

    private IEnumerator HolderRoutine()
    {
        for (int i = 0; i < Data.Count; i++)
        {
            InstantiateHolder(Data[i], i);
            // For example, 5 items with a delay of 0.1 appear one by one over about half a second.
            yield return new WaitForSeconds(instantiateDelay);
        }
    }

    protected void RefreshHolder(int index)
    {
        if (index >= 0 && index < holders.Count)
        {
            var holder = holders[index];
            if (holder != null)
            {
                holder.SetActive(true);
                holder.RefreshViews();
            }
        }
    }

    protected void RefreshHolders()
    {
        for (int i = 0; i < holders.Count; ++i)
        {
            holders[i].RefreshViews();
        }
    }

    protected void InstantiateHolder(IT data)
    {
        // This assumes the item was already appended to Data, so its holder goes at the last
        // index.
        InstantiateHolder(data, Data.Count - 1);
    }


    protected void InstantiateHolder(IT data, int index)
    {
        ItemHolder<IT> holder;
        // A pooled slot at this index is reused in place. Otherwise a new holder is inserted at
        // the same list index and sibling position, so Data, holders and on-screen order stay
        // aligned.
        if (usePool && index < holders.Count) holder = holders[index];
        else
        {
            holder = Instantiate(holderPrefab).GetComponent<ItemHolder<IT>>();
            holder.transform.SetParent(content);
            holder.transform.localScale = Vector3.one;
            // The holder takes the adapter's parent rotation and starts at the content's origin at
            // unit scale.
            holder.transform.rotation = transform.parent.rotation;
            holder.transform.localPosition = Vector3.zero;
            holder.transform.SetSiblingIndex(index);

            holders.Insert(index, holder);
        }
        holder.OnInit(this, data);
    }

    public int GetHolderIndex(ItemHolder<IT> holder)
    {
        return holders.IndexOf(holder);
    }

    public int GetItemIndex(IT item)
    {
        return Data.IndexOf(item);
    }

    public virtual void SetActiveIndex(int index)
    {
        // Out-of-range indices are ignored, including -1 from GetHolderIndex for a holder that is
        // not in the list.
        if (index < 0 || index >= Data.Count || index >= holders.Count) return;

        // Notify the item that is going to be inactive.
        if (activeIndex >= 0 && activeIndex < Data.Count && activeIndex < holders.Count && holders[activeIndex] != null)
        {
            // The current holder is always told it was deselected, even when index equals
            // activeIndex, so reselecting the same index sends false and then true.
            holders[activeIndex].OnSelected(false);
        }

        // Change status
        if (activeIndex != index)
        {
            // OnActiveChanged fires only when the index actually changes.
            activeIndex = index;
            OnActiveChanged(activeIndex);
        }
        // Notify the item that has been activated.
        if (activeIndex < Data.Count && holders[activeIndex] != null)
        {
            holders[activeIndex].OnSelected(true);
        }
    }

    public virtual void SetActiveHolder(ItemHolder<IT> holder)
    {
        SetActiveIndex(GetHolderIndex(holder));
    }

    public virtual void OnActiveChanged(int index)
    {

    }

    public virtual void SetItems(List<IT> data)
    {
        Data = data;

        RegenerateHolders();
    }

    public virtual void AddItem(IT item)
    {
        // An item that is already in Data is not added again.
        if (!Data.Contains(item)) Data.Add(item);
        InstantiateHolder(item);
    }

    public virtual void RemoveItem(IT item)
    {
        if (!Data.Contains(item)) return;

        int index = Data.IndexOf(item);
        Data.Remove(item);

        if (usePool)
        {
            // When pooled, the holder moves to the end of holders and of the sibling order and is
            // hidden, so the remaining holders shift down to match Data's new indices.
            ItemHolder<IT> holder = holders[index];
            holders.RemoveAt(index);
            holders.Add(holder);

            holder.SetActive(false);
            holder.transform.SetAsLastSibling();

        }
        else if (index < holders.Count && index >= 0)
        {
            //When the holders are destroyed, they don't disappear until end of frame.
            holders[index].Destroy();
            holders.RemoveAt(index);
        }

        // If the removed item was last, for example index 4 of 5, selection moves to the new last
        // index 3; removing the only item leaves -1 and nothing is selected. Otherwise the same
        // index now holds the next item and OnActiveChanged reports it.
        if (index >= Data.Count)
        {
            index--;

            if (index > -1)
            {
                SetActiveIndex(index);
            }
        }
        else
        {
            OnActiveChanged(index);
        }
    }

    public virtual void RefreshItem(IT item)
    {
        int index = Data.IndexOf(item);
        // Items that are not in Data are ignored.
        if (index != -1) RefreshHolder(index);
    }
}
