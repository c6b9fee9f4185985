/*
 * Moves a creature between terrain blocks by sinking underground and resurfacing on a target
 * block. The server starts a jump by building an NTS_JobGoToTerrainBlockJumpStart, applying it
 * locally and sending it out. NTJumpStart then arms the trigger, jump and active-jump timers and
 * sinks the hole. UpdateServer advances those timers. When the jump timer ends,
 * FinishJumpJobServer builds a finish job chosen by Type, and NTJumpFinish makes the target
 * current and plays the surfacing effects. UndergroundHoleController animates the hole mesh and
 * decides when grass under TerrainBlockCSP is removed or restored. Init must run before InitAfter
 * or Load, because both read what it stores.
 */
using System.Collections.Generic;
using UnityEngine;

public partial class CreatureStaticPositionController : MonoBehaviour
{
    /// <summary>
    /// Creature and Animal hold the same object; Init assigns both from its argument.
    /// </summary>
    public Creature Creature;
    public Animal Animal;
    /// <summary>
    /// Per-item tuning read from the animal's ItemAnimal in Init and again in Load. Most Is and Get
    /// methods here forward to it, so it must be set before any of them run.
    /// </summary>
    public PSICreatureStaticPositionInfo PSICreatureStaticPositionInfo;

    /// <summary>
    /// Seconds the follow-up job waits after landing. NTJumpStart overwrites it from each start
    /// message, and FinishJumpJobServer sends it as WaitTime unless a lure, feeder or cage case
    /// replaces it with -1.
    /// </summary>
    public float WaitTimeJobAfter = 20f;

    /// <summary>
    /// Constructor values use the same unit NTJumpStart uses when it re-inits these timers with
    /// seconds times 1000, so 5 * 1000 here equals a WaitTimeJump of 5.
    /// </summary>
    public NTTimerCoolDown NTTimerJump = new NTTimerCoolDown(5 * 1000);
    public NTTimerCoolDown NTTimerActiveJump = new NTTimerCoolDown(1200);
    public NTTimerCoolDown NTTimerTriggerUnderGound = new NTTimerCoolDown(2500);
    /// <summary>
    /// True from NTJumpStart until UpdateServer sees NTTimerJump end, or NTJumpFinish or ResetJump
    /// clears it.
    /// </summary>
    private bool isInJump = false;
    /// <summary>
    /// Set by NTJumpStart, NTJumpFinish and ResetJump. Once the jump itself has ended, UpdateServer
    /// keeps it true until NTTimerActiveJump ends, so it also covers the surfacing phase.
    /// </summary>
    [SerializeField]
    private bool isInActiveJump = false;
    /// <summary>
    /// 0 when the landing block is dirt or grass, else 1; it selects the material of the hole mesh
    /// and of the particle renderers.
    /// </summary>
    public int MaterialIndex;

    /// <summary>
    /// Block jumped from and block headed to; NTJumpStart shifts the old target into current before
    /// reading the new target from the message.
    /// </summary>
    public TerrainBlock TerrainBlockJumpCurrent;
    public TerrainBlock TerrainBlockJumpTarget;

    /// <summary>
    /// Block registered with AICSPManager for static creatures, and the block whose grass is
    /// removed or restored.
    /// </summary>
    public TerrainBlock TerrainBlockCSP;

    /// <summary>
    /// Set from the start message; when true, UpdateServer asks for the creature to leave the map
    /// once NTTimerTriggerUnderGound ends.
    /// </summary>
    public bool IsDespawnOnTrigger;

    /// <summary>
    /// Landing facing sent in the finish message; most jump start messages carry the current facing
    /// instead.
    /// </summary>
    public float EndRotationJumpTarget;

    /// <summary>
    /// Cached IsStaticSpawnDespawn result from Init; when false, UpdateServer and ResetJump do
    /// nothing.
    /// </summary>
    public bool IsUpdate;

    public NTProgressController NTProgressControllerButcher = new NTProgressController();
    public TProgressLock TProgressLockButcher = new TProgressLock();

    //Consume stuff
    public int ReferencedObject;
    /// <summary>
    /// ReferencedObject above holds an NTIdentity ID, not an object. These fields are written when
    /// a consume or lure jump starts and read back by FinishJumpJobServer to fill its finish
    /// message.
    /// </summary>
    public int UnitsInUse;
    public int SlotIndex;
    public TYPE Type;
    public float EndRotationY;

    /// <summary>
    /// Chooses which finish job FinishJumpJobServer builds; it is reset to DEFAULT after every
    /// finish, so it lasts for a single jump.
    /// </summary>
    public enum TYPE
    {
        DEFAULT,
        ANIMAL_CAGE_LURE,
        ANIMAL_FEEDER,
        ANIMAL_FEED_DIRECT,
        EAT_CORPSE,
    }

    /// <summary>
    /// Particle effect restarted at each jump start and finish; its simulation speed follows
    /// SetAllSpeeds.
    /// </summary>
    [SerializeField]
    public TParticleSystem TParticleSystemUnderGround;

    /// <summary>
    /// Hole mesh under the creature. While underground it shrinks and grass is restored; while
    /// above ground it grows back and grass is removed. SetToUnderGround starts either phase over.
    /// </summary>
    [SerializeField]
    private UndergroundHoleController undergroundHoleMeshController;

    [SerializeField]
    private ParticleSystemMaterialChanceController particleSystemMaterialChanceController;

    [System.Serializable]
    public partial class UndergroundHoleController
    {
        [SerializeField]
        private MeshFilter MeshFilter;
        [SerializeField]
        private MeshRenderer MeshRenderer;

        /// <summary>
        /// Indexed by MaterialIndex in ReInitOnIndex; an index outside the list leaves the current
        /// material in place.
        /// </summary>
        [SerializeField]
        private List<Material> Materials = new List<Material>();

        /// <summary>
        /// True while the grass under TerrainBlockCSP counts as removed; the owning controller
        /// flips it when one of the triggers below fires.
        /// </summary>
        public bool IsTerrainGrassRemoved;

        public bool IsUnderGround;

        [SerializeField]
        public NTTimerCoolDown NTTimerFromUnderGround = new NTTimerCoolDown(1400);
        [SerializeField]
        public NTTimerCoolDown NTTimerToUnderGround = new NTTimerCoolDown(1400);
        /// <summary>
        /// Lead-in passed to GetValue01WithStartMap, in the same unit as the timers (400 of 1400).
        /// </summary>
        [SerializeField]
        private long offSetFromUnderGround = 400;
        [SerializeField]
        private long offSetToUnderGround = 400;

        // The hole mesh's own scale, taken in Init; its height is scaled while digging.
        private Vector3 meshScale;

        /// <summary>
        /// Delays before grass is removed after surfacing, or restored after sinking; each one only
        /// advances in its matching phase of Update.
        /// </summary>
        [SerializeField]
        public NTTimerCoolDown NTTimerTerrainGrassRemove = new NTTimerCoolDown(600);
        [SerializeField]
        public NTTimerCoolDown NTTimerTerrainGrassAdd = new NTTimerCoolDown(600);

