/*
 * Leaderboard definitions kept in an asset list. Each one tracks one stat type and keeps its score
 * in VSS under "LB_" plus its id.
 */
using System.Collections.Generic;
using UnityEngine;

namespace almost.WF
{
    [CreateAssetMenu(fileName ="LeaderboardList",menuName ="WeedFactory/Leaderboards", order =1)]
    public class LeaderboardList : ScriptableObject
    {
        public List<Leaderboard> leaderboards = new List<Leaderboard>();
    }

    [System.Serializable]
    public class Leaderboard
    {
        public string id;
        public AchievementManager.Type type;
        public bool increment = false;
        private string ID => id;
        /// <summary>
        /// -1 means the score has not been read yet, so the first Score get loads the stored value,
        /// or 0 if none is stored.
        /// </summary>
        long score = -1;
        public long Score
        {
            get
            {
                if (score < 0)
                {


                    score = VSS.Get<long>("LB_" + ID, 0);
                }

                return score;
            }
            set
            {
               
                score = value;
            }
        }

        public void UpdateValues(long change, long total)
        {
            // Increment boards add each change, so a change of 3 on a score of 10 gives 13. Other
            // boards take the total outright.
            if(increment)Score += change;
            else Score = total;
        }

        public void SubmitScore()
        {
        }

        public void Save()
        {
            VSS.Set<long>("LB_" + ID, Score);
        }
    }
}
