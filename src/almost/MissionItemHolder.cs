/*
 * Row in the missions list showing a mission's icon, upper-cased title, status, percent progress
 * and progress bar; the icon is tinted by selection state.
 */
using UnityEngine;
using UnityEngine.UI;

namespace almost
{
    public class MissionItemHolder : ItemHolder<Mission>
    {
        public Image missionIcon;
        public Text missionName;
        public Text missionStatus;
        public Text missionProgress;
        public Image progressImage;
        public ColorSingleScheme selected;
        public ColorSingleScheme notSelected;
        public override void RefreshViews() {
            base.RefreshViews();
            missionIcon.sprite = item.missionIcon;
            missionName.text = item.missionTitle.ToUpper();
            missionStatus.text = "STATUS: " + (item.IsComplete ? "COMPLETE" : "ACTIVE");
            // Progress times 100, floored: 0.456 shows "PROGRESS: 45%".
            missionProgress.text = $"PROGRESS: {Mathf.FloorToInt(item.Progress * 100)}%";
            progressImage.fillAmount = item.Progress;

        }

        public override void OnSelected( bool isSelected ) {
            base.OnSelected( isSelected );
            missionIcon.color = isSelected ? selected.color : notSelected.color;
        }


    }
}
