// Stand-in for Rewired's scene components (InputManager, ControlMapper, PlayerMouse), its joystick map asset, and the namespaces src/ imports.
using System;
using UnityEngine;

namespace Rewired
{
    public class InputManager : MonoBehaviour { }
}

namespace Rewired.Data.Mapping
{
    public class HardwareJoystickMap : ScriptableObject
    {
        public Guid Guid { get; set; }
    }
}

namespace Rewired.UI.ControlMapper
{
    public class ControlMapper : MonoBehaviour
    {
        public InputManager rewiredInputManager { get; set; }
        public bool isOpen { get; private set; }
        public int restoreDefaultsCount { get; private set; }

        /// <summary>
        /// These only set isOpen or count calls, while Rewired's ControlMapper opens its windows
        /// and restores default maps.
        /// </summary>
        public void Open() => Open(false);
        public void Open(bool force) => isOpen = true;
        public void Close(bool save) => isOpen = false;
        public void CloseAllWindows() => isOpen = false;
        public void OnRestoreDefaults() => restoreDefaultsCount++;
    }
}

namespace Rewired.Components
{
    public class PlayerMouse : MonoBehaviour
    {
        public int playerId { get; set; }
    }
}

namespace Rewired.UI { }
namespace Rewired.ControllerExtensions { }
