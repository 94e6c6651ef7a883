/*
 * Toggles a set of objects while a rigidbody tagged triggerTag is inside the trigger. isEnable is
 * the state applied on entry, and its opposite is applied at start and on exit.
 */
using UnityEngine;

public class OnPlayerTrigger : MonoBehaviour
{
    public string triggerTag = "Player";
    public GameObject[] gameObjects;

    public bool isEnable;
    // Start is called before the first frame update
    void Start()
    {
        EnableObjects(!isEnable);
    }

    void OnTriggerEnter(Collider other)
    {
        // The tag is checked on the attached rigidbody's object, not the collider. Colliders
        // without a rigidbody are ignored.
        if (other.attachedRigidbody != null && other.attachedRigidbody.CompareTag(triggerTag))
        {
            EnableObjects(isEnable);
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.attachedRigidbody != null && other.attachedRigidbody.CompareTag(triggerTag))
        {
            EnableObjects(!isEnable);
        }
    }

    void EnableObjects(bool isEnable)
    {
        for(int i=0;i<gameObjects.Length;i++)
        {
            gameObjects[i].SetActive(isEnable);
        }
    }
}
