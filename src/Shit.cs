/*
 * Declares Shit as a UsableItem subclass with no members of its own, so its behaviour is entirely
 * that of UsableItem.
 */
using Opsive.Shared.Events;
using Opsive.Shared.Game;
using Opsive.Shared.Input;
using Opsive.UltimateCharacterController.Character;
using Opsive.UltimateCharacterController.Character.Abilities;
using Opsive.UltimateCharacterController.Items;
using Opsive.UltimateCharacterController.Items.Actions;
using Opsive.UltimateCharacterController.Objects.ItemAssist;
using Opsive.UltimateCharacterController.Utility;
using UnityEngine;
using UnityEngine.Events;
using Opsive.UltimateCharacterController.Traits.Damage;
using Opsive.UltimateCharacterController.Traits;
using Opsive.Shared.Audio;
using Opsive.UltimateCharacterController.Character.Effects;

public class Shit : UsableItem
{
}
