/*
 * Turns global "OnStatChanged" events into floating labels above the affected object. The first
 * change for a target opens a queue and starts a coroutine, and changes for the same target within
 * the next 0.1 s join that queue. The coroutine then spawns one FloatingStatItem per queued change
 * from the pool and removes the queue, so later changes start a new one.
 */
using Opsive.Shared.Events;
using PathologicalGames;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace almost
{
    [System.Serializable]
    public class StatQueueData{
        public Stat stat;
        public int change;
    }
    public class WorldStatUI : MonoBehaviour
    {

        public GameObject statItem;
        public SpawnPool pool;
        Dictionary<GameObject, List<StatQueueData>> statQueue = new Dictionary<GameObject, List<StatQueueData>>();
        Camera mainCam;
        void OnEnable()
        {
            EventHandler.RegisterEvent<GameObject, Stat.Type, int, int>("OnStatChanged", OnStatChanged);
            mainCam = Camera.main;
        }

        void OnDisable()
        {
            EventHandler.UnregisterEvent<GameObject, Stat.Type, int, int>("OnStatChanged", OnStatChanged);
        }

        void OnStatChanged(GameObject target, Stat.Type type, int change, int value) {
            Stat stat = Singleton<StatManager>.Instance.GetStat(type);
            // Changes with no target, or whose type has no stat, are dropped.
            if(target == null || stat ==null){
                return;
            }
            if (statQueue.ContainsKey(target))
            {
                statQueue[target].Add(new StatQueueData() { stat = stat, change = change });
            }
            else
            {
                StartCoroutine(CreateStatQueue(target, new StatQueueData() { stat = stat, change = change }));
            }
            
        }

        IEnumerator CreateStatQueue(GameObject target, StatQueueData statData)
        {
            List<StatQueueData> thisStat = new List<StatQueueData>();
            thisStat.Add(statData);
            statQueue.Add(target, thisStat);
            yield return new WaitForSeconds(0.1f);
            for (int i=0; i < thisStat.Count; i++)
            {
                FloatingStatItem item = pool.Spawn(statItem).gameObject.GetComponent<FloatingStatItem>();
                // An X scale of -2 mirrors the label horizontally and doubles its size.
                item.transform.localScale = new Vector3(-2.0f,2.0f,2.0f);
                // Each label sits 0.08 above the one before it: the first at 0.2, the third at
                // 0.2+2×0.08 = 0.36.
                item.Show(thisStat[i].stat, thisStat[i].change, target, Vector3.up * (0.2f + i * 0.08f), mainCam, pool);
            }
            statQueue.Remove(target);
        }

    }

}
