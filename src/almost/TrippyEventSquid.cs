/*
 * Runs a red light, green light event. Squids spawned on the navmesh walk toward a goal while a
 * doll cycles between green and red light. Any squid still moving after red is called is shot with
 * a missile and leaves play, and so does the player if they move during red. A shared prize pool
 * starts from the event level plus 1000 per squid. It loses 1000 whenever a squid reaches the goal
 * and gains 1000 for each cash pickup the player collects from a killed squid. The event ends in
 * success when the goal reports that the player reached it, and OnStop removes the goal, squids,
 * pickups and lights.
 */
using DarkTonic.MasterAudio;
using Opsive.Shared.Events;
using Opsive.Shared.Game;
using Opsive.Shared.Inventory;
using Opsive.UltimateCharacterController.Character.Abilities;
using Opsive.UltimateCharacterController.Demo;
using Opsive.UltimateCharacterController.ThirdPersonController.Demo;
using System.Collections;
using System.Collections.Generic;
using UI = UnityEngine.UI;
using UnityEngine;
using UnityEngine.AI;

namespace almost
{
    public class TrippyEventSquid : TrippyEvent
    {
        public LayerMask layerMask;
        public BoxCollider spawnArea;
        public BoxCollider goalArea;

        public TrippySquidGoal goal;
        public GameObject doll;
        public Animator animator;
        public Transform anchorPoint;

        public Transform[] eyes;

        /// <summary>
        /// Every squid spawned for this run, kept so all of them can be despawned at the end.
        /// </summary>
        public List<TrippySquid> squids = new List<TrippySquid>();
        /// <summary>
        /// Squids still in the game. A squid caught moving at red is removed from this list after
        /// being shot, so it is no longer paused or checked.
        /// </summary>
        public List<TrippySquid> gameSquids = new List<TrippySquid>();
        public Light light;

        int streak;
        /// <summary>
        /// True only during the punishment part of the red phase, after the grace delay. The player
        /// is shot for moving only while it is set.
        /// </summary>
        bool redLight;
        /// <summary>
        /// Makes sure the player gets only one missile per run; OnStart resets it.
        /// </summary>
        bool playerDead;

        public List<Transform> pickups = new List<Transform>();
        /// <summary>
        /// Current prize in cash. The Description and the final reward both read it, so changes
        /// show up after UpdateNotificationData.
        /// </summary>
        int rewardPool;

        public override string Description
        {
            get
            {
                return base.Description.Replace("#Q#", rewardPool.ToString());
            }
        }

        public override bool CanShowHint(StrainItem strain, float high)
        {
            // Hints and the trigger appear only while the player is in the zone, and the trigger
            // is also hidden while the player is driving the wheelchair.
            return base.CanShowHint(strain, high) && PlayerInZone;
        }

        public override bool CanShowTrigger(StrainItem strain, float high)
        {
            return base.CanShowTrigger(strain, high) && PlayerInZone && !IsPlayerInWheelchair;
        }

        private bool IsPlayerInWheelchair
        {
            get
            {
                if (player != null)
                {
                    DriveV2[] driveAbilities = player.GetAbilities<DriveV2>();
                    for (int i = 0; i < driveAbilities.Length; i++)
                    {
                        // Only an active drive ability whose object ID matches the wheelchair
                        // counts. Other drive abilities, or an inactive wheelchair ability, are
                        // ignored.
                        if (driveAbilities[i].ObjectID == (int)ObjectIdentifier.OBJECT_ID_WHEELCHAIR && driveAbilities[i].IsActive)
                        {
                            return true;
                        }
                    }
                }
                return false;
            }
        }

        public override void StartEvent()
        {
            base.StartEvent();
            // Requirements are calculated before spawning, because SpawnSquids uses reqCount and
            // the prize pool depends on it.
            CalculateRequirements();
            SpawnGoal();
            SpawnSquids();
            doll.SetActive(true);
        }

