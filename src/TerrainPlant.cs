/*
 * A MonoBehaviour for a growable plant placed on a terrain block, which tracks its growth over
 * time and swaps its collider mesh to match. Init, InitFromNTS and Load are three ways to set it
 * up: one from a seed action, one from a network spawn message, one from a save. Each sets the
 * item data and timers, applies the scale and yaw to the transform, and then recomputes the grow
 * stage before pushing the mesh. After setup, UpdateTerrainPlant is polled to advance stages and
 * flag harvest, and Save captures the fields that Load reads back.
 */
using UnityEngine;

public partial class TerrainPlant : MonoBehaviour
{
    [SerializeField]
    public MeshCollider MeshCollider;

    [SerializeField]
    public TerrainPlantStatusController TerrainPlantStatusController;

    public NTIdentity NTIdentity;

    public TerrainBlock TerrainBlock;
    public TerrainZonePlantSlot TerrainZonePlantSlot;
    public ItemTerrainPlant ItemTerrainPlant;

    /// <summary>
    /// Index into the current plant object's grow stages, which starts at 0. UpdateTerrainPlant
    /// recomputes it from the grow timer, except when the plant is burned or already marked for
    /// harvest.
    /// </summary>
    public int CurrentGrowStageIndex;
    public int PlantObjectIndex;

    public float YRotation;
    public Vector3 ScaleFactor;

    public NTProgressController NTProgressController;
    public NTTimerExpire NTTimerExpire;
    public NTTimerExpire NTTimerExpireFertilized;

    public TProgressLock ProgressLockInNpcProgress;


    public bool IsToHarvest;
    public bool IsDestroyed;

    public bool IsSeededByPlayer;
	/// <summary>
	/// Set only by ChangeGrowStage and used as an index into PSITerrainPlantMeshes.
	/// </summary>
	public int CurrentMeshIndex { get; private set; }
    /// <summary>
    /// Reset at the start of each UpdateTerrainPlant call, and true afterwards only if that call
    /// changed the stage.
    /// </summary>
    public bool IsMeshUpdate;
    public TerrainPlant()
    {
        // Scale defaults to one, so Init keeps normal size unless ScaleFactor was set beforehand.
        this.ScaleFactor = new Vector3(1, 1, 1);
        this.NTProgressController = new NTProgressController();
        this.NTTimerExpire = new NTTimerExpire();
        this.NTTimerExpireFertilized = new NTTimerExpire();
        this.ProgressLockInNpcProgress = new TProgressLock();
    }

