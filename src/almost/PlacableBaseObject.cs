/*
 * Base for items that sit on a display (IDisplay) or are attached to another object or to the
 * manager's anchor. The spot property looks up a PlacementSpot on demand, first from the saved
 * index and otherwise from the object's position, and setting it writes the index back to Data.
 * PlaceObject picks where the object goes, records its local position and rotation, registers it
 * and marks the spot taken. PickupObject reverses this, frees the spot and clears display, parent
 * and spot. OnDisplayMissing and OnManagerMissing are hooks for subclasses.
 */
using DarkTonic.MasterAudio;
using UnityEngine;

namespace almost
{
    public class PlacableBaseObject<T> : BaseObject<T> , IPlacable where T : SpotData, new()
    {
        
        public GameObject m_GameObject => gameObject;
        public IDisplay display {get;set;}
        /// <summary>
        /// A spot chosen in advance; PlaceObject uses it once and resets it to -1.
        /// </summary>
        public int foundSpotIndex = -1;
        PlacementSpot _spot;
        public PlacementSpot spot
        {
            get
            {
                // Looks up only when data and a display exist, trying the saved index before
                // position-based placement. A null result is tried again on the next read.
                if(_spot == null && Data != null && display != null)
                {
                    if(!display.GetSpot(Data.spot, this, out _spot))
                    {
                        display.GetPlacement(transform.position, this, out _spot);
                    }
                }
                return _spot;
            }
            set
            {
                _spot = value;
                if (Data != null)
                {
                    // -1 in the saved data means no spot.
                    Data.spot = _spot != null ? _spot.index : -1;
                }

            }
        }

        protected override void OnSetup(ItemData data)
        {
            base.OnSetup(data);
            if (parentBO != null)
            {
                // On load, the parent supplies the display if it carries an IDisplay.
                display = parentBO.GetComponent<IDisplay>();
            }
            if (display != null && spot != null)
            {
                // Marks the restored spot taken so no other item is placed there.
                spot.IsAvailable = false;
            }
        }
        public override void OnInstantiatedOnLoad()
        {
            base.OnInstantiatedOnLoad();
            // Items loaded without a display get the fallback hook; MerchObject, for one, drops
            // with physics.
            if(display == null) OnDisplayMissing();
        }

        public override void PlaceObject(GameObject parentObject)
        {
            if (parentObject != null)
            {
                parentBO = parentObject.GetComponent<BO>();
                // The parent becomes the display only for carried objects whose parent has the
                // carry's placeOnTag.
                if (parentBO != null && m_Movable is MovableCarry && parentBO.CompareTag((m_Movable as MovableCarry).placeOnTag))
                {
                    display = parentBO.GetComponent<IDisplay>();
                }

                PlacementSpot spot = null;
                if (display != null)
                {
                    // A preselected index wins and is used up; otherwise the placement nearest the
                    // current position is used.
                    if (foundSpotIndex >= 0)
                    {
                        display.GetSpot(foundSpotIndex, this, out spot);
                        foundSpotIndex = -1;
                    }
                    else
                        display.GetPlacement(transform.position, this, out spot);
                }

                if (spot != null)
                {
                    this.spot = spot;
                }
                // Even when no new spot was found, an existing spot is marked taken again.
                if (this.spot != null) this.spot.IsAvailable = false;
            }

            if (display != null)
            {
                transform.parent = display.m_GameObject.transform;
                // Position is stored in the display's local space and rotation as the local
                // rotation, so both survive reloading under the display.
                itemData.position = display.m_GameObject.transform.InverseTransformPoint(transform.position);
                itemData.rotation = transform.localRotation;
                display.OnAddPlacable<T>(this);
                if(Manager != null)
                    Manager.AddObject(this, display == null);
            }
            else if(Manager != null)
            {
                // Parents that refuse attachments are dropped, so the object goes under the
                // manager's anchor instead.
                if (parentBO != null && !parentBO.CanPlaceAttachment) parentBO = null;
                if (parentBO != null)
                {
                    transform.parent = parentBO.transform;
                    parentBO.OnChildAttached(this);
                }
                else transform.parent = Manager.anchor;

                itemData.position = transform.localPosition;
                itemData.rotation = transform.localRotation;
                // The second argument is true only when the object sits directly under the anchor.
                Manager.AddObject(this, display == null && parentBO == null);
                // The fallback hook runs even when the object was attached to a parent object.
                OnDisplayMissing();
            }
            else
            {
                OnManagerMissing();
            }

            // The object is marked placed and announced in every branch, even without a manager.
            IsPickedUp = false;
            Opsive.Shared.Events.EventHandler.ExecuteEvent("OnPlacedObject", (BO)this);

            PlayPlacementSound();
            DisableShadows(true);
        }

        public virtual void OnDisplayMissing() { }
        public virtual void OnManagerMissing() { }

        public override void PickupObject()
        {
            base.PickupObject();
            // Frees the spot before the references are cleared, so other items can use it.
            if(spot != null) spot.IsAvailable = true;
            if(display != null)
            {
                display.OnRemovePlacable<T>(this);
            }
            else if(parentBO != null)
            {
                parentBO.OnChildDetached(this);
            }

            // Setting spot to null through the property also writes -1 into Data.
            spot = null;
            display = null;
            parentBO = null;

            // A picked-up object with no data gets a fresh T carrying its item and quality, so it
            // can be placed again.
            if(Data == null)
            {
                var data = new T();
                data.Item = itemData.Item;
                data.Quality = itemData.Quality;
                Data = data;
            }
        }
    }
}
