/*
 * Restyles a wall mesh from whichever upgrade is active in its category, after the base Setup has
 * applied this part's own upgrade values. Each RendererInfo maps a material type to a slot on this
 * object's MeshRenderer, which must be present. With no active upgrade, the materials are left as
 * they are.
 */
using System;
using UnityEngine;

namespace almost
{
    public class UpgradeWalls : UpgradeBase {
        public Category upgradeCat;
        public RendererInfo[] rendererInfo;
        
        private MeshRenderer rend;

        public override void Setup(StructureController shopController) {
            base.Setup(shopController);
            UpgradeItem wallItem = this.shopController.upgradeInventory.GetActiveUpgradeForCat(upgradeCat);

            rend = GetComponent<MeshRenderer>();

            Material[] mats = rend.materials;

            if (wallItem != null) {
                //Setup wall materials
                for (int i = 0; i < wallItem.materialInfo.Length; i++) {
                    for(int j = 0; j < rendererInfo.Length; j++) {
                        if (rendererInfo[j].materialType == wallItem.materialInfo[i].materialType) {
                            mats[rendererInfo[j].materialIndex] = wallItem.materialInfo[i].material;
                        }
                    }
                }

                // Renderer.materials returns a copy of the array, so the edited array has to be
                // assigned back to take effect.
                rend.materials = mats;
            }
        }

        
    }

    [Serializable]
    public class RendererInfo {
        public MaterialInfo.MaterialType materialType;
        public int materialIndex;
    }
}
