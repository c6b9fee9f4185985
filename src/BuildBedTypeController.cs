/*
 * Applies one material, chosen from the bed item, the bed type and the burned state, to every
 * renderer in MeshRenderersBed.
 */
using UnityEngine;
using System.Collections.Generic;
[System.Serializable]
public class BuildBedTypeController {

    [SerializeField]
    public List<MeshRenderer> MeshRenderersBed;


    public void SetMaterialbyType(ItemBuildComponentBed item, BuildComponentBed.BED_TYPE bedType, bool isBurned) {
        foreach (MeshRenderer mr in MeshRenderersBed) {
            mr.sharedMaterial = BuildWallManager.GetBedTypeMaterial(item, bedType, isBurned);
        }
    }

}
