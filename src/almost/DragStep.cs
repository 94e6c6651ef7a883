/*
 * Base for dragging an object across surfaces picked out by a layer mask, aimed with the main
 * camera. StartDrag turns on the drag planes; subclasses assign dragTransform, and each LateUpdate
 * eases it toward the point hit by the camera's forward ray. Pressing "Action" for Rewired player
 * 0 cancels the drag. StopDrag turns the planes off and calls OnCancelDrag or OnFinishedDrag, but
 * only while a transform is held.
 */
using Opsive.Shared.Events;
using Rewired;
using UnityEngine;

namespace almost
{
    public class DragStep : MonoBehaviour
    {
        public LayerMask dragLayers;
        public GameObject[] dragPlanes;

        [HideInInspector]
        public bool isDragging;
        protected Transform dragTransform;

        protected Player player;
        private void Start()
        {
            player = ReInput.players.GetPlayer(0);
        }

        protected virtual void Update()
        {
            // Cancels whenever a transform is held, even if isDragging is already false.
            if(dragTransform != null && player.GetButtonDown("Action"))
            {
                StopDrag(true);
            }
        }

        protected virtual void LateUpdate()
        {
            if (isDragging && dragTransform != null)
            {
                RaycastHit hit;
                if (Physics.Raycast(Camera.main.transform.position, Camera.main.transform.forward, out hit, float.PositiveInfinity, dragLayers))
                {
                    // A factor of deltaTime*5 covers about 5% of the remaining gap per frame at
                    // 100 fps (0.01*5), so the object follows smoothly instead of snapping.
                    dragTransform.position = Vector3.Lerp(dragTransform.position, hit.point, Time.deltaTime * 5);
                }
            }
        }

        public void EnableDragPlanes(bool isEnable)
        {
            foreach(GameObject obj in dragPlanes)
            {
                obj.SetActive(isEnable);
                obj.GetComponent<Collider>().enabled = isEnable;
            }
        }
        public virtual void StartDrag()
        {
            isDragging = true;
            EnableDragPlanes(true);
        }


        public void StopDrag(bool isCancelled)
        {
            isDragging = false;
            EnableDragPlanes(false);
            if (isCancelled)
            {
                if(dragTransform != null)
                {
                    OnCancelDrag();
                }
            }
            else
            {
                if(dragTransform != null)
                {
                    OnFinishedDrag();
                }
            }
        }

        public virtual void OnCancelDrag()
        {
        }
        public virtual void OnFinishedDrag()
        {
            isDragging = false;
        }
    }
}
