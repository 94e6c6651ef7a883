/*
 * Instantiates the MasterAudio prefab on Awake unless a MasterAudio object already exists in the
 * scene.
 */
using DarkTonic.MasterAudio;
using UnityEngine;

public class InitMasterAudio : MonoBehaviour
{
    public GameObject masterPrefab;

    private void Awake()
    {
        if (FindObjectOfType<MasterAudio>() == null)
        {
            Instantiate(masterPrefab);
        }
    }
}
