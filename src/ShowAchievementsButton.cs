/*
 * Provides an OnClick handler with an empty body, so clicking does nothing.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using com.ootii.Messages;

public class ShowAchievementsButton : MonoBehaviour
{
	public void OnClick()
	{
	}
}
