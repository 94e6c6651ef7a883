/*
 * Builds sample reward, product-unlock and idle-resume messages from its inspector fields and
 * dispatches them immediately. The methods only send messages and change no state themselves.
 */
using UnityEngine;
using com.ootii.Messages;

namespace almost.WF
{
    public class UIPreview : MonoBehaviour
    {
        public ProductItem product;
        public int level = 3, cash = 50;

        void PreviewLevelUp()
        {
            // This reward is not in any list. Its IsAwarded key is read only if a listener asks
            // for it.
            MessageDispatcher.SendMessage(this, "onReward", new LevelReward() { rewardItem = product, level = level }, 0f);
        }

        void PreviewNewProduct()
        {
            MessageDispatcher.SendMessage(this, "onUnlockedProduct", product, 0f);
        }

        void PreviewResumeGame()
        {
            // The idle data reports 1000 seconds passed, the configured cash and a maxIdleTime of
            // 1000000.
            MessageDispatcher.SendMessage(this, "onResumeGame", new ProductManager.IdleData { secondsPassed = 1000, cashMade = cash, maxIdleTime = 1000000 }, 0f);
        }
    }
}
