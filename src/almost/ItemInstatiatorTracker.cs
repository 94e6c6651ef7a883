/*
 * Runs once on Start. When ASS.Load for PICKUP under this object's name gives true, it hands the
 * BO component to the manager that shop returns for item, saves the flag again, autosaves and
 * destroys the GameObject; otherwise it destroys the GameObject at once.
 */
using UnityEngine;
using Opsive.Shared.Events;
namespace almost
{
    public class ItemInstatiatorTracker : MonoBehaviour
    {

        public BI item;
        public float quality;
        public Shop shop;

        /// <summary>
        /// The GameObject's name is the save key, so tracked objects need distinct names.
        /// </summary>
        string ObjectID => name;

        void Start()
        {
            if (ASS.Load("PICKUP", ObjectID, false))
            {
                var man = shop.GetManager(item);
                if (man != null)
                {
                    (man as BaseObjectManager<ItemData>).AddObject(GetComponent<BO>() as BaseObject<ItemData>, true);
                }

                ASS.Save("PICKUP", ObjectID, true);
                ASS.AutoSave();

                Destroy(gameObject);
            }
            else
            {
                Destroy(gameObject);

            }
        }

    }
}
