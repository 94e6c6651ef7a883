/*
 * A ListAdapter of category tabs that stores the parent object its holders use for events,
 * rebuilds holders in Setup, and lets Rewired player 0 step the active tab with Prev Cat and Next
 * Cat while inputEnabled is set.
 */
using System.Collections.Generic;
using Rewired;
using UnityEngine;
using almost;

public class CategoryTabListV3 : ListAdapter<Category>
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
        // This reselects the current index, resending deselect and select to that holder; the
        // fallback is index 0.
        if (Data.Count >= activeIndex)
        {
            SetActiveIndex(activeIndex);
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
            // The player is fetched only after Rewired is ready, and input starts on the next
            // frame.
            if (ReInput.isReady) m_Player = ReInput.players.GetPlayer(0);
            return;
        }

        if (m_Player.GetButtonDown("Prev Cat"))
        {
            // Out-of-range steps are dropped by SetActiveIndex, so the ends do not wrap.
            SetActiveIndex(activeIndex - 1);
        }
        if (m_Player.GetButtonDown("Next Cat"))
        {
            SetActiveIndex(activeIndex + 1);
        }
    }
}
