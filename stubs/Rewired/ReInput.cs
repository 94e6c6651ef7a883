// Stand-in for Rewired's ReInput: the entry to players, actions and the user data store; no devices are read, a test sets what the players answer.
using System.Collections.Generic;
using System.Linq;

namespace Rewired
{
    public static class ReInput
    {
        public static bool isReady { get; set; } = true;
        public static readonly PlayerHelper players = new PlayerHelper();
        public static readonly MappingHelper mapping = new MappingHelper();
        public static readonly UserDataStore userDataStore = new UserDataStore();

        public class PlayerHelper
        {
            readonly List<Player> list = new List<Player>();

            public int playerCount => list.Count;
            public IList<Player> AllPlayers => list.AsReadOnly();

            /// <summary>
            /// Creates players up to any new non-negative id, so 2 on an empty list adds three,
            /// while Rewired returns only configured players.
            /// </summary>
            public Player GetPlayer(int playerId)
            {
                if (playerId < 0) return null;
                while (list.Count <= playerId) list.Add(new Player(list.Count, "Player" + list.Count));
                return list[playerId];
            }

            public Player GetPlayer(string name) => list.FirstOrDefault(p => p.name == name);
        }

        public class MappingHelper
        {
            public readonly List<InputAction> Actions = new List<InputAction>();

            public InputAction GetAction(int actionId) => Actions.FirstOrDefault(a => a.id == actionId);
            public InputAction GetAction(string actionName) => Actions.FirstOrDefault(a => a.name == actionName);

            public InputAction AddAction(string actionName)
            {
                var action = GetAction(actionName) ?? new InputAction { id = Actions.Count, name = actionName, descriptiveName = actionName };
                if (!Actions.Contains(action)) Actions.Add(action);
                return action;
            }
        }
    }

    public class UserDataStore
    {
        public int SaveCount { get; private set; }
        /// <summary>
        /// Counts calls only, and Load does nothing, while Rewired's stores save and load maps.
        /// </summary>
        public void Save() => SaveCount++;
        public void Load() { }
    }

    public class InputAction
    {
        public int id { get; set; }
        public string name { get; set; }
        public string descriptiveName { get; set; }
    }

    public enum AxisRange { Full, Positive, Negative }
}
