/*
 * Skill list for the selected staff member. After filling the rows it shows the unspent point
 * count, e.g. "3 SKILL POINTS AVAILABLE!", or hides that label at zero. app must be set first.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace almost
{
    public class SkillListAdapter : ListAdapter<StatValue>
    {
        public StaffApp app;
        public Text skillpoints;
        public override void SetItems( List<StatValue> data ) {
            base.SetItems( data );
            if(app.selectedStaff.Data.points>0) {
                skillpoints.text = app.selectedStaff.Data.points + " SKILL POINTS AVAILABLE!";
                skillpoints.gameObject.SetActive( true );
            } else {
                skillpoints.gameObject.SetActive( false );
            }
        }
    }
}
