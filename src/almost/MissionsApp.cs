/*
 * Missions screen listing active or completed missions from MissionManager, sorted with the
 * highest progress first, and labelling the header with the current mode.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

namespace almost
{
    public class MissionsApp : App
    {
        public MissionListAdapter listAdapter;
        bool showComplete = false;
        /// <summary>
        /// A false argument leaves the mode unchanged; only ShowActive(true) switches back. The
        /// list refreshes either way.
        /// </summary>
        public void ShowComplete( bool showComplete ) {
            if ( showComplete )
                this.showComplete = true;

            RefreshList();
        }
        public void ShowActive( bool showActive ) {
            if ( showActive )
                showComplete = false;

            RefreshList();
        }

        public override void Show( HighOS highOS ) {
            base.Show( highOS );
            RefreshList();
        }

        void OnEnable() {
            // Skipped while highOS is unset; Show refreshes the list itself.
            if ( highOS ) {
                RefreshList();
            }
        }

        void RefreshList() {
            if ( showComplete ) {
                // Reverse after a stable OrderBy gives descending progress, with ties in reverse
                // of the manager's order.
                var data = Singleton<MissionManager>.Instance.GetCompletedMissions().OrderBy( x => x.Progress ).Reverse().ToList();
                listAdapter.SetItems( data );
                appNameText.text = appName + "  |  COMPLETE MISSIONS";
            }
            else {
                var data = Singleton<MissionManager>.Instance.GetActiveMissions().OrderBy( x => x.Progress ).Reverse().ToList();
                listAdapter.SetItems( data );
                appNameText.text = appName + "  |  ACTIVE MISSIONS";
            }

        }

    }
}
