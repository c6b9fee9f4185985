/*
 * Manages one placed tree on the block terrain. Init sets up a new tree, and Load rebuilds one
 * from a SaveTerrainTree. Either path fills in the item data, root TerrainBlock, scale and
 * rotation, starts or restores the grow timer, records the occupied blocks, and applies a grow
 * stage. The grow stage sets the collider meshes and the cutting effort. Save writes the same
 * fields back. Upright types (NORMAL, NORMAL_BURNED) work on the column of blocks above the root,
 * while fallen types hand footprint, NPC work spots and animal defence to
 * TerrainBlockBuildResultInfo.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public partial class TerrainTree : MonoBehaviour {
	public enum TREE_TYPE{
		NORMAL,
		FALLEN,
		NORMAL_BURNED,
		FALLEN_BURNED,
	}

	public NTIdentity			NTIdentity = new NTIdentity();
	public NTProgressController	NTProgressController = new NTProgressController();
	public NTTimerExpire NTTimerExpire = new NTTimerExpire();

	[SerializeField]	public MeshCollider							MeshColliderTrunk;
	[SerializeField]	public MeshCollider							MeshColliderLeafs;
	[SerializeField]	public TerrainTreeStatusController			TerrainTreeStatusController;

	public			    TerrainBlock			TerrainBlock;
	public				int						CurrentMeshIndex{ get; private set; }
	public				int						CurrentGrowStageIndex{ get; private set; }
	public				float					YRotation;
	public				Vector3					ScaleFactor;
	public				int						TreeObjectIndex;
	public				bool					IsBurnInVisible;
	public				TREE_TYPE				Type;
	public				ItemTerrainTree			ItemTerrainTree{ get; private set; }
	[SerializeField] 	public 	TerrainBlockBuildInfo TerrainBlockBuildInfoFallen = new TerrainBlockBuildInfo();
	[SerializeField]	public 	TerrainBlockBuildResultInfo TerrainBlockBuildResultInfo = new TerrainBlockBuildResultInfo();
	public			    TerrainTreeBurnEffectController TerrainTreeBurnEffectController = new TerrainTreeBurnEffectController();
	/// <summary>
	/// Lock held while an NPC works on the tree; SetLockedNT, IsLocked and GetLockedObject all go
	/// through it.
	/// </summary>
	public				TProgressLock ProgressLockInNpcProgress = new TProgressLock();
	
	
	/// <summary>
	/// Upper-cases the key before parsing, so "fallen_burned" gives FALLEN_BURNED. A null key or an
	/// unknown name falls back to NORMAL. Enum.Parse also accepts numeric strings, so "2" gives
	/// NORMAL_BURNED.
	/// </summary>
	public static TREE_TYPE GetTreeTypeOfKey(string key) {
		try {
			return (TREE_TYPE)Enum.Parse(typeof(TREE_TYPE), key.ToUpperInvariant());
		} catch {
			return TREE_TYPE.NORMAL;
		}
    }

	/// <summary>
	/// Order matters here. TreeObjectIndex and ItemTerrainTree must be set before the timer reads
	/// GrowTime, and Type must be set before CreateAffectedTerrainBlocks branches on it.
	/// ChangeGrowStage runs last because it indexes the grow stages with both. The timer length is
	/// GrowTime times 1000, truncated, so 2.5 becomes 2500. Init passes false as the last argument
	/// to MakeTerrainDataBaseAction, where Load passes true.
	/// </summary>
	public void Init(ItemTerrainTree itemTerrainTree, TerrainBlock terrainBlock, Vector3 scaleFactor, float yRotation, int treeObjectIndex, int startGrowStage, long timeStamp) {

	ItemTerrainTree			= itemTerrainTree;

	TerrainTreeBurnEffectController.Init(this);
	TerrainTreeStatusController.Init(this, 0);

	TerrainBlock 			= terrainBlock;
	ScaleFactor				= scaleFactor;
	YRotation 				= yRotation;

	transform.localScale	= ScaleFactor;
	transform.rotation		= Quaternion.Euler(0, yRotation, 0);

	TreeObjectIndex			= treeObjectIndex;
	Type					= itemTerrainTree.PSITerrainTree.Type;

	NTProgressController.ReInit(0);
	NTTimerExpire.ReInit(timeStamp, (long)(ItemTerrainTree.PSITerrainTree.PSITerrainTreeObjects[TreeObjectIndex].GrowTime * 1000f));
    
	CreateAffectedTerrainBlocks();

	TerrainTreeManager.MakeTerrainDataBaseAction(this, true, false);

	ChangeGrowStage(startGrowStage);
    }

	/// <summary>
	/// Follows the same broad order as Init. It restores identity, timer and progress instead of
	/// restarting them, and resolves the item and root block from stored IDs.
	/// </summary>
	public void Load(SaveTerrainTree save) {	
	
	TerrainTreeBurnEffectController.Init(this);
	TerrainTreeStatusController.Init(this, 0);

	NTIdentity 				= NTIdentityManager.LoadNTIdentiy(save.SaveNTIdentity, this);

	ItemTerrainTree			= (ItemTerrainTree)ItemDataBase.GetItemByID(save.ItemID);

	TerrainBlock			= NTIdentityManager.GetObjectAs<TerrainBlock>(save.NTIdentityIDTerrainBlock);
	ScaleFactor				= save.Scale;
	YRotation				= save.YRotation;
	transform.localScale	= ScaleFactor;
	transform.rotation 		= Quaternion.Euler(0, save.YRotation, 0);
	TreeObjectIndex			= save.TreeObjectIndex;
	Type					= save.Type;

	IsBurnInVisible			= save.IsBurnInVisible;
	
	NTProgressController.Load(save.SaveNTProgressController);
	NTTimerExpire.Load(save.SaveNTTimerExpire);
	
	CreateAffectedTerrainBlocks();
	
	TerrainTreeManager.MakeTerrainDataBaseAction(this, true, true);
	
	// ChangeGrowStage resets health to 10, so the saved status controller is loaded after it and
	// applied on top of that reset.
	ChangeGrowStage(save.CurrentGrowStageIndex);

    TerrainTreeStatusController.Load(save.SaveTerrainTreeStatusController);
    TerrainTreeBurnEffectController.Load(save.SaveTerrainTreeBurnEffectController);
    
    // Only trees with an unfinished grow timer or an active fire are re-registered for updates; a
    // grown, unburning tree gets neither.
    if(NTTimerExpire.IsFinished() == false) {
      MainManager.TerrainManager.TerrainTreeManager.AddTerrainTreeToUpdateGrow(this);
    }

    if(TerrainTreeStatusController.IsBurning()) {
      MainManager.TerrainManager.TerrainTreeManager.AddTerrainTreeToUpdateFire(this);
    }
  }

  /// <summary>
  /// Stores the item by PSIItem.ID and the root block by its identity ID; Load resolves both back
  /// to objects.
  /// </summary>
  public SaveTerrainTree Save() {
    return new SaveTerrainTree(){
    	SaveNTIdentity = NTIdentityManager.ConvertToSaveNTIdentity(NTIdentity),
    	SaveNTProgressController = NTProgressController.Save(),
    	NTIdentityIDTerrainBlock = NTIdentityManager.GetTerrainBlockNTID(TerrainBlock),
    	ItemID = ItemTerrainTree.PSIItem.ID, 
        TreeObjectIndex = TreeObjectIndex,
        YRotation = YRotation, 
        SaveNTTimerExpire = NTTimerExpire.Save(), 
        Scale = ScaleFactor,
        CurrentGrowStageIndex = CurrentGrowStageIndex, 
        IsBurnInVisible = IsBurnInVisible,
        Type = Type,
        SaveTerrainTreeStatusController = TerrainTreeStatusController.Save(),
        SaveTerrainTreeBurnEffectController = TerrainTreeBurnEffectController.Save()
        };
  }

  /// <summary>
  /// Adds the stage's strike offset, scaled by the Y scale only, to the root block's top middle. An
  /// offset of (0,4,0) with Y scale 1.5 lands 6 units above the block.
  /// </summary>
  public Vector3 GetLightningStrikeHitPosition() {
  	return TerrainBlock.GlobalTopMiddlePosition + ItemTerrainTree.PSITerrainTree.PSITerrainTreeObjects[TreeObjectIndex].PSITerrainTreeObjectObjectGrowStages[CurrentGrowStageIndex].LightningStrikePosition * ScaleFactor.y;
  }
  
  public void SetLockedNT (object referencedObject, bool isLocked, int ownerID) {
    ProgressLockInNpcProgress.SetLockedNT(referencedObject, isLocked, ownerID);
  }

  public bool IsLocked() {
    if(ProgressLockInNpcProgress.IsLocked() == true) {
      return true;
    }
    return false;
  }

  public object GetLockedObject() {
    if(ProgressLockInNpcProgress.IsLocked() == true) {
      return ProgressLockInNpcProgress.GetReferencedObject();
    }
    return null;
  }

  /// <summary>
  /// Returns true once the timer has finished, and burned trees never change stage here. Otherwise
  /// the stage is progress times (stage count - 1), truncated. With 5 stages, progress 0.6 gives
  /// 2.4, so stage 2, and the last stage (4) is set only when the timer finishes. Chunk tree
  /// rendering is rebuilt only when the stage index changes.
  /// </summary>
  public bool UpdateTerrainTreeGrow() {
  	if(IsBurned() == true) {
  	  return NTTimerExpire.IsFinished();
  	}
  	if(NTTimerExpire.IsFinished()) {
  		ChangeGrowStage(ItemTerrainTree.PSITerrainTree.PSITerrainTreeObjects[TreeObjectIndex].PSITerrainTreeObjectObjectGrowStages.Count-1);
  		TerrainBlock.TerrainChunk3Y.RecreateTerrainTreesOnly();
  		return true;
  	}
  	else {
  	  float value01 = NTTimerExpire.GetValue01();
  	  float newValue = value01 * (ItemTerrainTree.PSITerrainTree.PSITerrainTreeObjects[TreeObjectIndex].PSITerrainTreeObjectObjectGrowStages.Count-1);
  	  if((int)newValue != CurrentGrowStageIndex) {
  	  	ChangeGrowStage((int)newValue);
  	  	TerrainBlock.TerrainChunk3Y.RecreateTerrainTreesOnly();
  	  }
  	}
  	return false;
  }

  /// <summary>
  /// Steps the fire controller once and returns true when its ignition has finished.
  /// </summary>
  public bool UpdateTerrainTreeFire() {
    TerrainTreeStatusController.StatusTreeFireController.Update();
    if(TerrainTreeStatusController.StatusTreeFireController.CheckIngnitedFinished()) {
      return true;
    }
    return false;
  }

  public PSITerrainTreeObjectObjectGrowStage GetPSITerrainTreeObjectObjectGrowStage() {
    return ItemTerrainTree.PSITerrainTree.PSITerrainTreeObjects[TreeObjectIndex].PSITerrainTreeObjectObjectGrowStages[CurrentGrowStageIndex];
  }

  public static TerrainTree IsHitTerrainTree(RaycastHit hit) {
  	return IsHitTerrainTree(hit.collider);
  }

  /// <summary>
  /// Finds the tree through the collider's parent, which must carry a TerrainTreeStatusController.
  /// A null collider, a collider with no parent, or a parent without that component all yield null.
  /// </summary>
  public static TerrainTree IsHitTerrainTree(Collider collider) {
    if(collider == null) {
      return null;
    }

    if(collider.transform.parent == null) {
      return null;
    }

    TerrainTreeStatusController terrainTreeStatusController = collider.transform.parent.GetComponent<TerrainTreeStatusController>();
    
    if(terrainTreeStatusController == null) {
      return null;
    }
    
    return terrainTreeStatusController.TerrainTree;
  }
  
  /// <summary>
  /// There is no range check, so newGrowStage must index the current tree object's grow stages, and
  /// that stage's MeshIndex must index PSITerrainTreeMeshes. Every stage change resets health to a
  /// fixed 10 and sets the cutting effort to the stage's CutTime.
  /// </summary>
  public void ChangeGrowStage(int newGrowStage) {
    CurrentGrowStageIndex = newGrowStage;  
    CurrentMeshIndex = ItemTerrainTree.PSITerrainTree.PSITerrainTreeObjects[TreeObjectIndex].PSITerrainTreeObjectObjectGrowStages[CurrentGrowStageIndex].MeshIndex;
    MeshColliderTrunk.sharedMesh = ItemTerrainTree.PSITerrainTree.PSITerrainTreeMeshes[CurrentMeshIndex].MeshCTrunk;
    MeshColliderLeafs.sharedMesh = ItemTerrainTree.PSITerrainTree.PSITerrainTreeMeshes[CurrentMeshIndex].MeshCLeafs;

	TerrainTreeStatusController.MaxHealth = 10;
	TerrainTreeStatusController.CurrentHealth = TerrainTreeStatusController.MaxHealth;

	NTProgressController.ChangeRequiredUnits(ItemTerrainTree.PSITerrainTree.PSITerrainTreeObjects[TreeObjectIndex].PSITerrainTreeObjectObjectGrowStages[CurrentGrowStageIndex].CutTime);
  }

  public bool IsBurned() {
  	return Type == TREE_TYPE.NORMAL_BURNED || Type == TREE_TYPE.FALLEN_BURNED;
  }

  public Vector3 GetAimMiddlePosition() {
  	PSITerrainTreeObjectObjectGrowStage psiTerrainTreeObjectObjectGrowStage = ItemTerrainTree.PSITerrainTree.PSITerrainTreeObjects[TreeObjectIndex].PSITerrainTreeObjectObjectGrowStages[CurrentGrowStageIndex];
  	return psiTerrainTreeObjectObjectGrowStage.AimPosition;
  }

  /// <summary>
  /// Shared scratch list, refilled on each call of IsTerrainTreeFallenValidOnTerrainBlock.
  /// </summary>
  static List<BuildComponentBase.ROATATION_TYPE> rotationTypes = new List<BuildComponentBase.ROATATION_TYPE>();
  
  /// <summary>
  /// An upright tree claims its root and the blocks stacked above it, up to 8 in all, and stops at
  /// the first missing block. A fallen tree builds its footprint from the block above the root. Its
  /// rotation comes from flooring YRotation and casting it to the rotation enum, so 2.0 gives the
  /// member with value 2.
  /// </summary>
  void CreateAffectedTerrainBlocks() {
   	if(Type == TREE_TYPE.NORMAL || Type == TREE_TYPE.NORMAL_BURNED) {
      TerrainBlock terrainBlock = TerrainBlock;
      for(int i = 0; i < 8; i++) {
	      if(terrainBlock == null) {
	        break;
	      }

	      TerrainBlockBuildResultInfo.TerrainBlocksAffected.Add(terrainBlock);
	      terrainBlock = TF.TerrainBlockTopBlock(terrainBlock);
	  }
    }
    else {
      TerrainBlockBuildResultInfo.CreateTerrainBlockBuildResultInfo(TerrainBlockBuildInfoFallen, TerrainBlockBuildResultInfo, TF.TerrainBlockTopBlock(TerrainBlock), (BuildComponentBase.ROATATION_TYPE)Mathf.FloorToInt(YRotation));
      TerrainBlockBuildResultInfo.CreateTerrrainBlocksAffected(TerrainBlockBuildInfoFallen, TerrainBlockBuildResultInfo, TF.TerrainBlockTopBlock(TerrainBlock), (BuildComponentBase.ROATATION_TYPE)Mathf.FloorToInt(YRotation));
    }
  }

  /// <summary>
  /// Needs an active, walkable grow block. Starting three blocks above the root, up to five levels
  /// are checked, and the spot is rejected if any block within Y radius 1 of a level is active. For
  /// a root at y=10 this covers levels 13 to 17. A missing block ends the scan and counts as clear.
  /// </summary>
  public static bool IsTerrainTreeValidOnTerrainBlock(TerrainBlock terrainBlock) {
  	if(terrainBlock == null || terrainBlock.IsActive == false || terrainBlock.IsWalkable == false || terrainBlock.TerrainBlockTypeInfo.IsGrowBlock == false) {
  	  return false;
  	}

  	TerrainBlock topBlock = TF.GetTerrainBlockAtIndex(terrainBlock.TerrainBlockIndex + new Vector3Int(0, 3, 0));
  	for(int i = 0; i < 5; i++) {
  	  if(topBlock == null) {
  	  	break;
  	  }
  	  List <TerrainBlock> terrainBlocks = TF.GetTerrainBlocksInYRadius(topBlock, 1);
  	  foreach(TerrainBlock terrainBlockInRadius in terrainBlocks) {
  	    if(terrainBlockInRadius.IsActive == true) {
  	      return false;
  	    }
  	  }
  	  topBlock = TF.TerrainBlockTopBlock(topBlock);
  	}

  	return true;
  }

  /// <summary>
  /// Tries the four rotations in random order against the prefab's fallen footprint. First, the
  /// cells above the root must resolve to as many blocks as the footprint's blocked cells, each
  /// present, inactive and empty in the block info database. Second, the blocks yielded from the
  /// root itself must be present, active, walkable, on the root's cave transparent layer and free
  /// of AI map points. The first passing rotation stays in rotationType; on failure it holds the
  /// last one tried.
  /// </summary>
  public static bool IsTerrainTreeFallenValidOnTerrainBlock(TerrainBlock terrainBlock, ref BuildComponentBase.ROATATION_TYPE rotationType) {
  	if(terrainBlock == null || terrainBlock.IsActive == false || terrainBlock.IsWalkable == false || terrainBlock.TerrainBlockTypeInfo.IsGrowBlock == false) {
  	  return false;
  	}
  	
  	rotationTypes.Clear();
  	rotationTypes.Add(BuildComponentBase.ROATATION_TYPE.DEG_0);
  	rotationTypes.Add(BuildComponentBase.ROATATION_TYPE.DEG_90);
  	rotationTypes.Add(BuildComponentBase.ROATATION_TYPE.DEG_180);
  	rotationTypes.Add(BuildComponentBase.ROATATION_TYPE.DEG_270);
  	TRandom.ShuffleListRandom(rotationTypes);

  	int caveTransparentLayer = terrainBlock.CaveTransparentLayer;
  	bool result = false;
  	foreach(BuildComponentBase.ROATATION_TYPE currentRotationType in rotationTypes) {
  	  rotationType = currentRotationType;
  	  result = true;
  	  List <TerrainBlock> terrainBlocksModified = TerrainBlockBuildResultInfo.GetTerrainBlocksModified(MainManager.TerrainManager.TerrainTreeManager.PrefabTerrainTree.GetComponent<TerrainTree>().TerrainBlockBuildInfoFallen, TF.TerrainBlockTopBlock(terrainBlock), currentRotationType);
  	  if(MainManager.TerrainManager.TerrainTreeManager.PrefabTerrainTree.GetComponent<TerrainTree>().TerrainBlockBuildInfoFallen.TerrainBlocksBlocked.Count != terrainBlocksModified.Count) {
  	    result = false;
  	  }
  	  foreach(TerrainBlock blockedTerrainBlock in terrainBlocksModified) {
  	  	if(blockedTerrainBlock == null || blockedTerrainBlock.IsActive == true || MainManager.TerrainBlockInfoDataBase.ContainsTerrainBlockAnything(blockedTerrainBlock)) {
  	  	  result = false;
  	  	}
  	  }

  	  List <TerrainBlock> terrainBlocksAffected = TerrainBlockBuildResultInfo.GetTerrainBlocksModified(MainManager.TerrainManager.TerrainTreeManager.PrefabTerrainTree.GetComponent<TerrainTree>().TerrainBlockBuildInfoFallen, terrainBlock, currentRotationType);
  	  foreach(TerrainBlock terrainBlockAffected in terrainBlocksAffected) {
  	  	if(terrainBlockAffected == null || terrainBlockAffected.IsActive == false || terrainBlockAffected.IsWalkable == false || terrainBlockAffected.CaveTransparentLayer != caveTransparentLayer || AIMapPointStructureManager.IsBlockedByAIMapPoint(terrainBlockAffected)) {
  	  	  result = false;
  	  	}
  	  }

  	  if(result == false) {
  	  	continue;
  	  }

  	  return result;
  	}
  	return result;
  }

  /// <summary>
  /// Returns the matching action's LookPoint offset from the tree's own root block top, not from
  /// the given block. Returns Vector3.zero when no action matches.
  /// </summary>
  public Vector3 GetLookPosition(TerrainBlock terrainBlock) {
    foreach(TerrainBlocKNpcJobAction terrainBlocKNpcJobAction in TerrainBlockBuildResultInfo.TerrainBlockNpcJobActionsDo) {
      if(terrainBlocKNpcJobAction.TerrainBlock == terrainBlock) {
      	return TF.GetTerrainBlockGlobalTopMiddlePosition(TerrainBlock) + terrainBlocKNpcJobAction.LookPoint;
      }
    }

    return Vector3.zero;
  }

  public TerrainBlock GetValidTerrainBlockForNpcJobActionCut(MoveController moveController) {
  	float endRotationY = 0;
  	if(Type == TerrainTree.TREE_TYPE.NORMAL || Type == TerrainTree.TREE_TYPE.NORMAL_BURNED) {
	  	return GetValidTerrainBlockForNpcJobActionCut(moveController, ref endRotationY);
  	}
  	return TerrainBlockBuildResultInfo.GetValidTerrainBlockForNpcJobActionDo(moveController, ref endRotationY);
  }

  /// <summary>
  /// Returns null if moveController is null or no block is found. For upright trees the found
  /// facing direction is turned into a yaw, so (1,0,0) gives 90 degrees. Fallen trees get the yaw
  /// directly from the build result info.
  /// </summary>
  public TerrainBlock GetValidTerrainBlockForNpcJobActionCut(MoveController moveController, ref float endRotationY) {
  	if(moveController == null) {
  	  return null;
  	}

 	if(Type == TerrainTree.TREE_TYPE.NORMAL || Type == TerrainTree.TREE_TYPE.NORMAL_BURNED) {
 	  Vector3 endrotation = Vector3.zero;
	  TerrainBlock terrainBlock = GetValidTerrainBlockForNpcJobActionCut(moveController, ref endrotation);
	  if(terrainBlock != null) {
	    endRotationY = Quaternion.LookRotation(endrotation, Vector3.up).eulerAngles.y;
	    return terrainBlock;
	  }
 	}
 	else {
 	  return TerrainBlockBuildResultInfo.GetValidTerrainBlockForNpcJobActionDo(moveController, ref endRotationY);
 	}
 	return null;
  }

  /// <summary>
  /// Upright trees search around the root block; fallen trees use their footprint's work spots.
  /// </summary>
  public TerrainBlock GetValidTerrainBlockForNpcJobActionCut(MoveController moveController, ref Vector3 endrotation) {
  	if(Type == TerrainTree.TREE_TYPE.NORMAL || Type == TerrainTree.TREE_TYPE.NORMAL_BURNED) {
	  return TF.SearchTerrainBlocksAroundTerrainBlockForMoveController(moveController, TerrainBlock, ref endrotation);
 	}
  	return TerrainBlockBuildResultInfo.GetValidTerrainBlockForNpcJobActionDo(moveController, ref endrotation);
  }

  public TerrainBlock GetRandomValidTerrainBlockAnimalDefend() {
  	if(Type == TerrainTree.TREE_TYPE.NORMAL || Type == TerrainTree.TREE_TYPE.NORMAL_BURNED) {
 	  return TF.GetRandomValidTerrainBlockTreeAnimalDefend(TerrainBlock);
 	}
  	return TerrainBlockBuildResultInfo.GetRandomValidTerrainBlockWithBlock();
  }

  public bool IsAnyBlockAroundValidAnimalDefend() {
  	if(Type == TerrainTree.TREE_TYPE.NORMAL || Type == TerrainTree.TREE_TYPE.NORMAL_BURNED) {
 	  return TF.IsAnyValidTerrainBlockTreeAnimalDefend(TerrainBlock);
 	}
  	return TerrainBlockBuildResultInfo.IsAnyBlockAroundValidWithBlock();
  }
}
