/*
 * Handles the "RespawnPlayer" event. The player's Respawner places them at respawnPos, and when
 * the cost is positive the chair is moved to chairPos and the player is started driving it. The
 * handler is registered in Awake and removed in OnDestroy, so it responds even while the component
 * is disabled.
 */
using Opsive.Shared.Events;
using Opsive.Shared.Game;
using Opsive.UltimateCharacterController.Character;
using Opsive.UltimateCharacterController.Character.Abilities;
using Opsive.UltimateCharacterController.Character.Abilities.Items;
using Opsive.UltimateCharacterController.Events;
using Opsive.UltimateCharacterController.Inventory;
using Opsive.UltimateCharacterController.Traits;
using UnityEngine;

namespace almost
{
    public class PlayerRespawner : MonoBehaviour
    {
        public Transform respawnPos;
        public Transform chairPos;
        public Driveable chair;

        private void Awake()
        {
            EventHandler.RegisterEvent<GameObject, int>("RespawnPlayer", RespawnPlayer);
        }
        private void RespawnPlayer(GameObject player, int cost)
        {
            var respawner = player.GetComponent<Respawner>();
            if (respawner)
            {
                respawner.Respawn(respawnPos.position, respawnPos.rotation, true);
            }
            // The cost only decides whether the chair is used; no amount is deducted here.
            if(cost > 0)
            {
                chair.gameObject.SetActive(true);
                chair.transform.position = chairPos.position;
                var driveAbilities = player.GetComponent<UltimateCharacterLocomotion>().GetAbilities<DriveV2>();
                for (int i = 0; i < driveAbilities.Length; i++)
                {
                    // Only the first DriveV2 ability whose ObjectID matches the chair is started.
                    if (driveAbilities[i].ObjectID == chair.ObjectID)
                    {
                        driveAbilities[i].StartAbility(chair, true);
                        break;
                    }
                }
            }
            
        }
        private void OnDestroy()
        {
            EventHandler.UnregisterEvent<GameObject, int>("RespawnPlayer", RespawnPlayer);
        }
    }
}
