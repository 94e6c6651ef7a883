/*
 * Swaps the background sprite whenever a shelf is added, picking it from the database by the
 * number of active shelves.
 */
using almost.WF;
using com.ootii.Messages;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class BackgroundManager : MonoBehaviour
{
    public MR mr;
    public Image backgroundImage;

    private void OnEnable()
    {
        MessageDispatcher.AddListener("onNewShelfAdded", OnShelfAdded);
    }

    private void OnDisable()
    {
        MessageDispatcher.RemoveListener("onNewShelfAdded", OnShelfAdded);
    }

    private void OnShelfAdded(IMessage rMessage)
    {
        ShelfManager sender = rMessage.Sender as ShelfManager;
        int shelfCount = sender.ActiveShelfCount;

        // Backgrounds below the shelf count are applied in rising level order, so the highest
        // wins: with 4 shelves and levels 0, 2 and 5, the level-2 sprite stays; if none match, the
        // sprite is unchanged.
        foreach (ShelfItem background in mr.db.backgrounds.FindAll(b => b.level < shelfCount).OrderBy(b => b.level))
        {
            backgroundImage.sprite = background.sprite;
        }

    }
}
