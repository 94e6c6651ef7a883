/*
 * Turns Twitch events into NPCs. On Awake it subscribes to viewer-joined, new-sub, resub and
 * pull-up events. Each handler spawns from its own pool at a spawn position, names the NPC after
 * the user and shows that name above it. Viewers and subscribers become NPCCustomers with random
 * stats, are forced into the shop and get a Twitch deal sized by player level. Pull-ups come from
 * the thief pool and are sent to the entrance of shops[1].
 */
using System.Collections.Generic;
using UnityEngine;
using Opsive.Shared.Events;
using TwitchConnect;
using Opsive.UltimateCharacterController.StateSystem;

namespace almost
{
    public class TwitchViewerSpawner : MonoBehaviour
    {
        public NPCPool viewerPool;
        public NPCPool followerPool;
        public NPCPool thiefPool;

        /// <summary>
        /// Usernames already spawned; a viewer spawns at most once for this component's lifetime.
        /// </summary>
        public List<string> spawnedViewers = new List<string>();
        public List<int> spawnedFollowers = new List<int>();

        public int baseViewerQuantity = 5;
        public int baseSubQuantity = 15;

        void Awake()
        {
            EventHandler.RegisterEvent<string>("OnViewerJoined", OnViewerJoined);
            EventHandler.RegisterEvent<int>("OnResub", OnResubGained);
            EventHandler.RegisterEvent<int>("OnNewSub", OnSubscriberGained);
            EventHandler.RegisterEvent<int>("OnPullUp", OnPullUp);
        }

        public void OnViewerJoined(string username)
        {
            if (spawnedViewers.Contains(username)) { return; }

            // The name is recorded before spawning, so if the pool returns null that viewer is not
            // retried.
            spawnedViewers.Add(username);

            NPC newNpc = viewerPool.SpawnNPC();
            if(newNpc != null)
            {
                Vector3 spawnPos = NPCSpawner.Instance.GetSpawnPosition(100f);
                
                newNpc.npcData = new NPCData()
                {
                    npcNickname = username,
                    occupation = "Twitch Viewer",
                    group = viewerPool.poolSettings.npcSettings
                };
                // The casts require the viewer pool to yield NPCCustomer; Random.Range with ints
                // excludes the upper bound, so the stats land in 25 to 49.
                newNpc.OnSpawned(spawnPos, viewerPool);
                (newNpc as NPCCustomer).Data.GetStat(Stat.Type.Loyalty).value = Random.Range(25, 50);
                (newNpc as NPCCustomer).Data.GetStat(Stat.Type.Stoned).value = Random.Range(25, 50);
                (newNpc as NPCCustomer).Data.GetStat(Stat.Type.Respect).value = Random.Range(25, 50);

                (newNpc as NPCCustomer).IsGoToShop = true;
                (newNpc as NPCCustomer).ForceEnterShop = true;
                (newNpc as NPCCustomer).GoToShop();

                GetViewerDeal(newNpc as NPCCustomer);

                EventHandler.ExecuteEvent<string>(newNpc.gameObject, "ShowUsername", username);
            }
        }

        /// <summary>
        /// Unlike viewers, there is no duplicate check, so every resub event spawns a new NPC.
        /// </summary>
        public void OnResubGained(int userID)
        {
            NPC newNpc = followerPool.SpawnNPC();
            if(newNpc != null)
            {
                Vector3 spawnPos = NPCSpawner.Instance.GetSpawnPosition(100f);
                
                newNpc.npcData = new NPCData()
                {
                    npcNickname = UserDictionnary.GetDisplayName(userID),
                    occupation = "Resubscriber",
                    twitchID = userID,
                    group = followerPool.poolSettings.npcSettings
                };
                // Resub stats land in 60 to 89, above a new subscriber's 50 to 74 and a viewer's
                // 25 to 49.
                newNpc.OnSpawned(spawnPos, followerPool);
                (newNpc as NPCCustomer).Data.GetStat(Stat.Type.Loyalty).value = Random.Range(60, 90);
                (newNpc as NPCCustomer).Data.GetStat(Stat.Type.Stoned).value = Random.Range(60, 90);
                (newNpc as NPCCustomer).Data.GetStat(Stat.Type.Respect).value = Random.Range(60, 90);

                (newNpc as NPCCustomer).IsGoToShop = true;
                (newNpc as NPCCustomer).ForceEnterShop = true;
                (newNpc as NPCCustomer).GoToShop();

                GetSubDeal(newNpc as NPCCustomer);

                EventHandler.ExecuteEvent<string>(newNpc.gameObject, "ShowUsername", UserDictionnary.GetDisplayName(userID));
            }
        }

