/*
 * Spawns effects from a SpawnPool in response to messages. An XP award spawns an XPParticle on the
 * overlay canvas at the product's projected position and flies it to xpTarget. On arrival it sends
 * onMakeXP with the amount and despawns the particle. A spawnParticle message spawns a named
 * prefab at a world position and despawns it after 10 seconds. Awake caches the canvas rects and
 * the pool that these handlers rely on.
 */
using com.ootii.Messages;
using UnityEngine;

namespace almost.WF
{
    public class ParticleManager : MonoBehaviour
    {
        public MR mr;
        public Canvas overlayCanvas;
        public RectTransform overlayParent;
        RectTransform overlayRect;
        public Canvas worldCanvas;
        public RectTransform worldParent;
        RectTransform worldRect;
        public GameObject xpTarget;
        PathologicalGames.SpawnPool pool;
        public Camera _camera;

        /// <summary>
        /// Falls back to mr.camera when no camera was assigned, caching it in _camera.
        /// </summary>
        Camera MyCamera {
            get
            {
                if(_camera == null)
                    _camera = mr.camera;
                return _camera;
            }
                
        }

        void Awake()
        {
            overlayRect = overlayCanvas.GetComponent<RectTransform>();
            worldRect = worldCanvas.GetComponent<RectTransform>();
            pool = GetComponent<PathologicalGames.SpawnPool>();
        }

        void OnEnable()
        {
            MessageDispatcher.AddListener("onAwardXP", OnAwardXP);
            MessageDispatcher.AddListener("onMakeMoney", OnMakeMoney);
            MessageDispatcher.AddListener("spawnParticle", OnSpawnParticle);
        }

        void OnDisable()
        {
            MessageDispatcher.RemoveListener("onAwardXP", OnAwardXP);
            MessageDispatcher.RemoveListener("onMakeMoney", OnMakeMoney);
            MessageDispatcher.RemoveListener("spawnParticle", OnSpawnParticle);
        }


        void OnMakeMoney(IMessage rMessage)
        {
        }

        void OnAwardXP(IMessage rMessage)
        {
            var product = rMessage.Sender as ProductScript;

            var pos = WorldToCanvasPosition(overlayCanvas, overlayRect, MyCamera, product.transform.position);
            var wTargetPos = overlayParent.InverseTransformPoint(xpTarget.transform.position);
            int xpAmount = (int)rMessage.Data;

            Transform xpGO = pool.Spawn("XPParticle", overlayParent);
            xpGO.GetComponent<XPParticle>().Show(pos, wTargetPos, xpAmount, ()=> {
                // onMakeXP is sent only when the flight finishes, so the XP gain lands as the
                // particle arrives.
                MessageDispatcher.SendMessage(this, "onMakeXP", xpAmount);
                pool.Despawn(xpGO);
            });
        }

        void OnSpawnParticle(IMessage rMessage)
        {            
            // Sender carries a boxed Vector3 position and Data carries the pool prefab name, as
            // sent by ComboUI.PlayComboEndEffects.
            Vector3 pos = (Vector3)rMessage.Sender;
            string particle = (string)rMessage.Data;

            var go = pool.Spawn(particle, pos, Quaternion.identity);

            pool.Despawn(go, 10);
        }


        /// <summary>
        /// Projects a world point to the screen, then converts it to canvasRect local coordinates.
        /// The camera passed is null for an overlay canvas, as Unity expects. The result is mapped
        /// back to world space through the canvas transform.
        /// </summary>
        Vector2 WorldToCanvasPosition(Canvas canvas, RectTransform canvasRect, Camera camera, Vector3 position)
        {
            Vector2 screenPoint = RectTransformUtility.WorldToScreenPoint(camera, position);
            Vector2 localPoint;
            RectTransformUtility.ScreenPointToLocalPointInRectangle(canvasRect, screenPoint,
                canvas.renderMode == RenderMode.ScreenSpaceOverlay ? null : camera, out localPoint);
            return canvas.transform.TransformPoint(localPoint);
        }
      
        Vector2 CanvasToWorldPosition(Camera camera, Vector3 position)
        {
            var worldPos = camera.ScreenToWorldPoint(position);
            worldPos.z = 0;
            return worldPos;
        }
    }
}
