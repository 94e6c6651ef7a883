/*
 * Details panel for one staff member: bio, stats, skills, jobs and up to five inventory items. The
 * bio shows only for unhired staff, and jobs and inventory only for hired ones. Show also restarts
 * a once-per-second coroutine that updates the time stat from when the staff member started work.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace almost
{
    public class StaffDetails : MonoBehaviour
    {
        private StaffApp app;
        public StaffItemHolder staffTitle;
        public Text bio;
        public GameObject bioParent;

        public StaffStatsAdapter stats;

        public SkillListAdapter skills;

        public JobListAdapter jobs;
        public GameObject jobsParent;

        public InventoryItemListAdapter inventory;

        public GameObject inventoryParent;

        private StaffData data;

        public void Show( StaffApp app, StaffData data ) {
            this.app = app;
            this.data = data;

            staffTitle.OnInit( null, data );

            bio.text = ( data.Item as ShopItem ).Description.ToUpper();

            stats.SetItems( data.Data.stats );
            skills.SetItems( ( data.Item as StaffItem ).skillz );
            jobs.SetItems( ( data.Item as StaffItem ).skillz );
            // The job list is filled from the same skill list, then the entry matching the staff
            // member's current job is selected.
            jobs.SetActive( data.Data.job );

            inventory.SetItems( GetInventory( data ) );

            bioParent.SetActive( !data.Data.isHired );
            jobsParent.SetActive( data.Data.isHired );
            inventoryParent.SetActive( data.Data.isHired );

            // Stopping by name first keeps a single update loop running when Show is called
            // repeatedly.
            StopCoroutine( "UpdateTimeRemaining" );
            StartCoroutine( "UpdateTimeRemaining" );
        }

        IEnumerator UpdateTimeRemaining() {
            while ( gameObject.activeInHierarchy ) {

                // Elapsed seconds since startedWorkAt, passed together with 3600, one hour in
                // seconds.
                stats.UpdateStat( Stat.Type.Time, ( int )( Singleton<TM>.Instance.Time - data.Data.startedWorkAt ), 60 * 60, 1 );

                yield return new WaitForSeconds( 1 );
            }
        }

        List<InventoryItem> GetInventory( StaffData data ) {
            // Only stacks with a positive quantity, capped at the first five.
            var i = app.shop.staffManager.GetStaff( data ).Inventory.inventory.FindAll( x => x.Quantity > 0 ); ;
            if ( i.Count > 5 ) {
                return i.GetRange( 0, 5 );
            }
            return i;

        }



    }
}