        public void OnSubscriberGained(int userID)
        {
            NPC newNpc = followerPool.SpawnNPC();
            if(newNpc != null)
            {
                Vector3 spawnPos = NPCSpawner.Instance.GetSpawnPosition(100f);
                
                newNpc.npcData = new NPCData()
                {
                    npcNickname = UserDictionnary.GetDisplayName(userID),
                    occupation = "Subscriber",
                    twitchID = userID,
                    group = followerPool.poolSettings.npcSettings
                };

                // Stats land in 50 to 74; the deal is sized by the subscriber formula.
                newNpc.OnSpawned(spawnPos, followerPool);
                (newNpc as NPCCustomer).Data.GetStat(Stat.Type.Loyalty).value = Random.Range(50, 75);
                (newNpc as NPCCustomer).Data.GetStat(Stat.Type.Stoned).value = Random.Range(50, 75);
                (newNpc as NPCCustomer).Data.GetStat(Stat.Type.Respect).value = Random.Range(50, 75);

                (newNpc as NPCCustomer).IsGoToShop = true;
                (newNpc as NPCCustomer).ForceEnterShop = true;
                (newNpc as NPCCustomer).GoToShop();

                GetSubDeal(newNpc as NPCCustomer);

                EventHandler.ExecuteEvent<string>(newNpc.gameObject, "ShowUsername", UserDictionnary.GetDisplayName(userID));
            }
        }

        public void OnPullUp(int userID)
        {
            NPC newNpc = thiefPool.SpawnNPC();
            if(newNpc != null)
            {
                Vector3 spawnPos = NPCSpawner.Instance.GetSpawnPosition(100f);
                
                newNpc.npcData = new NPCData()
                {
                    npcNickname = UserDictionnary.GetDisplayName(userID),
                    occupation = "Thief",
                    twitchID = userID,
                    group = thiefPool.poolSettings.npcSettings
                };

                newNpc.OnSpawned(spawnPos, thiefPool);
                // Targets the entrance of shops index 1, so at least two shops must exist.
                newNpc.behaviorTree.SetVariableValue("targetPosition", MI.Instance.shops[1].structureController.enterTarget.position);
                
                // No stats or deal are set here; the thief is instead kept from despawning and
                // marked as interacting.
                newNpc.CanDespawn = false;
                newNpc.IsInteracting = true;
                newNpc.behaviorTree.SetVariableValue("finished", false);
                newNpc.behaviorTree.SetVariableValue("displays", null);

                EventHandler.ExecuteEvent<string>(newNpc.gameObject, "ShowUsername", UserDictionnary.GetDisplayName(userID));
            }
        }

        void GetViewerDeal(NPCCustomer npc)
        {
            // Integer math with the multiply before the divide. Example: base 5, level 7 gives 5 +
            // 35/15 = 7; level 14 gives 5 + 70/15 = 9.
            int quantity = baseViewerQuantity + (baseViewerQuantity * Main.Instance.Level / 15);
            var d = SimpleBrain.Instance.GetTwitchDeal(npc, quantity);
            Debug.LogError("Viewer " + d.item.quantity);
            // The deal returned by SimpleBrain is stored as both the wanted and the current deal.
            npc.wantedDeal = npc.deal = d;
        }

        void GetSubDeal(NPCCustomer npc)
        {
            // Example: base 15, level 4 gives 15 + 60/10 = 21; level 10 gives 30.
            int quantity = baseSubQuantity + (baseSubQuantity * Main.Instance.Level / 10);
            var d = SimpleBrain.Instance.GetTwitchDeal(npc, quantity);
            Debug.LogError("Sub " + d.item.quantity);
            npc.wantedDeal = npc.deal = d;
        }
    }
}
