/*
 * Acts as a floating target in the dolphin event. Setup places the fish, gives it a random state
 * and starts a coroutine that tints it green, red or yellow. Every 5 to 9 seconds the coroutine
 * moves the state Good to Time to Bad and back to Good. The first collision with a "Trippy"-tagged
 * object hides the fish, reports it through OnFishHit and plays particles. isDone then blocks
 * further hits and ends the cycle after its current wait.
 */
using NWH.DWP2.WaterObjects;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace almost
{
    public class TrippyFish : MonoBehaviour
    {
        public enum State
        {
            Good, Bad, Time
        }

        public Renderer renderer;
        public ParticleSystem particles;
        public GameObject fish;

        public State state;

        TrippyEventDolphin trippyEvent;

        bool isDone;

        public void Setup(TrippyEventDolphin trippyEvent, Vector3 position)
        {
            this.trippyEvent = trippyEvent;
            transform.position = position;
            isDone = false;

            // The int Range returns 0, 1 or 2, so all three states can be picked.
            state = (State)Random.Range(0, 3);

            fish.SetActive(true);
            StartCoroutine("ChangeStates");
        }

        IEnumerator ChangeStates()
        {
            while (!isDone)
            {
                switch (state)
                {
                    case State.Good:
                        SetColor(Color.green);
                        break;
                    case State.Bad:
                        SetColor(Color.red);
                        break;
                    case State.Time:
                        SetColor(Color.yellow);
                        break;
                }

                // The int overload waits a whole number of seconds from 5 to 9.
                yield return new WaitForSeconds(Random.Range(5, 10));

                // The colour is shown before the wait and the state advances after it, so the new
                // colour appears on the next loop.
                switch (state)
                {
                    case State.Good:
                        state = State.Time;
                        break;
                    case State.Bad:
                        state = State.Good;
                        break;
                    case State.Time:
                        state = State.Bad;
                        break;
                }

            }
        }

        public void SetColor(Color color)
        {
            // Reading renderer.material gives this renderer its own material instance, so tinting
            // one fish does not recolour the others.
            renderer.material.SetColor("_Color", color);
            renderer.material.SetColor("_RimColor", color);
        }

        private void OnCollisionEnter(Collision collision)
        {
            if (isDone)
            {
                return;
            }

            if (collision.gameObject.CompareTag("Trippy"))
            {
                isDone = true;
                fish.SetActive(false);
                trippyEvent.OnFishHit(this);
                particles.Play();
            }
        }
    }
}
