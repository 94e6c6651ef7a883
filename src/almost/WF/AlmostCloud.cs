/*
 * A singleton that persists across scene loads and also checks whether a string is valid Base64.
 * It holds an MR reference and a DoReset flag. The SaveData property returns null and ignores the
 * value it is given, and Reset does nothing.
 */
using System;
using UnityEngine;

namespace almost.WF
{

    public class AlmostCloud : Singleton<AlmostCloud>
    {
        public MR mr;
        private void Awake()
        {
            // DontDestroyOnLoad keeps this object, and so the singleton instance, alive when
            // scenes change.
            DontDestroyOnLoad(gameObject);
        }

        private void Cloud_OnCloudSaveComplete(bool arg0)
        {
            print("Save To Cloud Successfull: " + arg0);
        }

        public byte[] SaveData
        {
            get
            {
                return null;
            }

            set
            {
            }
        }
        public bool DoReset { get; set; }

        public void Reset()
        {
        }

        public bool IsBase64(string base64String)
        {
            // The cheap checks run first. Valid Base64 always has a length that is a multiple of
            // 4, so a 3-character string fails here. Whitespace is rejected even though the
            // decoder would skip it.
            if (string.IsNullOrEmpty(base64String)
                || base64String.Length % 4 != 0
                || base64String.Contains(" ")
                || base64String.Contains("\t")
                || base64String.Contains("\r")
                || base64String.Contains("\n"))
                return false;

            // Only a full decode proves the characters and padding are valid. Any decode exception
            // is logged, and the method falls through to return false.
            try
            {
                Convert.FromBase64String(base64String);
                return true;
            }
            catch (Exception exception)
            {
                Debug.Log("Base64 Exception : " + exception.Message);
            }

            return false;
        }

    }
}