        /// <summary>
        /// Both phase timers are set to max so Update shows the end state of an animation rather
        /// than replaying it. The mesh's authored scale becomes the base for all later scaling.
        /// </summary>
        public void Init()
        {
            NTTimerFromUnderGround.SetMax();
            NTTimerToUnderGround.SetMax();
            if (MeshFilter != null)
            {
                meshScale = MeshFilter.transform.localScale;
            }
        }

        /// <summary>
        /// Puts the hole into the surfaced end state at full base height and visible, with grass
        /// marked as removed; ResetJump removes the grass itself just before calling this.
        /// </summary>
        public void ResetController()
        {
            NTTimerFromUnderGround.SetMax();
            NTTimerToUnderGround.SetMax();
            NTTimerTerrainGrassRemove.SetMin();
            NTTimerTerrainGrassAdd.SetMin();
            IsTerrainGrassRemoved = true;
            IsUnderGround = false;
            if (MeshFilter != null)
            {
                MeshFilter.transform.localScale = new Vector3(meshScale.x, 1f * meshScale.y, meshScale.z);
            }
            if (MeshRenderer != null)
            {
                MeshRenderer.enabled = true;
            }
            
        }

        /// <summary>
        /// Restores timers and flags only; mesh scale and visibility catch up on the next Update.
        /// </summary>
        public void Load(SaveUndergroundHoleController save)
        {
            NTTimerFromUnderGround.Load(save.NTTimerFromUnderGround);
            NTTimerToUnderGround.Load(save.NTTimerToUnderGround);
            NTTimerTerrainGrassAdd.Load(save.NTTimerTerrainGrassAdd);
            NTTimerTerrainGrassRemove.Load(save.NTTimerTerrainGrassRemove);
            IsTerrainGrassRemoved = save.IsTerrainGrassRemoved;
            IsUnderGround = save.IsUnderGround;
        }

        public SaveUndergroundHoleController Save()
        {
            SaveUndergroundHoleController save = new SaveUndergroundHoleController()
            {
                NTTimerFromUnderGround = NTTimerFromUnderGround.Save(),
                NTTimerToUnderGround = NTTimerToUnderGround.Save(),
                NTTimerTerrainGrassAdd = NTTimerTerrainGrassAdd.Save(),
                NTTimerTerrainGrassRemove = NTTimerTerrainGrassRemove.Save(),
                IsTerrainGrassRemoved = IsTerrainGrassRemoved,
                IsUnderGround = IsUnderGround,
            };
            return save;
        }

        /// <summary>
        /// Only the mesh height changes, driven by the timer of the active phase. Underground the
        /// height is (1 - t) times the base, e.g. t 0.25 with base 2 gives 1.5; above ground it is
        /// t times the base.
        /// </summary>
        public void Update()
        {
            if (IsUnderGround)
            {
                NTTimerTerrainGrassAdd.Update();

                NTTimerToUnderGround.Update();
                if (MeshFilter != null)
                {
                    MeshFilter.transform.localScale = new Vector3(meshScale.x, (1 - NTTimerToUnderGround.GetValue01WithStartMap(offSetToUnderGround)) * meshScale.y, meshScale.z);
                }

            }
            else
            {
                NTTimerTerrainGrassRemove.Update();

                NTTimerFromUnderGround.Update();
                if (MeshFilter != null)
                {
                    MeshFilter.transform.localScale = new Vector3(meshScale.x, NTTimerFromUnderGround.GetValue01WithStartMap(offSetFromUnderGround) * meshScale.y, meshScale.z);
                }
            }  
            
            // The renderer is switched off exactly when the height is zero, so a fully shrunk hole
            // is not drawn.
            if (MeshRenderer != null)
            {
                MeshRenderer.enabled = !(MeshFilter.transform.localScale.y == 0);
            }
        }

        /// <summary>
        /// Resets the world rotation every late update to the identity look rotation, so the hole
        /// keeps a fixed orientation whatever the creature's facing.
        /// </summary>
        public void LateUpdate()
        {
            if (MeshFilter != null)
            {
                MeshFilter.transform.rotation = Quaternion.LookRotation(Vector3.forward, Vector3.up);
            }
        }

        /// <summary>
        /// Restarts all four timers from min, so the chosen phase animates from its start and its
        /// grass delay counts again.
        /// </summary>
        public void SetToUnderGround(bool isUnderGround)
        {
            NTTimerFromUnderGround.SetMin();
            NTTimerToUnderGround.SetMin();
            NTTimerTerrainGrassRemove.SetMin();
            NTTimerTerrainGrassAdd.SetMin();
            IsUnderGround = isUnderGround;
        }

        /// <summary>
        /// True only when grass is still present and the remove delay has passed; the caller then
        /// sets IsTerrainGrassRemoved, so it fires once per phase.
        /// </summary>
        public bool TriggerRemoveTerrainGrass()
        {
            return !IsTerrainGrassRemoved && NTTimerTerrainGrassRemove.Check();
        }

        /// <summary>
        /// Mirror of TriggerRemoveTerrainGrass for restoring grass.
        /// </summary>
        public bool TriggerAddTerrainGrass()
        {
            return IsTerrainGrassRemoved && NTTimerTerrainGrassAdd.Check();
        }

        public void ReInitOnIndex(int index)
        {
            if (MeshRenderer == null)
            {
                return;
            }
            if (index < 0 || index >= Materials.Count)
            {
                return;
            }
            MeshRenderer.sharedMaterial = Materials[index];
        }
    }

    /// <summary>
    /// Applies one material index across several particle renderers. Each entry ignores a missing
    /// renderer or an index outside its own list, so the lists may differ in length.
    /// </summary>
    [System.Serializable]
    public class ParticleSystemMaterialChanceController
    {
        [System.Serializable]
        private class MaterialChanceInfo
        {
            public ParticleSystemRenderer ParticleSystemRenderer;
            public List<Material> Materials = new List<Material>();

            public void SetOnIndex(int index)
            {
                if (ParticleSystemRenderer == null || index < 0 ||index >= Materials.Count)
                {
                    return;
                }
                ParticleSystemRenderer.sharedMaterial = Materials[index];
            }
        }

        [SerializeField]
        private List<MaterialChanceInfo> MaterialChanceInfos = new List<MaterialChanceInfo>();

        public void ReInitOnIndex(int index)
        {
            foreach (MaterialChanceInfo materialChanceInfo in MaterialChanceInfos)
            {
                materialChanceInfo.SetOnIndex(index);
            }
        }
    }

    /// <summary>
    /// These getters read PSICreatureStaticPositionInfo directly and need Init or Load to have set
    /// it.
    /// </summary>
    public float GetJumpProbabilityNormal()
    {
        return PSICreatureStaticPositionInfo.JumpProbabilityNormal;
    }

    public float GetJumpProbabilityCombat()
    {
        return PSICreatureStaticPositionInfo.JumpProbabilityCombat;
    }

