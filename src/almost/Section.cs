/*
 * Base for a menu page. Show stores the player, fires OnSectionActive on its own object and then
 * activates it; Hide only deactivates it.
 */
using System;
using UnityEngine;
using Opsive.Shared.Events;
using EventHandler = Opsive.Shared.Events.EventHandler;

namespace almost
{
    public class Section : MonoBehaviour
    {
        public string title;
        protected GameObject Player
        {
            get; set;
        }
        /// <summary>
        /// activeInHierarchy reads false whenever any parent is inactive.
        /// </summary>
        public bool IsActive
        {
            get
            {
                return gameObject.activeInHierarchy;
            }
        }
        public virtual void Show(GameObject player,object arguments)
        {
            Player = player;
            EventHandler.ExecuteEvent<Section>(gameObject, "OnSectionActive", this);
            gameObject.SetActive(true);
        }
        public virtual void Hide()
        {
            gameObject.SetActive(false);
        }
    }
}
