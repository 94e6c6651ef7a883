/*
 * Base for loader steps: BeginLoading stores the progress and completion callbacks, setting
 * Progress calls the progress callback, and FinishLoading calls completion. BeginLoading must run
 * first, since both callbacks are invoked without a null check.
 */
using UnityEngine;

public class LoadStep : MonoBehaviour
{
    System.Action progressChanged;
    System.Action finishedLoading;

    public string description;

    protected bool isFinished;

    public virtual void BeginLoading(System.Action onProgressChangedCallback, System.Action onFinisehdLoadingCallback)
    {

        progressChanged = onProgressChangedCallback;
        finishedLoading = onFinisehdLoadingCallback;
    }

    public virtual void FinishLoading()
    {

        // The flag makes completion fire at most once per component, even if FinishLoading is
        // called again.
        if (isFinished)
            return;
        isFinished = true;
        finishedLoading();
    }

    float progress;
    public virtual float Progress
    {

        get { return progress; }
        set
        {

            progress = value;
            progressChanged();
        }
    }

    public virtual string LoadMessage
    {
        get { return description; }
    }
}