    public int GetRangeNavSearch()
    {
        return PSICreatureStaticPositionInfo.RangeNavSearch;
    }

    public int GetRangeDefaultSearch()
    {
        return PSICreatureStaticPositionInfo.RangeDefaultSearch;
    }

    /// <summary>
    /// Must run before InitAfter, Load or any update. It stores the animal, its static position
    /// info and the IsUpdate flag, and sets the butcher progress length only for static-butcher
    /// creatures.
    /// </summary>
    public void Init(Animal animal)
    {
        Creature = animal;
        Animal = animal;
        PSICreatureStaticPositionInfo = ((ItemAnimal)Animal.ItemCreature).PSICreatureStaticPositionInfo;
        TParticleSystemUnderGround.Init();
        undergroundHoleMeshController.Init();

        IsUpdate = IsStaticSpawnDespawn();

        if (animal.ItemCreature.PSICreatureAsItemInfo.IsButcherStatic)
        {
            NTProgressControllerButcher.ReInit(animal.ItemCreature.PSIDismantle.ProgressTime);
        }
    }

    /// <summary>
    /// Only for spawn/despawn creatures. It places every tracked block on the start block, picks
    /// materials from it, takes the current facing as the landing facing and clears grass. When
    /// isNewGame is false, it also restarts particles and sets the surfacing animation at offset 0.
    /// </summary>
    public void InitAfter(TerrainBlock terrainBlockCurrent, bool isNewGame)
    {
        if (!IsStaticSpawnDespawn())
        {
            return;
        }

        TerrainBlockJumpCurrent = terrainBlockCurrent;
        TerrainBlockJumpTarget = terrainBlockCurrent;
        TerrainBlockCSP = terrainBlockCurrent;
        ReInitIndexByTerrainBlock(TerrainBlockJumpTarget);

        EndRotationJumpTarget = Animal.AnimalMoveController.GetCurrentRoatationY();

        if (IsRemoveTerrainGrass())
        {
            TerrainGrassManager.TryRemoveTerrainGrassBuildComponent(TerrainBlockCSP);
        }
        // Marked removed even when IsRemoveTerrainGrass is false, so no removal trigger fires
        // until grass has first been restored.
        undergroundHoleMeshController.IsTerrainGrassRemoved = true;

        if(IsStaticSpawnDespawn() && !isNewGame)
        {
            TParticleSystemUnderGround.StopStart();
            Animal.AnimalAnimationContoller.SetInstantFromUnderGroundWithOffset(Animal.AnimalAnimationContoller.GetFromUnderGroundIndex(), 0f);
        }

        // Registers the start block with AICSPManager, for static creatures only.
        AddCSPBlock();
    }

    /// <summary>
    /// Expects Animal to be set already, since it re-reads PSICreatureStaticPositionInfo from it.
    /// </summary>
    public void Load(SaveCreatureStaticPositionController save)
    {
        //Animal load done before therefrom this very hacky
        Type = save.Type;
        UnitsInUse = save.UnitsInUse;
        SlotIndex = save.SlotIndex;
        EndRotationY = save.EndRotationY;

        PSICreatureStaticPositionInfo = ((ItemAnimal)Animal.ItemCreature).PSICreatureStaticPositionInfo;
        isInJump = save.IsInJump;
        isInActiveJump = save.IsInActiveJump;
        MaterialIndex = save.MaterialIndex;

        // Blocks are stored as NTIdentity IDs and resolved back here.
        TerrainBlockJumpCurrent = NTIdentityManager.GetObjectAs<TerrainBlock>(save.TerrainBlockJumpCurrent);
        TerrainBlockJumpTarget = NTIdentityManager.GetObjectAs<TerrainBlock>(save.TerrainBlockJumpTarget);
        TerrainBlockCSP = NTIdentityManager.GetObjectAs<TerrainBlock>(save.TerrainBlockCSP);

        EndRotationJumpTarget = save.EndRotationJumpTarget;

        IsDespawnOnTrigger = save.IsDespawnOnTrigger;

        WaitTimeJobAfter = save.WaitTimeJobAfter;

        NTTimerJump.Load(save.NTTimerJump);
        NTTimerActiveJump.Load(save.NTTimerActiveJump);
        NTTimerTriggerUnderGound.Load(save.NTTimerTriggerUnderGound);

        undergroundHoleMeshController.Load(save.UndergroundHoleController);
        TParticleSystemUnderGround.Load(save.TParticleSystemUnderGound);

        NTProgressControllerButcher.Load(save.NTProgressControllerButcher);

        ReferencedObject = save.ReferencedObject;

        // Grass is only removed again when the save was not mid-jump and had its grass removed;
        // the terrain chunks are rebuilt right after that removal.
        if (!isInJump && undergroundHoleMeshController.IsTerrainGrassRemoved)
        {
            if (IsRemoveTerrainGrass())
            {
                TerrainGrassManager.TryRemoveTerrainGrassBuildComponent(TerrainBlockCSP);
                TerrainMeshChunkRecreator.ExecuteTerrainChunkRecreation();
            }
            undergroundHoleMeshController.IsTerrainGrassRemoved = true;
        }

        AddCSPBlock();

        // Applied last, after MaterialIndex is restored, so the renderers match the saved block.
        SetUnderGroundMaterialIndex(MaterialIndex);
    }

    /// <summary>
    /// Snapshot for Load. Blocks become NTIdentity IDs through GetTerrainBlockNTID, and the nested
    /// timers and controllers save themselves.
    /// </summary>
    public SaveCreatureStaticPositionController Save()
    {
        SaveCreatureStaticPositionController saveData = new SaveCreatureStaticPositionController()
        {
            Type = Type,
            UnitsInUse = UnitsInUse,
            SlotIndex = SlotIndex,
            EndRotationY = EndRotationY,

            IsInJump = isInJump,
            IsInActiveJump = isInActiveJump,
            MaterialIndex = MaterialIndex,

            TerrainBlockJumpCurrent = NTIdentityManager.GetTerrainBlockNTID(TerrainBlockJumpCurrent),
            TerrainBlockJumpTarget = NTIdentityManager.GetTerrainBlockNTID(TerrainBlockJumpTarget),
            TerrainBlockCSP = NTIdentityManager.GetTerrainBlockNTID(TerrainBlockCSP),

            EndRotationJumpTarget = EndRotationJumpTarget,

            IsDespawnOnTrigger = IsDespawnOnTrigger,

            WaitTimeJobAfter = WaitTimeJobAfter,

            NTTimerJump = NTTimerJump.Save(),
            NTTimerActiveJump = NTTimerActiveJump.Save(),
            NTTimerTriggerUnderGound = NTTimerTriggerUnderGound.Save(),

            UndergroundHoleController = undergroundHoleMeshController.Save(),
            TParticleSystemUnderGound = TParticleSystemUnderGround.Save(false),

            NTProgressControllerButcher = NTProgressControllerButcher.Save(),

            ReferencedObject = ReferencedObject,
        };
        
        return saveData;
    }

