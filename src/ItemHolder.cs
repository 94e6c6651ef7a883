/*
 * Base class for a view of one item inside a ListAdapter. OnInit binds the adapter and item, hides
 * the object when the item is null and otherwise activates it and calls the overridable
 * RefreshViews. OnClick asks the adapter to make this holder the active one.
 */
using UnityEngine;
using System;


public abstract class ItemHolder<IT> : MonoBehaviour
{
    protected ListAdapter<IT> listAdapter;
    public IT item { get; set; }
    public virtual void Awake()
    {

    }

    // setting item 
    public virtual void OnInit(ListAdapter<IT> listAdapter, IT item)
    {
        this.listAdapter = listAdapter;
        this.item = item;
        // Pools create holders with default(IT); for reference types that is null, so those
        // holders stay hidden until real data arrives.
        if (item == null)
        {
            gameObject.SetActive(false);
        }
        else
        {
            
            gameObject.SetActive(true);
            RefreshViews(item);
        }
    }

    // setting item then run refresh
    private void RefreshViews(IT item)
    {
        this.item = item;
        RefreshViews();
    }
    public virtual void RefreshViews()
    {

    }

    public virtual void OnSelected(bool isSelected)
    {

    }

    public virtual void SetActive(bool isActive)
    {
        gameObject.SetActive(isActive);
    }

    public virtual void Destroy()
    {
        if (gameObject != null)
        {
            // Outside play mode DestroyImmediate is used, because Destroy is not allowed in edit
            // mode.
            if (Application.isPlaying) UnityEngine.Object.Destroy(gameObject);
            else UnityEngine.Object.DestroyImmediate(gameObject);
        }
    }

    public virtual void OnClick()
    {
        // The adapter finds this holder's index and runs its normal deselect and select sequence.
        listAdapter.SetActiveHolder(this);
    }

}
