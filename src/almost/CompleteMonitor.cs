/*
 * Queues end-of-stage screens (death, mission complete, level up) and shows them one at a time
 * over a blurred backdrop. Game events are only handled after OnGameReady. Each handler appends a
 * closure to the queue and calls Show, which fades the blur in once and restarts the queue
 * coroutine. That coroutine waits while a screen is active, runs the oldest entry, then pauses a
 * second. Cancel or Action input hides the active screen, and the backdrop fades out when nothing
 * is left in the queue.
 */
namespace almost
{
    using System.Collections;
    using System.Collections.Generic;

    using DarkTonic.MasterAudio;

    using DG.Tweening;

    using Opsive.Shared.Events;

    using UnityEngine;

    public class CompleteMonitor : MonoBehaviour
    {
        public delegate void ShowScreen();

        /// <summary>
        /// Pending screens in arrival order; invoking an entry shows one screen.
        /// </summary>
        public List<ShowScreen> queue = new List<ShowScreen>();

        public GameObject blurPanel;
        public Material   blurMat;
        /// <summary>
        /// blurRange and lightnessRange hold the shader values for Progress 0 (x) and Progress 1
        /// (y).
        /// </summary>
        public Vector2    blurRange;
        public Vector2    lightnessRange;

        public LifeComplete  life;
        public LevelComplete level;
        public MissionComplete mission;

        private Rewired.Player m_Player;

        public CompleteScreen ActiveScreen { get; set; }
        public bool           IsShown      { get; set; }
        public bool           InProgress   { get; set; }

        private float progress;

        private void Awake()
        {
            EventHandler.RegisterEvent("OnGameReady", OnReady);
        }

        private void OnDestroy()
        {
            EventHandler.UnregisterEvent("OnGameReady", OnReady);
            UnregisterListeners();
        }

        private void UnregisterListeners()
        {
            EventHandler.UnregisterEvent<int>("OnLevelUp", OnLevelUP);
            EventHandler.UnregisterEvent<Mission>("OnMissionComplete", OnMissionComplete);
            EventHandler.UnregisterEvent<GameObject, string, int>("OnPlayerDeath", OnDead);
        }

        private void OnReady()
        {
            // Unregistering first stops a repeated OnGameReady from subscribing the handlers
            // twice.
            UnregisterListeners();
            EventHandler.RegisterEvent<int>("OnLevelUp", OnLevelUP);
            EventHandler.RegisterEvent<Mission>("OnMissionComplete", OnMissionComplete);
            EventHandler.RegisterEvent<GameObject, string, int>("OnPlayerDeath", OnDead);
        }

        private void OnDead(GameObject player, string message, int cost)
        {
            queue.Add(() =>
            {
                // A null or empty message is replaced with a default text.
                life.Show(this, player, string.IsNullOrEmpty(message) ? "you dead, stupid!" : message, cost);
            });
            Show();
        }

        private void OnMissionComplete(Mission mission)
        {
            queue.Add(() => { this.mission.Show(this, mission); });
            Show();
        }

        private void OnLevelUP(int level)
        {
            // Reaching level 1 shows no screen.
            if (level == 1) return;
            queue.Add(() => { this.level.Show(this, level); });
            Show();
        }

        private void ProcessQueue()
        {
            // Restarting the coroutine by name keeps only one queue loop alive.
            StopCoroutine("ProcessDelegates");
            StartCoroutine("ProcessDelegates");
        }

        private IEnumerator ProcessDelegates()
        {
            while (queue.Count > 0)
            {
                // Polls every 0.1 s until the shown screen clears ActiveScreen.
                while (ActiveScreen != null)
                {
                    yield return new WaitForSeconds(0.1f);
                }
                queue[0].Invoke();
                queue.RemoveAt(0);

                yield return new WaitForSeconds(1f);
            }
        }

        private void Update()
        {
            // Input counts only while the backdrop is up and InProgress is false.
            if (IsShown && !InProgress)
            {
                ProcessInput();
            }
        }

        private void ProcessInput()
        {
            if (m_Player == null)
            {
                // Rewired may not be ready in the first frames, so the player is fetched once it
                // is ready, and input is skipped for that frame.
                if (Rewired.ReInput.isReady)
                {
                    m_Player = Rewired.ReInput.players.GetPlayer(0);
                }
                return;
            }

                if (m_Player.GetButtonDown("Cancel") || m_Player.GetButtonDown("Action"))
                {
                    MasterAudio.PlaySoundAndForget("inventoryHide");
                    HideOnclick();
                }
            }

        public void Show()
        {
            if (!IsShown)
            {
                IsShown = true;
                blurPanel.SetActive(true);
                // Progress tweens from its current value to 1 over 1 s, moving blur and lightness
                // toward the y ends of their ranges.
                DOTween.To(() => Progress, x => Progress = x, 1f, 1f);
            }

            // Processing restarts even when the backdrop is already shown, so entries added later
            // are picked up.
            ProcessQueue();
        }

        public void Hide()
        {
            IsShown = false;
            DOTween.To(() => Progress, x => Progress = x, 0, 1f).OnComplete(() =>
            {
                blurPanel.SetActive(false);
            });
        }

        public void HideOnclick()
        {
            // A screen that is still animating (InProgress) ignores the click.
            if (ActiveScreen != null)
            {
                if (!ActiveScreen.InProgress)
                {
                    ActiveScreen.Hide();

                    // The backdrop hides only when nothing else is queued; otherwise the coroutine
                    // shows the next entry.
                    if (queue.Count < 1)
                    {
                        Hide();
                    }
                }
            }
            else
            {
                if (queue.Count < 1)
                {
                    Hide();
                }
            }
        }

        public float Blur
        {
            get { return blurMat.GetFloat("_BlurSize"); }
            set { blurMat.SetFloat("_BlurSize", value); }
        }

        public float Lightness
        {
            get { return blurMat.GetFloat("_Lightness"); }
            set { blurMat.SetFloat("_Lightness", value); }
        }

        public float Progress
        {
            get { return progress; }
            set
            {
                progress   = value;
                // Example: with blurRange (0, 4), Progress 0.5 sets _BlurSize to 2.
                Blur       = Mathf.Lerp(blurRange.x, blurRange.y, value);
                Lightness  = Mathf.Lerp(lightnessRange.x, lightnessRange.y, value);
            }
        }
    }
}
