using Opsive.Shared.Events;
using Opsive.UltimateCharacterController.Traits;
using UnityEngine;
using DG.Tweening;
using Opsive.UltimateCharacterController.Inventory;
using Deform;




namespace almost
{
}
