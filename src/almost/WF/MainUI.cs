/*
 * Shows one child section at a time inside a UIView, setting the title and requesting that
 * section's music through MessageDispatcher; the section list is gathered once on enable.
 */
using Doozy.Engine.UI;
using UnityEngine;
using UnityEngine.UI;
using com.ootii.Messages;
 
namespace almost.WF
{
    public class MainUI : MonoBehaviour
    {
        public ISection[] sections;

        public UIView uiView;
        public Text title;
        
        private void OnEnable()
        {
            GetSections();
        }

        private void GetSections()
        {
            if (sections == null)
            {
                // Only filled when unassigned, so sections set in the Inspector are kept.
                sections = GetComponentsInChildren<ISection>();
            }
        }

        public void Show(int index)
        {
            for (int i = 0; i < sections.Length; i++)
            {
                if(i == index)
                {
                    title.text = sections[i].Title;
                    MessageDispatcher.SendMessage(this, "playBGR", sections[i].Music);
                }
                // Every other section is deactivated; an out-of-range index leaves all of them
                // hidden and the title unchanged.
                sections[i].SetActive(i == index);
            }

            uiView.Show();
        }

        public void Hide()
        {
            uiView.Hide();
        }

        protected void OnDisable()
        {
            MessageDispatcher.SendMessage(this, "playBGR", "bgr", .05f);
        }
    }

}
