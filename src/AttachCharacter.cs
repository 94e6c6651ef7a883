/*
 * On Start, attaches the CharacterMonitor on this object, if there is one, to the player held by
 * Main.Instance.
 */
using Opsive.UltimateCharacterController.UI;
using UnityEngine;
using almost;

public class AttachCharacter : MonoBehaviour
{
    private void Start()
    {
        CharacterMonitor monitor = GetComponent<CharacterMonitor>();
        if (monitor != null)
        {
            monitor.AttachCharacterManual(Main.Instance.Player);
        }
    }
}
