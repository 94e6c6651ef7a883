/*
 * Asset holding a list of adverts, each pairing an image and a message with a url and a light
 * color.
 */
using System.Collections.Generic;
using UnityEngine;

namespace almost
{
    [CreateAssetMenu(menuName = "WeedShop3/Ads")]
    public class AdsContainer : ScriptableObject
    {
        public List<Advert> ads;
    }

    [System.Serializable]
    public class Advert
    {
        public Texture image;
        public string message;
        public string url;
        public Color lightColor;
    }
}
