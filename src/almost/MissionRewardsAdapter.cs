/*
 * Mission rewards list using ListAdapter unchanged; MissionListAdapter fills it per mission.
 */
using UnityEngine;
using UnityEngine.UI;

namespace almost
{
    public class MissionRewardsAdapter : ListAdapter<MissionReward>
    {

    }
}
