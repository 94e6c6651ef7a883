using System.Collections.Generic;
using Opsive.Shared.Events;

namespace almost
{
    /// <summary>
    /// The game-wide item lookup over the DataBase asset. It sets the asset up on Start and then
    /// raises "OnDBReady" with it.
    /// </summary>
    public class DB : Singleton<DB>
    {
        public DataBase dataBase;

        protected virtual void Start()
        {
            if (dataBase == null)
                return;
            dataBase.Setup();
            EventHandler.ExecuteEvent<DataBase>("OnDBReady", dataBase);
        }

        /// <summary>
        /// Null for an empty id; an unknown id is logged by the DataBase and gives null.
        /// </summary>
        public BI GetItem(string id)
        {
            if (string.IsNullOrEmpty(id) || dataBase == null)
                return null;
            return dataBase.GetItem(id);
        }

        /// <summary>
        /// The plant grown from a seed. A seed item (one with a weed form) grows as itself; a weed
        /// passed in is mapped to the seed that grows it.
        /// </summary>
        public StrainItem GetWeedPlant(StrainItem seed)
        {
            if (seed == null || seed.weed != null)
                return seed;
            return Singleton<WeedDB>.Instance.GetSeed(seed);
        }

        public List<BI> GetUnlockedItemsForLevel(int level)
        {
            return dataBase.GetAllItems().FindAll(x => x.UnlockLevel == level);
        }
    }
}
