/*
 * Runs once when the game is ready, unless the saved "RF" flag is false (it defaults to true). One
 * second later, each RollerObject and PackerObject in the scene is checked. If the DecoManager
 * holds a data entry for the matching item, that entry is removed, the item is added back to the
 * shop inventory and the object is destroyed.
 */
using System.Collections.Generic;
using UnityEngine;
using Opsive.Shared.Events;
using System.Linq;
using Opsive.Shared.Game;

namespace almost
{
    public class RollerFix : MonoBehaviour
    {
        public BI roller;
        public BI packer;
        public DecoManager man;
        private void Awake()
        {
            EventHandler.RegisterEvent("OnGameReady", FixIt);
        }

        void FixIt()
        {
            // Unregistering first makes the fix run at most once per instance.
            EventHandler.UnregisterEvent("OnGameReady", FixIt);
            // The condition governs only the Schedule call.
            if(ASS.Load("", "RF", true))
            SchedulerBase.Schedule(1, () =>
            {
                foreach (var rl in Object.FindObjectsOfType<RollerObject>())
                {
                    var data = man.dataList.FirstOrDefault(x => x.Item == roller);
                    // One data entry is removed per object found; objects without a remaining
                    // entry are left in place.
                    if (data != null)
                    {
                        man.dataList.Remove(data);
                        man.shop.shopInventory.Add(roller, 100, 1);
                        Destroy(rl.gameObject);
                    }
                }
                foreach (var rl in Object.FindObjectsOfType<PackerObject>())
                {
                    var data = man.dataList.FirstOrDefault(x => x.Item == packer);
                    if (data != null)
                    {
                        man.dataList.Remove(data);
                        man.shop.shopInventory.Add(packer, 100, 1);
                        Destroy(rl.gameObject);
                    }
                }
            });
        }
    }

}
