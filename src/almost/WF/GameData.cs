/*
 * Serializable holder for the player's cash, XP, level and the time the game was paused.
 */
using UnityEngine;
using com.ootii.Messages;
using System;
namespace almost.WF
{
    [Serializable]
    public class GameData
    {
        #region PublicVars
        public long cash = 0;
        public int xp = 0;
        public int level = 1;

        /// <summary>
        /// -1 marks a value that was never loaded, and the getter then returns the current UTC
        /// time. Otherwise it reads pauseTime as a UTC file time.
        /// </summary>
        public long  pauseTime = -1;
        public DateTime PauseTime
        {
            get
            {
                if (pauseTime == -1)
                {
                    Debug.Log("pausetime not loaded");
                    return DateTime.UtcNow;
                }
                return DateTime.FromFileTimeUtc(pauseTime);
            }
            set => pauseTime = DateTime.UtcNow.ToFileTimeUtc();
        }



        #endregion
    }
}
