/*
 * Stores inspector data for character setup in the almost namespace: an array of model
 * GameObjects, a single model and two path strings, AssetPath and TargetPath. The class declares
 * no methods that use them.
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
using Opsive.Shared.Inventory;
using UnityEngine;
using Rewired;

namespace almost
{
    public class CharacterSetupV2 : MonoBehaviour
    {
        public GameObject[] models;
        public GameObject model;
        public string AssetPath;
        public string TargetPath;
    }
}
