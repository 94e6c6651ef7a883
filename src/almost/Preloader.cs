/*
 * Runs the load steps in list order, starting each one only when the previous one reports
 * completion, and combines each step's own progress into one overall value for listeners. The
 * preloader survives scene loads, and before the first step it resets the shared event handler and
 * destroys the save system object.
 */
using System.Collections.Generic;
using PixelCrushers;
using UnityEngine;

namespace almost
{
    public class Preloader : MonoBehaviour
    {
        public delegate void OnProgressChanged(float progress);
        public delegate void OnStepChanged(LoadStep step);

        public OnStepChanged onStepChanged;
        public OnProgressChanged onProgressChanged;
        public List<LoadStep> loadSteps;

        int step;
        float oneStepProgress;
        float totalProgress;
        void Start()
        {
            DontDestroyOnLoad(this);
            BeginLoading();
        }

        public void BeginLoading()
        {
            Opsive.Shared.Events.EventHandler.DomainReset();
            Destroy(SaveSystem.instance.gameObject);
            // Five steps give 0.25 per step, so step 2 at progress 0.5 reports (2 + 0.5) × 0.25 =
            // 0.625.
            oneStepProgress = 1f / (loadSteps.Count-1);
            LoadStep(0);
        }

        void LoadStep(int stepNo)
        {
            step = stepNo;
            // Listeners hear about a step before it starts, so its message can appear first.
            if (onStepChanged != null)
            {
                onStepChanged(loadSteps[step]);
            }
            loadSteps[stepNo].BeginLoading(ProgressChanged, StepComplete);
        }

        void ProgressChanged()
        {
            totalProgress = (step+loadSteps[step].Progress)*oneStepProgress;
            if (onProgressChanged != null)
            {
                onProgressChanged(totalProgress);
            }
        }

        void StepComplete()
        {
            if (step >= loadSteps.Count - 1)
            {
                FinishLoading();
            }
            else
            {
                LoadStep(step + 1);
            }
        }

        void FinishLoading()
        {
        }
    }
}
