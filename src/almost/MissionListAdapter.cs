/*
 * Mission list that also drives a details panel. Selecting a mission fills in its icon, title,
 * description, requirements and rewards; an empty list or an invalid selection hides the panel.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace almost
{
    public class MissionListAdapter : ListAdapter<Mission>
    {
        public GameObject detailsContent;
        public Image missionIcon;
        public Text missionName;
        public Text missionDescription;
        public MissionRequirementsAdapter requirements;
        public MissionRewardsAdapter rewards;

        public override void SetItems( List<Mission> data ) {
            base.SetItems( data );
            // A non-empty list selects the first mission and calls OnActiveChanged directly, so
            // the details show it at once.
            if ( Data.Count > 0 ) {
                ShowDetails( true );
                SetActiveIndex( 0 );
                OnActiveChanged( 0 );
            }
            else {
                ShowDetails( false );
            }

        }
        void ShowDetails( bool isShow ) {
            detailsContent.SetActive( isShow );
            // Also toggles the description block two levels up, together with the content panel.
            missionDescription.transform.parent.parent.gameObject.SetActive( isShow );
        }
        public override void OnActiveChanged( int index ) {
            base.OnActiveChanged( index );

            // Out-of-range or null entries hide the details instead of leaving stale content
            // visible.
            if ( index >= Data.Count || index < 0 ) {
                ShowDetails( false );
                return;
            }

            var m = Data[index];
            if ( m == null ) {
                ShowDetails( false );
                return;
            }

            missionIcon.sprite = m.missionIcon;
            missionName.text = m.missionTitle.ToUpper();

            // Hidden when the text is empty after removing spaces, e.g. "   " hides it; only space
            // characters are stripped.
            missionDescription.transform.parent.gameObject.SetActive( !string.IsNullOrEmpty( m.missionDecsription.Replace( " ", "" ) ) );
            missionDescription.text = m.missionDecsription;

            requirements.SetItems( m.requirements );
            rewards.SetItems( m.rewards );
        }


    }
}
