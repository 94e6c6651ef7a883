/*
 * Runs the tutorial steps in order. On onShelvesReady it begins the step matching the stored count
 * of completed steps. Each onStepComplete stores that step's number plus one and begins the next
 * step. The count is read lazily from VSS under the key Tutorial and written back on every set.
 * onGameReset sets it to zero and resets every step.
 */
using UnityEngine;
using com.ootii.Messages;

namespace almost.WF
{
    public class TutorialSystem : MonoBehaviour
    {
        public TutorialStep[] tutorialSteps;

        /// <summary>
        /// -1 marks the count as not yet loaded, so the getter reads storage only once.
        /// </summary>
        int _completedSteps = -1;
        public int StepsComplete {
            get
            {
                if(_completedSteps < 0)
                    _completedSteps = VSS.Get<int>("Tutorial", 0); // for now use vss
                return _completedSteps;
            }
            set
            {
                _completedSteps = value;
                VSS.Set("Tutorial", value);
            }
        }

        void OnEnable()
        {
            MessageDispatcher.AddListener("onShelvesReady", OnShelvesReady);
            MessageDispatcher.AddListener("onStepComplete", OnStepComplete);
            MessageDispatcher.AddListener("onGameReset", OnGameReset);
        }

        void OnDisable()
        {
            MessageDispatcher.RemoveListener("onShelvesReady", OnShelvesReady);
            MessageDispatcher.RemoveListener("onStepComplete", OnStepComplete);
            MessageDispatcher.RemoveListener("onGameReset", OnGameReset);
        }

        void OnGameReset(IMessage rMessage)
        {
            StepsComplete = 0;
            foreach (TutorialStep ts in tutorialSteps)
                ts.Reset();
        }

        void OnStepComplete(IMessage rMessage)
        {
            // Data is the completed stepNo, so when step 1 finishes the count becomes 2 and
            // tutorialSteps[2] begins.
            StepsComplete = (int)rMessage.Data + 1;
            TutorialCheck(); // Call next step, there is a timer to make sure previous step has elements destructed
        }
            

        void OnShelvesReady(IMessage rMessage)
        {
            Debug.Log("kicking off tutorial");
            TutorialCheck();
        }

        void TutorialCheck()
        {
            // Counts 0 to 2 begin the matching array entry, and any other count, such as 3, begins
            // nothing. onTutorialDone is sent either way.
            switch (StepsComplete)
            {
                case 0:
                    tutorialSteps[0].Begin();
                    break;
                case 1:
                    tutorialSteps[1].Begin();
                    break;
                case 2:
                    tutorialSteps[2].Begin();
                    break;
            }

            MessageDispatcher.SendMessage(this, "onTutorialDone", StepsComplete);
        }
    }
}
