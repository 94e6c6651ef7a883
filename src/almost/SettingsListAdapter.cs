/*
 * Opsive list adapter typed for Setting entries, adding no members.
 */
using UnityEngine;

using Opsive.Shared.UI;

namespace almost
{
    public class SettingsListAdapter : ListAdapter<Setting>
    {
    }

}
