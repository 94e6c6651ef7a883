// Stand-in for Rewired's controllers: Controller/Keyboard/Mouse/Joystick, a player's ControllerHelper with its maps and map enabler, and the assignment events.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Rewired
{
    public enum ControllerType { Keyboard, Mouse, Joystick, Custom }

    public abstract class Controller
    {
        public int id { get; set; }
        public string name { get; set; }
        public abstract ControllerType type { get; }
        public bool enabled { get; set; } = true;
        public bool isConnected { get; set; } = true;
    }

    public class Keyboard : Controller { public override ControllerType type => ControllerType.Keyboard; }
    public class Mouse : Controller { public override ControllerType type => ControllerType.Mouse; }

    public class Joystick : Controller
    {
        public override ControllerType type => ControllerType.Joystick;
        public Guid hardwareTypeGuid { get; set; }
    }

    public class ControllerAssignmentChangedEventArgs : EventArgs
    {
        public Player player { get; }
        public Controller controller { get; }
        public bool state { get; }
        public ControllerAssignmentChangedEventArgs(Player player, Controller controller, bool state) { this.player = player; this.controller = controller; this.state = state; }
    }

    public class ActionElementMap
    {
        public Controller controller { get; set; }
        public int actionId { get; set; }
        public string actionDescriptiveName { get; set; }
        public int elementIdentifierId { get; set; }
        public string elementIdentifierName { get; set; }
        public AxisRange axisRange { get; set; }
        public bool enabled { get; set; } = true;
    }

    public class ControllerHelper
    {
        readonly Player player;
        readonly List<Joystick> joysticks = new List<Joystick>();
        Controller lastActive;

        public ControllerHelper(Player player) { this.player = player; maps = new MapHelper(); }

        readonly Keyboard keyboard = new Keyboard { name = "Keyboard" };
        public bool hasKeyboard { get; set; } = true;
        public Keyboard Keyboard => hasKeyboard ? keyboard : null;
        public Mouse Mouse { get; } = new Mouse { name = "Mouse" };
        public IList<Joystick> Joysticks => joysticks.AsReadOnly();
        public int joystickCount => joysticks.Count;
        public MapHelper maps { get; }

        public event Action<ControllerAssignmentChangedEventArgs> ControllerAddedEvent;
        public event Action<ControllerAssignmentChangedEventArgs> ControllerRemovedEvent;

        /// <summary>
        /// Gives only what SetLastActiveController stored, while Rewired tracks the controller that
        /// last gave input.
        /// </summary>
        public Controller GetLastActiveController() => lastActive;
        public void SetLastActiveController(Controller controller) => lastActive = controller;

        /// <summary>
        /// removeFromOtherPlayers is ignored here, so one joystick can sit on several players;
        /// Rewired takes it off other players when the flag is true.
        /// </summary>
        public void AddController(Joystick joystick, bool removeFromOtherPlayers = true)
        {
            if (joysticks.Contains(joystick)) return;
            joysticks.Add(joystick);
            ControllerAddedEvent?.Invoke(new ControllerAssignmentChangedEventArgs(player, joystick, true));
        }

        public void RemoveController(Joystick joystick)
        {
            if (!joysticks.Remove(joystick)) return;
            if (lastActive == joystick) lastActive = null;
            ControllerRemovedEvent?.Invoke(new ControllerAssignmentChangedEventArgs(player, joystick, false));
        }

        public class MapHelper
        {
            public readonly List<ActionElementMap> elementMaps = new List<ActionElementMap>();
            public ControllerMapEnabler mapEnabler { get; } = new ControllerMapEnabler();

            public ActionElementMap GetFirstElementMapWithAction(Controller controller, int actionId, bool skipDisabledMaps) =>
                elementMaps.FirstOrDefault(m => m.controller == controller && m.actionId == actionId && (!skipDisabledMaps || m.enabled));

            public ActionElementMap GetFirstElementMapWithAction(string actionName, bool skipDisabledMaps)
            {
                var action = ReInput.mapping.GetAction(actionName);
                return action == null ? null : elementMaps.FirstOrDefault(m => m.actionId == action.id && (!skipDisabledMaps || m.enabled));
            }
        }
    }

    public class ControllerMapEnabler
    {
        public readonly List<RuleSet> ruleSets = new List<RuleSet>();
        public int appliedCount { get; private set; }
        /// <summary>
        /// Only counts calls, while Rewired's Apply enables and disables the player's maps by the
        /// rule sets.
        /// </summary>
        public void Apply() => appliedCount++;

        public class RuleSet
        {
            public string tag { get; set; }
            public bool enabled { get; set; }
        }
    }
}
