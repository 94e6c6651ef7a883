/*
 * Manages trash objects using the base object manager's behaviour for TrashData unchanged.
 */
using Opsive.Shared.Events;
using UnityEngine;
using Opsive.Shared.Game;

namespace almost
{
    public class TrashManager : BaseObjectManager<TrashData>
    {
        
    }
}
