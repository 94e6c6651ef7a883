/*
 * Job list for a staff member; a selection change passes the chosen entry to StaffApp.SetJob.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

namespace almost
{
    public class JobListAdapter : ListAdapter<StatValue>
    {
        public StaffApp app;
        public void SetActive( StatValue job ) {
            // Matched by Stat, not by instance; if nothing matches, the selection stays as it was.
            var v = Data.FirstOrDefault( x => x.Stat == job.Stat );

            if ( v != null )
                SetActiveIndex( GetItemIndex( v ) );
        }
        public override void OnActiveChanged( int index ) {
            base.OnActiveChanged( index );
            app.SetJob( Data[index] );
        }
    }
}
