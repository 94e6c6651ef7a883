/*
 * A delivery drone that carries an order's package to the target shop. It flies in a straight line
 * driven by the order's progress, then drops and places the package, climbs away and destroys
 * itself. If the shop moves mid-flight, an "OnReposition" event updates the destination.
 */
using DG.Tweening;
using UnityEngine;

namespace almost
{
    public class DroneObject : MonoBehaviour
    {
        public Transform packageAnchor;
        public DeliveryObject deliveryPackage;
        private OrderData order;
        private Vector3 origin;
        private Vector3 destination;
        public State state;

        void OnEnable()
        {
            Opsive.Shared.Events.EventHandler.RegisterEvent<Shop>("OnReposition", OnReposition);
        }

        void OnDisable()
        {
            Opsive.Shared.Events.EventHandler.UnregisterEvent<Shop>("OnReposition", OnReposition);
        }

        /// <summary>
        /// Only repositions of the shop this drone delivers to change its course.
        /// </summary>
        private void OnReposition(Shop shop)
        {
            if (order.TargetShop == shop)
            {
                destination = order.TargetShop.structureController.deliveryTarget.position;
            }
        }

        /// <summary>
        /// Starts 100 units along Vector3.back from the target, shifted sideways by a random whole
        /// number from -100 to 99, since the int overload of Random.Range excludes its maximum.
        /// </summary>
        public void InitDrone(OrderData order)
        {
            this.order = order;
            destination = order.TargetShop.structureController.deliveryTarget.position;
            origin = destination + (Vector3.back * 100) + (Vector3.left * Random.Range(-100, 100));
            InitPackage();
            state = State.Delivering;
        }

        /// <summary>
        /// The package is parented to the anchor so it travels with the drone until dropped.
        /// </summary>
        private void InitPackage()
        {
            GameObject package = Instantiate(order.Shipping.packageItem.prefab);
            package.transform.SetParent(packageAnchor);
            package.transform.rotation = packageAnchor.rotation;
            package.transform.position = packageAnchor.position;
            deliveryPackage = package.GetComponent<DeliveryObject>();
        }

        /// <summary>
        /// Progress comes from the order, and elapsedTime is advanced here. Once progress reaches 1
        /// the state switches to Dropping, so the drop happens once.
        /// </summary>
        void Update()
        {
            if (order == null)
            {
                return;
            }
            if (state == State.Delivering)
            {
                transform.position = Vector3.Lerp(origin, destination, order.Progress);
                transform.LookAt(destination);
                order.elapsedTime += Time.deltaTime;
                if (order.Progress >= 1)
                {
                    state = State.Dropping;
                    DropPackage();
                }
            }
        }

        /// <summary>
        /// With no package the drone just leaves. Otherwise the package gets item data and the
        /// order, falls with physics, and after 1 s its landed position is saved before it is
        /// placed.
        /// </summary>
        private void DropPackage()
        {
            if (deliveryPackage == null)
            {
                GoBack();
                return;
            }

            // position package
            deliveryPackage.Init(order.TargetShop, new ItemData { position = transform.localPosition, rotation = transform.localRotation, Item = order.Shipping.packageItem }, null);
            deliveryPackage.transform.rotation = packageAnchor.rotation;
            deliveryPackage.transform.position = packageAnchor.position;
            deliveryPackage.Order = order;
            (deliveryPackage.m_Movable as MovableCarry).DropWithPhysics(true);
            Opsive.Shared.Game.SchedulerBase.Schedule(1f, () =>
            {
                deliveryPackage.itemData.position = deliveryPackage.transform.localPosition;
                deliveryPackage.PlaceObject(null);
            });

            GoBack();
        }

        /// <summary>
        /// The state guard makes repeat calls do nothing, so only one set of exit tweens runs.
        /// After 1 s the drone rises 100 units over 5 s, spinning twice, and is destroyed when the
        /// rise ends.
        /// </summary>
        private void GoBack()
        {
            if (state == State.Returning)
            {
                return;
            }
            state = State.Returning;
            transform.DOMoveY(transform.position.y + 100, 5).SetEase(Ease.InExpo).SetDelay(1f).OnComplete(() =>
            {
                Destroy(gameObject);
            });
            transform.DOBlendableLocalRotateBy(new Vector3(0, 720, 0), 2f).SetEase(Ease.InExpo).SetDelay(1f);
        }

        public enum State
        {
            Delivering,
            Dropping,
            Returning
        }
    }
}
