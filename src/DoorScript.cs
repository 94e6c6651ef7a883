/*
 * Slides two door transforms apart while any Player- or NPC-tagged rigidbody is inside this
 * trigger, and back once the last one leaves. Trigger enter and exit keep a list of occupants, and
 * OpenDoors acts only on a change of state: it kills running tweens, starts DOTween slides
 * relative to the closed positions recorded in Awake, and plays a 3D sound after stopping any
 * still playing from the previous change.
 */
using System.Collections.Generic;
using Opsive.Shared.Game;
using UnityEngine;
using DarkTonic.MasterAudio;
using DG.Tweening;
public class DoorScript : MonoBehaviour
{
    public Transform[] doors;
    public float slideAmount;
    public float openSpeed;

    protected float[] origPos;
    private bool isOpen;
    /// <summary>
    /// Rigidbodies now inside the trigger; each body is listed once even if several of its
    /// colliders enter.
    /// </summary>
    List<Rigidbody> npcs = new List<Rigidbody>();

    private ScheduledEventBase m_Event;

    private PlaySoundResult doorsSound;
    
    void Awake()
    {
        // The doors array must hold at least two entries, since indices 0 and 1 are read directly;
        // these local X values are the closed positions every close returns to.
        origPos = new float[doors.Length];
        origPos[0] = doors[0].localPosition.x;
        origPos[1] = doors[1].localPosition.x;
    }
    void OnTriggerEnter(Collider other)
    {
        if (other.attachedRigidbody != null)
        {
            if (other.attachedRigidbody.CompareTag("Player") || other.attachedRigidbody.CompareTag("NPC"))
            {
                if (!npcs.Contains(other.attachedRigidbody))
                {
                    npcs.Add(other.attachedRigidbody);
                }
                OpenDoors(true);
            }
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.attachedRigidbody != null)
        {
            if (other.attachedRigidbody.CompareTag("Player") || other.attachedRigidbody.CompareTag("NPC"))
            {
                if (npcs.Contains(other.attachedRigidbody))
                {
                    npcs.Remove(other.attachedRigidbody);
                }
                // Doors close only when the list is empty, so with two NPCs inside they stay open
                // until both have left.
                if (npcs.Count < 1)
                {
                    OpenDoors(false);
                }
            }
        }
    }

    public void OpenDoors(bool open)
    {
        // A request for the current state returns early, so a second arrival neither restarts the
        // slide nor replays the sound.
        if (open != isOpen)
        {
            // Killing without completing leaves each door where it is, so reversing mid-slide
            // tweens on from the current spot.
            doors[0].DOKill(false);
            doors[1].DOKill(false);
            isOpen = open;
        }
        else return;

        if (open)
        {
            if (doorsSound != null && doorsSound.ActingVariation != null) doorsSound.ActingVariation.Stop();
            // Door 0 moves +slideAmount and door 1 -slideAmount in local X, e.g. origPos 0 and
            // slideAmount 1 give 1 and -1; openSpeed is the tween duration in seconds, so larger
            // values are slower.
            doors[0].DOLocalMoveX(origPos[0] + slideAmount, openSpeed);
            doors[1].DOLocalMoveX(origPos[1] - slideAmount, openSpeed);
            doorsSound = MasterAudio.PlaySound3DAtTransform("doorsOpen", transform);
        }
        else
        {
            if (doorsSound != null && doorsSound.ActingVariation != null) doorsSound.ActingVariation.Stop();
            doors[0].DOLocalMoveX(origPos[0], openSpeed);
            doors[1].DOLocalMoveX(origPos[1], openSpeed);
            doorsSound = MasterAudio.PlaySound3DAtTransform("doorsOpen", transform);
        }
    }
}
