/*
 * Spins the first two fx transforms about their local forward axis each frame, by rotateSpeed
 * scaled by frame time; fx needs at least two entries.
 */
using UnityEngine;

namespace almost
{
    public class Portal : MonoBehaviour
    {
        public GameObject main;
        public Transform[] fx;
        public Transform spawnTarget;

        public float rotateSpeed;

        private void OnEnable()
        {
            
        }

        private void Update()
        {
            fx[0].RotateAroundLocal(Vector3.forward, rotateSpeed * Time.deltaTime);
            fx[1].RotateAroundLocal(Vector3.forward, rotateSpeed * Time.deltaTime);
        }
    }
}
