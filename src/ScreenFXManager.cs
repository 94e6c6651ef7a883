/*
 * Drives Beautify screen effects from gameplay. Each FXSettings holds a 0..1 value that taps,
 * merges and drags raise and that Update lets decay every frame. Each change calls a callback that
 * lerps a Beautify property. Awake must index the settings by type and wire the callbacks before
 * any event arrives.
 */
using almost.WF;
using BeautifyEffect;
using com.ootii.Messages;
using System.Collections.Generic;
using UnityEngine;

public class ScreenFXManager : MonoBehaviour
{
    public Beautify fx1;
    public Beautify fx2;
    public FXSettings[] fx;
    public Dictionary<FXSettings.Type, FXSettings> settings = new Dictionary<FXSettings.Type, FXSettings>();

    void OnEnable()
    {
        MessageDispatcher.AddListener("onTapPothead", OnTapPothead);
        MessageDispatcher.AddListener("onMergeProduct", OnMergeProduct);
        MessageDispatcher.AddListener("onDragProduct", OnDragClick);
    }


    void OnDisable()
    {
        MessageDispatcher.RemoveListener("onTapPothead", OnTapPothead);
        MessageDispatcher.RemoveListener("onMergeProduct", OnMergeProduct);
        MessageDispatcher.RemoveListener("onDragProduct", OnDragClick);
    }

    void OnDragClick(IMessage rMessage)
    {
        // All three handlers raise only the Idle effect.
        Effect(FXSettings.Type.Idle).Increase();
    }

    void OnMergeProduct(IMessage rMessage)
    {
        Effect(FXSettings.Type.Idle).Increase();
    }

    void OnTapPothead(IMessage rMessage)
    {
        Effect(FXSettings.Type.Idle).Increase();
    }

    public void Awake()
    {
        foreach (FXSettings f in fx)
        {
            // Dictionary.Add throws on a duplicate effectType, so each type may appear only once
            // in fx.
            settings.Add(f.effectType, f);
        }
        // Throws KeyNotFoundException unless PotheadTap, ProductMerge and Idle are all configured.
        SetupCallBacks();
    }

    FXSettings Effect(FXSettings.Type type)
    {
        return settings[type];
    }

    void Update()
    {
        for (int i = 0; i < fx.Length; i++)
        {
            fx[i].Decrease();
        }
    }

    void SetupCallBacks()
    {
        Effect(FXSettings.Type.PotheadTap).OnChanged(PotheadCallback);
        Effect(FXSettings.Type.ProductMerge).OnChanged(MergeCallback);
        Effect(FXSettings.Type.Idle).OnChanged(IdleCallback);
    }

    void IdleCallback(float p)
    {
        // Idle at 0 gives saturation -2, at 0.5 gives -1, and at 1 gives 0.
        fx1.saturate = Mathf.Lerp(-2f, 0f, p);
    }

    void MergeCallback(float p)
    {
        fx2.bloomIntensity = Mathf.Lerp(0f, 3f, p);
        fx2.anamorphicFlaresIntensity = Mathf.Lerp(0f, 3f, p);
    }

    void PotheadCallback(float p)
    {
        // A full PotheadTap value gives bloom 8.
        fx1.bloomIntensity = Mathf.Lerp(0f, 8f, p);
    }
}

[System.Serializable]
public class FXSettings
{
    public enum Type { Idle, PotheadTap, ProductMerge, GamePause, ComboMerge };
    public Type effectType;
    public float increaseRate;
    public float decreaseRate;

    float _current;

    public float Value
    {
        get { return _current; }
        set
        {
            // Clamps and calls the callback on every set, so Decrease at 0 still fires it each
            // frame.
            _current = Mathf.Clamp(value, 0f, 1f);
            callback?.Invoke(_current);
        }
    }

    /// <summary>
    /// e.g. increaseRate 0.2 from 0.9 clamps to 1.
    /// </summary>
    public void Increase() => Value += increaseRate;

    /// <summary>
    /// A decreaseRate of 0.5 takes a full value to 0 in 2 seconds.
    /// </summary>
    public void Decrease() => Value -= decreaseRate * Time.deltaTime;

    System.Action<float> callback;
    /// <summary>
    /// Replaces any earlier callback; only one is kept.
    /// </summary>
    public void OnChanged(System.Action<float> callback) => this.callback = callback;
}
