/*
 * A shared reference asset that links the main game systems. It also owns the current GameData,
 * which is read from and written to VSS under the key "GD".
 */
using System;
using UnityEngine;


namespace almost.WF {
	[CreateAssetMenu(fileName = "MainReferences", menuName = "WeedFactory/MainReferences", order = 1)]
	public class MR : ScriptableObject {
		public WFDB db;
		public SimpleInventory inventory;
		public Camera camera;
		public WeedFactory game;
		public ShelfManager shelfManager;
		public ProductManager productManager;
		public ProductUnlockTracker productUnlock;
		[SerializeField] private GameData data;
		public GameData Data {
			get {
				// Loads lazily on first access. If nothing is stored under "GD", a fresh GameData
				// is used.
				if(data == null) data = VSS.Get<GameData>("GD", new GameData());
				return data;
			}
			set {
				data = value;
			}
		}
        public DateTime Time
        {
            get
            {
                // Each read returns the current UTC time. Nothing is cached.
                return DateTime.UtcNow;
            }
        }

        public void LoadData()
        {
            // Replaces the in-memory data with the stored copy, discarding any unsaved changes.
            Data = VSS.Get<GameData>("GD", new GameData());
        }
        public void SaveData()
        {
            VSS.Set<GameData>("GD", Data);
        }
    }
}
