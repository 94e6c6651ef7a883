/*
 * Serializable per-item TV state: the last loaded page address and a power flag.
 */
using System;

namespace almost
{
    [Serializable]
    public class TVData
    {
        public string lastUrl;
        /// <summary>
        /// Defaults to on, so a new TV with no saved payload starts switched on.
        /// </summary>
        public bool isOn = true;
    }
}
