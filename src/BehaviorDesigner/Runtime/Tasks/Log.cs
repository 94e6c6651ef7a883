/*
 * Debugging action that writes the shared text to the Unity console, as an error or a normal
 * message and optionally prefixed with the current time, then always succeeds.
 */
using UnityEngine;
using Opsive.Shared.Camera;
using Opsive.Shared.Events;
using Opsive.Shared.Game;
using Opsive.Shared.StateSystem;
using Opsive.Shared.Utility;
using BehaviorDesigner.Runtime.Tasks;
using System;
using Object = System.Object;

namespace BehaviorDesigner.Runtime.Tasks
{
    [TaskDescription("Log is a simple task which will output the specified text and return success. It can be used for debugging.")]
    [TaskIcon("{SkinColor}LogIcon.png")]
    public class Log : Action
    {
        [Tooltip("Text to output to the log")]
        public SharedString text;
        [Tooltip("Is this text an error?")]
        public SharedBool logError;
        [Tooltip("Should the time be included in the log message?")]
        public SharedBool logTime;

        public override TaskStatus OnUpdate()
        {
            if (logError.Value)
            {
                // With logTime set the message reads "time: text", for example "12.5: hello" at
                // 12.5 seconds of game time.
                Debug.LogError(logTime.Value ? string.Format("{0}: {1}", Time.time, text) : text);
            }
            else
            {
                Debug.Log(logTime.Value ? string.Format("{0}: {1}", Time.time, text) : text);
            }
            // Success is returned whatever was logged, so the task never blocks its parent.
            return TaskStatus.Success;
        }

        public override void OnReset()
        {
            // The plain values turn into shared variables through implicit conversion, giving an
            // empty text and both flags off.
            text = "";
            logError = false;
            logTime = false;
        }
    }
}
