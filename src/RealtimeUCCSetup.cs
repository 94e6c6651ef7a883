/*
 * Builds a playable character at runtime from a template character prefab and a separate model
 * prefab, both instantiated at the origin. The model's avatar, melee hitbox colliders and item
 * slots are recreated on the model's bones by name, the model goes on the SubCharacter layer, and
 * it then replaces the template's first child. The steps share only the two GameObjects passed
 * along, and their order matters: name lookups run against the model before it is reparented, and
 * the Animator is rebound only after the hierarchy change.
 */
using System;
using Opsive.Shared.Utility;
using Opsive.UltimateCharacterController.Character;
using Opsive.UltimateCharacterController.Items;
using Opsive.UltimateCharacterController.Items.Actions.MeleeWeapon;
using Opsive.UltimateCharacterController.ThirdPersonController.Items;
using Opsive.UltimateCharacterController.Traits;
using UnityEngine;

public class RealtimeUCCSetup : Singleton<RealtimeUCCSetup>
{
    public GameObject templatePrefab;

    /// <summary>
    /// Returns the template instance, which after relinking owns the model as its child;
    /// templatePrefab must be assigned.
    /// </summary>
    public GameObject Generate(GameObject existingPrefab)
    {
        GameObject template = Instantiate(templatePrefab, Vector3.zero, Quaternion.identity);
        GameObject model = Instantiate(existingPrefab, Vector3.zero, Quaternion.identity);
        RelinkComponents(template, model);
        return template;
    }

    /// <summary>
    /// SetAvatar removes the model's own Animator so only the template's Animator drives the rig.
    /// Rebind follows DestroyAndReparent because the bones it should bind to only sit under the
    /// template afterwards.
    /// </summary>
    void RelinkComponents(GameObject template, GameObject model)
    {
        SetAvatar(template, model);
        AddBodyColliders(template, model);
        AddItemSlots(template, model);
        SetLayer(template, model);
        DestroyAndReparent(template, model);
        template.GetComponent<Animator>().Rebind();
        EnableComponenets(template, model);
        SetupSmoothedBones(template, model);
    }

    void RelinkComponents()
    {
    }
    void SetAvatar(GameObject template, GameObject model)
    {
        template.GetComponent<Animator>().avatar = model.GetComponent<Animator>().avatar;
        Destroy(model.GetComponent<Animator>());
    }

    void SetupSmoothedBones(GameObject template, GameObject model)
    {
        template.GetComponent<Animator>().Rebind();
        template.GetComponent<UltimateCharacterLocomotion>().AddDefaultSmoothedBones();
    }

    void EnableComponenets(GameObject template, GameObject model)
    {
        template.GetComponent<Animator>().enabled = true;
        template.GetComponent<UltimateCharacterLocomotion>().enabled = true;
        template.GetComponent<CharacterIK>().enabled = true;
        template.GetComponent<CharacterHealth>().enabled = true;
        template.GetComponent<AnimatorMonitor>().enabled = true;
    }

    /// <summary>
    /// Each hitbox is replaced with one whose collider is a copy placed on the model object that
    /// has the same name as the original collider's object.
    /// </summary>
    void AddBodyColliders(GameObject template, GameObject model)
    {
        ThirdPersonMeleeWeaponProperties twp = template.GetComponentInChildren<ThirdPersonMeleeWeaponProperties>();
        for (int i = 0; i < twp.Hitboxes.Length; i++)
        {
            twp.Hitboxes[i] = CreateNewHitbox(model, twp.Hitboxes[i]);
        }
    }

    /// <summary>
    /// For every ItemSlot, an "Items" object is created under the model bone named like the slot's
    /// parent, given the slot's local pose, and gets a copy of the slot.
    /// </summary>
    void AddItemSlots(GameObject template, GameObject model)
    {
        ItemSlot[] itemSlots = template.GetComponentsInChildren<ItemSlot>();
        for (int i = 0; i < itemSlots.Length; i++)
        {
            GameObject parent = FindRecursive(model, itemSlots[i].transform.parent.name);
            GameObject newParent = new GameObject("Items");
            newParent.transform.SetParent(parent.transform);
            newParent.transform.localPosition = itemSlots[i].transform.localPosition;
            newParent.transform.localRotation = itemSlots[i].transform.localRotation;
            CopyComponent(itemSlots[i], newParent);
        }
    }

    void SetLayer(GameObject template, GameObject model)
    {
        model.RunOnChildrenRecursive(child =>
        {
            child.layer = LayerMask.NameToLayer("SubCharacter");
        });
    }

    void DestroyAndReparent(GameObject template, GameObject model)
    {
        // Destroy is deferred, so the old child is detached first; otherwise it would stay in the
        // template's hierarchy for the rest of this frame.
        Transform oldChild = template.transform.GetChild(0);
        oldChild.SetParent(null);
        Destroy(oldChild.gameObject);
        model.transform.SetParent(template.transform);

        // Instantiate appends "(Clone)" to names, so a model prefab named "Knight" gives a
        // template named "Knight(Clone)_TP".
        template.name = model.name + "_TP";
        model.name = "Rig";
    }

    MeleeHitbox CreateNewHitbox(GameObject model, MeleeHitbox origBox)
    {
        GameObject boneGO = FindRecursive(model, origBox.Collider.name);
        // CopyComponent reuses a component of the same type if the bone already has one, so a
        // second hitbox on the same bone overwrites the first copy's values.
        boneGO.AddComponent(typeof(AudioSource));
        MeleeHitbox box = new MeleeHitbox(CopyComponent(origBox.Collider, boneGO));
        return box;
    }

    /// <summary>
    /// Returns the first match in GetComponentsInChildren order, which includes the parent itself;
    /// if nothing matches it logs an error and returns null.
    /// </summary>
    GameObject FindRecursive(GameObject parent, string goName)
    {
        Transform[] temp = parent.GetComponentsInChildren<Transform>();

        for (int i = 0; i < temp.Length; i++)
        {
            if (temp[i].name.Equals(goName))
            {
                return temp[i].gameObject;
            }
        }

        Debug.LogError("Couldn'f find a child object named " + goName);
        return null;
    }

    /// <summary>
    /// Copies public instance fields and writable public properties by reflection onto an existing
    /// or new component of the same runtime type; "name" is skipped because setting a component's
    /// name renames its GameObject.
    /// </summary>
    T CopyComponent<T>(T original, GameObject destination) where T : Component
    {
        System.Type type = original.GetType();
        T copy = destination.GetComponent(type) as T;
        if (!copy)
            copy = destination.AddComponent(type) as T;
        System.Reflection.FieldInfo[] fields = type.GetFields();
        foreach (System.Reflection.FieldInfo field in fields)
        {
            if (field.IsStatic) continue;
            field.SetValue(copy, field.GetValue(original));
        }

        System.Reflection.PropertyInfo[] props = type.GetProperties();
        foreach (System.Reflection.PropertyInfo prop in props)
        {
            if (!prop.CanWrite || !prop.CanWrite || prop.Name == "name") continue;
            prop.SetValue(copy, prop.GetValue(original, null), null);
        }
        return copy;
    }
}
