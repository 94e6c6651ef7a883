/*
 * Serializable slot that saves only the shelf ID and looks the item up lazily through WFDB.
 */
using System;
using UnityEngine;
using wf = almost.WF;

[System.Serializable]
public class ShelfData
{
    public int shelfNo;
    public string _shelfID;

    [NonSerialized]
    private wf.ShelfItem _shelf;

    public wf.ShelfItem Shelf {
        get {
            // An empty ID returns null even if _shelf holds a value. A lookup attempted before
            // WFDB is ready returns null and is retried on the next access.
            if (!string.IsNullOrEmpty(_shelfID)) {
                if (_shelf == null && wf.WFDB.isReady) {
                    _shelf = wf.WFDB.GetItem<wf.ShelfItem>(_shelfID);
                }
                return _shelf;
            } else {
                return null;
            }
        }
        set {
            _shelf = value;
            _shelfID = value ? value.ID : "";
        }
    }

    public wf.ProductData productData;
}