        public override void OnStart()
        {
            playerDead = false;
            // Started by name so that StopAllCoroutines in OnStop ends the light cycle.
            StartCoroutine("MovementCheck");
            base.OnStart();
        }

        public override void OnStop(bool isSuccess)
        {
            // Stopping the coroutine first means no missile is fired at a squid that the steps
            // below despawn.
            StopAllCoroutines();
            DisableLights();
            DespawnGoal();
            DespawnSquids();
            DespawnPickups();
            base.OnStop(isSuccess);
        }

        IEnumerator MovementCheck()
        {
            yield return new WaitForSeconds(0.5f);
            while (IsActive)
            {
                // Green phase: squids move, and redLight is cleared so the player may move freely.
                redLight = false;
                PauseSquids(false);
                light.enabled = true;
                light.color = Color.green;
                MasterAudio.PlaySound3DAtTransformAndForget("greenLight", doll.transform);
                // Green lasts a random 0.5 to 2 seconds.
                float greenLight = Random.Range(0.5f, 2f);
                animator.SetBool("hitBong", false);
                yield return new WaitForSeconds(greenLight);
                animator.SetBool("hitBong", true);
                light.color = Color.red;
                MasterAudio.PlaySound3DAtTransformAndForget("redLight", doll.transform);
                // After red is called there is a 0.2 to 0.75 second grace period: squids are
                // paused, but nothing is checked until it ends.
                float redLightDuration = Random.Range(0.2f, 0.75f);
                PauseSquids(true);
                yield return new WaitForSeconds(redLightDuration);
                light.color = Color.red;
                this.redLight = true;
                // Walks the list backwards because shot squids are removed from it during the
                // loop.
                for (int i = gameSquids.Count - 1; i >= 0; i--)
                {
                    if (gameSquids[i].IsMoving)
                    {
                        TrippySquid squid = gameSquids[i];
                        SpawnMissle(squid.transform);
                        // Shots are spaced a quarter second apart. The squid is removed from
                        // gameSquids only after the wait, once its missile is out.
                        yield return new WaitForSeconds(0.25f);
                        gameSquids.Remove(squid);
                    }
                }
                // Red then holds for 2 to 5 seconds, during which Update can still catch a moving
                // player.
                yield return new WaitForSeconds(Random.Range(2f, 5f));
            }
        }

        private void DisableLights()
        {
            doll.SetActive(false);
            light.enabled = false;
        }

        void Update()
        {
            // The player is caught only while the event is active, the red check is on, and the
            // player is moving, alive and not already targeted.
            if (IsActive && redLight && player.Moving && player.Alive && !playerDead)
            {
                //player died
                MasterAudio.PlaySound3DAtTransformAndForget("evilLaugh", doll.transform);
                playerDead = true;
                SpawnMissle(player.transform);
            }
        }

        public override void CalculateRequirements()
        {
            base.CalculateRequirements();
            streak = 0;
            // For example, with a level product of 2000 and three squids, the pool starts at 2000
            // + 3000 = 5000.
            rewardPool = (data.c * cashPerLevel) + (reqCount * 1000);
        }

        public override void AddReward(ref TrippyReward reward)
        {
            base.AddReward(ref reward);
            // The base reward is replaced by whatever is left in the pool when the event ends.
            reward.cash = rewardPool;
        }

        public void OnPlayerReached()
        {
            StopEvent(true, false);
        }

        public void OnSquidReached(TrippySquid squid)
        {
            if (!IsActive)
            {
                return;
            }
            // A squid that reaches the goal costs 1000 from the pool and leaves the game.
            rewardPool -= 1000;
            squid.Despawn();
            UpdateNotificationData();
        }

