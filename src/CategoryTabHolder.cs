/*
 * A category tab that follows the shared category selection. Clicking it raises OnChangeCategory
 * on the list's parent object. Every tab listens for OnCategoryChanged on that same object and
 * switches its toggle and icon tint on or off. The parent is reached by casting the adapter to
 * CategoryTabList, so only such a list can initialize it. Hovering shows a hint bubble with the
 * category name in upper case.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using UnityEngine.EventSystems;
using TMPro;
using Opsive.Shared.Events;
using almost;
using EventHandler = Opsive.Shared.Events.EventHandler;

public class CategoryTabHolder : ItemHolder<Category>, IPointerEnterHandler, IPointerExitHandler
{
    public Image categoryIcon;
    public Toggle toggle;
    public GameObject hintBubble;
    public Text hintText;
    private Action<CategoryTab> onSelected;

    protected bool isSelected;
    

    public override void OnInit(ListAdapter<Category> listAdapter, Category item)
    {
        base.OnInit(listAdapter, item);
        // Unregistering first keeps a holder that is initialized again, for example from a pool,
        // from being subscribed twice.
        EventHandler.UnregisterEvent<Category>((listAdapter as CategoryTabList).parentObject, "OnCategoryChanged", OnCategoryChanged);
        EventHandler.RegisterEvent<Category>((listAdapter as CategoryTabList).parentObject, "OnCategoryChanged", OnCategoryChanged);
    }

    private void OnEnable()
    {
        // Before OnInit there is no adapter and so no parent to subscribe to; OnInit does the
        // registration then.
        if (listAdapter == null) return;
        var parent = (listAdapter as CategoryTabList).parentObject;
        EventHandler.UnregisterEvent<Category>(parent, "OnCategoryChanged", OnCategoryChanged);
        EventHandler.RegisterEvent<Category>(parent, "OnCategoryChanged", OnCategoryChanged);
    }

    private void OnDisable()
    {
        EventHandler.UnregisterEvent<Category>((listAdapter as CategoryTabList).parentObject, "OnCategoryChanged", OnCategoryChanged);
    }

    private void OnCategoryChanged(Category cat)
    {
        // Only categories of this tab's own categoryType are handled; a null category or a holder
        // without an item is ignored.
        if (cat == null || item == null || item.categoryType != cat.categoryType)
        {
            return;
        }

        // The tab holding the changed category turns on and its siblings of the same type turn
        // off.
        if (cat == item)
        {
            Select(true);
        }
        else
        {
            Select(false);
        }
    }
    public override void RefreshViews()
    {
        base.RefreshViews();
        categoryIcon.sprite = item.icon;
        hintText.text = item.CategoryName.ToUpper();
    }
    public override void OnSelected(bool isSelected)
    {
        base.OnSelected(isSelected);
        if (isSelected)
        {
            // Only a selection is broadcast; a deselection just updates this tab's visuals.
            EventHandler.ExecuteEvent<Category>((listAdapter as CategoryTabList).parentObject, "OnChangeCategory", item);
        }
        Select(isSelected);
    }

    public void OnClick()
    {
        OnSelected(true);
    }

    public virtual void Select(bool isSelect)
    {
        isSelected = isSelect;
        // The toggle is written only when it differs, and the icon tint is taken from the toggle's
        // selected or normal color so it matches the toggle.
        if (toggle.isOn != isSelected) toggle.isOn = isSelect;

        categoryIcon.color = isSelected ? toggle.colors.selectedColor : toggle.colors.normalColor;
    }
    public void OnPointerEnter(PointerEventData eventData)
    {
        hintBubble.SetActive(true);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        hintBubble.SetActive(false);
    }
}
