/*
 * Dissolves every child renderer of a character on death. OnRespawn resets the clip value to 0,
 * reapplies it and plays a spawn sound. OnDeath raises OnKilled tagged "jack" and, after a 10
 * second delay, tweens the clip toward 1 over 3 seconds, then deactivates the object.
 */
using AmazingAssets.AdvancedDissolve;
using DarkTonic.MasterAudio;
using DG.Tweening;
using Opsive.Shared.Events;
using UnityEngine;

namespace almost
{
public class JackedMonster : MonoBehaviour
{
    /// <summary>
    /// Makes OnDeath take effect only once per life; OnRespawn clears it again.
    /// </summary>
    bool isDone = false;
    public Renderer[] renderers;
    float clipValue = 0;
    void Awake()
    {
        renderers = GetComponentsInChildren<Renderer>();
    }

    public void OnRespawn()
    {
        isDone = false;
            clipValue = 0;
            UpdateMaterials();

            MasterAudio.PlaySound3DFollowTransformAndForget("jackSpawn", transform);
        }

    public void OnDeath()
    {
        if(isDone)
        {
            return;
        }

            isDone = true;
        EventHandler.ExecuteEvent<GameObject, string>("OnKilled", gameObject, "jack");

        DOTween.To(() => clipValue, x => clipValue = x, 1, 3).OnUpdate(UpdateMaterials).OnComplete(UpdateMaterials).SetDelay(10).OnComplete(() =>
            {
                gameObject.SetActive(false);
            });
        }

    void UpdateMaterials()
    {

        for (int i = 0; i < renderers.Length; i++)
        {
            AdvancedDissolveProperties.Cutout.Standard.UpdateLocalProperty(renderers[i].material, AdvancedDissolveProperties.Cutout.Standard.Property.Clip, clipValue);
        }
    }
}
}
