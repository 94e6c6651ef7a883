/*
 * Row for one staff skill: icon, level text and a row of SkillButton pips set up from the selected
 * staff member's skill value and unspent points. Its adapter must be a SkillListAdapter whose app
 * has a selected staff member; an upgrade click goes back through UpgradeSkill to StaffApp.
 */
using UnityEngine;
using UnityEngine.UI;

namespace almost
{
    public class SkillHolder : ItemHolder<StatValue>
    {

        public Image icon;
        public Text level;

        public SkillButton[] buttons;

        public SkillListAdapter skillAdapter {
            get {
                return listAdapter as SkillListAdapter;
            }
        }

        public override void RefreshViews() {
            base.RefreshViews();
            icon.sprite = item.Stat.icon;
            level.text = skillAdapter.app.selectedStaff.GetSkillValue( item.Stat.type, true ).ToString();

            SetupButtons();
        }
        void SetupButtons() {
            int skillpoints = skillAdapter.app.selectedStaff.Data.points;
            int skillvalue = skillAdapter.app.selectedStaff.GetSkillValue( item.Stat.type, false );

            // With five pips, skill value 2 and points left: pips 0–1 are unlocked, pip 2 is the
            // upgrade and pips 3–4 are locked; with no points, pip 2 is locked too.
            for ( int i = 0; i < buttons.Length; i++ ) {
                if ( i < skillvalue ) {
                    buttons[i].Setup( this, SkillButton.State.Unlocked );
                }
                else if ( i == skillvalue && skillpoints > 0 ) {
                    buttons[i].Setup( this, SkillButton.State.Upgrade );
                }
                else {
                    buttons[i].Setup( this, SkillButton.State.Locked );
                }
            }
        }

        public void UpgradeSkill() {
            skillAdapter.app.UpgradeSkill( item );
        }

    }
}
