/*
 * Singleton lookup from Stat.Type to its Stat asset.
 */
using System.Collections.Generic;
using System.Linq;

namespace almost {
    public class StatManager : Singleton<StatManager> {
        public List<Stat> statTypes = new List<Stat>();

        private Dictionary<Stat.Type, Stat> statDic = new Dictionary<Stat.Type, Stat>();

        public Stat GetStat(Stat.Type type) {
            Stat stat;

            // On the first request for a type, statTypes is scanned for the first asset with that
            // type and the result is cached. Misses are not cached, so each lookup for an absent
            // type rescans and returns null.
            if(!statDic.TryGetValue(type, out stat)) {
                stat = statTypes.FirstOrDefault(s => s.type == type);
                
                if(stat != null) {
                    statDic.Add(type, stat);
                }
            }

            return stat;
        }
    }
}
