/*
 * Marks the maze exit. Setup shows it at the given position and plays its tween. The first trigger
 * entry by a rigidbody tagged playerTag ends the maze event with success and hides the goal.
 * isDone prevents a second stop until the next Setup.
 */
using DG.Tweening;
using UnityEngine;

namespace almost
{
    public class TrippyMazeGoal : MonoBehaviour
    {
        public string playerTag = "Player";
        public DOTweenAnimation tween;

        TrippyEventMaze trippyEvent;
        bool isDone;

        public void Setup(TrippyEventMaze trippyEvent, Vector3 position)
        {
            this.trippyEvent = trippyEvent;
            gameObject.SetActive(true);
            transform.position = position;
            tween.DOPlay();
            isDone = false;
        }

        private void OnTriggerEnter(Collider other)
        {
            if (isDone)
            {
                return;
            }

            // The tag is checked on the attached rigidbody, so any collider on the player's body
            // counts.
            if (other.attachedRigidbody != null && other.attachedRigidbody.CompareTag(playerTag))
            {
                isDone = true;
                trippyEvent.StopEvent(true);
                gameObject.SetActive(false);
            }
        }
    }
}