    /// <summary>
    /// A null block leaves the material unchanged; otherwise dirt or grass selects index 0 and any
    /// other block type selects 1.
    /// </summary>
    private void ReInitIndexByTerrainBlock(TerrainBlock t)
    {
        if (t == null)
        {
            return;
        }
        MaterialIndex = TerrainBlockManager.IsTerrainBlockInfoDirtOrGrass(t.TerrainBlockTypeInfo.ID)? 0:1;
        SetUnderGroundMaterialIndex(MaterialIndex);
    }

    private void SetUnderGroundMaterialIndex(int index)
    {
        particleSystemMaterialChanceController.ReInitOnIndex(index);
        undergroundHoleMeshController.ReInitOnIndex(index);
    }

    public bool IsStatic()
    {
        return PSICreatureStaticPositionInfo.IsStatic;
    }

    public bool IsStaticSpawnDespawn()
    {
        return PSICreatureStaticPositionInfo.IsSpawnDespawn;
    }

    public bool IsRemoveTerrainGrass()
    {
        return PSICreatureStaticPositionInfo.IsRemoveTerrainGrass;
    }

    public bool IsCanBreakThroughConstruction()
    {
        return PSICreatureStaticPositionInfo.IsCanBreakThroughConstructions;
    }

    public bool IsCanJump()
    {
        return IsStatic() || PSICreatureStaticPositionInfo.IsCanMakeJump;
    }

    public void SetAllSpeeds(float speed)
    {
        TParticleSystemUnderGround.SetSimulationSpeed(speed);
    }

    /// <summary>
    /// Server tick. A despawn that succeeds ends the tick; otherwise the hole effects run. Then
    /// either the active-jump timer (after landing) or the jump timer (while underground) advances.
    /// </summary>
    public void UpdateServer()
    {
        if (!IsUpdate)
        {
            return;
        }
        if(UpdateDespawnOnTriggerServer())
        {
            return;
        }
        UpdateHoleEffects();

        // Not underground: only the active phase counts down, clearing isInActiveJump and
        // resetting its timer when it ends.
        if (!isInJump)
        {
            if (!isInActiveJump)
            {
                return;
            }
            NTTimerActiveJump.Update();
            if (NTTimerActiveJump.Check())
            {
                NTTimerActiveJump.SetMin();
                isInActiveJump = false;
            }
            return;
        }

        // CheckWithReset fires once the jump time is up, e.g. 5000 after a start with WaitTimeJump
        // 5. The flag is cleared before FinishJumpJobServer builds the finish.
        NTTimerJump.Update();
        if (NTTimerJump.CheckWithReset())
        {
            isInJump = false;
            FinishJumpJobServer();
            return;
        }
    }

