/*
 * Limits how often trash is spawned. GenerateTrash broadcasts a "GenerateTrash" event carrying
 * this generator at most once per cooldown. TrashSpot listeners do the spawning, using GetTrash
 * and raycastLayers. A broadcast is attempted at Start and whenever the player's OnShopChanged
 * reports a real shop.
 */
using Opsive.Shared.Events;
using Opsive.Shared.Game;
using Opsive.UltimateCharacterController.StateSystem;
using UnityEngine;


namespace almost
{
    public class TrashGenerator : MonoBehaviour
    {
        public LayerMask raycastLayers;

        public TrashDB trashDB;

        /// <summary>
        /// Cooldown is in seconds of Time.time.
        /// </summary>
        public float cooldown = 300;
        /// <summary>
        /// Starting at negative infinity lets the first call always pass the cooldown check.
        /// </summary>
        public float lastGen = Mathf.NegativeInfinity;
        private void Start()
        {
            GenerateTrash();
            EventHandler.RegisterEvent<Shop>(Singleton<Main>.Instance.Player, "OnShopChanged", OnShopChanged);
        }
        private void OnDestroy()
        {
            EventHandler.UnregisterEvent<Shop>(Singleton<Main>.Instance.Player, "OnShopChanged", OnShopChanged);
        }

        private void OnShopChanged(Shop shop)
        {
            if(shop != null && !shop.notAshop)
            {
                GenerateTrash();
            }
        }

        public void GenerateTrash()
        {
            if(Time.time - lastGen > cooldown)
            {
                lastGen = Time.time;
                EventHandler.ExecuteEvent("GenerateTrash", this);
            }
        }
        public GameObject GetTrash()
        {
            // Random.Range with ints excludes the maximum, so any list entry can be picked.
            return trashDB.trashList[Random.Range(0, trashDB.trashList.Count)];
        }
    }
}
