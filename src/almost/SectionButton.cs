/*
 * A menu tab for one section. Clicking it broadcasts ShowSection with its section. A global
 * OnSectionActive event highlights only the button whose section matches, using colors from the
 * shared color scheme.
 */
using UnityEngine;
using UnityEngine.UI;
using Opsive.Shared.Events;

namespace almost
{
    public class SectionButton : MonoBehaviour, IColorSetter
    {
        public Text title;
        public Image bgrImage;
        Section section;
        bool isActive;
        protected void OnEnable()
        {
            EventHandler.RegisterEvent<Section>("OnSectionActive", OnSectionActive);
        }

        protected void OnDisable()
        {
            EventHandler.UnregisterEvent<Section>("OnSectionActive", OnSectionActive);
        }
        public void Setup(Section section)
        {
            this.section = section;
            title.text = section.title;
            // isActive is still false here, so a new button starts in the inactive colors until
            // SetActive is called.
            ApplyColor();
        }
        void OnSectionActive(Section sec)
        {
            // Every registered button receives each event, so all but the matching one switch to
            // inactive.
            SetActive(this.section == sec);
        }

        public void SetActive(bool isActive)
        {
            this.isActive = isActive;
            ApplyColor();
        }
        public void OnClick()
        {
            print("button clicked " + name);
            EventHandler.ExecuteEvent<Section>("ShowSection", section);

        }

        public void ApplyColor()
        {
            if (isActive)
            {
                title.color = ColorManager.Instance.colorScheme.menuTextActive;
                bgrImage.color = ColorManager.Instance.colorScheme.menuBGRActive;
            }
            else
            {
                title.color = ColorManager.Instance.colorScheme.menuTextInactive;
                bgrImage.color = ColorManager.Instance.colorScheme.menuBGRInactive;
            }
        }
    }
}
