/*
 * App window holding a home URL string; GoToURLInput has an empty body.
 */
using UnityEngine;

namespace almost
{
    public class YoutubeApp : App
    {
        public string homeURL;

        public void GoToURLInput()
        {
        }
    }
}