        public void OnSquidKilled(TrippySquid squid)
        {
            if (!IsActive)
            {
                return;
            }
            // A killed squid leaves a 1000 cash pickup where it died. The pool grows only when the
            // player collects it, in OnPickup.
            GameObject go = pool.Spawn("cashPickup", squid.transform.position, Quaternion.identity).gameObject;
            pickups.Add(go.transform);
            TrippyPickup pickup = go.GetComponent<TrippyPickup>();
            pickup.Setup(this, 1000, 0);
            UpdateNotificationData();
        }

        public override void OnPickup(TrippyPickup trippyPickup)
        {
            if (!IsActive)
            {
                return;
            }
            base.OnPickup(trippyPickup);
            rewardPool += 1000;
            UpdateNotificationData();
            // Shows an instant hint for 1.5 seconds confirming the addition.
            EventHandler.ExecuteEvent<HintData>("ShowHint", new HintData() { instant = true, message = "ADDED $1000 TO THE PRIZE POOL!", timeShown = 1.5f });
        }

        void SpawnGoal()
        {
            goal.Setup(this);
        }

        void DespawnGoal()
        {
            goal.Show(false);
        }

        void SpawnSquids()
        {
            // Spawns exactly reqCount squids, each at a random navmesh point inside spawnArea and
            // aimed at the goal.
            for (int i = 0; i < reqCount; i++)
            {
                Vector3 randomSpawnPoint = GetRandomPointInsideCollider(spawnArea);
                TrippySquid squid = pool.Spawn("squidBase", randomSpawnPoint, Quaternion.Euler(Vector3.right)).gameObject.GetCachedComponent<TrippySquid>();
                squids.Add(squid);
                gameSquids.Add(squid);
                squid.Setup(this, goal.gameObject);
            }
        }

        void DespawnSquids()
        {
            for (int i = 0; i < squids.Count; i++)
            {
                squids[i].Despawn();
            }
            squids.Clear();
            gameSquids.Clear();
        }

        void PauseSquids(bool pause)
        {
            for (int i = 0; i < gameSquids.Count; i++)
            {
                gameSquids[i].Pause(pause);
            }
        }

        void DespawnPickups()
        {
            for (int i = 0; i < pickups.Count; i++)
            {
                pool.Despawn(pickups[i]);
            }
            pickups.Clear();
        }

        int lastEye;
        /// <summary>
        /// Alternates between the first two eyes, so eyes needs at least two entries. The first
        /// shot comes from eye 1, because lastEye starts at 0.
        /// </summary>
        void SpawnMissle(Transform target)
        {
            if (lastEye == 0)
            {
                lastEye = 1;
            }
            else
            {
                lastEye = 0;
            }
            TrippySquidMissle missle = pool.Spawn("squidMissle", eyes[lastEye].position, Quaternion.identity).GetComponent<TrippySquidMissle>();
            missle.SetTarget(this, target);
        }

        //get random point within boxcollider with navmesh
        public Vector3 GetRandomPointInsideCollider(BoxCollider boxCollider)
        {
            // The offset is drawn from the collider's half size on each axis and turned into a
            // world point by the collider's transform.
            Vector3 extents = boxCollider.size / 2f;
            Vector3 point = new Vector3(
                Random.Range(-extents.x, extents.x),
                Random.Range(-extents.y, extents.y),
                Random.Range(-extents.z, extents.z)
            );

            // Casts straight down from 10 units above that point for up to 50 units, then snaps
            // the hit to the nearest navmesh position within 5 units. If either step fails, it
            // calls itself again with a new random point until one succeeds.
            if (Physics.Raycast(boxCollider.transform.TransformPoint(point) + Vector3.up * 10, Vector3.down, out RaycastHit hit, 50, layerMask, QueryTriggerInteraction.Ignore))
            {
                if(NavMesh.SamplePosition(hit.point, out NavMeshHit navHit, 5, NavMesh.AllAreas)){
                    return navHit.position;
                }
                else
                {
                    return GetRandomPointInsideCollider(boxCollider);
                }
            }
            else
            {
                return GetRandomPointInsideCollider(boxCollider);
            }
        }
    }
}
