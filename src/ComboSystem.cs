/*
 * Tracks merge combos. The first "onMergeProduct" starts a timed combo, and later merges either
 * extend it or raise it. Update counts the timer down and pays out when it runs out. The merged
 * level in each message drives both the timer and the payout.
 */
using UnityEngine;
using com.ootii.Messages;

public class ComboSystem : MonoBehaviour
{
    public int comboCount { get; set; }
    public int productLevel { get; set; }
    public float comboTimeout;
    public float lastMerge { get; set; }
    public float timeRemaining { get; set; }
    public float comboExtend;
    public int rewardBase;
    public bool comboActive { get; set; }

    /// <summary>
    /// Registered for the object's whole lifetime, even while it is disabled, which is why OnMerge
    /// checks activeInHierarchy.
    /// </summary>
    void Awake()
    {
        MessageDispatcher.AddListener("onMergeProduct", OnMerge);
    }

    void OnDestroy()
    {
        MessageDispatcher.RemoveListener("onMergeProduct", OnMerge);
    }

    void OnMerge(IMessage rMessage)
    {
        if (!gameObject.activeInHierarchy) return;

        int level = (int)rMessage.Data;

        if (!comboActive)
        {
            StartCombo(level);
        }
        else
        {
            IncreaseCombo(level);
        }
    }

    void StartCombo(int level)
    {
        productLevel = level;
        comboCount = 1;
        lastMerge = Time.realtimeSinceStartup;
        timeRemaining = comboTimeout;
        comboActive = true;
    }

    void IncreaseCombo(int level)
    {
        // A merge at or below the combo's best level only adds comboExtend, capped at
        // comboTimeout; a higher level resets the timer and counts one more step.
        if (level <= productLevel)
        {
            timeRemaining = Mathf.Clamp(timeRemaining + comboExtend, 0, comboTimeout);
            MessageDispatcher.SendMessage(this, "onComboExtend", comboExtend);
        }
        else
        {
            timeRemaining = comboTimeout;
            productLevel = level;
            comboCount += 1;
            MessageDispatcher.SendMessage(this, "onComboIncrease", comboCount);
        }
    }
    void EndCombo()
    {
        comboActive = false;
        // e.g. 3 steps at level 5 with rewardBase 10 pays 150; the money message is dispatched
        // with a 1-second delay.
        int reward = comboCount * productLevel * rewardBase;
        MessageDispatcher.SendMessage(this, "onComboEnd", reward);
        MessageDispatcher.SendMessage(this, "onMakeMoney", (long)reward, 1f);
    }

    void Update()
    {
        if (comboActive)
        {
            timeRemaining -= Time.deltaTime;
            if (timeRemaining <= 0)
            {
                EndCombo();
            }
            else
            {
                MessageDispatcher.SendMessage(this, "onComboUpdate", comboCount);
            }
        }
    }

}
