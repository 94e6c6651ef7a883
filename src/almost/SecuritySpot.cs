/*
 * On each enable, makes this object's transform the controller's security target; the most
 * recently enabled spot wins.
 */
using UnityEngine;

namespace almost
{
    public class SecuritySpot : MonoBehaviour
    {
        public StructureController structureController;

        private void OnEnable()
        {
            structureController.securityTarget = transform;
        }
    }
}
