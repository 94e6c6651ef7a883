/*
 * Runs a pooled non-player character by tying together a behavior tree, character locomotion, a
 * nav mesh agent and an animator, and exposes the tree's variables (state, finished, target
 * position, waypoints, sit target) as properties. Awake configures the tree and registers damage,
 * death, item-use and contact-high handlers on this GameObject, and OnDestroy unregisters them;
 * Start then caches the carry ability. Spawning places both locomotion and agent at a position,
 * derives gender from the object name and picks the animator movement type. Despawning clears the
 * tree's targets and raises a global event. Interaction sets a look-at target and starts dialogue
 * for the player, and Interact(null), as OnConversationEnd calls it, ends it.
 */
using System;
using BehaviorDesigner.Runtime;
using DarkTonic.MasterAudio;
using Opsive.Shared.Events;
using Opsive.Shared.Game;
using Opsive.UltimateCharacterController.Character;
using Opsive.UltimateCharacterController.Character.Abilities;
using Opsive.UltimateCharacterController.Character.Abilities.Items;
using Opsive.UltimateCharacterController.Inventory;
using Opsive.UltimateCharacterController.StateSystem;
using Opsive.UltimateCharacterController.Traits;
using PixelCrushers.DialogueSystem.ArticyVersion;
using PixelCrushers.DialogueSystem.OpsiveUCCSupport;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Events;
using EventHandler = Opsive.Shared.Events.EventHandler;

namespace almost
{
    public class NPC : BO, IInteractableTarget, IInteractableMessage, INPCGroup
    {
        public enum Gender
        {
            Male,
            Female,
            Bi
        }

        /// <summary>
        /// Overwritten on every spawn from the object name, so a value set in the inspector does
        /// not survive OnSpawned.
        /// </summary>
        public Gender gender;

        [HideInInspector]
        public BehaviorTree behaviorTree;
        [HideInInspector]
        public Animator animator;
        protected UltimateCharacterLocomotion m_Locomotion;
        protected NavMeshAgent navMeshAgent;
        protected NPCEmotionController emotionController;

        public NPCData npcData;
        public NPCGroup groupOverride;
        [HideInInspector]
        public Transform jawTransform;
        [HideInInspector]
        public Quaternion jawAngle;
        public bool overideDamageSFX;
        public UltimateCharacterLocomotion Locomotion
        {
            get
            {
                return m_Locomotion;
            }
        }

        string m_Dialog;
        public string Dialog
        {
            get
            {
                return m_Dialog;
            }
            set
            {
                // The event fires before the field changes, so a listener that reads Dialog during
                // the event still sees the old text; the new text arrives as the event argument.
                EventHandler.ExecuteEvent(gameObject, "OnDialogChanged", value);
                m_Dialog = value;
            }
        }
        public bool IsInteracting
        {
            get;
            set;
        }

        CarryObject m_Carry;
        public bool IsGotBong
        {
            get
            {
                // Stays false until Start has fetched the carry ability; after that it is true
                // only while the carried movable's object has a BongObject component.
                return m_Carry != null 
                    && m_Carry.m_Movable != null 
                    && m_Carry.m_Movable.m_GameObject.GetCachedComponent<BongObject>() != null;
            }
        }

        public SpawnZone zone
        {
            get;
            set;
        }

        public NPCPool npcPool
        {
            get;
            set;
        }

        public GameObject prefab
        {
            get;
            set;
        }

        public virtual bool CanDespawn
        {
            get;
            set;
        }

        public override bool IsNotObject
        {
            get
            {
                return true;
            }
        }

        public NPCCustomer.State state
        {
            get
            {
                return (behaviorTree.GetVariable("state") as SharedCustomerState).Value;
            }
            set
            {
                behaviorTree.SetVariableValue("state", value);
            }
        }

        public virtual bool isFinished
        {
            get
            {
                // A missing "finished" variable, or one that is not a SharedBool, reads as false
                // rather than failing.
                var v = behaviorTree.GetVariable("finished") as SharedBool;
                if (v != null)
                    return v.Value;
                else
                    return false;
            }
            set
            {
                behaviorTree.SetVariableValue("finished", value);
            }
        }

        public Vector3 targetPosition
        {
            get
            {
                return (Vector3)behaviorTree.GetVariable("targetPosition").GetValue();
            }
            set
            {
                behaviorTree.SetVariableValue("targetPosition", value);
            }
        }

        /// <summary>
        /// Resolution order is the per-instance override, then the group in npcData, then the
        /// spawning pool's npc settings; null when none of them is set.
        /// </summary>
        public NPCGroup Group 
        {
            get
            {
                if (groupOverride != null)
                {
                    return groupOverride;
                }
                if (npcData != null && npcData.group != null)
                {
                    return npcData.group;
                }
                if (npcPool != null)
                {
                    return npcPool.poolSettings.npcSettings;
                }
                return null;
            }
        }

