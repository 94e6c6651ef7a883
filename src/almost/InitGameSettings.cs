/*
 * Waits one second after the scene starts, then asks GameSettingManager to initialize settings.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace almost
{
    public class InitGameSettings : MonoBehaviour
    {
        private IEnumerator Start()
        {
            yield return new WaitForSeconds(1f);
            Singleton<GameSettingManager>.Instance.InitializeSettings();
        }
    }
}
