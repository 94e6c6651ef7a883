/*
 * Drives the on-screen combo meter from combo messages. The first increase makes the meter
 * visible: it fades in, fills the slider and starts the smoke. Later increases show a random
 * expression and raise the sound with the count. Update messages ease the slider toward the
 * remaining-time fraction of the ComboSystem taken from a message sender. End hides the meter,
 * shows the reward and plays particles and sounds tiered by combo size. Extend, update and end do
 * nothing while isVisible is false, so they only act after an increase has shown the meter.
 */
using com.ootii.Messages;
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace almost.WF
{
    public class ComboUI : MonoBehaviour
    {
        public Slider progress;
        public GameObject tip;
        public Text comboCount;
        public Text comboMessage;
        public Text rewardText;
        public CanvasGroup rewardCG;
        public CanvasGroup messageCG;
        public CanvasGroup cg;
        public ParticleSystem smokes;
        public Transform particleParent;
        public Vector2 tipScaleRange;
        public float progressLerpSpeed;
        public bool isVisible = false;
        ComboSystem comboSystem;
        int count;
        int reward;
        public List<string> comboExpressions;

        void OnEnable()
        {
            MessageDispatcher.AddListener("onComboIncrease", OnComboIncrease);
            MessageDispatcher.AddListener("onComboExtend", OnComboExtend);
            MessageDispatcher.AddListener("onComboUpdate", OnComboUpdate);
            MessageDispatcher.AddListener("onComboEnd", OnComboEnd);
        }

        /// <summary>
        /// Removing the same four listeners keeps a disabled meter from reacting to combo messages.
        /// </summary>
        void OnDisable()
        {
            MessageDispatcher.RemoveListener("onComboIncrease", OnComboIncrease);
            MessageDispatcher.RemoveListener("onComboExtend", OnComboExtend);
            MessageDispatcher.RemoveListener("onComboUpdate", OnComboUpdate);
            MessageDispatcher.RemoveListener("onComboEnd", OnComboEnd);
        }

        void OnComboExtend(IMessage rMessage)
        {
            if(!isVisible) return;
            AudioManager.Instance.PlaySound("combo_extend");
            transform.DOShakePosition(1f, new Vector3(30, 0, 0), 10, 90, false, true);
            SetText("+2 seconds");
        }

        /// <summary>
        /// Picks uniformly from comboExpressions. The integer Range excludes its upper bound, so
        /// the index stays in 0..Count-1, and the list must hold at least one entry.
        /// </summary>
        string RandomExp => comboExpressions[UnityEngine.Random.Range(0, comboExpressions.Count)];

        void OnComboIncrease(IMessage rMessage)
        {
            // The sender is kept for the time ratio in OnComboUpdate. Data carries the current
            // combo count.
            comboSystem = rMessage.Sender as ComboSystem;
            count = (int)rMessage.Data;

            if (!isVisible)
            {
                isVisible = true;
                SetSliderValues(1);
                rewardCG.alpha = 0;
                // Killing cg tweens stops a running end-of-combo fade-out from undoing this
                // fade-in. The later transform.DOKill drops a pending end punch, whose completion
                // would otherwise start that fade.
                cg.DOKill(false);
                cg.DOFade(1, 0.3f);
                SetText("Combo Started!");
                transform.DOKill(false);
                smokes.Play();

                AudioManager.Instance.PlaySound("comboIncrease", 0.3f, 1f, 0f);
            }
            else                       
            {
                SetText(RandomExp);
                // The second and third arguments grow by 0.1 per combo step. For example, count 3
                // gives 0.6 and 1.0.
                AudioManager.Instance.PlaySound("comboIncrease", 0.3f+ count * 0.1f, 0.7f + count*0.1f);   
            }

            transform.DOPunchScale(Vector3.one * 1.1f, 1f, 1);
            comboCount.text = "X" + count;


        }

        /// <summary>
        /// Fades the upper-cased text in over 0.3 s, holds it for 1 s, then fades it out over 1 s.
        /// Killing messageCG tweens first restarts the cycle when messages arrive quickly.
        /// </summary>
        void SetText(string text)
        {
            messageCG.DOKill(false);
            comboMessage.text = text.ToUpper();
            messageCG.DOFade(1, 0.3f).OnComplete(() => {
                messageCG.DOFade(0, 1).SetDelay(1f);                
            });
        }

        /// <summary>
        /// Same fade cycle as SetText, applied to the reward group.
        /// </summary>
        void SetRewardText(string text)
        {
            rewardCG.DOKill(false);
            rewardText.text = text.ToUpper();
            rewardCG.DOFade(1, 0.3f).OnComplete(() => {
                rewardCG.DOFade(0, 1).SetDelay(1f);
            });
        }

        void OnComboUpdate(IMessage rMessage)
        {
            if (!isVisible) return;

            count = (int)rMessage.Data;

            // tip position            
            float p = Mathf.Lerp(progress.value, comboSystem.timeRemaining / comboSystem.comboTimeout, progressLerpSpeed * Time.deltaTime);
            // Each update moves the slider a fraction progressLerpSpeed*deltaTime of the way
            // toward timeRemaining/comboTimeout, which smooths jumps. For example, value 1, target
            // 0.5 and factor 0.2 give 0.9.
            SetSliderValues(p);
        }

        /// <summary>
        /// Sets the slider without firing its change event. The tip scale runs from tipScaleRange.x
        /// at 0 to tipScaleRange.y at 1, and Lerp clamps p to that range.
        /// </summary>
        void SetSliderValues(float p)
        {
            progress.SetValueWithoutNotify(p);
            tip.transform.localScale = Vector3.one * Mathf.Lerp(tipScaleRange.x, tipScaleRange.y, p);
        }

        void OnComboEnd(IMessage rMessage)
        {
            if (!isVisible) return;

            smokes.Stop(true, ParticleSystemStopBehavior.StopEmitting);
            isVisible = false;
            comboSystem = rMessage.Sender as ComboSystem;
            // On end, Data carries the reward amount rather than the count.
            reward = (int)rMessage.Data;
            SetRewardText("Combo Bonus: $" + WFHelp.FormatedCashString(reward, 2));

            PlayComboEndEffects(comboSystem);

            // The 0.5 s punch runs first. Only when it completes does the group wait 1 s and fade
            // out over 1 s.
            transform.DOPunchScale(Vector3.one * 1.1f, 0.5f, 1).OnComplete(()=> {              
                // bonus value fade
                cg.DOFade(0, 1).SetDelay(1f);
            });
        }

        void PlayComboEndEffects(ComboSystem cs)
        {
            // The position of particleParent is treated as a screen point and converted to world
            // space. Setting z to 0 puts the particle on the z=0 plane.
            var wpos = Camera.main.ScreenToWorldPoint(particleParent.position);
            wpos.z = 0;
            // combo screen small meter with result
            if (cs.comboCount < 4)
            {                
                // Tiers by cs.comboCount: below 4 is small, 4 to 6 medium, 7 and up big. For
                // example, a combo of 5 spawns ComboEndParticleMedium with the long count sound.
                MessageDispatcher.SendMessage(wpos, "spawnParticle", "ComboEndParticleSmall");
                AudioManager.Instance.PlaySound("combo_end_small");
                AudioManager.Instance.PlaySound("count_short", 1f, 0.2f);
            }
            else if (cs.comboCount < 7)
            {
                MessageDispatcher.SendMessage(wpos, "spawnParticle", "ComboEndParticleMedium");
                AudioManager.Instance.PlaySound("combo_end_medium");
                AudioManager.Instance.PlaySound("count_long", 1f, 0.2f);
            }
            else
            {
                MessageDispatcher.SendMessage(wpos, "spawnParticle", "ComboEndParticleBig");
                AudioManager.Instance.PlaySound("combo_end_big");
                AudioManager.Instance.PlaySound("count_long", 1f, 0.2f);
            }
            // Played after the tiered sounds, whatever the tier.
            AudioManager.Instance.PlaySound("combo_end", 1f, 0.35f);
        }
        
    }
}
