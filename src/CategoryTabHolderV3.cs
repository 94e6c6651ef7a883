/*
 * A category tab that maps its selection state onto a Toggle, with invertedTab choosing the
 * polarity, and shows the category name as stored in a hover hint. Tabs talk through the
 * CategoryTabList's parent object: OnSelected raises OnChangeCategory there, and OnCategoryChanged
 * from that object switches every tab of the same category type on or off. It must be initialized
 * by a CategoryTabList adapter, since the parent is reached through that cast.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using UnityEngine.EventSystems;
using TMPro;
using Opsive.Shared.Events;
using almost;
using EventHandler = Opsive.Shared.Events.EventHandler;

public class CategoryTabHolderV3 : ItemHolder<Category>, IPointerEnterHandler, IPointerExitHandler
{
    public Image categoryIcon;
    public Toggle toggle;
    public GameObject hintBubble;
    public Text hintText;
    public bool invertedTab;

    private Action<CategoryTab> onSelected;
    private bool isSelected;

    public override void OnInit(ListAdapter<Category> listAdapter, Category item)
    {
        base.OnInit(listAdapter, item);
        // Removing the handler before adding it prevents a double subscription when a holder is
        // initialized again.
        EventHandler.UnregisterEvent<Category>((listAdapter as CategoryTabList).parentObject, "OnCategoryChanged", OnCategoryChanged);
        EventHandler.RegisterEvent<Category>((listAdapter as CategoryTabList).parentObject, "OnCategoryChanged", OnCategoryChanged);
    }

    private void OnEnable()
    {
        var tabList = listAdapter as CategoryTabList;
        // Until OnInit supplies the adapter there is nothing to subscribe to, so enabling the
        // object early is a no-op.
        if (tabList == null)
        {
            return;
        }
        EventHandler.UnregisterEvent<Category>(tabList.parentObject, "OnCategoryChanged", OnCategoryChanged);
        EventHandler.RegisterEvent<Category>(tabList.parentObject, "OnCategoryChanged", OnCategoryChanged);
    }

    private void OnDisable()
    {
        EventHandler.UnregisterEvent<Category>((listAdapter as CategoryTabList).parentObject, "OnCategoryChanged", OnCategoryChanged);
    }

    private void OnCategoryChanged(Category cat)
    {
        // Categories of another categoryType, a null category or a holder without an item are
        // ignored.
        if (cat == null || item == null || item.categoryType != cat.categoryType)
        {
            return;
        }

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
        hintText.text = item.CategoryName;
    }
    public override void OnSelected(bool isSelected)
    {
        base.OnSelected(isSelected);
        if (isSelected)
        {
            // The selection is broadcast on the parent, and the visuals are updated straight away
            // through Select.
            EventHandler.ExecuteEvent<Category>((listAdapter as CategoryTabList).parentObject, "OnChangeCategory", item);
        }
        Select(isSelected);
    }

    public void OnClick()
    {
        OnSelected(true);
    }

    public void Select(bool isSelect)
    {
        isSelected = isSelect;

        // With invertedTab false the toggle is on when the tab is not selected (selected gives
        // isOn false); setting invertedTab makes selected give isOn true.
        if (invertedTab)
        {
            toggle.isOn = isSelected;
        }
        else
        {
            toggle.isOn = !isSelected;
        }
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
