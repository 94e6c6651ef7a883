/*
 * Exposes a public method that passes a URL to Application.OpenURL.
 */
using UnityEngine;

public class OpenURL : MonoBehaviour
{
	public void Launch(string url)
	{
		Application.OpenURL(url);
	}
}
