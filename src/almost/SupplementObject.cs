/*
 * Supplement-backed object that adds no behaviour beyond its BaseObject base.
 */
using Opsive.Shared.Events;
using UnityEngine;
using UnityEngine.UI;

namespace almost
{
    public class SupplementObject : BaseObject<SupplementData>
    {

    }
}