        protected override void Awake()
        {
            behaviorTree = GetComponent<BehaviorTree>();
            // The tree keeps running while the object is disabled, and it restarts on completion
            // without resetting its variables, so values such as state and targetPosition persist
            // across restarts.
            behaviorTree.PauseWhenDisabled = false;
            behaviorTree.ResetValuesOnRestart = false;
            behaviorTree.RestartWhenComplete = true;

            // The external behavior is initialised before the tree is enabled.
            behaviorTree.ExternalBehavior.Init();
            behaviorTree.EnableBehavior();

            m_Locomotion = GetComponent<UltimateCharacterLocomotion>();
            navMeshAgent = GetComponent<NavMeshAgent>();
            navMeshAgent.agentTypeID = 0;
            navMeshAgent.autoRepath = true;
            animator = GetComponent<Animator>();

            emotionController = GetComponent<NPCEmotionController>(); //Emotion Controller
            CanDespawn = true;

            // Handlers are registered against this GameObject, so only events raised on this
            // character reach them; OnDestroy removes exactly these four registrations.
            EventHandler.RegisterEvent<float, Vector3, Vector3, GameObject, Collider>(gameObject, "OnHealthDamage", OnDamage);
            EventHandler.RegisterEvent<Vector3, Vector3, GameObject>(gameObject, "OnDeath", OnDeath);
            EventHandler.RegisterEvent<InventoryItem>(gameObject, "UseInventoryItem", UseInventoryItem);
            EventHandler.RegisterEvent<BI, float>(gameObject, "GetContactHigh", OnGotContactHigh);
        }

        private void Start()
        {
            // Until this runs m_Carry is null, which IsGotBong treats as not carrying.
            m_Carry = m_Locomotion.GetAbility<CarryObject>();
        }

        protected virtual void UseInventoryItem(InventoryItem inventoryItem)
        {

        }
        public void SetMovementType(int typeIndex)
        {
            // Without an animator the call does nothing; otherwise the integer is set first and
            // the trigger makes the controller pick it up.
            if (animator != null)
            {
                animator.SetInteger("MovementType", typeIndex);
                animator.SetTrigger("AbilityChange");
            }
        }

        public virtual void OnLoaded()
        {
            
        }

        public virtual bool CanSpawn
        {
            get
            {
                return true;
            }
        }

        public virtual void OnSpawned(Vector3 position, NPCPool pool)
        {
            npcPool = pool;
            // Both the locomotion and the agent are moved before the agent is enabled, so the
            // agent starts from the new spot rather than from where the pooled object last was.
            m_Locomotion.SetPosition(position);
            navMeshAgent.Warp(position);
            navMeshAgent.enabled = true;

            // Example: a name with "Chick" gives Female, one with "Dude" gives Male, and
            // "Guest(Clone)" gives Bi; the Male state below is on for every name without "Chick",
            // including Bi, while movement type 1 is used for Female and Bi.
            if (name.Contains("Chick"))
            {
                gender = Gender.Female;
            }
            else if (name.Contains("Dude"))
            {
                gender = Gender.Male;
            }
            else
            {
                gender = Gender.Bi;
            }

            // A recycled instance may still carry finished = true from its last run, so it is
            // cleared here.
            isFinished = false;
            StateManager.SetState(gameObject, "Female", name.Contains("Chick"));
            StateManager.SetState(gameObject, "Male", !name.Contains("Chick"));

            if (gender == Gender.Male)
            {
                SetMovementType(0);
            }
            else
            {
                SetMovementType(1);
            }
        }

        public virtual void Despawn()
        {
            // Characters with CanDespawn false stay in the scene; OnDeath sets the flag back to
            // true.
            if (!CanDespawn)
            {
                return;
            }
            // The null-conditional skips unequipping when the character has no UnequipEverything
            // ability.
            m_Locomotion.GetAbility<UnequipEverything>()?.StartAbility();

            Singleton<NPCSpawner>.Instance.DespawnNPC(this);
        }

        public virtual void OnDespawned()
        {
            if (zone != null)
            {
                // Leaves the zone before the tree's targets are cleared, so a reused instance
                // neither stays counted in the old zone nor heads for old waypoints or seats.
                zone.RemoveNPC(this);
            }

            behaviorTree.SetVariableValue("targetPosition", Vector3.zero);
            behaviorTree.SetVariableValue("currentWaypoint", null);
            behaviorTree.SetVariableValue("targetWaypoint", null);
            behaviorTree.SetVariableValue("sitTarget", null);

            // Raised globally, not on this GameObject, so listeners need not know which character
            // they are watching.
            EventHandler.ExecuteEvent("OnNPCDespawned", this);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            EventHandler.UnregisterEvent<float, Vector3, Vector3, GameObject, Collider>(gameObject, "OnHealthDamage", OnDamage);
            EventHandler.UnregisterEvent<Vector3, Vector3, GameObject>(gameObject, "OnDeath", OnDeath);
            EventHandler.UnregisterEvent<InventoryItem>(gameObject, "UseInventoryItem", UseInventoryItem);
            EventHandler.UnregisterEvent<BI, float>(gameObject, "GetContactHigh", OnGotContactHigh);
        }

