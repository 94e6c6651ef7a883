/*
 * Singleton that holds every configured NPCEmotion and returns a random one of a requested type,
 * or null when none has that type.
 */
using System.Collections.Generic;
using UnityEngine;

namespace almost
{
    public class NPCEmotionManager : Singleton<NPCEmotionManager>
    {

        public List<NPCEmotion> emotions = new List<NPCEmotion>();

        /// <summary>
        /// Scratch list that each GetEmotion call clears and refills instead of building a new
        /// list.
        /// </summary>
        private List<NPCEmotion> emotes = new List<NPCEmotion>();

        public NPCEmotion GetEmotion(NPCEmotion.Type emotionType)
        {
            emotes.Clear();
            for(int i=0;i<emotions.Count;i++)
            {
                if(emotions[i].type == emotionType)
                {
                    emotes.Add(emotions[i]);
                }
            }
            if(emotes.Count > 0)
            {
                // The integer Random.Range excludes its maximum, so each matching emotion is
                // equally likely.
                return emotes[Random.Range(0, emotes.Count)];
            }
            else
            {
                return null;
            }
        }
    }
}
