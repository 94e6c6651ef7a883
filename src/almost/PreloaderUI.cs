/*
 * Shows a preloader's state on screen: overall progress drives a progressor, each new step's
 * message fills a text, and the main panel appears after 0.1 seconds.
 */
using System.Collections;
using System.Collections.Generic;
using Doozy.Engine.Progress;
using UnityEngine;
using UnityEngine.UI;

namespace almost
{
    public class PreloaderUI : MonoBehaviour
    {
        public Preloader preloader;
        public Text progressDescription;
        public Progressor progressor;
        public GameObject main;
        public IEnumerator Start()
        {
            yield return new WaitForSeconds(0.1f);
            main.SetActive(true);
        }
        void OnEnable()
        {
            // Subscribing here and unsubscribing in OnDisable means a disabled UI gets no updates,
            // and preloader must be assigned before the component is enabled.
            preloader.onProgressChanged += OnProgressChanged;
            preloader.onStepChanged += OnStepChanged;
        }

        void OnDisable()
        {
            preloader.onProgressChanged -= OnProgressChanged;
            preloader.onStepChanged -= OnStepChanged;
        }

        void OnProgressChanged(float progress)
        {
            progressor.SetProgress(progress);
        }

        void OnStepChanged(LoadStep loadStep)
        {
            progressDescription.text = loadStep.LoadMessage;
        }
    }
}