        public virtual bool CanInteract(GameObject character)
        {
            // Only one interaction at a time; Interact(null) releases it.
            return !IsInteracting;
        }

        public virtual void Interact(GameObject character)
        {
            // A null character ends the interaction and clears the look-at target.
            this.character = character;

            if (character != null)
            {
                IsInteracting = true;

                if (behaviorTree != null)
                {
                    // The tree looks at the interacting character's head bone, taken from that
                    // character's Animator.
                    behaviorTree.SetVariableValue("lookAtTarget",
                        character.GetCachedComponent<Animator>().GetBoneTransform(HumanBodyBones.Head).gameObject);
                }

                if (character.CompareTag(playerTag))
                {
                    //Convo
                    var talker = gameObject.GetCachedComponent<DialogueSystemTriggerInteractableTarget>();
                    // Listeners get this NPC through OnDialog before the conversation starts;
                    // OnInteract is raised on the player whether or not a dialogue trigger exists.
                    if (talker != null)
                    {
                        EventHandler.ExecuteEvent<NPC>("OnDialog", this);
                        talker.OnUse(character.transform);
                    }

                    EventHandler.ExecuteEvent(character, "OnInteract", character, gameObject);
                }
            }
            else
            {
                IsInteracting = false;
                if (behaviorTree != null)
                {
                    behaviorTree.SetVariableValue("lookAtTarget", null);
                }
            }
        }

        void OnConversationEnd(Transform actor)
        {
            // Clears the NPC that was broadcast through OnDialog, then releases the interaction.
            EventHandler.ExecuteEvent<NPC>("OnDialog", null);
            Interact(null);
        }

        protected virtual void OnDamage(float amount, Vector3 position, Vector3 force, GameObject attacker, Collider hitCollider)
        {
            // Subclasses set overideDamageSFX to supply their own hit sound; Bi characters use the
            // female sound.
            if (!overideDamageSFX)
            {
                if (gender == Gender.Male)
                {
                    MasterAudio.PlaySound3DFollowTransformAndForget("maleHit", this.transform);
                }
                else
                {
                    MasterAudio.PlaySound3DFollowTransformAndForget("femaleHit", this.transform);
                }
            }
        }

        protected virtual void OnDeath(Vector3 position, Vector3 force, GameObject attacker)
        {
            // A dead character can always be despawned, even if something had blocked it.
            CanDespawn = true;
        }

        protected virtual void OnGotContactHigh(BI item, float high)
        {

        }

        //IInteractableMessage.To be overriden.
        public virtual string AbilityMessage()
        {
            // A set Twitch ID (anything but -1) or a nickname shows npcData.Name; otherwise the
            // NPCDB lookup by object name is used, falling back to npcData.npcName when that
            // lookup is empty.
            if (npcData.twitchID != -1 || !string.IsNullOrEmpty(npcData.npcNickname))
            {
                return npcData.Name;
            }
            else
            {
                var n = Singleton<NPCDB>.Instance.GetName(name);

                if (!string.IsNullOrEmpty(n))
                {
                    return n;
                }

                return npcData.npcName;
            }
        }

        public override string ActionName
        {
            get
            {
                return null;
            }
        }

        public void GoToWaypoint(Waypoint waypoint)
        {
            // Target and current waypoint are set to the same waypoint, and OnDespawned clears
            // both.
            behaviorTree.SetVariableValue("targetWaypoint", waypoint);
            behaviorTree.SetVariableValue("currentWaypoint", waypoint);
        }

        public virtual void SitDown(GameObject sitTarget)
        {
            behaviorTree.SetVariableValue("sitTarget", sitTarget);
        }

        public int GetAgenTypeIDByName(string agentTypeName)
        {
            // Walks the nav mesh agent settings and returns the ID of the first one whose name
            // matches exactly, or -1 when none does.
            var count = NavMesh.GetSettingsCount();
            var agentTypeNames = new string[count + 2];
            for (var i = 0; i < count; i++)
            {
                var id = NavMesh.GetSettingsByIndex(i).agentTypeID;
                var name = NavMesh.GetSettingsNameFromID(id);
                if (name == agentTypeName) return id;
            }
            return -1;
        }
    }
}
