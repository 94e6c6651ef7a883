/*
 * Builds a character by instantiating a template prefab and a model prefab, then moving the
 * template rig's item slots, foot, capsule and first-person references onto the model's bones,
 * matching them by object name. It also swaps the first-person arms, and finally replaces the
 * template's "Rig" with the model. Setup fills the template, model, templateArms and arms fields
 * that every later step reads. RelinkComponents fixes the order: CreateArms must run before
 * AddItemSlotsFP and ReplaceArms, and each step that reads the template rig must run before
 * DestroyAndReparent deletes it.
 */
using DarkTonic.MasterAudio;
using Opsive.UltimateCharacterController.Character;
using Opsive.UltimateCharacterController.FirstPersonController.Items;
using Opsive.UltimateCharacterController.Integrations.Bootstrap;
using Opsive.UltimateCharacterController.Items;
using Opsive.UltimateCharacterController.Items.Actions;
using Opsive.UltimateCharacterController.Items.Actions.MeleeWeapon;
using Opsive.UltimateCharacterController.Items.Actions.Impact;
using Opsive.UltimateCharacterController.Objects.CharacterAssist;
using System;
using System.Reflection;
using UnityEngine;

namespace almost
{
    public class CloneCharacterSetup:MonoBehaviour
    {
        /* Setup new npc prefab based on a copy of PF_NPC_Pawn
          
         * Link animator avatar
         * Link item SLOTS
         * Link arms
         * Link arms animator

        */

        public GameObject templatePrefab;
        /// <summary>
        /// The prefab that Clone passes to Setup.
        /// </summary>
        public GameObject newPrefab;
        public GameObject armsPrefab;

        /// <summary>
        /// Static, so every instance shares it. It is applied as a uniform local scale to the
        /// finished character.
        /// </summary>
        public static float npcScale = 1f;

        /// <summary>
        /// When set, the finished character is moved to this position and placed under its parent.
        /// </summary>
        public Transform finalDest;
        /// <summary>
        /// When set, this object is destroyed and replaced by the newly built character.
        /// </summary>
        public GameObject previousVersion;

        private GameObject template;
        private GameObject model;
        private GameObject templateArms;
        private GameObject arms;

        public ItemPickup[] itemPickups;

        public void Clone()
        {
            Setup(newPrefab);
        }

        // Setup returns new prefab with existing model.
        public GameObject Setup(GameObject existingPrefab)
        {
            // duplicate both
            template = Instantiate(templatePrefab, Vector3.zero, Quaternion.identity);
            // Both copies start at the origin with identity rotation, so local poses copied
            // between them line up.
            model = Instantiate(existingPrefab, Vector3.zero, Quaternion.identity);

            template.name = existingPrefab.name + "R";

            RelinkComponents();

            template.transform.localScale = Vector3.one*npcScale;

            return template;
        }


        private void RelinkComponents()
        {
            SetAvatar();

            AddBodyColliders();

            CreateArms();

            AddItemSlotsTP();

            AddItemSlotsFP();

            SetTPLayer();

            AddFootSFX();

            SetupCapsuleColliderPositioner();

            ReplaceArms();

            LinkArms();

            AddMaterialController();

            DestroyAndReparent();

            SetupSmoothedBones();

            Reposition();
        }

        private void SetAvatar()
        {
            // The template Animator takes the model's avatar. The model's own Animator is removed
            // so that only one Animator drives the merged hierarchy.
            template.GetComponent<Animator>().avatar = model.GetComponent<Animator>().avatar;
            DestroyImmediate(model.GetComponent<Animator>());
        }

        private void AddBodyColliders()
        {

        }

        private void CreateArms()
        {
            templateArms = FindRecursive(template, "Arms");
            // The arms copy uses the old arms' world pose but has no parent until ReplaceArms.
            arms = Instantiate(armsPrefab, templateArms.transform.position, templateArms.transform.rotation);
        }

        private void AddItemSlotsTP()
        {
            /*
             * Get list of new TP item slots
             * Create new item containers and copy itemslot component
             
             */


            // get all slots
            ItemSlot[] itemSlotsTP = template.transform.Find("Rig").GetComponentsInChildren<ItemSlot>();


            // Each slot is rebuilt under the model bone that has the same name as the slot's
            // parent, on a new "Items" child with the slot's local pose. If no bone matches,
            // FindRecursive logs an error and returns null, and the next line throws.
            for (int i = 0; i < itemSlotsTP.Length; i++)
            {
                // get parent in model
                GameObject oldObject = FindRecursive(model, itemSlotsTP[i].transform.parent.name);

                Transform itemObject = new GameObject("Items").transform;
                itemObject.SetParent(oldObject.transform);
                itemObject.localPosition = itemSlotsTP[i].transform.localPosition;
                itemObject.localRotation = itemSlotsTP[i].transform.localRotation;

                CopyComponent(itemSlotsTP[i], itemObject.gameObject);
            }
        }

        private void AddItemSlotsFP()
        {
            // get all slots
            ItemSlot[] itemSlotsFP = FindRecursive(template, "Arms").GetComponentsInChildren<ItemSlot>();


            // Same as the third-person pass, but the bones are looked up in the new arms instance.
            for (int i = 0; i < itemSlotsFP.Length; i++)
            {
                // get parent in model
                GameObject oldObject = FindRecursive(arms, itemSlotsFP[i].transform.parent.name);

                Transform itemObject = new GameObject("Items").transform;
                itemObject.SetParent(oldObject.transform);
                itemObject.localPosition = itemSlotsFP[i].transform.localPosition;
                itemObject.localRotation = itemSlotsFP[i].transform.localRotation;

                CopyComponent(itemSlotsFP[i], itemObject.gameObject);
            }
        }

