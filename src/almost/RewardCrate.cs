/*
 * Runs a reward crate that the player opens by interacting with it. Setup arms it with a reward
 * and the pool it came from, then dissolves it into view. The interaction interfaces call
 * CollectReward, which runs a timed sequence: the lid opens, the reward is paid when the lid
 * finishes, particles and sounds play, and the crate dissolves out and returns to its pool. Setup
 * must run before CollectReward, because the reward and pool it stores are used at the end of that
 * sequence.
 */
using DarkTonic.MasterAudio;
using DG.Tweening;
using Opsive.Shared.Events;
using Opsive.Shared.Game;
using Opsive.UltimateCharacterController.Traits;
using UnityEngine;

using UI = UnityEngine.UI;

namespace almost
{
    public class RewardCrate : MonoBehaviour, IInteractableTarget, IInteractableMessage
    {
        public Renderer[] renderers;
        public GameObject statTarget;
        public ParticleSystem spawnParticles;
        public ParticleSystem rewardParticles;
        public Transform crateLid;
        public string rewardMessage;

        /// <summary>
        /// Set by CollectReward and cleared by Setup. It both blocks a second collection and makes
        /// CanInteract refuse the player, so a pooled crate becomes usable again only after a new
        /// Setup.
        /// </summary>
        private bool isCollected;
        TrippyReward reward;
        PathologicalGames.SpawnPool pool;
        /// <summary>
        /// Dissolve amount sent to every renderer's material: 1 is fully hidden and 0 is fully
        /// shown.
        /// </summary>
        private float clipValue;

        public string AbilityMessage()
        {
            return rewardMessage;
        }

        public bool CanInteract(GameObject character)
        {
            return !isCollected;
        }

        public void Interact(GameObject character)
        {
            CollectReward();
        }

        private void UpdateMaterials()
        {
            for (int i = 0; i < renderers.Length; i++)
            {
                AmazingAssets.AdvancedDissolve.AdvancedDissolveProperties.Cutout.Standard.UpdateLocalProperty(renderers[i].material, AmazingAssets.AdvancedDissolve.AdvancedDissolveProperties.Cutout.Standard.Property.Clip, clipValue);
            }
        }

        public void Setup(TrippyReward reward, PathologicalGames.SpawnPool pool)
        {
            // Pooled crates come back with the lid still open from their last use, so it is closed
            // here.
            crateLid.localRotation = Quaternion.Euler(Vector3.zero);
            clipValue = 1;
            UpdateMaterials();
            this.pool = pool;
            this.reward = reward;
            isCollected = false;
            MasterAudio.PlaySound3DAtTransformAndForget("crateSpawn", transform);
            spawnParticles.Play();
            // Dissolves in over 3 seconds after a 0.5 second delay. The show sound plays when the
            // tween actually starts, which is after the delay.
            DOTween.To(() => clipValue, x => clipValue = x, 0, 3).OnUpdate(UpdateMaterials).OnComplete(UpdateMaterials).SetDelay(0.5f).OnStart(() =>
            {
                MasterAudio.PlaySound3DAtTransformAndForget("crateShow", transform);
            });
        }

        public void CollectReward()
        {
            if(isCollected)
            {
                return;
            }
            isCollected = true;
            MasterAudio.PlaySound3DAtTransformAndForget("crateOpen", transform);
            // The lid swings 135 degrees about its local x axis over one second, and the reward is
            // paid only when the swing finishes, about 1 second in.
            crateLid.DOLocalRotate(new Vector3(135, 0, 0), 1).OnComplete(() => OnReward());
            MasterAudio.PlaySound3DAtTransformAndForget("moneyCrate", transform);
            // Reward particles and sound start at 0.5 seconds, halfway through the lid swing.
            SchedulerBase.Schedule(0.5f, () =>
            {
                rewardParticles.Play();
                MasterAudio.PlaySound3DAtTransformAndForget("trippy end", transform);
            });
            // At 1.5 seconds the particles stop. After a further 0.5 second delay the crate fades
            // out over 2.2 seconds, so it is hidden at about 4.2 seconds and then handed back to
            // its pool.
            SchedulerBase.Schedule(1.5f, () =>
            {
                spawnParticles.Stop();
                rewardParticles.Stop();
                DOTween.To(() => clipValue, x => clipValue = x, 1, 2.2f).OnUpdate(UpdateMaterials).OnComplete(UpdateMaterials).SetDelay(0.5f).OnStart(() =>
                {
                    MasterAudio.PlaySound3DAtTransformAndForget("crateHide", transform);
                }).OnComplete(() =>
                {
                    pool.Despawn(transform);
                });
            });
        }

        public void OnReward()
        {
            // Each currency is granted only when it is positive, so a reward with zero cash and
            // zero XP does nothing here.
            if (reward.cash > 0)
            {
                Main.Instance.EarnCash(reward.cash);
                // Broadcasts the amount gained and the new cash total, read after EarnCash,
                // against statTarget so listeners can update their display.
                EventHandler.ExecuteEvent<GameObject, Stat.Type, int, int>("OnStatChanged", statTarget, Stat.Type.Cash, reward.cash, Main.Instance.Cash);
            }
            if (reward.xp > 0)
            {
                Main.Instance.EarnXP(statTarget, reward.xp);
            }
        }
    }
}
