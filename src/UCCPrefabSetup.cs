/*
 * Assembles a character in the editor from a template character prefab and a model. The model's
 * avatar, melee hitbox colliders and item slots are recreated on its bones by name. The model is
 * then put on the SubCharacter layer, replaces the template's first child and is renamed "Rig".
 * Every step works on the shared template and model fields, so both Setup overloads assign them
 * before RelinkComponents runs. Removals use DestroyImmediate, so the hierarchy changes at once.
 */
using UnityEngine;
using Opsive.UltimateCharacterController.Utility;
using Opsive.UltimateCharacterController.Items;
using Opsive.UltimateCharacterController.Items.Actions.MeleeWeapon;
using Opsive.UltimateCharacterController.ThirdPersonController.Items;
using UnityEngine.Animations;
using System;

public class UCCPrefabSetup : MonoBehaviour
{
    public GameObject templatePrefab;
    public GameObject modelPrefab;
    /// <summary>
    /// Set by Setup and read by every step below; they hold only the last build.
    /// </summary>
    GameObject template;
    GameObject model;

    [ExecuteInEditMode]
    [ContextMenu("CreateUCC")]
    public void Setup()
    {
        template = Instantiate(templatePrefab, Vector3.zero, Quaternion.identity);

        model = Instantiate(modelPrefab, Vector3.zero, Quaternion.identity);

        RelinkComponents();
    }

    /// <summary>
    /// The given object is used as the model itself, not a copy, and is moved to the origin and
    /// reparented in place. The template's name still comes from modelPrefab, so that field must be
    /// set.
    /// </summary>
    public void Setup(GameObject existingPrefab)
    {
        template = Instantiate(templatePrefab, Vector3.zero, Quaternion.identity);
        model = existingPrefab;
        model.transform.position = Vector3.zero;
        model.transform.rotation = Quaternion.identity;
        RelinkComponents();
    }

    void RelinkComponents()
    {
        SetAvatar();
        AddBodyColliders();
        AddItemSlots();
        SetLayer();
        DestroyAndReparent();
        SetupSmoothedBones();
    }
    void SetAvatar()
    {
        template.GetComponent<Animator>().avatar = model.GetComponent<Animator>().avatar;
        // Removed at once, so the template's Animator is the only one over the rig after
        // reparenting.
        DestroyImmediate(model.GetComponent<Animator>());
    }

    void SetupSmoothedBones()
    {
        // Rebind runs after DestroyAndReparent so the Animator picks up the model's bones.
        template.GetComponent<Animator>().Rebind();
        template.GetComponent<Opsive.UltimateCharacterController.Character.UltimateCharacterLocomotion>().AddDefaultSmoothedBones();
    }

    void AddBodyColliders()
    {
        ThirdPersonMeleeWeaponProperties twp = template.GetComponentInChildren<ThirdPersonMeleeWeaponProperties>();
        for (int i = 0; i < twp.Hitboxes.Length; i++)
        {
            twp.Hitboxes[i] = CreateNewHitbox(twp.Hitboxes[i]);
        }
    }

    void AddItemSlots()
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

    void SetLayer()
    {
        model.RunOnChildrenRecursive(child =>
        {
            child.layer = LayerMask.NameToLayer("SubCharacter");
        });
    }

    void DestroyAndReparent()
    {
        // The first child is removed immediately, so it is already gone from the template's
        // hierarchy when the model is attached below.
        DestroyImmediate(template.transform.GetChild(0).gameObject);
        model.transform.SetParent(template.transform);

        template.name = modelPrefab.name + "_TP";
        model.name = "Rig";
    }

    MeleeHitbox CreateNewHitbox(MeleeHitbox origBox)
    {
        GameObject boneGO = FindRecursive(model, origBox.Collider.name);
        boneGO.AddComponent(typeof(AudioSource));

        // CopyComponent reuses an existing component of the same type, so two hitboxes on one bone
        // share a single collider copy.
        MeleeHitbox box = new MeleeHitbox(CopyComponent(origBox.Collider, boneGO));
        return box;
    }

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
    /// GetFields and GetProperties without binding flags return only public members, so private
    /// state is not copied; "name" is skipped because assigning it would rename the destination
    /// GameObject.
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
