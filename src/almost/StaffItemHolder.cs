/*
 * Row for one staff member in the staff list or the details title: preview, lock overlay, name,
 * experience level, salary, job and a work-time bar. Each optional view is skipped when
 * unassigned, so the same holder serves layouts with fewer fields.
 */
using UnityEngine;
using UnityEngine.UI;

namespace almost
{
    public class StaffItemHolder : ItemHolder<StaffData>
    {

        public Image preview;
        public GameObject locked;
        public GameObject selected;
        public Image timeProgress;
        public Text staffName;
        public Text staffLevel;
        public Text staffSkill;
        public Text staffSalary;
        public Text staffJob;
        public Image staffJobIcon;

        public GameObject jobParent;

        public override void RefreshViews() {
            base.RefreshViews();
            preview.sprite = item.Item.preview;
            if ( locked )
                locked.SetActive( Singleton<Main>.Instance.Level < item.Item.UnlockLevel );

            SetTimeProgress();

            if ( jobParent )
                jobParent.SetActive( item.Data.isHired );

            staffName.text = item.Name.ToUpper();
            staffLevel.text = "EXPERIENCE LEVEL: " + item.Item.ItemLevel;

            if ( staffSkill )
                staffSkill.text = "ACQUIRED EXPERIENCE: " + item.Data.GetStat(  Stat.Type.Levels).value;

            if ( staffSalary )
                staffSalary.text = "SALARY: $" + item.Salary + "/DAY";
            if ( staffJob ) {
                // staffJobIcon is assumed to be assigned whenever staffJob is.
                staffJob.text = "EMPLOYED AS " + item.Data.job.Stat.StatName.ToUpper();
                staffJobIcon.sprite = item.Data.job.Stat.icon;
            }


        }

        void SetTimeProgress() {
            // Unhired staff show an empty bar; hired staff show the time since startedWorkAt
            // divided by 3600 seconds.
            if ( !item.Data.isHired ) {
                timeProgress.fillAmount = 0;
                return;
            }

            timeProgress.fillAmount = ( Singleton<TM>.Instance.Time - item.Data.startedWorkAt ) / ( 60 * 60 );
        }

        public override void OnSelected( bool isSelected ) {
            base.OnSelected( isSelected );
            selected.SetActive( isSelected );
            // Only selection, not deselection, raises "OnStaffClicked". listAdapter must be a
            // StaffListAdapter with app set, which StaffApp.OnShow does.
            if ( isSelected ) {
                Opsive.Shared.Events.EventHandler.ExecuteEvent<StaffItemHolder>( ( ( StaffListAdapter )listAdapter ).app.gameObject, "OnStaffClicked", this );
            }

        }


    }
}
