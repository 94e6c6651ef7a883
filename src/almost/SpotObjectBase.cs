/*
 * Base for objects that offer placement spots. On Awake, each spot transform is wrapped in a
 * PlacementSpot carrying its array index. GetPlacement answers with the free spot nearest a hit
 * point and GetSpot answers by index. Adding or removing a placable is passed on to the base child
 * hooks.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace almost
{
    public class SpotObjectBase<T> : BaseObject<T>, IDisplay where T : ItemData, new()
    {
        /// <summary>
        /// Array order sets each spot's index.
        /// </summary>
        public Transform[] spots;
        protected Vector3 placePosition = Vector3.zero;

        protected List<PlacementSpot> placementSpots;

        protected override void Awake()
        {
            base.Awake();
            
            InitializeSpots();
        }

        /// <summary>
        /// Runs only from Awake, so later changes to spots are not reflected in placementSpots.
        /// </summary>
        void InitializeSpots()
        {
            placementSpots = new List<PlacementSpot>();

            for (int i = 0; i < spots.Length; i++)
            {
                placementSpots.Add(new PlacementSpot(i, spots[i]));
            }
        }

        public GameObject m_GameObject
        {
            get
            {
                return gameObject;
            }
        }

        /// <summary>
        /// By default this picks the nearest free spot; subclasses can override it.
        /// </summary>
        public virtual bool GetPlacement(Vector3 hitPoint, IPlacable placable, out PlacementSpot spot)
        {
            if (GetAvailableSpot(hitPoint, placable, out spot)) return true;

            return false;
        }

        /// <summary>
        /// Availability is not checked, so an index in range returns its spot even if that spot is
        /// taken; an index out of range gives null and false.
        /// </summary>
        public virtual bool GetSpot(int index, IPlacable placable, out PlacementSpot spot)
        {
            if (index >= 0 && index < placementSpots.Count)
            {
                spot = placementSpots[index];
                return true;
            }

            spot = null;
            return false;
        }

        /// <summary>
        /// Squared distances are compared, and a strict less-than keeps the earliest spot on a tie.
        /// Example: for a hit at (0,0,0) with free spots at (1,0,0) and (0,2,0), the values are 1
        /// and 4, so the first spot wins. With no free spots, or before the list is built, the
        /// result is null and false.
        /// </summary>
        public bool GetAvailableSpot(Vector3 hitPoint, IPlacable placable, out PlacementSpot spot)
        {
            float minDist = Mathf.Infinity;
            PlacementSpot closestSpot = null;
            bool hasSpot = false;

            if(placementSpots == null)
            {
                spot = null;
                return false;
            }

            for (int i = 0; i < placementSpots.Count; i++)
            {
                if (placementSpots[i].IsAvailable)
                {
                    Vector3 spotPosition = placementSpots[i].spotTransform.position;

                    float dist = (hitPoint - spotPosition).sqrMagnitude;
                    if (dist < minDist)
                    {
                        minDist = dist;
                        closestSpot = placementSpots[i];
                        hasSpot = true;
                    }
                }
            }

            spot = closestSpot;
            return hasSpot;
        }

        public List<PlacementSpot> GetAllAvailableSpots()
        {
            // Returns a new list, so changing it leaves placementSpots alone, though the spot
            // objects are shared.
            return placementSpots.FindAll(s => s.IsAvailable).ToList();
        }

        /// <summary>
        /// Both hooks only forward to the base child hooks; spot availability is not changed here.
        /// </summary>
        public virtual void OnAddPlacable<U>(PlacableBaseObject<U> placableBaseObject) where U : SpotData, new() {
            OnChildAttached(placableBaseObject);
        }

        public virtual void OnRemovePlacable<U>(PlacableBaseObject<U> placableBaseObject) where U : SpotData, new() {
            OnChildDetached(placableBaseObject);
        }
    }
}
