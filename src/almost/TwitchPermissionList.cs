/*
 * Binds Twitcher's permission list once; later Setup calls are ignored, so existing rows and their
 * toggle state are kept.
 */
using UnityEngine;

namespace almost
{
    public class TwitchPermissionList : ListAdapter<TwitchViewerPermissions>
    {
        bool isSetup;
        public void Setup()
        {
            if (isSetup)
                return;

            isSetup = true;
            SetItems(Twitcher.Instance.settings.permissions);
        }
    }
}
