/*
 * Editor-only pointer marker: outside the editor, Awake destroys it. Each frame it shows pointerGO
 * on mouse press, follows the mouse pixel position while the button is held, and hides 0.1 seconds
 * after release.
 */
using UnityEngine;

public class MouseVisualizer : MonoBehaviour
{
	public Camera camera;
	public GameObject pointerGO;

	void Awake()
	{
		if (Application.isEditor == false)
		{
			Destroy(gameObject);
		}
	}

    private void Update()
    {
		OnPointerDown(Input.GetMouseButtonDown(0));
		OnDrag(Input.GetMouseButton(0));
		OnPointerUp(Input.GetMouseButtonUp(0));
	}

    public void OnDrag(bool drag)
	{
		if (drag == false)
		{
			return;
		}
        else
        {
			pointerGO.transform.position = Input.mousePosition;

		}
	}

    public void OnPointerDown(bool down)
    {
        if (down == true)
        {
			pointerGO.transform.localScale = Vector3.one;

			// Cancelling first means a press within 0.1 seconds of a release keeps the marker
			// visible.
			CancelInvoke("DelayedInactive");
			pointerGO.SetActive(true);
        }
    }

	public void OnPointerUp(bool up)
	{
		if (up == true)
		{
			Invoke("DelayedInactive", 0.1f);
		}
	}

	void DelayedInactive()
	{
		pointerGO.SetActive(false);
	}
}
