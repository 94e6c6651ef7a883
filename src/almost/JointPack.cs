/*
 * Package merch object whose flaps fold shut through DOTween animations as the player clicks, and
 * which holds the joint objects placed into it. OnSetup resets every child tween target to zero
 * rotation and marks the pack done. PackStep2 clears isDone after instantiating the pack and calls
 * SetupPackage to reset the flap counter. The pack can be interacted with only when it is done and
 * holds an item.
 */
using Opsive.Shared.Game;
using System.Collections.Generic;
using UnityEngine;

namespace almost {
    public class JointPack : MerchObject
    {
        public List<GameObject> joints = new List<GameObject>();
        public Transform[] jointTargets;
        public DG.Tweening.DOTweenAnimation[] flaps;
        public int flapIndex;
        PackingLogic mLogic;
        public bool isDone;

        protected override void OnSetup(ItemData data)
        {
            base.OnSetup(data);
            isDone = true;
            DG.Tweening.DOTweenAnimation[] packs = gameObject.GetComponentsInChildren<DG.Tweening.DOTweenAnimation>();

            if(packs != null)
            {
                foreach(DG.Tweening.DOTweenAnimation pack in packs)
                {
                    pack.transform.localRotation = Quaternion.Euler(0, 0, 0);
                }
            }
        }

        public override bool CanInteract(GameObject character)
        {
            if (!isDone || itemData.Item == null)
            {
                return false;
            }
            return base.CanInteract(character);
        }

        public void OnPackComplete()
        {
            foreach (GameObject j in joints)
            {
                Destroy(j);
            }
            isDone = true;
        }

        public void SetupPackage(PackingLogic logic)
        {
            mLogic = logic;
            flapIndex = 0;
        }

        public void OnCLick(bool foldAll)
        {
            if (isDone)
                return;
            // foldAll plays every flap at once and marks the pack done one second later; otherwise
            // each click plays only the next flap.
            if (foldAll)
            {
                foreach (DG.Tweening.DOTweenAnimation f in flaps)
                {
                    f.DOPlay();
                    flapIndex++;
                }
                SchedulerBase.Schedule(1.0f, () =>
                {
                    isDone = true;
                });

                return;
            }

            // Once the last flap has played, further clicks do nothing, and this path never sets
            // isDone.
            if(flapIndex < flaps.Length)
            {
                flaps[flapIndex].DOPlay();
                flapIndex += 1;
            }
        }
    }
}