    /// <summary>
    /// Returns true only when the trigger timer has ended and AICF_OnLeaveMapServer accepted the
    /// animal. A refused leave returns false, so the rest of UpdateServer still runs and the
    /// trigger timer counts again.
    /// </summary>
    private bool UpdateDespawnOnTriggerServer()
    {
        if (!IsDespawnOnTrigger)
        {
            return false;
        }
        NTTimerTriggerUnderGound.Update();
        if (NTTimerTriggerUnderGound.CheckWithReset())
        {
            if(!AICF.AICF_OnLeaveMapServer(Animal))
            {
                return false;
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// Clients advance no jump timers here; only the hole and grass effects run.
    /// </summary>
    public void UpdateClient()
    {
        UpdateHoleEffects();
    }

    /// <summary>
    /// Each trigger flips IsTerrainGrassRemoved even when IsRemoveTerrainGrass is false, so the two
    /// triggers alternate. Terrain edits and chunk rebuilds happen only for creatures that remove
    /// grass.
    /// </summary>
    private void UpdateHoleEffects()
    {
        undergroundHoleMeshController.Update();

        if (undergroundHoleMeshController.TriggerRemoveTerrainGrass())
        {
            if (IsRemoveTerrainGrass())
            {
                TerrainGrassManager.TryRemoveTerrainGrassBuildComponent(TerrainBlockCSP);
                TerrainMeshChunkRecreator.ExecuteTerrainChunkRecreation();
            }
            undergroundHoleMeshController.IsTerrainGrassRemoved = true;
        }

        if(undergroundHoleMeshController.TriggerAddTerrainGrass())
        {
            if (IsRemoveTerrainGrass())
            {
                TerrainGrassManager.TryAddTerrainGrassBuildComponent(TerrainBlockCSP);
                TerrainMeshChunkRecreator.ExecuteTerrainChunkRecreation();
            }
            undergroundHoleMeshController.IsTerrainGrassRemoved = false;
        }
    }

    public void LateUpdateServer()
    {
        LateUpdateEffects();
    }

    public void LateUpdateClient()
    {
        LateUpdateEffects();
    }

    /// <summary>
    /// Server and client share this, so the hole's rotation is fixed after the frame's updates on
    /// both.
    /// </summary>
    private void LateUpdateEffects()
    {
        undergroundHoleMeshController.LateUpdate();
    }

    /// <summary>
    /// Restores grass and rebuilds chunks without checking IsRemoveTerrainGrass, then drops the CSP
    /// registration.
    /// </summary>
    public void DestroyCreature()
    {
        TerrainGrassManager.TryAddTerrainGrassBuildComponent(TerrainBlockCSP);
        TerrainMeshChunkRecreator.ExecuteTerrainChunkRecreation();
        RemoveCSPBlock();
    }

    public bool IsInActiveJump()
    {
        return isInActiveJump;
    }

    public bool IsInJump()
    {
        return isInJump;
    }

    /// <summary>
    /// True once a jump has run past its trigger delay, e.g. 3 seconds after a start message with
    /// WaitTimeTrigger 3.
    /// </summary>
    public bool IsInUnderGround()
    {
        return isInJump && NTTimerTriggerUnderGound.Check();
    }

    /// <summary>
    /// Only for creatures that can break through constructions. It destroys a build component on
    /// the landing block unless both it and the creature belong to players.
    /// </summary>
    private void TryDestroyBuildComponentOnJumpFinish()
    {
        if(!IsCanBreakThroughConstruction())
        {
            return;
        }

        BuildComponent buildComponent = MainManager.TerrainBlockInfoDataBase.GetEntryAsType<BuildComponent>(TerrainBlockJumpTarget);
        if (buildComponent != null)
        {
            //Creature and build component both belong to players: nothing
            if (Creature.NTIdentity.GetAIPlayer().IsPlayer && buildComponent.NTIdentity.GetAIPlayer().IsPlayer)
            {
                return;
            }
            BuildStructureManager.DestroyBuildComponentServer(buildComponent);
        }
    }

    /// <summary>
    /// For static creatures, an item container on the landing block is respawned, and the job of
    /// any creature that locked it is finished with the respawn reason.
    /// </summary>
    private void TryRespawnItemContainerAtPositionServer(TerrainBlock terrainBlock)
    {
        if (!IsStatic())
        {
            return;
        }
        ItemContainer itemContainer = MainManager.ItemContainerManager.GetItemContainerAtTerrainBlock(terrainBlock);
        if(itemContainer != null)
        {
            ItemCreator.RespawnItemContainerServer(itemContainer);
            NpcJobManager.TryFinishJobServer(itemContainer.GetLockedObject() as Creature, JobBase.JOB_FINISHREASON_ITEMCONTAINER_RESPAWNED);
        }
    }

    /// <summary>
    /// Removal must come first, while TerrainBlockCSP still names the old block; the reverse order
    /// would drop the new registration instead.
    /// </summary>
    private void ResetCSPBlock(TerrainBlock terrainBlock)
    {
        RemoveCSPBlock();
        TerrainBlockCSP = terrainBlock;
        AddCSPBlock();
    }

    /// <summary>
    /// Registration is kept only for static creatures, keyed by TerrainBlockCSP and this
    /// controller.
    /// </summary>
    public void RemoveCSPBlock()
    {
        if (!IsStatic())
        {
            return;
        }
        AICSPManager.RemoveCSPBlock(TerrainBlockCSP, this);
    }

    public void AddCSPBlock()
    {
        if (!IsStatic())
        {
            return;
        }
        AICSPManager.AddCSPBlock(TerrainBlockCSP, this);
    }

    /// <summary>
    /// Cancels a jump in progress. The creature counts as surfaced, the despawn is called off, the
    /// active phase restarts, grass is removed and the hole is reset. Creatures that can jump also
    /// get the surfacing animation set at offset 1.
    /// </summary>
    public void ResetJump()
    {
        if (!IsUpdate)
        {
            return;
        }
        isInJump = false;
        NTTimerJump.SetMin();

        isInActiveJump = true;
        NTTimerActiveJump.SetMin();

        IsDespawnOnTrigger = false;
        NTTimerTriggerUnderGound.SetMin();

        if (IsRemoveTerrainGrass())
        {
            TerrainGrassManager.TryRemoveTerrainGrassBuildComponent(TerrainBlockCSP);
            TerrainMeshChunkRecreator.ExecuteTerrainChunkRecreation();
        }
        undergroundHoleMeshController.ResetController();

        if (!IsCanJump())
        {
            return;
        }
        Animal.AnimalAnimationContoller.SetInstantFromUnderGroundWithOffset(Animal.AnimalAnimationContoller.GetFromUnderGroundIndex(), 1f);
    }

    /// <summary>
    /// Runs when NTTimerJump ends. It validates the landing block, builds the finish message from
    /// Type, applies side effects on the landing block, applies the finish locally and then sends
    /// it.
    /// </summary>
    private void FinishJumpJobServer()
    {
        if (Creature.LinkedCreatureStatusController.IsCageLocked())
        {
            //If creature already in cage but gets picked up again
            RemoveCSPBlock();
        }
        // The validator may return a different block, which becomes the landing block for
        // everything below.
        TerrainBlockJumpTarget = AIAT.AIC_SMP_CheckTerrainBlockStillValidOnFinishJump(Animal, TerrainBlockJumpTarget);
        if (Creature.LinkedCreatureStatusController.IsCageLocked())
        {
            //If creature already in cage but gets picked up again
            AddCSPBlock();
        }
        // Default finish: WATCH when in combat, else NORMAL, with job type 0, WaitTimeJobAfter and
        // the stored landing facing.
        NTS_JobGoToTerrainBlockJumpFinish nts = new NTS_JobGoToTerrainBlockJumpFinish()
        {
            NTIdentityIDCreature = Animal.NTIdentity.ID,
            CommandType = Animal.CreatureCombatController.IsInCombatState ? (byte)CreatureJobGoToTerrainBlock.COMMAND_TYPE.WATCH : (byte)CreatureJobGoToTerrainBlock.COMMAND_TYPE.NORMAL,
            JobType = 0,
            TerrainBlockJumpTarget = NTIdentityManager.GetTerrainBlockNTID(TerrainBlockJumpTarget),
            TimeStamp = NTTimeManager.NTTimeGame,
            WaitTime = WaitTimeJobAfter,
            EndRotation = EndRotationJumpTarget
        };

        bool isAction = true;
        // The Type blocks run in order, and later ones override earlier ones. For ANIMAL_FEEDER
        // the first block sets ANIMALCOMMAND and WaitTime -1, then the next changes JobType from
        // 106 to 8 and the facing to EndRotationY.
        if (Type == TYPE.ANIMAL_CAGE_LURE || Type == TYPE.ANIMAL_FEEDER)
        {
            nts.CommandType = (byte)CreatureJobGoToTerrainBlock.COMMAND_TYPE.ANIMALCOMMAND;
            nts.JobType = 106;
            nts.ReferencedObject = ReferencedObject;
            nts.WaitTime = -1;
        }
        if(Type == TYPE.ANIMAL_FEEDER)
        {
            nts.JobType = 8;
            nts.ReferencedObject = ReferencedObject;
            nts.UnitsInUse = UnitsInUse;
            nts.SlotIndex = SlotIndex;
            nts.EndRotation = EndRotationY;
            // isAction turns false when the referenced object no longer resolves, which sends the
            // finish down the go-to path instead of the consume path.
            BuildComponentFeeder buildComponentFeeder = NTIdentityManager.GetObjectAs<BuildComponentFeeder>(ReferencedObject);
            if (buildComponentFeeder == null)
            {
                isAction = false;
            }
        }

        if (Type == TYPE.ANIMAL_FEED_DIRECT)
        {
            nts.JobType = 9;
            nts.ReferencedObject = ReferencedObject;
            nts.UnitsInUse = UnitsInUse;
            nts.SlotIndex = SlotIndex;
            nts.EndRotation = EndRotationY;

            ItemContainer itemContainer = NTIdentityManager.GetObjectAs<ItemContainer>(ReferencedObject);
            if (itemContainer == null)
            {
                isAction = false;
            }
        }

        if (Type == TYPE.EAT_CORPSE)
        {
            nts.JobType = 7;
            nts.ReferencedObject = ReferencedObject;
            nts.UnitsInUse = UnitsInUse;
            nts.SlotIndex = SlotIndex;
            nts.EndRotation = EndRotationY;

            ItemContainer itemContainer = NTIdentityManager.GetObjectAs<ItemContainer>(ReferencedObject);
            if (itemContainer == null)
            {
                isAction = false;
            }
        }

        // Cage lock overrides every Type: job type 103 and WaitTime -1 replace whatever was set
        // above.
        if (Creature.LinkedCreatureStatusController.IsCageLocked())
        {
            nts.JobType = 103;
            nts.WaitTime = -1;
        }

        // Type is cleared before the side effects so the next jump starts from DEFAULT;
        // previousType keeps the choice for routing.
        TYPE previousType = Type;
        Type = TYPE.DEFAULT;

        TryDestroyBuildComponentOnJumpFinish();

        TryRespawnItemContainerAtPositionServer(TerrainBlockJumpTarget);

        // Only feeder, direct-feed and corpse finishes go to CreatureJobConsume; lure and default
        // finishes use CreatureJobGoToTerrainBlock.
        if ((previousType == TYPE.ANIMAL_FEEDER || previousType == TYPE.ANIMAL_FEED_DIRECT || previousType == TYPE.EAT_CORPSE) && isAction)
        {
            CreatureJobConsume.NTJumpFinish(nts);
        }
        else
        {
            CreatureJobGoToTerrainBlock.NTJumpFinish(nts);
        }

        // Sent only after the local finish has been applied.
        MainManager.NetworkMainManager.NetworkNpcJobManager.SendJobGoToTerrainBlockJumpFinishServer(nts);
    }

    /// <summary>
    /// Applies a landing. The flags are cleared, and the active phase restarts so UpdateServer can
    /// count it down. The target becomes current; material, particles, sound and hole switch to
    /// surfacing; and the CSP registration moves to the landing block.
    /// </summary>
    public void NTJumpFinish()
    {
        Animal.AnimalAnimationContoller.SetInstantFromUnderGroundWithOffset(Animal.AnimalAnimationContoller.GetFromUnderGroundIndex(),0);

        isInJump = false;
        NTTimerJump.SetMin();

        NTTimerActiveJump.SetMin();
        isInActiveJump = true;

        TerrainBlockJumpCurrent = TerrainBlockJumpTarget;
        ReInitIndexByTerrainBlock(TerrainBlockJumpTarget);

        TParticleSystemUnderGround.StopStart();
        
        AudioManager.PlayTSfxInfo(((ItemAnimal)Animal.ItemCreature).PSICreatureStaticPositionInfo.AudioKeyFromUnderGround, transform.position);

        undergroundHoleMeshController.SetToUnderGround(false);

        ResetCSPBlock(TerrainBlockJumpTarget);
    }

    /// <summary>
    /// Forwards to NTStayOnPositionServer with no trust action or referenced object.
    /// </summary>
    public void NTStayInCageServer(TerrainBlock terrainBlock, byte jobType, float waitTimeJob, float endRotation)
    {
        NTStayOnPositionServer(
            terrainBlock,
            waitTimeJob,
            Creature.GetCommandType(Animal),
            jobType,
            AITameManager.TRUST_ACTION_TYPE.NULL,
            null,
            endRotation
            );
    }

    /// <summary>
    /// Applies the stay locally through CreatureJobGoToTerrainBlock.NTJumpStay before sending it.
    /// </summary>
    private void NTStayOnPositionServer(TerrainBlock terrainBlock, float waitTime, CreatureJobGoToTerrainBlock.COMMAND_TYPE commandType, byte jobType, AITameManager.TRUST_ACTION_TYPE trustActionType, object referencedObject,
        float endRotation)
    {
        NTS_JobGoToTerrainBlockJumpStay nts = new NTS_JobGoToTerrainBlockJumpStay()
        {
            NTIdentityIDCreature = Animal.NTIdentity.ID,
            CommandType = (byte)commandType,
            JobType = jobType,

            TimeStamp = NTTimeManager.NTTimeGame,
            WaitTime = waitTime,
            EndRotation = endRotation,
        };

        CreatureJobGoToTerrainBlock.NTJumpStay(nts);
        MainManager.NetworkMainManager.NetworkNpcJobManager.SendJobGoToTerrainBlockJumpStayServer(nts);
    }

    /// <summary>
    /// The landing facing points toward the target's block, or stays -1 without a target; the start
    /// message itself carries the current facing and job type 0.
    /// </summary>
    public void NTJumpToPositionAttackServer(TerrainBlock terrainBlock, StatusController statusControllerTarget, float waitTimeJob)
    {
        float endRotation = -1;
        if (statusControllerTarget != null)
        {
            endRotation = TF.GetRotationBetweenTerrainBlocks(terrainBlock, statusControllerTarget.GetTerrainBlockOfStatusController());
        }
        EndRotationJumpTarget = endRotation;

        NTJumpToPositionServer(
            terrainBlock,
            waitTimeJob,
            PSICreatureStaticPositionInfo.TimeJump,
            PSICreatureStaticPositionInfo.TimeActiveJump,
            TYPE.DEFAULT,
            Creature.GetCommandType(Animal),
            (byte)0,
            AITameManager.TRUST_ACTION_TYPE.NULL,
            -1,
            Animal.AnimalMoveController.GetCurrentRoatationY()
            );
    }

    /// <summary>
    /// An endRotation of -1 means compute it: the direction from the current block to the target,
    /// or the current facing when both are the same block, mapped through MapEndRotationOfY. The
    /// public jump methods below repeat the same rule.
    /// </summary>
    public void NTJumpInCageServer(TerrainBlock terrainBlock, byte jobType, float waitTimeJob, float endRotation = -1)
    {
        if (endRotation == -1)
        {
            //Already rotated
            if (TerrainBlockJumpCurrent != terrainBlock)
            {
                endRotation = MathFunctions.MapEndRotationOfY(TF.GetRotationBetweenTerrainBlocks(TerrainBlockJumpCurrent, terrainBlock));
            }
            else
            {
                endRotation = MathFunctions.MapEndRotationOfY(Animal.AnimalMoveController.GetCurrentRoatationY());
            }
        }
        EndRotationJumpTarget = endRotation;

        NTJumpToPositionServer(
            terrainBlock,
            waitTimeJob,
            PSICreatureStaticPositionInfo.TimeJump,
            PSICreatureStaticPositionInfo.TimeActiveJump,
            TYPE.DEFAULT,
            Creature.GetCommandType(Animal),
            jobType,
            AITameManager.TRUST_ACTION_TYPE.NULL,
            -1,
            Animal.AnimalMoveController.GetCurrentRoatationY()
            );
    }

    /// <summary>
    /// Plain jump: same facing rule as NTJumpInCageServer, with job type 0.
    /// </summary>
    public void NTJumpToPositionServer(TerrainBlock terrainBlock, float waitTimeJob, float endRotation = -1)
    {
        if (endRotation == -1)
        {
            //Already rotated
            if (TerrainBlockJumpCurrent != terrainBlock)
            {
                endRotation = MathFunctions.MapEndRotationOfY(TF.GetRotationBetweenTerrainBlocks(TerrainBlockJumpCurrent, terrainBlock));
            }
            else
            {
                endRotation = MathFunctions.MapEndRotationOfY(Animal.AnimalMoveController.GetCurrentRoatationY());
            }
        }
        EndRotationJumpTarget = endRotation;

        NTJumpToPositionServer(
            terrainBlock,
            waitTimeJob,
            PSICreatureStaticPositionInfo.TimeJump,
            PSICreatureStaticPositionInfo.TimeActiveJump,
            TYPE.DEFAULT,
            Creature.GetCommandType(Animal),
            (byte)0,
            AITameManager.TRUST_ACTION_TYPE.NULL,
            -1,
            Animal.AnimalMoveController.GetCurrentRoatationY()
            );
    }

    /// <summary>
    /// Like NTJumpToPositionServer, but with the caller's jumpTime in place of TimeJump and job
    /// type 107.
    /// </summary>
    public void NTJumpToPositionWithJumpTimeServer(TerrainBlock terrainBlock, float waitTimeJob, float jumpTime, float endRotation = -1)
    {
        if (endRotation == -1)
        {
            //Already rotated
            if (TerrainBlockJumpCurrent != terrainBlock)
            {
                endRotation = MathFunctions.MapEndRotationOfY(TF.GetRotationBetweenTerrainBlocks(TerrainBlockJumpCurrent, terrainBlock));
            }
            else
            {
                endRotation = MathFunctions.MapEndRotationOfY(Animal.AnimalMoveController.GetCurrentRoatationY());
            }
        }
        EndRotationJumpTarget = endRotation;

        NTJumpToPositionServer(
            terrainBlock,
            waitTimeJob,
            jumpTime,
            PSICreatureStaticPositionInfo.TimeActiveJump,
            TYPE.DEFAULT,
            Creature.GetCommandType(Animal),
            (byte)107,
            AITameManager.TRUST_ACTION_TYPE.NULL,
            -1,
            Animal.AnimalMoveController.GetCurrentRoatationY()
            );
    }

    /// <summary>
    /// Uses the ANIMALCOMMAND command and carries trustActionType into the start message.
    /// </summary>
    public void NTJumpToPositionServerAnimalCommand(TerrainBlock terrainBlock, float waitTimeJob, AITameManager.TRUST_ACTION_TYPE trustActionType, float endRotation = -1)
    {
        if (endRotation == -1)
        {
            //Already rotated
            if (TerrainBlockJumpCurrent != terrainBlock)
            {
                endRotation = MathFunctions.MapEndRotationOfY(TF.GetRotationBetweenTerrainBlocks(TerrainBlockJumpCurrent, terrainBlock));
            }
            else
            {
                endRotation = MathFunctions.MapEndRotationOfY(Animal.AnimalMoveController.GetCurrentRoatationY());
            }
        }
        EndRotationJumpTarget = endRotation;

        NTJumpToPositionServer(
            terrainBlock,
            waitTimeJob,
            PSICreatureStaticPositionInfo.TimeJump,
            PSICreatureStaticPositionInfo.TimeActiveJump,
            TYPE.DEFAULT,
            CreatureJobGoToTerrainBlock.COMMAND_TYPE.ANIMALCOMMAND,
            (byte)0,
            trustActionType,
            -1,
            Animal.AnimalMoveController.GetCurrentRoatationY()
            );
    }

    /// <summary>
    /// Type and ReferencedObject are stored before the start so that FinishJumpJobServer later
    /// builds the lure finish; only the component's NTIdentity ID is kept.
    /// </summary>
    public void NTJumpToPositionServerAnimalLure(BuildComponent buildComponent,TerrainBlock terrainBlock, float waitTimeJob, float endRotation = -1)
    {
        if (endRotation == -1)
        {
            //Already rotated
            if (TerrainBlockJumpCurrent != terrainBlock)
            {
                endRotation = MathFunctions.MapEndRotationOfY(TF.GetRotationBetweenTerrainBlocks(TerrainBlockJumpCurrent, terrainBlock));
            }
            else
            {
                endRotation = MathFunctions.MapEndRotationOfY(Animal.AnimalMoveController.GetCurrentRoatationY());
            }
        }
        Type = TYPE.ANIMAL_CAGE_LURE;
        ReferencedObject = NTIdentityManager.GetIDOfObject(buildComponent);
        EndRotationJumpTarget = endRotation;

        NTJumpToPositionServer(
            terrainBlock,
            waitTimeJob,
            PSICreatureStaticPositionInfo.TimeJump,
            PSICreatureStaticPositionInfo.TimeActiveJump,
            Type,
            CreatureJobGoToTerrainBlock.COMMAND_TYPE.ANIMALCOMMAND,
            (byte)106,
            AITameManager.TRUST_ACTION_TYPE.NULL,
            ReferencedObject,
            Animal.AnimalMoveController.GetCurrentRoatationY()
            );
    }

    /// <summary>
    /// Stores the consume details for FinishJumpJobServer. EndRotationY and EndRotationJumpTarget
    /// both take the resolved facing, and unlike the other starts, the message carries that facing
    /// rather than the current one.
    /// </summary>
    public void NTJumpToPositionConsumeServer(object referencedObject, int unitsInUse, int slotIndex, TerrainBlock terrainBlock, TYPE type, CreatureJobConsume.TYPE consumeJobType, float waitTimeJob, float endRotation)
    {
        if (endRotation == -1)
        {
            //Already rotated
            if (TerrainBlockJumpCurrent != terrainBlock)
            {
                endRotation = MathFunctions.MapEndRotationOfY(TF.GetRotationBetweenTerrainBlocks(TerrainBlockJumpCurrent, terrainBlock));
            }
            else
            {
                endRotation = MathFunctions.MapEndRotationOfY(Animal.AnimalMoveController.GetCurrentRoatationY());
            }
        }

        Type = type;
        ReferencedObject = NTIdentityManager.GetIDOfObject(referencedObject);
        UnitsInUse = unitsInUse;
        SlotIndex = slotIndex;
        EndRotationY = endRotation;
        EndRotationJumpTarget = endRotation;

        NTJumpToPositionConsumeServer(
            terrainBlock,
            waitTimeJob,
            PSICreatureStaticPositionInfo.TimeJump,
            PSICreatureStaticPositionInfo.TimeActiveJump,
            type,
            (byte)consumeJobType,
            AITameManager.TRUST_ACTION_TYPE.NULL,
            ReferencedObject,
            UnitsInUse,
            SlotIndex,
            endRotation
            );
    }

    /// <summary>
    /// Same message as the plain start, but with units and slot, no command type, and applied
    /// through CreatureJobConsume.NTJumpStart.
    /// </summary>
    private void NTJumpToPositionConsumeServer(TerrainBlock terrainBlock, float waitTimeJobAfter, float waitTimeJump, float waitTimeJumpActive, TYPE type, byte consumeJobType,
        AITameManager.TRUST_ACTION_TYPE trustActionType, int referencedObject, int unitsInUse, int slotIndex,
        float endRotation)
    {
        NTS_JobGoToTerrainBlockJumpStart nts = new NTS_JobGoToTerrainBlockJumpStart()
        {
            NTIdentityIDCreature = Animal.NTIdentity.ID,
            JobType = consumeJobType,
            Type = (byte)type,

            UnitsInUse = unitsInUse,
            SlotIndex = slotIndex,

            TrustActionType = (byte)trustActionType,

            TerrainBlockJobCurrent = NTIdentityManager.GetTerrainBlockNTID(Creature.TryGetMoveControllerOfCreature(Creature).GetCurrentTerrainBlock()),
            TerrainBlockJumpTarget = NTIdentityManager.GetTerrainBlockNTID(terrainBlock),

            TimeStamp = NTTimeManager.NTTimeGame,
            WaitTimeJobAfter = waitTimeJobAfter,
            WaitTimeJob = 120,
            WaitTimeJump = waitTimeJump,
            WaitTimeJumpActive = waitTimeJumpActive,
            WaitTimeTrigger = 3,
            IsDespawnOnTrigger = false,
            EndRotation = endRotation,
            ReferencedObject = referencedObject,
        };

        CreatureJobConsume.NTJumpStart(nts);
        MainManager.NetworkMainManager.NetworkNpcJobManager.SendJobGoToTerrainBlockJumpStartServer(nts);
    }

    /// <summary>
    /// Common start: WaitTimeJob 120 and WaitTimeTrigger 3 are fixed, despawn is off, and the
    /// message is applied locally before it is sent.
    /// </summary>
    private void NTJumpToPositionServer(TerrainBlock terrainBlock, float waitTimeJobAfter, float waitTimeJump, float waitTimeJumpActive, TYPE type, CreatureJobGoToTerrainBlock.COMMAND_TYPE commandType, byte jobType, AITameManager.TRUST_ACTION_TYPE trustActionType,int referencedObject,
        float endRotation)
    {
        NTS_JobGoToTerrainBlockJumpStart nts = new NTS_JobGoToTerrainBlockJumpStart()
        {
            NTIdentityIDCreature = Animal.NTIdentity.ID,
            CommandType = (byte)commandType,
            JobType = jobType,
            Type = (byte)type,

            TrustActionType = (byte)trustActionType,

            TerrainBlockJobCurrent = NTIdentityManager.GetTerrainBlockNTID(Creature.TryGetMoveControllerOfCreature(Creature).GetCurrentTerrainBlock()),
            TerrainBlockJumpTarget = NTIdentityManager.GetTerrainBlockNTID(terrainBlock),

            TimeStamp = NTTimeManager.NTTimeGame,
            WaitTimeJobAfter = waitTimeJobAfter,
            WaitTimeJob = 120,
            WaitTimeJump = waitTimeJump,
            WaitTimeJumpActive = waitTimeJumpActive,
            WaitTimeTrigger = 3,
            IsDespawnOnTrigger = false,
            EndRotation = endRotation,
            ReferencedObject = referencedObject,
        };

        CreatureJobGoToTerrainBlock.NTJumpStart(nts);
        MainManager.NetworkMainManager.NetworkNpcJobManager.SendJobGoToTerrainBlockJumpStartServer(nts);
    }


    /// <summary>
    /// Despawn jump: the trigger (3) ends well before the jump (60), so the leave-map request comes
    /// before the jump timer could end.
    /// </summary>
    public void NTJumpToPositionDespawnServer(TerrainBlock terrainBlock)
    {
        NTS_JobGoToTerrainBlockJumpStart nts = new NTS_JobGoToTerrainBlockJumpStart()
        {
            NTIdentityIDCreature = Animal.NTIdentity.ID,
            CommandType = Animal.CreatureCombatController.IsInCombatState ? (byte)CreatureJobGoToTerrainBlock.COMMAND_TYPE.WATCH : (byte)CreatureJobGoToTerrainBlock.COMMAND_TYPE.NORMAL,

            TerrainBlockJobCurrent = NTIdentityManager.GetTerrainBlockNTID(Creature.TryGetMoveControllerOfCreature(Creature).GetCurrentTerrainBlock()),
            TerrainBlockJumpTarget = NTIdentityManager.GetTerrainBlockNTID(terrainBlock),

            TimeStamp = NTTimeManager.NTTimeGame,
            WaitTimeJobAfter = 60,
            WaitTimeJob = 120,
            WaitTimeJump = 60,
            WaitTimeJumpActive = PSICreatureStaticPositionInfo.TimeActiveJump,
            WaitTimeTrigger = 3,
            IsDespawnOnTrigger = true,
            EndRotation = Creature.TryGetMoveControllerOfCreature(Creature).GetCurrentRoatationY(),
        };
        CreatureJobGoToTerrainBlock.NTJumpStart(nts);
        MainManager.NetworkMainManager.NetworkNpcJobManager.SendJobGoToTerrainBlockJumpStartServer(nts);
    }

    /// <summary>
    /// Applies a start. It sets the sink animation and both jump flags, then re-inits the timers
    /// from seconds times 1000 (WaitTimeTrigger 3 gives 3000) and restarts them. The previous
    /// target becomes the current block, and the effects and hole switch to underground.
    /// </summary>
    public void NTJumpStart(NTS_JobGoToTerrainBlockJumpStart nts)
    {
        Animal.AnimalAnimationContoller.SetInstantToUnderGroundWIthOffset(Animal.AnimalAnimationContoller.GetToUnderGroundIndex(),0);

        isInJump = true;

        isInActiveJump = true;
        IsDespawnOnTrigger = nts.IsDespawnOnTrigger;

        NTTimerTriggerUnderGound.ReInit((long)(nts.WaitTimeTrigger * 1000));
        NTTimerTriggerUnderGound.SetMin();

        NTTimerJump.ReInit((long)(nts.WaitTimeJump * 1000));
        NTTimerJump.SetMin();

        NTTimerActiveJump.ReInit((long)(nts.WaitTimeJumpActive * 1000));
        NTTimerActiveJump.SetMin();

        WaitTimeJobAfter = nts.WaitTimeJobAfter;

        // The current block comes from the previous target, not from the message's
        // TerrainBlockJobCurrent.
        TerrainBlockJumpCurrent = TerrainBlockJumpTarget;
        TerrainBlockJumpTarget = NTIdentityManager.GetObjectAs<TerrainBlock>(nts.TerrainBlockJumpTarget);

        TParticleSystemUnderGround.StopStart();

        AudioManager.PlayTSfxInfo(((ItemAnimal)Animal.ItemCreature).PSICreatureStaticPositionInfo.AudioKeyToUnderGround, transform.position);

        undergroundHoleMeshController.SetToUnderGround(true);
    }

    /// <summary>
    /// Searches around the animal's current block. On success, endRotation becomes the yaw of the
    /// offset the search returns in dV; otherwise endRotation is left as passed and null is
    /// returned.
    /// </summary>
    public TerrainBlock GetValidTerrainBlockForNpcJobActionCut(MoveController moveController, ref float endRotation)
    {
        Vector3 dV = Vector3.zero;
        TerrainBlock terrainBlock = TF.SearchTerrainBlocksAroundTerrainBlockForMoveControllerOnNav(TF.TF_SEARCH_MODE.DEFAULT, moveController, Animal.AnimalMoveController.GetCurrentTerrainBlock(), ref dV);
        if (terrainBlock != null)
        {
            endRotation = Quaternion.LookRotation(dV, Vector3.up).eulerAngles.y;
            
            return terrainBlock;
        }

        return null;
    }
}
