/*
 * A computer menu that switches between sections, with one button built per section at startup.
 * Showing a section hides the previous one, activates the menu object, then shows the new section.
 * Player input is disabled for as long as the menu is enabled.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using Opsive.Shared.Events;

namespace almost
{
    public class PCMenu : MonoBehaviour
    {
        public List<Section> sections = new List<Section>();
        public GameObject sectionButton;
        public Transform buttonParent;
        Section activeSection;
        public GameObject Player
        {
            get
            {
                return Main.Instance.Player;
            }
        }
        /// <summary>
        /// ShowSection is registered only while the menu is enabled, so button clicks have no
        /// effect while it is hidden.
        /// </summary>
        protected void OnEnable()
        {
            EventHandler.RegisterEvent<Section>("ShowSection", ShowSection);

            Main.Instance.DisableInput(true);

        }

        protected void OnDisable()
        {
            EventHandler.UnregisterEvent<Section>("ShowSection", ShowSection);


            Main.Instance.DisableInput(false);
        }

        /// <summary>
        /// ShowPC is registered here rather than in OnEnable, so the event can reopen the menu
        /// after Hide has deactivated it.
        /// </summary>
        private void Awake()
        {
            EventHandler.RegisterEvent("ShowPC", Show);
            SetupButtons();
        }

        private void OnDestroy()
        {
            EventHandler.UnregisterEvent("ShowPC", Show);
        }
        private void SetupButtons()
        {
            for (int i = 0; i < sections.Count; i++)
            {
                Section s = sections[i];
                GameObject go = Instantiate(sectionButton, buttonParent);
                SectionButton sb = go.GetComponent<SectionButton>();

                sb.Setup(s);
                sb.SetActive(s.IsActive);
            }
        }
        public void Show()
        {
            print("show pc");
            Show(0, null);
        }
        public void Show(int sectionIndex,object parameters)
        {
            // sectionIndex must be a valid index into sections, or the list indexer throws.
            Show(sections[sectionIndex], Player, parameters);
        }
        void ShowSection(Section sec)
        {
            Show(sec, Player, null);
        }
        void Show(Section sec,GameObject player,object parameters)
        {
            if(activeSection != null)
            {
                activeSection.Hide();
            }
            gameObject.SetActive(true);
            activeSection = sec;
            activeSection.Show(player, parameters);
        }

        /// <summary>
        /// Only the menu object is deactivated. The active section stays recorded and is hidden on
        /// the next Show.
        /// </summary>
        public void Hide()
        {
            gameObject.SetActive(false);
        }
    }
}
