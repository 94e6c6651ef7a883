/*
 * A pickup worth a random whole number of cash. Any character can interact with it; doing so hides
 * the object, shows a green or plain hint and credits the cash through Main.
 */
using OPS.AntiCheat;
using UnityEngine;

namespace almost
{

    public class CashObject : BaseObject<ItemData>
    {
        public Vector2 cashRange;
        /// <summary>
        /// The float Random.Range result is truncated. For a range of (5, 20) that gives 5 through
        /// 19, and 20 only when the exact maximum comes out.
        /// </summary>
        private void Start()
        {
            Cash = (int)Random.Range(cashRange.x, cashRange.y);
        }

        public override string AbilityMessage()
        {
            return "Trash Money";
        }

        public int Cash { get; set; }

        public override bool CanInteract(GameObject character)
        {
            return true;
        }

        public override void Interact(GameObject character)
        {
            // The object is only deactivated, not destroyed, so it disappears before the hint and
            // the cash credit.
            gameObject.SetActive(false);

            if (Cash > 0)
            {
                Opsive.Shared.Events.EventHandler.ExecuteEvent("ShowHint", new HintData { instant = true, message = ColorString("#70FF8EFF", "Just found " + Cash + (Cash != 1 ? " bucks!" : " buck!")), timeShown = 2 });
            }
            else
            {
                Opsive.Shared.Events.EventHandler.ExecuteEvent("ShowHint", new HintData { instant = true, message = "Just found some shit!", timeShown = 2 });
            }

            // Called even when Cash is 0 or less, the case that shows the plain hint.
            Singleton<Main>.Instance.EarnCash(Cash);
        }

        private string ColorString(string color, string price)
        {
            return "<color=" + color + ">" + price + "</color>";
        }
    }
}
