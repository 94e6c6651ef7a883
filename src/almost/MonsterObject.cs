/*
 * Drives one monster instance. It holds a visual MonsterBody parented under monsterSpot, feeds
 * job, attacker and death flags into a behaviour tree, bobs the body with DOTween, and carries one
 * GameObject at a time at carrySpot. A munchies event calls Setup with itself and the player,
 * which resets health and starts the bob; OnDeath reports back to that event. OnDisable clears the
 * tree variables and destroys the attached body, so the object can be reused by calling SetupBody
 * and Setup again.
 */
using DarkTonic.MasterAudio;
using DG.Tweening;
using Opsive.Shared.Events;
using Opsive.Shared.Game;
using UnityEngine;

namespace almost
{
    using BT = BehaviorDesigner.Runtime.BehaviorTree;

    public class MonsterObject : BO
    {
        public enum Job { Water, Break, Steal, Scare}

        public string monsterName;
        public BT behaviorTree;
        
        protected MonsterBody monster;
        public Transform monsterSpot;
        public Transform carrySpot;
        private GameObject carriedObject;
        private TrippyEventMunchies munchieEvent;

        public Job job;
        public override string ItemName => monsterName;
        /// <summary>
        /// Bob defaults: the spot rises to baseHeight, then swings up by moveHeight and back, each
        /// leg taking moveSpeed seconds. SetMoveHeight takes effect only at the next Setup, because
        /// the tweens read these values when they are created.
        /// </summary>
        float baseHeight = 1.5f;
        float moveHeight = .5f;
        float moveSpeed = 1;
        
        private float health = 100f;

        protected override void Awake()
        {
            base.Awake();
        }

        /// <summary>
        /// The body's position offset, rotation and uniform scale are applied in monsterSpot's
        /// local space, so the bob tween on monsterSpot carries the body with it.
        /// </summary>
        public void SetupBody(MonsterBody monsterBody)
        {
            monster = monsterBody;
            monsterBody.monsterObject = this;
            
            monsterBody.transform.SetParent(monsterSpot);
            monsterBody.transform.localPosition = monsterBody.posOffset;
            monsterBody.transform.localRotation = Quaternion.Euler(monsterBody.rotOffset);
            monsterBody.transform.localScale = Vector3.one * monsterBody.scale;
        }

        void ResetValues()
        {
            behaviorTree.SetVariableValue("IsDead", false);
            // -1 lies outside the Job values 0 to 3, so the tree is left with no job.
            behaviorTree.SetVariableValue("Job", -1);
            behaviorTree.SetVariableValue("Attacker", null);
            // Both the reference and its GameObject are checked because a body destroyed elsewhere
            // compares equal to null in Unity.
            if (monster != null && monster.gameObject != null)
            {
                Destroy(monster.gameObject);
            }

            monster = null;
        }

        public void Setup(string name, Job job)
        {
            this.job = job;
            monsterName = name;
            behaviorTree.SetVariableValue("Job", (int)job);
        }
        
        /// <summary>
        /// The held object moves toward the world position of carrySpot through a world-space
        /// tween.
        /// </summary>
        public void Pickup(GameObject target)
        {
            if (target != null)
            {
                carriedObject = target;
                MovableCarry m = carriedObject.GetCachedComponent<MovableCarry>();
                if(m != null) m.StartMove(gameObject);
                // Both tweens read carrySpot's pose once, at call time; if the monster moves
                // during the one-second move, the object ends where carrySpot was.
                target.transform.DOMove(carrySpot.transform.position, 1);
                target.transform.DORotateQuaternion(carrySpot.transform.rotation, .5f);
            }
        }

        public void Drop()
        {
            if (carriedObject != null)
            {
                MovableCarry m = carriedObject.GetCachedComponent<MovableCarry>();
                // Without a MovableCarry component, the carried object is destroyed through
                // Destroy() instead of being dropped.
                if (m != null) m.DropWithPhysics();
                else Destroy();
                carriedObject = null;
            }
        }

        public void SetMoveHeight(float baseHeight, float moveHeight, float speed)
        {
            this.baseHeight = baseHeight;
            this.moveHeight = moveHeight;
            this.moveSpeed = speed;
        }

        public void Setup(TrippyEventMunchies trippyEvent, GameObject player)
        {
            munchieEvent = trippyEvent;
            behaviorTree.SetVariableValue("Attacker", player);
            health = 100;
            // Kills any earlier bob first so repeated Setup calls do not stack tweens. With the
            // defaults the spot rises to 1.5 in 2 seconds, then bobs between 1.5 and 2.0 at 1
            // second per leg.
            monsterSpot.DOKill();
            monsterSpot.DOLocalMoveY(baseHeight, 2).OnComplete(PingPong);
        }

        void PingPong()
        {
            // Loops -1 with Yoyo bobs between baseHeight and baseHeight plus moveHeight forever,
            // until OnDeath or a new Setup kills the tweens on monsterSpot.
            monsterSpot.DOLocalMoveY(baseHeight + moveHeight, moveSpeed).SetLoops(-1, LoopType.Yoyo);
        }
        
        public void OnDeath()
        {
            // The IsDead tree variable stops a second death from running: the drop, the event
            // callback and the sound happen once until ResetValues clears the flag.
            if((bool)behaviorTree.GetVariable("IsDead").GetValue()) return;
            behaviorTree.SetVariableValue("IsDead", true);
            Drop();
            munchieEvent?.OnMonsterKilled(this);
            monsterSpot.DOKill();
            monster?.OnDeath();
            
            MasterAudio.PlaySound3DAtTransformAndForget("monsterDie", transform);
        }

        public void OnEnd()
        {
            // A dead monster has already run monster.OnDeath, so OnEnd is forwarded only to a
            // living body.
            if(!(bool)behaviorTree.GetVariable("IsDead").GetValue()) monster?.OnEnd();
        }

        public void Destroy()
        {
            if (carriedObject != null)
            {
                Destroy(carriedObject);
            }
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            // Health is not reset here; Setup sets it back to 100.
            ResetValues();
        }
    }
}
