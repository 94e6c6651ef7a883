/*
 * Plays sounds in response to dispatched messages. Each AudioEvents entry maps a message type to a
 * sound name, and AudioManager plays that sound whenever the message arrives. A separate
 * "playDefault" message starts the "bgr" background track. Listeners are added on enable and
 * removed on disable.
 */
using System.Collections.Generic;
using UnityEngine;
using com.ootii.Messages;

namespace almost.WF {
public class AudioEventListener : MonoBehaviour {

public AudioEvents audioEvents;
public Dictionary<string, string> events = new Dictionary<string, string>();
void OnEnable () {
// The map is rebuilt on each enable, so re-enabling does not add duplicates. Dictionary.Add throws
// if two entries use the same message.
events = new Dictionary<string, string>();
foreach (var ae in audioEvents.audioEvents) {
MessageDispatcher.AddListener(ae.message, OnAudioEvent);
events.Add(ae.message, ae.sound);
}

MessageDispatcher.AddListener("playDefault", OnPlayDefault);
}

void OnDisable () {
// Removal walks the map keys, so exactly the messages registered in OnEnable are unregistered.
foreach (var message in events.Keys) {
MessageDispatcher.RemoveListener(message, OnAudioEvent);
}

MessageDispatcher.RemoveListener("playDefault", OnPlayDefault);
}

void OnPlayDefault(IMessage rMessage)
{
Singleton<AudioManager>.Instance.PlayBGR("bgr");
}

void OnAudioEvent (IMessage rMessage) {
string sound;
if(events.TryGetValue(rMessage.Type, out sound)) {
// A message mapped to an empty sound name is logged and plays nothing.
if(string.IsNullOrEmpty(sound)) {
Debug.Log(rMessage.Type + " go no sound assigned!");
return;
}
Singleton<AudioManager>.Instance.PlaySound(sound);
}

}

}
}
