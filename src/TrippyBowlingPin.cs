/*
 * Pooled pin. On spawn it resets the dissolve clip to 0, plays its particles and a following
 * sound, then after a random 5–8 second delay tweens the clip from 0 to 1 over 2 seconds before
 * returning itself to the pool.
 */
using UnityEngine;
using PathologicalGames;
using AmazingAssets.AdvancedDissolve;
using DG.Tweening;
using DarkTonic.MasterAudio;

public class TrippyBowlingPin : MonoBehaviour
{
    public ParticleSystem[] particleSystems;
    Renderer[] renderers;
    SpawnPool pool;
    float clipValue = 0;
    
    public void Awake()
    {
        // Passing true also collects renderers on inactive children, so they dissolve too.
        renderers = GetComponentsInChildren<Renderer>(true);
    }
    
    void UpdateMaterials()
    {
        for(int i=0;i<renderers.Length;i++)
        {
            // Renderer.material gives each renderer its own material instance, so the clip value
            // affects only this pin.
            AdvancedDissolveProperties.Cutout.Standard.UpdateLocalProperty(renderers[i].material, AdvancedDissolveProperties.Cutout.Standard.Property.Clip, clipValue);
        }
    }
    
    void Despawn()
    {
        pool.Despawn(transform);
    }
    
    public void OnSpawned(SpawnPool pool)
    {
        this.pool = pool;
        clipValue = 0;
        UpdateMaterials();
        for(int i=0;i<particleSystems.Length;i++)
        {
            particleSystems[i].Play();
        }

        MasterAudio.PlaySound3DFollowTransform("bowl", transform);

        DOTween.To(()=> clipValue, x=> clipValue = x, 1, 2).OnUpdate(UpdateMaterials).OnComplete(Despawn).SetDelay(Random.Range(5f, 8f));
    }
}
