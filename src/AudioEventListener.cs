/*
 * Registers with MessageDispatcher for the onGameLoaded message on each enable, and logs the type
 * of each message it receives.
 */
using com.ootii.Messages;
using UnityEngine;
using com.ootii.Messages;
using UnityEngine;

public class AudioEventListener : MonoBehaviour
{
   
    private void OnEnable() {
        MessageDispatcher.AddListener("onGameLoaded", OnLoad);
    }

    private void OnLoad(IMessage rMessage) {
        Debug.Log("SHIIIIIT "+rMessage.Type);
    }
}
