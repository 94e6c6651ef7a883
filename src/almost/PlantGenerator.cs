/*
 * Singleton that builds plant objects and plays harvest effects. GeneratePlant places a base
 * object under a pot, adds the strain's prefab beneath it at zero scale and returns the base's
 * WeedObject with that prefab set as its plant. HarvestPlant spawns a pooled particle effect
 * chosen by strain category, plays the harvest sounds at it and returns it to the pool after a
 * delay.
 */
using System;
using DarkTonic.MasterAudio;
using UnityEngine;

namespace almost
{
    public class PlantGenerator : Singleton<PlantGenerator>
    {
        public GameObject plantBase;
        private string sativa = "Sativa";
        public GameObject harvestParticlesIndica;
        public GameObject harvestParticlesSativa;
        public PathologicalGames.SpawnPool pool;


        public WeedObject GeneratePlant(Transform pot, WeedData weedData)
        {
            return GeneratePlant(pot, weedData.Item);
        }

        public WeedObject GeneratePlant(Transform pot, StrainItem strainItem)
        {
            // The object is spawned far from the origin and then moved to the pot's origin with
            // unit local scale.
            GameObject weedBase = Instantiate(plantBase, Vector3.one * 10000, Quaternion.identity, pot);
            Transform weedTransform = weedBase.transform;
            weedTransform.localPosition = Vector3.zero;
            weedTransform.localScale = Vector3.one;

            WeedObject weedObject = weedBase.GetComponent<WeedObject>();

            GameObject child = Instantiate(strainItem.Prefab, weedTransform.position, weedTransform.rotation, weedTransform);

            // The strain model starts out invisible at zero scale.
            child.transform.localScale = Vector3.zero;


            weedObject.plant = child.transform;
            return weedObject;
        }

        private void SetColor(Transform parent, Color budColor, Color leafColor)
        {
            Renderer[] renderers = parent.gameObject.GetComponentsInChildren<Renderer>();
            for (int i = 0; i < renderers.Length; i++)
            {
                // Only renderers whose name contains Impostor get a material variant, where the
                // tag Bud picks the bud color and any other tag picks the leaf color.
                if (renderers[i].name.Contains("Impostor"))
                {
                    Material material = renderers[i].sharedMaterial;
                    material = MaterialCache.Instance.GetMaterialVariant(material, renderers[i].CompareTag("Bud") ? budColor : leafColor);
                    renderers[i].sharedMaterial = material;
                }
            }
        }

        public void HarvestPlant(Vector3 position, StrainItem item)
        {
            Transform t;
            // An exact, case-sensitive match on Sativa picks the sativa effect, and every other
            // category gets the indica effect.
            if (item.category.CategoryName.Equals(sativa))
            {
                t = pool.Spawn(harvestParticlesSativa);
            }
            else
            {
                t = pool.Spawn(harvestParticlesIndica);
            }

            t.transform.position = position;
            ParticleSystem p = t.GetComponent<ParticleSystem>();
            p.Play();

            MasterAudio.PlaySound3DAtTransformAndForget("weedHarvest", p.transform, 1);
            MasterAudio.PlaySound3DAtTransformAndForget("weedInteract", p.transform, 0, null, 0.2f);
            // The effect returns to the pool five seconds after its particle lifetime ends.
            pool.Despawn(t, p.startLifetime + 5);
        }
    }
}
