/*
 * Keeps a rolling log of Twitch events shown as list rows. Each "LogTwitchEvent" puts the newest
 * entry at the top, trims the list to maxLogs and rebuilds the rows. Visibility follows the
 * connection state and the notifications setting.
 */
using System.Collections.Generic;
using DarkTonic.MasterAudio;
using DG.Tweening;
using Sirenix.OdinInspector;
using UnityEngine;
using Opsive.Shared.Events;

namespace almost
{
    public class TwitchLogHUD : ListAdapter<TwitchLog>
    {
        public int maxLogs = 5;
        public GameObject parent;
        public Color[] colors;


        public new void OnEnable()
        {
            EventHandler.RegisterEvent<bool>("OnConnected", OnConnected);
            EventHandler.RegisterEvent<bool>("ToggleTwitchLog", ToggleVisibility);
            EventHandler.RegisterEvent<TwitchLog>("LogTwitchEvent", LogTwitchEvent);
        }

        public new void OnDisable()
        {
            EventHandler.UnregisterEvent<bool>("OnConnected", OnConnected);
            EventHandler.UnregisterEvent<bool>("ToggleTwitchLog", ToggleVisibility);
            EventHandler.UnregisterEvent<TwitchLog>("LogTwitchEvent", LogTwitchEvent);
        }

        void LogTwitchEvent(TwitchLog log)
        {
            // With maxLogs 5, a sixth entry goes in at index 0 and the oldest, now at index 5, is
            // dropped.
            Data.Insert(0, log);
            if(Data.Count > maxLogs)
            {
                Data.RemoveAt(Data.Count - 1);
            }
            SetItems(Data);
        }

        public override void SetItems(List<TwitchLog> data)
        {
            base.SetItems(data);
            for (int i = 0; i < holders.Count; i++)
            {
                var abID = i % colors.Length;
                (holders[i] as TwitchLogHolder).text.color = colors[abID];

                // The newest row starts at 1.1 scale and every row tweens to 1 over one second;
                // DOKill first stops any running scale tween on the row.
                if(i == 0)
                {
                    holders[i].transform.localScale = Vector3.one * 1.1f;
                }
                holders[i].transform.DOKill();
                holders[i].transform.DOScale(1, 1);
            }
        }

        void ToggleVisibility(bool isShow)
        {
            parent.SetActive(isShow && Singleton<Twitcher>.Instance.IsConnected);
        }

        void OnConnected(bool isConnected)
        {
            parent.SetActive(Singleton<Twitcher>.Instance.settings.showNotifications && isConnected);
        }
    }

    /// <summary>
    /// One log entry; userData may be null, and logTime is compared with TM.Instance.Time by
    /// TwitchLogHolder to time the fade.
    /// </summary>
    [System.Serializable]
    public class TwitchLog
    {
        public TwitchLib.Client.Models.ChatMessage userData;
        public string username;
        public string message;
        public float logTime;
    }
}
