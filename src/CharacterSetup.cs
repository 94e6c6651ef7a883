/*
 * Stores an inspector-assigned array of model GameObjects and one single model GameObject on a
 * MonoBehaviour; the class declares no methods, so nothing in it reads or changes these fields.
 */
using Language.Lua;
using Opsive.UltimateCharacterController;
using Opsive.UltimateCharacterController.Character;
using Opsive.UltimateCharacterController.Character.Effects;
using Opsive.UltimateCharacterController.Character.MovementTypes;
using Opsive.UltimateCharacterController.Items;
using Opsive.UltimateCharacterController.Items.Actions;
using Opsive.UltimateCharacterController.Items.Actions.Impact;
using Opsive.UltimateCharacterController.Items.Actions.MeleeWeapon;
using UnityEngine;

public class CharacterSetup : MonoBehaviour
{
    public GameObject[] models;
    public GameObject model;
}
