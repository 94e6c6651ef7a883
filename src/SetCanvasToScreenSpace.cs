using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SetCanvasToScreenSpace : MonoBehaviour
{
    public Canvas canvas;

    // Start is called before the first frame update
	IEnumerator Start ()
	{
		// The canvas stays hidden for one second, then shows as a screen space overlay.
		canvas.enabled = false;
		yield return new WaitForSeconds (1);
		canvas.renderMode = RenderMode.ScreenSpaceOverlay;
		canvas.enabled = true;
	}

    // Update is called once per frame
    void Update()
    {
        
    }
}
