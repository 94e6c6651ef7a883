/*
 * Fills a grid with generated plants over several frames. Start launches a coroutine that places
 * one prefab instance per grid cell as a child of this object, then passes each instance to the
 * shared plant generator with the configured strain.
 */
using System.Collections;
using System.Collections.Generic;
using DarkTonic.MasterAudio;
using DG.Tweening;
using Opsive.Shared.Events;
using UnityEngine;
using Opsive.Shared.Game;
using Opsive.UltimateCharacterController.Items.Actions.Impact;
using Opsive.Shared.Input;
using Opsive.UltimateCharacterController.Utility;
using Opsive.UltimateCharacterController.Character;
using Opsive.Shared.Networking;

namespace almost
{
    public class BatchGenerator : MonoBehaviour
    {
        public Vector2 count;
        public GameObject prefab;
        public StrainItem strain;
        void Start()
        {
            StartCoroutine("Generate");
        }

        IEnumerator Generate()
        {
            // The bounds compare ints against float components, so a fractional count rounds up:
            // count.x of 2.5 gives three columns.
            for (int i = 0; i < count.x; i++)
            {
                for (int j = 0; j < count.y; j++)
                {
                    // Cells are 0.7 units apart on X and Z; with count (3, 2) the last instance
                    // sits at local offset (1.4, 0, 0.7).
                    var go = GameObject.Instantiate(prefab, new Vector3(i*0.7f, 0, j*0.7f), Quaternion.identity, transform);
                    Singleton<GM>.Instance.plantGenerator.GeneratePlant(go.transform, strain);
                    // Pausing 0.02 s after each plant spreads the generation work across frames.
                    yield return new WaitForSeconds(0.02f);
                }
            }
        }
    }
}
