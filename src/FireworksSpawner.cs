/*
 * When the "PopOff" event fires, it waits ten seconds, then spawns random firework prefabs as
 * children here for about a minute, stopping and later destroying each.
 */
using Opsive.Shared.Events;
using Opsive.Shared.Game;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FireworksSpawner : MonoBehaviour
{
    /// <summary>
    /// Set for the length of a show, so a PopOff coroutine started mid-show ends at once instead of
    /// overlapping.
    /// </summary>
    private bool isActive = false;

    public List<GameObject> fireworks = new List<GameObject>();

    private ParticleSystem particleSystem;

    private void Awake()
    {
        EventHandler.RegisterEvent("OnGameReady", OnReady);
        EventHandler.RegisterEvent("PopOff", Pop);
    }

    private void OnDestroy()
    {
        EventHandler.UnregisterEvent("OnGameReady", OnReady);
        EventHandler.UnregisterEvent("PopOff", Pop);
    }

    private void OnReady()
    {
    }

    private void Instance_OnHourPassed()
    {
    }

    void Pop()
    {
        Debug.LogError("Popping off");
        StartCoroutine("PopOff");
    }

    IEnumerator PopOff()
    {
        if (isActive)
        {
            yield break;
        }
        isActive = true;
        var totalTime = 0f;
        yield return new WaitForSeconds(10);
        while (totalTime < 60f)
        {
            var go = GameObject.Instantiate(fireworks[Random.Range(0, fireworks.Count)], transform.position, transform.rotation, transform);
            particleSystem = go.GetComponent<ParticleSystem>();
            // Each firework runs 8 to 12 seconds, and the loop ends once the summed waits reach
            // 60, e.g. six waits of 10.
            var ti = Random.Range(8f, 12f);
            yield return new WaitForSeconds(ti);
            totalTime += ti;
            if (particleSystem != null)
            {
                var partGO = particleSystem.gameObject;
                particleSystem.Stop();
                // Emission stops now and the object is destroyed five seconds later; partGO is
                // captured because particleSystem is overwritten by the next spawn.
                SchedulerBase.Schedule(5f, () =>
                {
                    Object.Destroy(partGO);
                });
            }


        }
        isActive = false;
    }
}
