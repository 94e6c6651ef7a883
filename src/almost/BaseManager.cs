/*
 * Base class for shop managers that track BO objects. Its hooks are empty or negative defaults for
 * subclasses to override. OnEnable fills in a missing shop from the nearest parent Shop and a
 * missing anchor from the manager's own transform.
 */
using PathologicalGames;
using System.Collections.Generic;
using UnityEngine;

namespace almost
{
	public class BaseManager : MonoBehaviour {

		public Transform anchor;
        public Shop shop;
		/// <summary>
		/// Defaults to the runtime type's full name, which is the key under which subclasses save
		/// their data.
		/// </summary>
		public virtual string ManagerID => this.GetType().ToString();

		protected virtual void OnEnable()
		{
			if(shop == null)
			{
				shop = this.GetComponentInParent<Shop>();
			}

			if(anchor == null)
			{
				anchor = this.transform;
			}
		}

		protected virtual void OnDisable()
		{

		}

		public virtual bool IsManager(BI baseItem)
		{
			return false;
		}

		public virtual bool IsManager(BO baseObject)
        {
            return false;
        }

        public virtual void AddObject(BO bo)
        {

        }

        public virtual void RemoveObject(BO bo)
        {

        }

        // display
        public virtual List<BO> ManagedObjects => new List<BO>();

        // data save load
        public virtual void OnSave()
        {

        }

        public virtual void OnLoaded()
        {
        }

		public virtual void Delete()
		{

		}

	}
}
