/*
 * Staff list whose app field lets each StaffItemHolder raise its click event.
 */
using UnityEngine;
using UnityEngine.UI;

namespace almost
{
    public class StaffListAdapter : ListAdapter<StaffData>
    {
        public StaffApp app;
    }
}
