/*
 * Row for one mission requirement. For item requirements the sprite goes to the large preview,
 * otherwise to the small icon, and the unused image is hidden; the bar shows the requirement's
 * progress.
 */
using UnityEngine;
using UnityEngine.UI;

namespace almost
{
    public class MissionRequirementHolder : ItemHolder<MissionRequirement>
    {
        public Image preview;
        public Image icon;
        public Text requirement;
        public Image progressImage;
        public override void RefreshViews() {
            base.RefreshViews();
            if ( item.type == MissionRequirement.Type.Item ) {
                preview.sprite = item.Icon;
                icon.gameObject.SetActive( false );
            }
            else {
                icon.sprite = item.Icon;
                preview.gameObject.SetActive( false );
            }

            requirement.text = item.FormatedDescription.ToUpper();
            progressImage.fillAmount = item.progress;
        }
    }
}