    public void Init(ItemTerrainPlant itemTerrainPlant, TerrainBlock terrainBlock, bool isSeededByPlayer, int plantObjectIndex, long timeStampStart, int currentGrowStageIndex = -1)
    {
        PlantObjectIndex = plantObjectIndex;
        this.ItemTerrainPlant = itemTerrainPlant;

        this.TerrainPlantStatusController.Init(this, 0L);
        // The item's TimeGrow is scaled by 1000 to give the grow timer's duration, counted from
        // timeStampStart.
        this.NTProgressController.ReInit(itemTerrainPlant.PSITerrainPlant.TimeHarvest);
        this.NTTimerExpire.ReInit(timeStampStart, (long)(this.ItemTerrainPlant.PSITerrainPlant.TimeGrow * 1000));

        this.TerrainBlock = terrainBlock;
        this.transform.localScale = this.ScaleFactor;
        this.transform.rotation = Quaternion.Euler(new Vector3(0, this.YRotation, 0));

        this.IsSeededByPlayer = isSeededByPlayer;
        MainManager.TerrainManager.TerrainPlantManager.TryLinkTerrainPlantWithTerrainZoneItemSlot(this, true);

        // This first derives the stage from the timer. An explicit currentGrowStageIndex then
        // overrides it, and only then does ChangeGrowStage apply the mesh for the final index.
        this.UpdateTerrainPlant();

        if (currentGrowStageIndex != -1)
            this.CurrentGrowStageIndex = currentGrowStageIndex;

        ChangeGrowStage();
        
        // Init Fertilize timer
        long duration = (long)(itemTerrainPlant.PSITerrainPlant.TimeFertilized * 1000);
        // The start is placed one full duration before timeStampStart, so the fertilize span ends
        // at timeStampStart instead of running from it. This lets NTTryFerilizePlant's IsFinished
        // check pass right away.
        NTTimerExpireFertilized.ReInit(timeStampStart - duration, duration);
    }
    public void InitFromNTS(NTS_TerrainPlantSpawn nts)
    {
        ItemTerrainPlant itemTerrainPlant = (ItemTerrainPlant)ItemDataBase.GetItemByID(nts.ItemID);
        TerrainBlock terrainBlock = NTIdentityManager.GetObjectAs<TerrainBlock>(nts.TerrainBlockID);

        PlantObjectIndex = nts.PlantObjectIndex;
        this.NTIdentity = NTIdentityManager.CreateNTIdentity(nts.NTS_NTIdentity.ID, this, nts.NTS_NTIdentity.OwnerID);
        this.ItemTerrainPlant = itemTerrainPlant;

        this.TerrainPlantStatusController.Init(this, 0L);
        this.NTProgressController.ReInit(itemTerrainPlant.PSITerrainPlant.TimeHarvest);        
        this.NTTimerExpire.ReInit(nts.TimeStamp, (long)(nts.GrowTime * 1000));

        this.YRotation = nts.YRotataion;
        this.ScaleFactor = nts.ScaleFactor;
        this.TerrainBlock = terrainBlock;
        this.transform.localScale = this.ScaleFactor;
        this.transform.rotation = Quaternion.Euler(new Vector3(0, this.YRotation, 0));

        MainManager.TerrainManager.TerrainPlantManager.TryLinkTerrainPlantWithTerrainZoneItemSlot(this, true);

        // The flag is true whenever the sync info carries an NTIdentityIDNpc other than -1.
        this.IsSeededByPlayer = nts.NTS_NpcSkillSyncInfo.NTIdentityIDNpc == -1 ? false : true;

        UpdateTerrainPlant();

        ChangeGrowStage();

        long duration = (long)(itemTerrainPlant.PSITerrainPlant.TimeFertilized * 1000);
        NTTimerExpireFertilized.ReInit(nts.TimeStamp - duration, duration);
    }
    public void Load(SaveTerrainPlant save)
    {
        PlantObjectIndex = save.PlantObjectIndex;
        this.NTIdentity = NTIdentityManager.LoadNTIdentiy(save.SaveNTIdentity, this);

        this.NTProgressController.Load(save.SaveNTProgressController);
        this.NTTimerExpire.Load(save.SaveNTTimerExpire);
        this.NTTimerExpireFertilized.Load(save.SaveNTTimerExpireFerilized);

        this.ItemTerrainPlant = (ItemTerrainPlant)ItemDataBase.GetItemByID(save.ItemID);

        // Init runs before Load so the status controller is bound to this plant before its saved
        // state and health are applied.
        this.TerrainPlantStatusController.Init(this, 0L);
        this.TerrainPlantStatusController.Load(save.SaveTerrainPlantStatusController, save.CurrentHealth);

        this.TerrainBlock = NTIdentityManager.GetObjectAs<TerrainBlock>(save.NTIdentityIDTerrainBlock);
        this.ScaleFactor = save.ScaleFactor;
        this.YRotation = save.YRotation;
        this.transform.localScale = this.ScaleFactor;
        this.transform.rotation = Quaternion.Euler(new Vector3(0, this.YRotation, 0));
        
        this.IsSeededByPlayer = save.IsSeededByPlayer;

        // UpdateTerrainPlant leaves a burned plant's stage untouched, so for burned plants the
        // saved stage is restored. Other plants keep the stage recomputed from the loaded timer.
        UpdateTerrainPlant();
        if (this.IsBurned())
            CurrentGrowStageIndex = save.CurrentGrowStageIndex;

        ChangeGrowStage();

        // Only plants whose grow timer is still running are registered for per-frame updates.
        if (this.NTTimerExpire.IsFinished() == false)
            TerrainPlantManager.AddTerrainPlantToUpdate(this);
    }
    public SaveTerrainPlant Save()
    {
        return new SaveTerrainPlant()
        {
            SaveNTIdentity = NTIdentityManager.ConvertToSaveNTIdentity(this.NTIdentity),
            SaveNTProgressController = this.NTProgressController.Save(),
            SaveNTTimerExpire = this.NTTimerExpire.Save(),
            SaveNTTimerExpireFerilized = this.NTTimerExpireFertilized.Save(),
            NTIdentityIDTerrainBlock = NTIdentityManager.GetTerrainBlockNTID(this.TerrainBlock),

            ItemID = ItemTerrainPlant.PSIItem.ID,
            ScaleFactor = ScaleFactor,
            YRotation = YRotation,
            IsSeededByPlayer = IsSeededByPlayer,
            PlantObjectIndex = PlantObjectIndex,

            CurrentHealth = this.TerrainPlantStatusController.CurrentHealth,
            CurrentGrowStageIndex = this.CurrentGrowStageIndex,
            SaveTerrainPlantStatusController = this.TerrainPlantStatusController.Save()
        };
    }

