/*
 * Holds a tree's burn timing values and its two pooled effects. ReInit draws the timings from the
 * item's burn info using a seed, and Save and Load persist only those timings. Activate takes a
 * tree-burning object and a fire from the pools, and Destroy deactivates them.
 */
using UnityEngine;

public class TerrainTreeBurnEffectController {
  public TerrainTree					TerrainTree;

  public POFire							POFire;
  public POTreeBurning					POTreeBurning;
  
  public float							ToBurnOffset;
  public float							ToBurnTime;
  
  public float							ToDissolveTime;
  
  public void Init(TerrainTree terrainTree) {
  	TerrainTree = terrainTree;
  }

  public void Load(SaveTerrainTreeBurnEffectController save) {
    ToBurnOffset = save.ToBurnOffset;
    ToBurnTime = save.ToBurnTime;
    ToDissolveTime = save.ToDissolveTime;
  }

  public SaveTerrainTreeBurnEffectController Save() {
    SaveTerrainTreeBurnEffectController save = new SaveTerrainTreeBurnEffectController(){
    	ToBurnOffset = ToBurnOffset,
    	ToBurnTime = ToBurnTime,
    	ToDissolveTime = ToDissolveTime
    };

    return save;
  }

  /// <summary>
  /// The three draws run between InitState(seed) and RestoreState in a fixed order; reordering them
  /// changes which value each field gets for a seed.
  /// </summary>
  public void ReInit(int seed) {
    TRandom.InitState(seed);
    ToBurnOffset = TRandom.Range(TerrainTree.ItemTerrainTree.PSITerrainTreeBurnInfo.ToBurnedOffset);
    ToBurnTime = TRandom.Range(TerrainTree.ItemTerrainTree.PSITerrainTreeBurnInfo.ToBurnedTime);
    ToDissolveTime = TRandom.Range(TerrainTree.ItemTerrainTree.PSITerrainTreeBurnInfo.ToDissolveTime);
    TRandom.RestoreState();
  }

  public void Activate() {
    POTreeBurning = (POTreeBurning)ProjectileManager.GetPoolObjectTreeBurning("treeburning");
    POTreeBurning.ReInit(TerrainTree);
    POTreeBurning.ActivateObject(); 

    // Fire size is the stage's POFireScale times the tree's X scale, so 1.2 and 0.8 give 0.96.
    float scaleFactor = TerrainTree.ItemTerrainTree.PSITerrainTree.PSITerrainTreeObjects[TerrainTree.TreeObjectIndex].PSITerrainTreeObjectObjectGrowStages[TerrainTree.CurrentGrowStageIndex].POFireScale;
    scaleFactor *= TerrainTree.ScaleFactor.x;
    POFire = (POFire)ProjectileManager.GetPoolObjectFire(TerrainTree.ItemTerrainTree.PSITerrainTreeBurnInfo.POFireKey);
    POFire.ReInit(TerrainTree, TerrainTree.transform.position, TerrainTree.transform.rotation, TerrainTree.transform.localScale, scaleFactor);
    POFire.ActivateObject();
  }

  /// <summary>
  /// The null checks cover a controller whose Activate never ran.
  /// </summary>
  public void Destroy() {
  	if(POTreeBurning != null) {
  	  POTreeBurning.DeActivateObject();
  	}
    if(POFire != null) {
      POFire.DeactivateWithCoolDown();
    }
  }
}
