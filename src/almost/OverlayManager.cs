/*
 * Collects every IOverlay among its children and shows the overlays whose ID matches the current
 * index. The Info1 button on Rewired player 0 toggles overlay 0 on and off, except while the
 * PCInUse event has last reported true.
 */
using Opsive.Shared.Events;
using Rewired;
using UnityEngine;

namespace almost
{
    public class OverlayManager : MonoBehaviour
    {
        public Shop shop;
        public IOverlay[] overlays;

        int index = -1;
        Player player;
        bool PCUsed { get; set; }

        public GameObject m_Character;


        void Start()
        {
            shop = Singleton<MI>.Instance.shops[1];
            m_Character = Singleton<Main>.Instance.Player;

            overlays = ConvertToArray<IOverlay>(GetComponentsInChildren(typeof(IOverlay)));

            // ShowOverlay(-1) passes false to every overlay unless one has ID -1, so all start
            // hidden.
            ShowOverlay(-1);

            EventHandler.RegisterEvent<bool>("PCInUse", PCInUse);
        }

        private void OnDestroy()
        {
            EventHandler.UnregisterEvent<bool>("PCInUse", PCInUse);
        }

        public void PCInUse(bool isInUse)
        {
            PCUsed = isInUse;
        }

        void ShowOverlay(int index)
        {
            this.index = index;

            for (int i = 0; i < overlays.Length; i++)
                overlays[i].Show(this, overlays[i].ID == index);
        }

        void Update()
        {
            // The Rewired player is fetched lazily, and the frame is skipped until it exists.
            if (player == null)
            {
                player = ReInput.players.GetPlayer(0);
                if (player == null)
                    return;
            }

            if (!PCUsed && player.GetButtonDown("Info1"))
            {
                if (index == 0)
                    ShowOverlay(-1);
                else
                    ShowOverlay(0);
            }
        }

        public static T[] ConvertToArray<T>(System.Collections.IList list)
        {
            T[] arr = new T[list.Count];
            list.CopyTo(arr, 0);
            return arr;
        }
    }
}
