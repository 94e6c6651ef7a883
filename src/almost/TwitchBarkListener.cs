/*
 * Shows chat messages above an NPC when the message comes from the viewer assigned to that NPC.
 * ShowBark answers the global "TwitchBark" event: it checks the speech setting, the NPC's twitchID
 * and the squared distance to the player, then lazily takes a TwitchBarkUI from the "TwitchPool"
 * pool and shows the text. ShowUsername answers an event scoped to this GameObject and needs only
 * the speech setting.
 */
using System;
using Opsive.Shared.Game;
using PathologicalGames;
using UnityEngine;
using EventHandler = Opsive.Shared.Events.EventHandler;

namespace almost
{
    public class TwitchBarkListener : MonoBehaviour
    {
        public NPC npc;

        public TwitchBarkUI barkUI { get; set; }
        private Transform player;
        public float maxDistance = 10f;
        private SpawnPool pool;

        public bool showUsername;

        private void Awake()
        {
            if (npc == null)
            {
                npc = GetComponent<NPC>();
            }

            player = Singleton<Main>.Instance.Player.transform;
            // Squared once here so ShowBark can compare it with sqrMagnitude: the default of 10
            // becomes 100. Awake runs once per instance, so the value is not squared again.
            maxDistance *= maxDistance;
            EventHandler.RegisterEvent<int, string>("TwitchBark", ShowBark);
            // This event is registered on this GameObject, so only raisers that target this object
            // reach ShowUsername.
            EventHandler.RegisterEvent<string>(gameObject, "ShowUsername", ShowUsername);
            pool = PoolManager.Pools["TwitchPool"];
        }

        private void ShowBark(int id, string message)
        {
            if(!Singleton<Twitcher>.Instance.settings.showSpeech)
                return;
            // Every listener receives every bark, so this ID check picks the single NPC assigned
            // to the sender.
            if (npc == null)
                return;
            else if (npc.npcData.twitchID != id)
                return;
            // Messages from beyond maxDistance of the player are dropped, not queued.
            if ((player.position - transform.position).sqrMagnitude >
                maxDistance)
                return;
            // The UI is spawned on first use and then kept for later messages from the same
            // listener.
            if (barkUI == null)
            {
                barkUI = pool.Spawn("TwitchBarkUI").gameObject.GetCachedComponent<TwitchBarkUI>();
            }

            barkUI.ShowMessage(this, message);
        }

        /// <summary>
        /// Unlike ShowBark, this checks neither the NPC nor the distance to the player.
        /// </summary>
        private void ShowUsername(string message)
        {
            if(!Singleton<Twitcher>.Instance.settings.showSpeech)
                return;
            
            if (barkUI == null)
            {
                barkUI = pool.Spawn("TwitchBarkUI").gameObject.GetCachedComponent<TwitchBarkUI>();
            }
            barkUI.ShowUsername(this, message);

        }

        private void OnDespawned()
        {
            if (barkUI != null)
            {
                // Releases the pooled UI when this object is despawned.
                barkUI.Despawn();
            }
        }

        private void OnDestroy()
        {
            EventHandler.UnregisterEvent<int,string>("TwitchBark",  ShowBark);
            EventHandler.UnregisterEvent<string>(gameObject, "ShowUsername", ShowUsername);
        }
    }
}
