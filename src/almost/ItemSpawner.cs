/*
 * Turns three global events into streams of physical items dropped around the player:
 * "SpawnBlunts" and "SpawnDildos" take a count, and "SpawnItems" takes a count and an item name.
 * Each handler clamps the count, resolves one item definition before the loop, and schedules one
 * spawn per unit 0.05 seconds apart, so a burst arrives over time rather than in a single frame.
 * Each scheduled callback reads the player's transform when it fires and instantiates the item's
 * prefab above and in front of the player with a random rotation. When the prefab has the expected
 * component, the callback initialises it with no shop and quality 1 and lets it fall with physics.
 */
using System.Linq;
using Opsive.Shared.Game;
using UnityEngine;
using EventHandler = Opsive.Shared.Events.EventHandler;

namespace almost
{
    public class ItemSpawner : MonoBehaviour
    {
        /// <summary>
        /// These subscriptions are the only way in: nothing in this class calls the handlers
        /// directly, so a spawn happens only when other code raises one of the events.
        /// </summary>
        private void Awake()
        {
            EventHandler.RegisterEvent<int>("SpawnBlunts", SpawnBlunts);
            // The event name and the handler name are spelled differently, so callers must raise
            // "SpawnDildos" with a single int.
            EventHandler.RegisterEvent<int>("SpawnDildos", SpawnDidlos);
            EventHandler.RegisterEvent<int, string>("SpawnItems", SpawnItems);
        }

        private void SpawnBlunts(int number)
        {
            // Because of the clamp, a request of 0 or a negative number still spawns one joint,
            // and anything above 50 spawns 50.
            var count = Mathf.Clamp(number, 1, 50);
            BI item = Singleton<DB>.Instance.GetItem("Joint 2");
            if (item != null)
            {
                for (var i = 0; i < count; i++)
                {
                    Debug.Log("Spawning blunts " + i);
                    // Callback i fires after 0.05 × i seconds, so a full batch of 50 is spread
                    // over about 2.45 seconds. Every callback shares the item resolved above.
                    SchedulerBase.Schedule(0.05f * i, () =>
                    {
                        var player = Singleton<Main>.Instance.Player.transform;
                        // Spawn point: two units up, one unit along the player's facing, plus a
                        // random offset inside a sphere of radius 2, so the items scatter instead
                        // of stacking.
                        var go = Instantiate(item.Prefab, player.position + Vector3.up * 2f + Random.insideUnitSphere * 2f + player.forward, Random.rotation);
                        var joint = go.GetComponent<JointObject>();
                        if (joint != null)
                        {
                            // A prefab without JointObject is left in the scene with no
                            // initialisation and no physics drop.
                            joint.Init((Shop)null, new ItemData { Item = item, position = go.transform.position, rotation = go.transform.rotation, quality = 1f }, null);
                            joint.DropWithPhysics();
                        }
                    });
                }
            }
        }

        private void SpawnDidlos(int number)
        {
            // The cap here is 25, half that of the other two handlers.
            var count = Mathf.Clamp(number, 1, 25);
            // The int overload of Random.Range excludes its upper bound, so the variant is 1 to 6.
            // It is drawn once per call, so every item in one burst is the same variant.
            var variant = Random.Range(1, 7);
            BI item = Singleton<DB>.Instance.GetItem("Dildo" + variant);
            if (item != null)
            {
                for (var i = 0; i < count; i++)
                {
                    Debug.Log("Spawning dildos " + i);
                    SchedulerBase.Schedule(0.05f * i, () =>
                    {
                        var player = Singleton<Main>.Instance.Player.transform;
                        // Scatter is wider than for joints (radius 3), and the forward push is
                        // only half a unit.
                        var go = Instantiate(item.Prefab, player.position + Vector3.up * 2f + Random.insideUnitSphere * 3f + player.forward * 0.5f, Random.rotation);
                        var merch = go.GetComponent<MerchObject>();
                        if (merch != null)
                        {
                            merch.Init((Shop)null, new ItemData { Item = item, position = go.transform.position, rotation = go.transform.rotation, quality = 1f }, null);
                            (merch.m_Movable as MovableCarry).DropWithPhysics(true);
                            (merch.m_Movable as MovableCarry).CancelPhysics(2f);
                            // Each item gets its own lifetime from the int Random.Range, 5 to 14
                            // inclusive.
                            merch.gameObject.AddComponent<TimedDespawner>().Setup(Random.Range(5, 15));
                        }
                    });
                }
            }
        }

        private void SpawnItems(int number, string itemName)
        {
            var count = Mathf.Clamp(number, 1, 50);
            // Takes the first item whose ItemName equals the text exactly, including case and
            // spaces. An unknown name leaves item null, and nothing spawns and nothing is
            // reported.
            BI item = Singleton<DB>.Instance.dataBase.GetAllItems().FirstOrDefault(x => x.ItemName == itemName);
            if (item != null)
            {
                for (var i = 0; i < count; i++)
                {
                    SchedulerBase.Schedule(0.05f * i, () =>
                    {
                        var player = Singleton<Main>.Instance.Player.transform;
                        // The spawn point is three units up, one more than in the other handlers.
                        var go = Instantiate(item.Prefab, player.position + Vector3.up * 3f + Random.insideUnitSphere * 2f + player.forward, Random.rotation);
                        var merch = go.GetComponent<MerchObject>();
                        if (merch != null)
                        {
                            merch.Init((Shop)null, new ItemData { Item = item, position = go.transform.position, rotation = go.transform.rotation, quality = 1f }, null);
                            // The physics drop happens only when the spawned object itself carries
                            // a MovableCarry; otherwise the item stays where it was instantiated.
                            var carry = go.GetComponent<MovableCarry>();
                            if (carry != null)
                            {
                                carry.DropWithPhysics(true);
                                carry.CancelPhysics(2f);
                            }
                        }
                    });
                }
            }
        }
    }
}