        private void AddFootSFX()
        {
            // foot steps
            CharacterFootEffects footEffects = template.GetComponent<CharacterFootEffects>();


            for (int i = 0; i < footEffects.Feet.Length; i++)
            {
                // this is the matching generic bone i didn't separate them out
                footEffects.Feet[i].Object = FindRecursive(model, footEffects.Feet[i].Object.name).transform;

                // fixes no footstep sound on steps on terrain
                Transform foot= footEffects.Feet[i].Object;
                // One AudioSource is added to each foot bone.
                foot.gameObject.AddComponent<AudioSource>();
            }
        }

        private void SetupCapsuleColliderPositioner()
        {
            CapsuleColliderPositioner capsuleColliderPositioner = template.GetComponentInChildren<CapsuleColliderPositioner>();

            // All three positioner bones are remapped by name to the model's bones.
            capsuleColliderPositioner.SecondEndCapTarget = FindRecursive(model, capsuleColliderPositioner.SecondEndCapTarget.name).transform;
            capsuleColliderPositioner.RotationBone = FindRecursive(model, capsuleColliderPositioner.RotationBone.name).transform;
            capsuleColliderPositioner.PositionBone = FindRecursive(model, capsuleColliderPositioner.PositionBone.name).transform;
        }


        private void ReplaceArms()
        {
            // duplicate arms asset and paste into position
            arms.transform.parent = templateArms.transform.parent;
            arms.transform.localPosition = templateArms.transform.localPosition;
            arms.transform.localRotation = templateArms.transform.localRotation;
            // First-sibling order puts the new arms where the old ones sat in the hierarchy.
            arms.transform.SetAsFirstSibling();
            arms.name = "Arms";

            Animator animator = arms.GetComponent<Animator>();
            // The Animator at or above the old arms takes the new arms' avatar. The arms' own
            // Animator is destroyed, and Rebind runs after the old arms are gone, so it binds to
            // the new hierarchy.
            Animator armsAnimator = templateArms.GetComponentInParent<Animator>();
            armsAnimator.avatar = animator.avatar;

            // destroy old arms
            DestroyImmediate(templateArms);
            DestroyImmediate(animator);
            armsAnimator.Rebind();

            // arms look settings are in a discrete first person perspective item

        }

        // Rewire FP items to new rig
        private void LinkArms()
        {
            FirstPersonPerspectiveItem[] fpi = template.GetComponentsInChildren<FirstPersonPerspectiveItem>();
            foreach (FirstPersonPerspectiveItem perspectiveItem in fpi)
            {
                // Every first-person item is pointed at the object that now holds the arms.
                perspectiveItem.Object = arms.transform.parent.gameObject;
            }
        }

        private void AddMaterialController()
        {
        }

        // to stop first person collisions
        private void SetTPLayer()
        {
            model.RunOnChildrenRecursive((child) =>
            {
                // Moves the model's objects to the SubCharacter layer. The arms are not in the
                // model, so they are left on their own layer.
                child.layer = LayerMask.NameToLayer("SubCharacter");
            });
        }

        private void DestroyAndReparent()
        {
            // The template's old rig is deleted only after every name lookup and component copy
            // has read it. The model then takes its place as the first child, named "Rig".
            DestroyImmediate(template.transform.Find("Rig").gameObject);
            model.transform.SetParent(template.transform);
            model.transform.SetAsFirstSibling();
            model.name = "Rig";
        }

        private void SetupSmoothedBones()
        {
            var animator = template.GetComponent<Animator>();
            // Rebind makes the template Animator bind to the new Rig before smoothed bones are
            // added.
            animator.Rebind();
            UltimateCharacterLocomotion ultimateLocomotion = template.GetComponent<UltimateCharacterLocomotion>();
            ultimateLocomotion.AddDefaultSmoothedBones();
        }

        private void Reposition()
        {
            if (finalDest != null)
            {
                template.transform.position = finalDest.position;
                template.transform.parent = finalDest.parent;
            }
            // With no previous version nothing is destroyed, and previousVersion stays null.
            if (previousVersion!=null)
            {
                DestroyImmediate(previousVersion);
                previousVersion = template;
            }
        }

        // not used
        private MeleeHitbox CreateNewHitbox(MeleeHitbox origBox)
        {
            GameObject bone = FindRecursive(model, origBox.Collider.name);
            bone.AddComponent<AudioSource>();

            return new MeleeHitbox(CopyComponent(origBox.Collider, bone));
        }



        private GameObject FindRecursive(GameObject parent, string goName)
        {
            // GetComponentsInChildren includes the object itself and skips inactive children. The
            // first name match in traversal order is returned, so a later object with the same
            // name is never found.
            Transform[] children = parent.GetComponentsInChildren<Transform>();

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

        private T CopyComponent<T>(T original, GameObject destination) where T : Component
        {

            // The runtime type is used, so every member of a subclass is covered. An existing
            // component of that type is reused, otherwise one is added.
            Type type = original.GetType();
            var dst = destination.GetComponent(type) as T;
            if (!dst) dst = destination.AddComponent(type) as T;
            var fields = type.GetFields();
            foreach (var field in fields)
            {
                // Only public fields and properties are copied. Reference-type values are assigned
                // as they are, so the copy points at the same objects as the original.
                if (field.IsStatic) continue;
                field.SetValue(dst, field.GetValue(original));
            }
            var props = type.GetProperties();
            foreach (var prop in props)
            {
                // Properties that cannot be both read and written are skipped, and so is "name",
                // so the destination keeps its own object name.
                if (!prop.CanWrite || !prop.CanRead || prop.Name == "name") continue;
                prop.SetValue(dst, prop.GetValue(original, null), null);
            }
            return dst;
        }
    }
}
