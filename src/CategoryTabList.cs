/*
 * A ListAdapter of category tabs with controller shortcuts. Setup stores the parent object that
 * the tab holders use as their event channel and then rebuilds the holders. While inputEnabled is
 * set, the Prev Cat and Next Cat buttons of Rewired player 0 step the active tab.
 */
using System.Collections.Generic;
using Rewired;
using UnityEngine;
using almost;

public class CategoryTabList : ListAdapter<Category>
{

    private Player m_Player;
    public bool inputEnabled;

    public GameObject parentObject { get; set; }
    public void Setup(GameObject parentGO, List<Category> list)
    {
        m_Player = ReInput.players.GetPlayer(0);
        parentObject = parentGO;
        Data = list;
        RegenerateHolders();
    }

    public void PreviousIndex()
    {
        // This reselects the stored index, which sends OnSelected false and then true to that
        // holder; if activeIndex is past Data.Count it falls back to the first tab.
        if (Data.Count >= activeIndex)
        {
            SetActiveIndex(activeIndex);
        }
        else
        {
            SetActiveIndex(0);
        }
    }
    public void SetCatIndex(Category cat)
    {
        // A category that is not in the list selects the first tab instead.
        if (Data.Contains(cat))
        {
            SetActiveIndex(Data.IndexOf(cat));
        }
        else
        {
            SetActiveIndex(0);
        }
    }

    private void Update()
    {

        if (!inputEnabled) return;
        if (m_Player == null)
        {
            // If the player is still missing, it is fetched once Rewired reports ready, and
            // buttons are read from the next frame.
            if (ReInput.isReady) m_Player = ReInput.players.GetPlayer(0);
            return;
        }

        if (m_Player.GetButtonDown("Prev Cat"))
        {
            // There is no wrap-around: stepping before the first or past the last tab is ignored
            // by SetActiveIndex.
            SetActiveIndex(activeIndex - 1);
        }
        if (m_Player.GetButtonDown("Next Cat"))
        {
            SetActiveIndex(activeIndex + 1);
        }
    }
}