    /// <summary>
    /// Nothing happens if the fertilize timer is still running or the plant is burned. Otherwise
    /// the fertilize timer restarts at timeStamp with its previous length, and the grow timer's
    /// start moves back by time. For example, time = 30000 makes the plant behave as if 30000 more
    /// units had already elapsed.
    /// </summary>
    public void NTTryFerilizePlant(long timeStamp, long time)
    {
        if (this.NTTimerExpireFertilized.IsFinished() == false
            || this.ItemTerrainPlant.PSITerrainPlant.IsBurned == true)
            return;

        this.NTTimerExpireFertilized.ReInitWithOldMax(timeStamp);
        this.NTTimerExpire.StartTimeStamp -= time;
    }
    /// <summary>
    /// This clears any player reference, unlinks the zone slot, and flags both this plant and its
    /// status controller as destroyed.
    /// </summary>
    public void DestroyTerrainPlant()
    {
        Player.TrySetTerrainPlantNull(this);
        MainManager.TerrainManager.TerrainPlantManager.TryLinkTerrainPlantWithTerrainZoneItemSlot(this, false);
        this.TerrainPlantStatusController.IsDestroyed = true;
        this.IsDestroyed = true;
    }
    public bool CheckTerrainZoneOwnerIDValid(int ownerID)
    {
        // An unlinked plant accepts any owner ID.
        if (this.TerrainZonePlantSlot == null)
            return true;

        return this.TerrainZonePlantSlot.CheckOwnerIDValid(ownerID);
    }
    public int GetOwnerIDTerrainZone()
    {
        // Without a zone slot, the owner falls back to this plant's network identity owner.
        if (this.TerrainZonePlantSlot == null)
            return this.NTIdentity.OwnerID;

        return this.TerrainZonePlantSlot.GetTerrainZoneOwnerID();
    }
    /// <summary>
    /// Returns true once the plant is ready to harvest, or for a burned plant once its timer has
    /// finished. After IsToHarvest is set, the method returns true at once without touching the
    /// stage.
    /// </summary>
    public bool UpdateTerrainPlant()
    {
        IsMeshUpdate = false;
        if (this.IsToHarvest == true)
            return true;

        if (this.IsBurned())
            return this.NTTimerExpire.IsFinished();

        if (this.NTTimerExpire.IsFinished())
        {
            // When the timer has finished, the plant jumps to the last grow stage and is flagged
            // for harvest.
            CurrentGrowStageIndex = this.ItemTerrainPlant.PSITerrainPlant.PSITerrainPlantObjects[PlantObjectIndex].PSITerrainPlantObjectGrowStages.Count - 1;
            this.ChangeGrowStage();
            IsMeshUpdate = true;
            IsToHarvest = true;
            return true;
        }

        int prevIndex = CurrentGrowStageIndex;
        // Each stage covers an equal share of the 0 to 1 timer progress. With 4 stages the step is
        // 0.25, so progress 0.6 gives 0.6 / 0.25 = 2.4, which truncates to stage 2.
        float timeStepOneStage = 1F / (this.ItemTerrainPlant.PSITerrainPlant.PSITerrainPlantObjects[PlantObjectIndex].PSITerrainPlantObjectGrowStages.Count);
        // The upper clamp keeps the index within the stage list. Plants not seeded by a player
        // never show stage 0: with 4 stages, progress 0.1 gives 0 but is clamped up to 1.
        CurrentGrowStageIndex = Mathf.Clamp((int)(this.NTTimerExpire.GetValue01() / timeStepOneStage), this.IsSeededByPlayer ? 0 : 1, this.ItemTerrainPlant.PSITerrainPlant.PSITerrainPlantObjects[PlantObjectIndex].PSITerrainPlantObjectGrowStages.Count - 1);

        // The mesh is swapped and IsMeshUpdate is raised only when the stage actually changed.
        if (prevIndex != CurrentGrowStageIndex)
        {
            ChangeGrowStage();
            IsMeshUpdate = true;
        }
        return false;
    }
    public bool UpdateTerrainPLantFire()
    {
        // Reports whether the fire status on the status controller is currently active.
        return this.TerrainPlantStatusController.StatusPlantFireController.IsActive;
    }
    private void ChangeGrowStage()
    {
        // The stage maps to a mesh index, and that index picks the shared mesh from the item's
        // mesh list. CurrentGrowStageIndex must be a valid stage index for PlantObjectIndex.
        CurrentMeshIndex = this.ItemTerrainPlant.PSITerrainPlant.PSITerrainPlantObjects[PlantObjectIndex].PSITerrainPlantObjectGrowStages[CurrentGrowStageIndex].MeshIndex;
        this.MeshCollider.sharedMesh = this.ItemTerrainPlant.PSITerrainPlant.PSITerrainPlantMeshes[CurrentMeshIndex].Mesh;
    }

