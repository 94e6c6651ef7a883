/*
 * Tracks pots and plants seeds in them. When a pot is instantiated, it is registered once in
 * objectList, its saved plant is rebuilt through the strain's grow manager if the data names one,
 * and its supplements are recreated. PlantSeed creates the plant data at once and, on quality
 * settings above zero, adds a delayed seed particle flying into the pot. GetPlantTarget gives a
 * staff member the first pot that is neither occupied nor busted.
 */
using DarkTonic.MasterAudio;
using DG.Tweening;
using UnityEngine;
using Opsive.Shared.Game;

namespace almost
{
    public class PotManager : BaseObjectManager<PotData>
    {
        public override void OnInstantiated(BaseObject<PotData> bo, PotData dt)
        {
            base.OnInstantiated(bo, dt);
            
            if (!objectList.Contains(bo))
            {
                objectList.Add(bo);
            }    

            // Weed data whose soName is empty is treated as an empty pot.
            if (dt.weed != null && !string.IsNullOrEmpty(dt.weed.soName)) 
            {
                InstantiateWeed(bo as PotObject, dt.weed);
            }

            InstantiateAttachmentList(bo, dt.supplements);
        }

        public void PlantSeed(PotObject pot, StrainItem strain, float delay)
        {
            if (strain == null)
            {
                return;
            }
            var manager = shop.GetManager(strain) as GrowManager;
            var data = manager.GenerateWeed(pot, strain);
            MasterAudio.PlaySound3DAtTransformAndForget("spawnSeed", pot.transform);

            // The seed flight is only cosmetic; at the lowest quality the plant is still created,
            // just without the effect.
            if (Singleton<GameSettingManager>.Instance.Quality > 0)
            {
                SchedulerBase.Schedule(delay, ()=> 
                {   
                    var seed = Singleton<ParticleManager>.Instance.Spawn("Seed", pot.transform.position + Vector3.up * 1f, 2).transform;
                    // The seed waits 0.5 s, moves to the weed anchor over 1 s with an exponential
                    // ease-in, and plays the planting sound when it lands.
                    seed.DOMove(pot.weedAnchor.transform.position, 1f).SetEase(Ease.InExpo).SetDelay(0.5f).OnComplete(()=> 
                    {
                        MasterAudio.PlaySound3DAtTransformAndForget("plantSeed", seed.transform);
                    });
                });
            }
        }

        private void InstantiateWeed(PotObject pot, WeedData weedData)
        {
            var manager = shop.GetManager(weedData.Item) as GrowManager;
            var data = manager.GenerateWeed(pot, weedData);
            // Applies progress 0 to the restored plant right after it is generated.
            data.UpdateProgress(0);
        }
        
        public GameObject GetPlantTarget(NPCStaff staff)
        {
            // Returns the first match in list order, or null when every pot is occupied or busted.
            var ret = objectList.FindAll(x => x is PotObject && (x as PotObject).Weed == null && !(x as PotObject).IsBusted);
            if (ret != null && ret.Count > 0)
            {
                return ret[0].gameObject;
            }
            return null;
        }
    }
}
