/*
 * Hides a target and reveals it once mr.Data.level reaches minLevel and
 * mr.productUnlock.CurrentLevel reaches minProductLevel. It hides by zero scale, or by
 * deactivating the target when setActive is set. Checks run at Start and on tutorial-done, merge
 * and level-up messages, each after a 0.5 s delay. Once the target is enabled, further checks
 * stop. The -1 defaults leave a condition met for any nonnegative level.
 */
using UnityEngine;
using DG.Tweening;
using com.ootii.Messages;

namespace almost.WF
{
    ///<summary>Override an object's controls to enable when peramaters are met.</summary>
    public class ObjectEnabler : MonoBehaviour
    {
        public MR mr;        
        public bool setActive = false;
        public GameObject target;

        public int minLevel = -1;
        public int minProductLevel = -1;
        int level;
        int product;

        bool isInitialized = false;
        bool isEnabled = false;

        void OnEnable()
        {
            
            // The guard makes the hiding and listener registration happen only once, even if the
            // object is enabled again. Listeners are removed only in OnDestroy, so they stay
            // active while the object is disabled.
            if (isInitialized) return;
            isInitialized = true;

            // if target is not set
            if (target == null) target = gameObject;


            MessageDispatcher.AddListener("onTutorialDone", CheckIfEnable);
            MessageDispatcher.AddListener("onMergeProduct", CheckIfEnable);
            MessageDispatcher.AddListener("onLevelUp", CheckIfEnable);
            if (!setActive)
                target.transform.localScale = Vector3.zero;
            else                
                target.SetActive(false);
        }



        void Start()
        {
           CheckIfEnable(null);
        }

        void OnDestroy()
        {
            if (!isInitialized) return;
            MessageDispatcher.RemoveListener("onTutorialDone", CheckIfEnable);
            MessageDispatcher.RemoveListener("onMergeProduct", CheckIfEnable);
            MessageDispatcher.RemoveListener("onLevelUp", CheckIfEnable);
        }

        void CheckIfEnable(IMessage rMessage)
        {
            if (isEnabled) return;

            // Invoke calls DelayedCheck by name after 0.5 s. Several messages inside that window
            // queue several checks.
            Invoke("DelayedCheck", 0.5f);
        }

        void DelayedCheck()
        {
            level = mr.Data.level;
            product = mr.productUnlock.CurrentLevel;

            if (minProductLevel <= product && minLevel <= level)
                EnableObject();
        }

        public void EnableObject()
        {
            isEnabled = true;
            if(!setActive)
                target.transform.DOScale(1, 1f).SetEase(Ease.OutBack);
            else
                target.gameObject.SetActive(true);
        }
    }
}
