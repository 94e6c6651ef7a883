/*
 * Clicking sends the onSubmitScore message with a float payload of 0.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using com.ootii.Messages;

public class ShowLeaderButton : MonoBehaviour
{
	public void OnClick()
	{
		MessageDispatcher.SendMessage("onSubmitScore", 0f);
	}
}
