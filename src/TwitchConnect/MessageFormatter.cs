/*
 * Builds a message from a template by replacing the sender, message and time tags. The int
 * overload first looks up the sender's name by id.
 */
using System;

namespace TwitchConnect
{
    public static class MessageFormatter
    {
        public const string senderTag = "##SENDER##";
        public const string originalMessageTag = "##MESSAGE##";
        public const string timeTag = "##TIME##";

        public static string FormatMessage(string templateUsingTags, DateTime time, string viewersName = "", string viewersMessage = "")
        {
            // Each replacement runs on the output of the one before it. The time uses the current
            // culture's long time pattern.
            return templateUsingTags.Replace(senderTag, viewersName).Replace(originalMessageTag, viewersMessage).Replace(timeTag, time.ToString("T"));
        }

        public static string FormatMessage(string templateUsingTags, DateTime time, int viewersID = 0, string viewersMessage = "")
        {
            // An unknown id gives an empty sender name.
            return FormatMessage(templateUsingTags, time, UserDictionnary.GetUserName(viewersID), viewersMessage);
        }
    }
}