    public void SetLockedNT(object referencedObject, bool isLocked, int ownerID)
    {
        this.ProgressLockInNpcProgress.SetLockedNT(referencedObject, isLocked, ownerID);
    }
    public bool IsLinkedToTerrainZoneItemSlot()
    {
        return this.TerrainZonePlantSlot != null;
    }
    public bool IsLockedTerrainZoneSlotRequest()
    {
        return this.ProgressLockInNpcProgress.IsLocked();
    }
    /// <summary>
    /// The plant counts as locked if either its own NPC progress lock is held or its linked zone
    /// slot holds a plant-request lock.
    /// </summary>
    public bool IsLocked()
    {
        if (this.ProgressLockInNpcProgress.IsLocked()) return true;

        if (this.IsLinkedToTerrainZoneItemSlot() == true && this.TerrainZonePlantSlot.IsLockedTerrainPlantRequest() == true) return true;

        return false;
    }
    public object GetLockObjectTerrainZoneSlotRequest()
    {
        return this.ProgressLockInNpcProgress.GetReferencedObject();
    }
    /// <summary>
    /// When both locks are held, the slot's locking object wins over this plant's own NPC progress
    /// lock. Returns null when neither lock is held.
    /// </summary>
    public object GetLockedObject()
    {
        if (this.IsLinkedToTerrainZoneItemSlot() == true && this.TerrainZonePlantSlot.IsLockedTerrainPlantRequest() == true)
            return this.TerrainZonePlantSlot.GetLockObjectTerrainPlantRequest();
        else if (this.ProgressLockInNpcProgress.IsLocked())
            return this.ProgressLockInNpcProgress.GetReferencedObject();
        else
            return null;
    }

    /// <summary>
    /// This searches around the plant's block for a block that the creature's move controller can
    /// reach. On success, endRotationY is set to the yaw of the returned direction. It is left
    /// unchanged when there is no move controller or no block is found.
    /// </summary>
    public TerrainBlock GetValidTerrainBlockForAttack(Creature creature, ref float endRotationY)
    {
        MoveController moveController = Creature.TryGetMoveControllerOfCreature(creature);
        if (moveController == null)
            return null;

        Vector3 dir = Vector3.zero;
        TerrainBlock terrainBlockValid = TF.SearchTerrainBlocksAroundTerrainBlockForMoveControllerOnNav(TF.TF_SEARCH_MODE.DEFAULT, moveController, this.TerrainBlock, ref dir);

        if (terrainBlockValid != null)
        {
            endRotationY = Quaternion.LookRotation(dir, Vector3.up).eulerAngles.y;
            return terrainBlockValid;
        }
        return null;
    }
    /// <summary>
    /// Returns the TerrainPlant component on the hit collider, or null if it has none.
    /// </summary>
    public static TerrainPlant IsHitTerrainPlant(RaycastHit hit)
    {
        if (hit.collider.GetComponent<TerrainPlant>() != null)
            return hit.collider.GetComponent<TerrainPlant>();

        return null;
    }
    /// <summary>
    /// A block can hold a plant only if it exists, is active, is walkable and is a grow block type.
    /// The top block returned by TF.TerrainBlockTopBlock must also hold nothing according to the
    /// block info database.
    /// </summary>
    public static bool IsTerrainPlantValidOnTerrainBlock(TerrainBlock terrainBlock)
    {
        if (terrainBlock == null
            || terrainBlock.IsActive == false
            || terrainBlock.IsWalkable == false
            || terrainBlock.TerrainBlockTypeInfo.IsGrowBlock == false
            )
            return false;

        TerrainBlock topTerrainBlock = TF.TerrainBlockTopBlock(terrainBlock);
        if (MainManager.TerrainBlockInfoDataBase.ContainsTerrainBlockAnything(topTerrainBlock) == true)
            return false;

        return true;
    }
    /// <summary>
    /// Reads the burned flag from the plant's item data, not from any state stored on this
    /// instance.
    /// </summary>
    public bool IsBurned()
    {
        return this.ItemTerrainPlant.PSITerrainPlant.IsBurned;
    }
}
