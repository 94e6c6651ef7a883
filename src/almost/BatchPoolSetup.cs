/*
 * Builds NPC and staff characters by pairing a template prefab with a model prefab. Setup
 * instantiates both and moves the model's avatar and item slots onto the template. It then swaps
 * the template's first child for the model, renamed Rig, and wires the jaw and head bones. The
 * pool, staff and batch methods call Setup once per prefab, destroying earlier results first where
 * they track them. Setup and its helpers share the template and model fields, so each Setup call
 * overwrites them and the helpers act only on the character being built in that call.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Opsive.UltimateCharacterController.Items;
using UnityEngine.AddressableAssets;
using System;
using Opsive.UltimateCharacterController.Character;

namespace almost
{
    public class BatchPoolSetup : Singleton<BatchPoolSetup>
    {
        public Transform location;

        public GameObject customerTemplate;
        public GameObject singleNPCPrefab;
        public List<GameObject> npcs = new List<GameObject>();

        /// <summary>
        /// Template instance of the character currently being built; set by Setup and read by every
        /// relink helper.
        /// </summary>
        private GameObject template;
        /// <summary>
        /// Model instance of the character currently being built; it ends up as the Rig child of
        /// template.
        /// </summary>
        private GameObject model;

        private NPCPool pool;

        public static float npcScale = 1f;

        public NPCStaffManager staffManager;

        public GameObject staffTemplate;

        public GameObject npcTemplate;

        public NPCPool npcPool;

        public void GenerateSingleNPC()
        {
            // With no prefab assigned nothing is built; otherwise the result stays active,
            // unparented, at location.
            if (singleNPCPrefab != null)
            {
                Setup(singleNPCPrefab, customerTemplate);
            }
        }

        public void GenerateCustomerPools()
        {
            // Double records are cleared once, before any pool is rebuilt, so every pool's new
            // NPCs go through AssignToDoubles after the clear.
            Singleton<NPCDB>.Instance.ClearDoubles();
            // GetComponentsInChildren includes an NPCPool on this object itself and skips inactive
            // children.
            var pools = GetComponentsInChildren<NPCPool>();
            foreach (var p in pools)
            {
                GenerateSinglePool(p);
            }
        }


        private void GenerateSinglePool(NPCPool pool)
        {
            // Pools not flagged generated are skipped and keep their current despawned list.
            if (!pool.poolSettings.generated) return;

            //cleanup just in case
            if (pool.despawned != null)
                foreach (var p in pool.despawned)
                {
                    // DestroyImmediate removes the previous NPCs at once, so a rebuild does not
                    // leave old copies beside the new ones.
                    DestroyImmediate(p.gameObject);
                }

            pool.despawned = new List<NPC>();
            // One character per prefab in poolSettings.npcs, kept in that list's order.
            pool.despawned.AddRange(BatchProcess(pool.poolSettings.npcs.ToList(), customerTemplate).Select(item => item.GetComponent<NPC>()));
            foreach (var o in pool.despawned)
            {
                Singleton<NPCDB>.Instance.AssignToDoubles(o.gameObject);
                o.transform.parent = pool.transform;
                // Pooled NPCs end up parented under their pool and inactive.
                o.gameObject.SetActive(false);
            }
        }

        public void GenerateStaff()
        {
            // Staff are rebuilt from scratch: every existing staff object is destroyed and the
            // list cleared, then one character is built per staffDB item.
            foreach (var p in staffManager.staffList)
            {
                DestroyImmediate(p.gameObject);
            }
            staffManager.staffList.Clear();

            foreach (var i in staffManager.staffDB.items)
            {
                var result = Setup(i.prefab, staffTemplate);
                var staff = result.GetComponent<NPCStaff>();
                // Each staff character gets a new StaffData holding the staffDB item it was built
                // from.
                staff.npcData = new StaffData()
                {
                    Item = i
                };
                staffManager.staffList.Add(staff);
                result.transform.parent = staffManager.transform;
                result.SetActive(false);
            }
        }

        /// <summary>
        /// Rebuilds only npcPool using npcTemplate; unlike the pool overload it does not check
        /// poolSettings.generated and does not touch NPCDB.
        /// </summary>
        public void GenerateSinglePool()
        {
            //cleanup just in case
            if (npcPool.despawned != null)
                foreach (var p in npcPool.despawned)
                {
                    DestroyImmediate(p.gameObject);
                }

            npcPool.despawned = new List<NPC>();
            npcPool.despawned.AddRange(BatchProcess(npcPool.poolSettings.npcs.ToList(), npcTemplate).Select(item => item.GetComponent<NPC>()));
            foreach (var o in npcPool.despawned)
            {
                o.transform.parent = npcPool.transform;
                o.gameObject.SetActive(false);
            }
        }

        #region Useility calls for batch operations

        /// <summary>
        /// These NPCs stay active at the scene root and are not added to any pool or list.
        /// </summary>
        public void GenerateNPCs()
        {
            foreach (var all in npcs)
            {
                var now = Setup(all, npcTemplate);
                now.GetComponent<NPC>();
                now.transform.parent = null;
            }
        }

        /// <summary>
        /// Returns one built character per prefab, in prefab order; an empty list gives an empty
        /// result.
        /// </summary>
        public List<GameObject> BatchProcess(List<GameObject> prefabs, GameObject template)
        {
            List<GameObject> results = new List<GameObject>();
            foreach (var prefab in prefabs)
            {
                results.Add(Setup(prefab, template));
            }

            return results;
        }

        #endregion

        #region Generate and Re-link NPC Prefab

        public GameObject Setup(GameObject existingPrefab, GameObject templatePrefab)
        {
            // Both are spawned at the origin, and the template is moved to location only after
            // relinking.
            template = Instantiate(templatePrefab, Vector3.zero, Quaternion.identity);
            model = Instantiate(existingPrefab, Vector3.zero, Quaternion.identity);
            // For example, a model prefab named Guest yields a character named GuestR.
            template.name = existingPrefab.name + "R";
            RelinkComponents();


            // Both instances are forced to unit scale whatever scale their prefabs had.
            template.transform.localScale = Vector3.one * 1f;
            model.transform.localScale = Vector3.one * 1f;
            template.transform.position = location.transform.position;
            return template;
        }

        private void RelinkComponents()
        {
            // Order matters: SetAvatar reads the model's Animator before destroying it.
            // AddItemSlots reads the template's original slots before DestroyAndReparent deletes
            // the template's first child. SetupSmoothedBones runs last so Rebind and
            // GetBoneTransform see the model already parented as Rig.
            SetAvatar();
            AddBodyColliders();
            AddItemSlots();
            SetLayer();
            DestroyAndReparent();
            SetupSmoothedBones();
        }

        private void SetAvatar()
        {
            template.GetComponent<Animator>().avatar = model.GetComponent<Animator>().avatar;
            // After this the template's Animator is the only one driving the rig once the model
            // sits under it.
            DestroyImmediate(model.GetComponent<Animator>());
        }

        private void SetupSmoothedBones()
        {
            template.GetComponent<Animator>().Rebind();
            // The avatar must map a Jaw bone; its current local rotation is stored on the NPC as
            // jawAngle.
            template.GetComponent<NPC>().jawTransform = template.GetComponent<Animator>().GetBoneTransform(HumanBodyBones.Jaw).transform;
            template.GetComponent<NPC>().jawAngle = template.GetComponent<NPC>().jawTransform.localRotation;
            // The capsule positioner's second end cap follows the new rig's head bone.
            template.GetComponentInChildren<CapsuleColliderPositioner>().SecondEndCapTarget = template.GetComponent<Animator>().GetBoneTransform(HumanBodyBones.Head).transform;
        }

        private void AddBodyColliders()
        {
        }

        private void AddItemSlots()
        {
            // Each template ItemSlot is recreated under the model bone that has the same name as
            // the slot's parent, keeping the slot's local position and rotation. This requires
            // matching bone names in both rigs.
            var origSlots = template.GetComponentsInChildren<ItemSlot>();
            for (int i = 0; i < origSlots.Length; i++)
            {
                var bone = FindRecursive(model, origSlots[i].transform.parent.name);
                // The new slot object is always named Items, whatever the original slot object was
                // called.
                var slot = new GameObject("Items");
                slot.transform.SetParent(bone.transform);
                slot.transform.localPosition = origSlots[i].transform.localPosition;
                slot.transform.localRotation = origSlots[i].transform.localRotation;
                CopyComponent(origSlots[i], slot);
            }
        }

        private void AddFootSFX()
        {
            // Each foot effect object is repointed to the model child with the same name, and that
            // child gets an AudioSource with maxDistance 10.
            var charFX = template.GetComponent<CharacterFootEffects>();
            for (int i = 0; i < charFX.Feet.Length; i++)
            {
                charFX.Feet[i].Object = FindRecursive(model, charFX.Feet[i].Object.name).transform;
                charFX.Feet[i].Object.gameObject.AddComponent<AudioSource>().maxDistance = 10f;
            }
        }

        private void SetLayer()
        {
            // The project must define a layer named SubCharacter, since NameToLayer returns -1
            // when the name is unknown.
            model.RunOnChildrenRecursive(child => child.layer = LayerMask.NameToLayer("SubCharacter"));
        }

        private void DestroyAndReparent()
        {
            // Whatever sits at child index 0 of the template is removed, so the template prefab
            // must keep the rig to be replaced there.
            DestroyImmediate(template.transform.GetChild(0).gameObject);
            model.transform.SetParent(template.transform);
            model.name = "Rig";
        }

        #endregion

        #region Generation Helpers

        private Opsive.UltimateCharacterController.Items.Actions.MeleeWeapon.MeleeHitbox CreateNewHitbox(Opsive.UltimateCharacterController.Items.Actions.MeleeWeapon.MeleeHitbox origBox)
        {
            // The original hitbox collider is copied onto the model child with the same name,
            // which also gets an AudioSource; the copy is wrapped in a new MeleeHitbox.
            var boner = FindRecursive(model, origBox.Collider.name);
            boner.AddComponent<AudioSource>();
            return new Opsive.UltimateCharacterController.Items.Actions.MeleeWeapon.MeleeHitbox(CopyComponent(origBox.Collider, boner));
        }

        private GameObject FindRecursive(GameObject parent, string goName)
        {
            // Searches the parent itself and its active descendants in hierarchy order. It returns
            // the first exact name match, so with duplicate names the earliest one wins, and it
            // logs an error and returns null when nothing matches.
            var children = parent.GetComponentsInChildren<Transform>();

            for (int i = 0; i < children.Length; i++)
            {
                if (children[i].name.Equals(goName))
                {
                    return children[i].gameObject;
                }
            }

            Debug.LogError("Couldn'f find a child object named " + goName);
            return null;
        }

        /// <summary>
        /// Copy Component Extension
        /// Allows you to easily add a copy of a Component type from one gameObject to another.
        /// </summary>
        private T CopyComponent<T>(T original, GameObject destination) where T : Component
        {
            // Uses the runtime type, so a derived component is copied as its own type; an existing
            // component of that type on the destination is reused before a new one is added.
            System.Type type = original.GetType();
            var dst = destination.GetComponent(type) as T;
            if (!dst) dst = destination.AddComponent(type) as T;
            var fields = type.GetFields();
            foreach (var field in fields)
            {
                // Static fields belong to the type, not the instance, so they are not copied.
                if (field.IsStatic) continue;
                field.SetValue(dst, field.GetValue(original));
            }

            var props = type.GetProperties();
            foreach (var prop in props)
            {
                // Only writable public properties are copied, and name is skipped because setting
                // a component's name renames its GameObject.
                if (!prop.CanWrite || !prop.CanWrite || prop.Name == "name") continue;
                prop.SetValue(dst, prop.GetValue(original, null), null);
            }

            return dst as T;
        }
        #endregion


    }
}
