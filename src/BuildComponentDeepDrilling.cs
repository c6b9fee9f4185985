/*
 * Runs a deep-drilling building. The building links to a mineral resource source under its terrain
 * block and fills its one item slot with one unit per timed cycle. On the server,
 * UpdateBuildComponentDeepDrillingServer checks the nested DeepDrillingControllerX. When a cycle
 * finishes, NTChangeItemCountServer applies the new count locally and sends the same message to
 * clients, which pass it to NTChangeItemCountClient. Both paths end in NTChangeItemCount, which
 * restarts the cycle and recomputes whether drilling is active. Progress is banked Value plus time
 * elapsed since TimeStampStart, divided by TimeRequired. DeepDrillingPipeMeshController builds the
 * pipe meshes below the building and shows one pipe per transparency layer.
 */
using System.Collections.Generic;
using UnityEngine;

public class BuildComponentDeepDrilling : BuildComponentConsumer 
{
    /// <summary>
    /// Serialized so the pipe parent transform and material can be assigned in the inspector; Init
    /// and Load both build the pipes through it.
    /// </summary>
    [SerializeField]  private DeepDrillingPipeMeshController deepDrillingPipeMeshController;

	/// <summary>
	/// Bottom block under the deep-drilling connector; it is the key passed to
	/// BuildDeepDrillingManager on add and remove, and it is saved by network ID.
	/// </summary>
	public TerrainBlock TerrainBlockDeepDrilling;
    /// <summary>
    /// Null means nothing to drill; IsDeepDrillingValid and the server update both test it, and
    /// SetTerrainMineralResourceEmpty clears it.
    /// </summary>
    public TerrainMineralResourceSource TerrainMineralResourceSource;

    /// <summary>
    /// Created by the field initializer so it exists before Init or Load, which must call its Init
    /// first because its methods dereference BuildComponent.
    /// </summary>
    [System.NonSerialized] public DeepDrillingControllerX DeepDrillingController = new DeepDrillingControllerX();

    // Menu

    public void SetWhenToPickUpCountClient(int count)
    {
        // The local value is set first so this client sees it at once; the same value is then
        // queued as a state update keyed by this component's network ID.
        DeepDrillingController.WhenToPickUpCount = count;

        MainManager.NetworkMainManager.NetworkStateUpdateManager.NTStateUpdateContollerBuildComponentDeepDrilling.AddStateUpdate(NTIdentity.ID, new NTS_StateUpdateBuildComponentDeepDrilling()
        {
            NTIdentityIDBuildComponent = NTIdentity.ID,
            Value = DeepDrillingController.WhenToPickUpCount,
        });
    }
    public void StateUpdateFromNTS(NTS_StateUpdateBuildComponentDeepDrilling nts)
    {
        // Applies a received pickup threshold, then re-initialises the player's build-component
        // view, as NTChangeItemCount also does.
        DeepDrillingController.WhenToPickUpCount = nts.Value;
        PlayerBuildComponentController.TryReInitBuildComponent(this);
    }

    // Init

    public void InitBuildComponentDeepDrilling(List<TerrainBlockConnector> terrainBlockConnectors, long timeStamp)
    {
        // data
        DeepDrillingController.Init(this);
        // blocks
        foreach (TerrainBlockConnector connector in terrainBlockConnectors)
        {
            // Only the first deep-drilling connector counts; if none matches,
            // TerrainBlockDeepDrilling keeps its previous value.
            if (connector.ConnectorType == CONNECTOR_TYPE.DEEP_DRILLING)
            {
                TerrainBlockDeepDrilling = connector.TerrainBlock.TerrainBlockBottomBlock();
                break;
            }
        }
        // MeshController
        deepDrillingPipeMeshController.Init(this, TerrainBlock, ((ItemBuildComponentDeepDrilling)ItemBuildComponent).PSIBuildComponentDeepDrilling,  BuildComponentTransparentConroller.MaterialNormal, false);
        // manager
        MainManager.BuildingManager.BuildDeepDrillingManager.AddBuildComponentDeepDrilling(this, TerrainBlockDeepDrilling);
        // The resource manager link runs before TryLink, which reads TerrainMineralResourceSource.
        // With no source, TryLink returns early and the controller stays unlinked, so IsFull is
        // false and nothing is produced.
        MainManager.TerrainManager.TerrainMineralResourceManager.LinkBuildComponentDeepDrillingWithTerrainMineralResourceSourceInit(this, timeStamp);
        DeepDrillingController.TryLink(TerrainMineralResourceSource);
        // update
        UpdateDeepDrillingActive(timeStamp);
    }

    // Save

    public void SaveBuildComponentDeepDrillin(SaveBuildComponentDeepDrilling save)
    {
        // A scene reference cannot be saved, so the block is stored by network ID and resolved
        // again in LoadBuildComponentDeepDrillin.
        save.TerrainBlockDeepDrilling = NTIdentityManager.GetTerrainBlockNTID(TerrainBlockDeepDrilling);

        save.SaveDeepDrillingController = DeepDrillingController.Save();
    }
    /// <summary>
    /// Unlike Init, this calls neither TryLink nor UpdateDeepDrillingActive.
    /// DeepDrillingController.Load runs last, so the saved progress, timestamps and IsActive are
    /// the values that remain.
    /// </summary>
    public void LoadBuildComponentDeepDrillin(SaveBuildComponentDeepDrilling save)
    {
        // data
        DeepDrillingController.Init(this);
        // blocks
        TerrainBlockDeepDrilling = NTIdentityManager.GetObjectAs<TerrainBlock>(save.TerrainBlockDeepDrilling);
        // MeshController
        deepDrillingPipeMeshController.Init(this, TerrainBlock, ((ItemBuildComponentDeepDrilling)ItemBuildComponent).PSIBuildComponentDeepDrilling, BuildComponentTransparentConroller.MaterialNormal, false);
        // manager
        MainManager.BuildingManager.BuildDeepDrillingManager.AddBuildComponentDeepDrilling(this, TerrainBlockDeepDrilling);
        MainManager.TerrainManager.TerrainMineralResourceManager.LinkBuildComponentDeepDrillingWithTerrainMineralResourceSourceLoad(this);
        // data
        DeepDrillingController.Load(save.SaveDeepDrillingController);
    }

    // Action

    public bool IsDeepDrillingValid()
    {
        // Valid only while a resource source is linked.
        return TerrainMineralResourceSource != null;
    }

    public void SetTerrainMineralResourceEmpty(long timeStamp)
    {
        // The source is cleared and the controller is marked empty before the active state is
        // recomputed, so UpdateDeepDrillingActive sees IsEmpty and switches drilling off.
        TerrainMineralResourceSource = null;
        DeepDrillingController.SetEmpty(this);
        UpdateDeepDrillingActive(timeStamp);
    }
    public void UpdateBuildComponentDeepDrillingServer()
    {
        // Nothing is produced when unlinked, exhausted or full. Power and functional state are not
        // checked here: while inactive, GetValueAtTimeStamp returns the frozen Value, so the cycle
        // cannot finish.
        if (TerrainMineralResourceSource == null || DeepDrillingController.IsEmpty || DeepDrillingController.IsFull())
        {
            return;
        }

        // only server
        if (!NTSettings.IsServer())
        {
            return;
        }

        // Example: TimeRequired 20, Value 0.25 banked, TimeStampStart 10000. At 25000 the elapsed
        // time is 15 s, giving 0.75, and the sum reaches 1.0, so the cycle is finished.
        bool isFinished = DeepDrillingController.IsFinished(NTTimeManager.NTTimeGame);

        if (isFinished)
        {
            // Adds one unit with reset true so the next cycle starts from zero at the current game
            // time, then takes one unit from the resource source.
            NTChangeItemCountServer(BCI.BCItemSlots[0].ItemUnit.Count + 1, true);
            MainManager.TerrainManager.TerrainMineralResourceManager.RemoveCountFromTerrainMineralResourceSourceServer(TerrainMineralResourceSource);
        }
    }

    public void NTChangeItemCountServer(int count, bool isReset)
    {
        // The game timestamp travels in the message so every peer restarts the cycle from the same
        // moment.
        NTS_BuildComponentDeepDrillingChangeItemCount nts = new NTS_BuildComponentDeepDrillingChangeItemCount()
        {
            TimeStamp = NTTimeManager.NTTimeGame,
            NTIdentityIDBuildComponent = NTIdentity.ID,
            Count = count,
            IsResetDeepDrillingController = isReset,
        };

        // Applied locally before sending, so the server's state matches what clients will receive.
        NTChangeItemCount(nts);
        MainManager.NetworkMainManager.NetworkBuildComponentManager.SendBuildComponentDeepDrillingChangeItemCount(nts);
    }
    public void NTChangeItemCountClient(NTS_BuildComponentDeepDrillingChangeItemCount nts)
    {
        NTChangeItemCount(nts);
    }
    private void NTChangeItemCount(NTS_BuildComponentDeepDrillingChangeItemCount nts)
    {
        // With IsResetDeepDrillingController false, only the slot count changes and the cycle
        // timing is kept.
        DeepDrillingController.ResetItemUnit(nts.Count, nts.IsResetDeepDrillingController, nts.TimeStamp);
        UpdateDeepDrillingActive(nts.TimeStamp);
        PlayerBuildComponentController.TryReInitBuildComponent(this);

        // Log
        if (NTIdentity.IsMainOwner() && DeepDrillingController.IsFull())
        {
            string text = LanguageManager.GetEntry("ui_ingame_logmsg_item_mineralresource_bcfull");
            text = LanguageManager.ReplaceColors(text, true, MainManager.Constants.COLOR_LM_ORANGE);
            LogInfo.AddMsgLinkedPosition(text, this);
        }

        // Refreshes the full indicator whether or not the slot became full, so it also clears
        // after a drop.
        SetUIFull();
    }

    // Take y npc

    public ItemContainerTerrainZoneTarget GetItemContainerTerrainZoneTargetForRemove(Npc npc, ref ItemUnitResource itemUnitTransport)
    {
        // Slot 0 is the only slot this component fills or empties.
        ItemUnitResource itemUnit = BCI.BCItemSlots[0].ItemUnit;
        if (itemUnit.Count == 0)
        {
            // An empty slot gives an NPC nothing to collect.
            return null;
        }

        // Targets the whole stack at the NPC's current block; the slot's item unit is also handed
        // back through itemUnitTransport.
        ItemContainerTerrainZoneTarget itemContainerTerrainZoneTarget = ItemContainerManager.TryCreateItemContainerTerrainZoneTarget(npc.NpcMoveController.GetCurrentTerrainBlock(), npc.NpcMoveController.TPNL, itemUnit, itemUnit.Count, npc.NTIdentity.OwnerID);
        itemUnitTransport = itemUnit;

        return itemContainerTerrainZoneTarget;
    }

    // On Item Change

    public override void OnRemoveItem(ItemUnitResource itemUnit, long timeStamp)
    {
        // After the base removes items, TryReInitItemUnit sets slot 0 back to the linked mineral's
        // item type. It does nothing when no mineral is linked.
        base.OnRemoveItem(itemUnit, timeStamp);

        // reset item
        DeepDrillingController.TryReInitItemUnit();

        // update
        UpdateDeepDrillingActive(timeStamp);
        // Removing items can drop the count below capacity, so the active state and the full icon
        // are both recomputed.
        SetUIFull();
    }

    // On Change

    public override void OnBCMPowerChangeAction(long timeStamp)
    {
        // Power changes feed directly into the active condition in UpdateDeepDrillingActive.
        base.OnBCMPowerChangeAction(timeStamp);

        // update
        UpdateDeepDrillingActive(timeStamp);
    }
    public override void OnBCMEffectRepairChangeAction(long timeStamp)
    {
        // Repair-effect changes can alter CheckIsFunctional, which is part of the active
        // condition.
        base.OnBCMEffectRepairChangeAction(timeStamp);

        // update
        UpdateDeepDrillingActive(timeStamp);
    }
    
    // misc

    private void UpdateDeepDrillingActive(long timeStamp)
    {
        // controller
        bool isActive = BCM.IsPowerValid() && !DeepDrillingController.IsEmpty && !DeepDrillingController.IsFull() && BCM.BCMEffectTypeController.CheckIsFunctional();
        // Active requires valid power, a source not marked empty, a slot not full and a functional
        // effect state. Failing any one pauses progress through SetGeneralActive.
        OnSetDeepDrillingActiveAction(isActive, timeStamp);
        // BCM
        BCM.TrySetIsInUseComponent(isActive, timeStamp);
    }
    /// <summary>
    /// Virtual hook; the base implementation only forwards to the controller, which banks or
    /// restarts progress.
    /// </summary>
    public virtual void OnSetDeepDrillingActiveAction(bool isActive, long timeStamp)
    {
        DeepDrillingController.SetGeneralActive(isActive, timeStamp);
    }

    public ItemUnitResource GetItemUnitToTransport(bool isForceDirect = false)
    {
        return ItemUnitResource.Null();
    }

    public ItemUnitResource RemoveItemUnitServer(int count)
    {
        return ItemUnitResource.Null();
    }

    // Override

    public override void DestroyBuildComponent(long timeStamp)
    {
        base.DestroyBuildComponent(timeStamp);

        // Unregisters with the same block key used in AddBuildComponentDeepDrilling, then unlinks
        // the resource source.
        MainManager.BuildingManager.BuildDeepDrillingManager.RemoveBuildComponentDeepDrilling(this, TerrainBlockDeepDrilling);
        MainManager.TerrainManager.TerrainMineralResourceManager.UnLinkBuildComponentDeepDrillingWithTerrainMineralResourceSource(this);
    }
    public override void ResetTransparency()
    {
        base.ResetTransparency();

        // The current transparency section index selects which pipe segment stays visible.
        int newLayer = TransparentLayerManager.CurrentTransparentModeSection.Index;
        deepDrillingPipeMeshController.ResetTransparentcy(newLayer);
    }

    public void SetUIFull()
    {
        // The icon panel may be absent, in which case nothing is shown.
        if (BCM.UIIconFuelRequiredPanelScript != null)
        {
            BCM.UIIconFuelRequiredPanelScript.SetIsMineralResourceFull(DeepDrillingController.IsFull());
        }
    }
    // Controller

    public class DeepDrillingControllerX
    {
        /// <summary>
        /// Owner component, whose slot 0 this controller reads and writes.
        /// </summary>
        public BuildComponentDeepDrilling BuildComponent;
        /// <summary>
        /// Linked mineral; null means unlinked, and IsNull, IsFull and TryReInitItemUnit all test
        /// it.
        /// </summary>
        public ItemMineralResource ItemMineralResource;
        public bool IsEmpty;
        public int WhenToPickUpCount;
        /// <summary>
        /// Game time in milliseconds when the current active period, or the paused state, began.
        /// </summary>
        public long TimeStampStart;
        /// <summary>
        /// Seconds for one full cycle, taken from the mineral when linking.
        /// </summary>
        public float TimeRequired;
        /// <summary>
        /// Progress from 0 to 1 banked from earlier active periods; it is the whole progress while
        /// inactive.
        /// </summary>
        public float Value;
        public bool IsActive;

        public void Init(BuildComponentDeepDrilling b)
        {
            BuildComponent = b;
        }

        // Init Link

        public void TryLink(TerrainMineralResourceSource t)
        {
            if (t == null)
            {
                return;
            }

            ItemMineralResource = t.ItemMineralResource;
            // Replaces slot 0 with a zero-count unit of the mineral's item, so linking discards
            // any stored count.
            BuildComponent.BCI.BCItemSlots[0].ItemUnit = ItemUnitResource.NewItemUnitResource(ItemDataBase.GetItemByID<ItemResource>(ItemMineralResource.ItemIDGet), 0, null);

            WhenToPickUpCount = ItemMineralResource.ItemCountPickUpInit;
            TimeRequired = ItemMineralResource.ItemTimeGet;
        }
        public void TryReInitItemUnit()
        {
            if (IsNull())
            {
                return;
            }

            // Only the item type is restored; the count is left as it is.
            BuildComponent.BCI.BCItemSlots[0].ItemUnit.Item = ItemDataBase.GetItemByID<ItemResource>(ItemMineralResource.ItemIDGet);
        }
        public void Load(SaveBuildComponentDeepDrilling.SaveDeepDrillingControllerX save)
        {
            ItemMineralResource = ItemDataBase.GetItemMineralResourceByID(save.ItemMineralResource);
            IsEmpty = save.IsEmpty;
            WhenToPickUpCount = save.WhenToPickUpCount;
            TimeStampStart = save.TimeStampStart;
            // TimeRequired is taken from the item data when a resource is linked, not from the
            // saved value, so changed item data applies to old saves.
            TimeRequired = ItemMineralResource == null ? save.TimeRequired : ItemMineralResource.ItemTimeGet;
            Value = save.Value;
            IsActive = save.IsActive;
        }
        public SaveBuildComponentDeepDrilling.SaveDeepDrillingControllerX Save()
        {
            SaveBuildComponentDeepDrilling.SaveDeepDrillingControllerX save = new SaveBuildComponentDeepDrilling.SaveDeepDrillingControllerX()
            {
                ItemMineralResource = ItemMineralResource == null ? -1 : ItemMineralResource.ID,
                IsEmpty = IsEmpty,
                WhenToPickUpCount = WhenToPickUpCount,
                TimeStampStart = TimeStampStart,
                TimeRequired = TimeRequired,
                Value = Value,
                IsActive = IsActive,
            };

            return save;
        }

        // Reset

        public void ResetItemUnit(int count, bool isReset, long timeStamp)
        {
            // The count is applied in every case, with or without a cycle reset.
            BuildComponent.BCI.BCItemSlots[0].ItemUnit.Count = count;

            if (!isReset)
            {
                return;
            }

            // Restarts the cycle at the message time with no banked progress.
            TimeStampStart = timeStamp;
            Value = 0.0f;
        }
        
        // General

        public void SetGeneralActive(bool isActive, long timeStamp)
        {
            // Repeated calls with an unchanged state return here, so the frequent calls from
            // UpdateDeepDrillingActive do not disturb the timing.
            if (isActive == IsActive)
            {
                return;
            }

            if (!isActive)
            {
                // Pausing banks the elapsed progress. Example: Value 0.2, TimeRequired 10, active
                // for 3 s gives Value 0.5. Resuming only moves TimeStampStart, so paused time is
                // never counted.
                Value = GetValueAtTimeStamp(timeStamp);
                TimeStampStart = timeStamp;
            }
            else
            {
                TimeStampStart = timeStamp;
            }

            IsActive = isActive;
        }
        public void SetEmpty(BuildComponent b)
        {
            // Nothing in this class sets IsEmpty back to false, and the resource-required icon is
            // shown when a panel exists.
            IsEmpty = true;

            if (b.BCM.UIIconFuelRequiredPanelScript != null)
            {
                b.BCM.UIIconFuelRequiredPanelScript.SetIsMineralResourceRequired(true);
            }
        }

        // Get

        public bool IsFull()
        {
            if (IsNull())
            {
                return false;
            }

            // Full once the slot count reaches the mineral's ItemCountGet; an unlinked controller
            // is never full.
            return BuildComponent.BCI.BCItemSlots[0].ItemUnit.Count >= ItemMineralResource.ItemCountGet;
        }
        public float GetValueAtTimeStamp(long timeStamp) // 0 - 1
        {
            if (!IsActive)
            {
                return Value;
            }

            // The banked and current-period progress are added and capped at 1.
            return Mathf.Clamp01(Value + GetDirectValueAtTimeStamp(timeStamp));
        }
        public float GetDirectValueAtTimeStamp(long timeStamp)
        {
            // Timestamps are in milliseconds, so the difference is divided by 1000 to match
            // TimeRequired in seconds.
            float dif = (timeStamp - TimeStampStart) / 1000.0f;
            return Mathf.Clamp01(dif / TimeRequired);
        }
        public bool IsFinished(long timeStamp)
        {
            return GetValueAtTimeStamp(timeStamp) >= 1.0f;
        }
        public float GetValue01(long timeStamp)
        {
            return GetValueAtTimeStamp(timeStamp);
        }
        public float GetTimeLeft(long timeStamp)
        {
            // Seconds remaining; for example 0.75 progress with TimeRequired 20 leaves 5.
            return (1.0f - GetValueAtTimeStamp(timeStamp)) * TimeRequired;
        }
        public bool IsNull()
        {
            return ItemMineralResource == null;
        }
    }

    // Graphics

    [System.Serializable]
    public class DeepDrillingPipeMeshController
    {
        [SerializeField] private Transform parentPipes;
        [SerializeField] private Material materialPipe;

        /// <summary>
        /// Chooses the pre-build collision layers and hit listeners instead of the built ones.
        /// </summary>
        private bool isPre;
        private List<PipeMeshInfo> PipeMeshInfos = new List<PipeMeshInfo>();

        public void Init(BuildComponentBase buildComponent, TerrainBlock terrainBlock, PSIBuildComponentDeepDrilling psi, Material material, bool isPre)
        {
            // The block's y index minus one is split into segments of 3. For y = 8, the value 7
            // gives height 2 and vHight 1: two pipes, where only the last gets the partial height
            // 1. For y up to 3, height is 0 and no pipes are built.
            int height = (terrainBlock.TerrainBlockIndex.y - 1) / 3;
            int vHight = (terrainBlock.TerrainBlockIndex.y - 1) % 3;

            this.isPre = isPre;
            materialPipe = material;

            for (int i = 0; i < height; i++)
            {
                PipeMeshInfo meshInfo = CreateMeshObject();
                TerrainMeshCreator.CreateBuildComponentDeepDrillingPipes(meshInfo, psi, i + 1, i == height - 1 ? vHight : -1);
                // Every pipe object gets the same offset, -((height-1)*3) + (2-vHight); for the y
                // = 8 example this is -3 + 1 = -2.
                meshInfo.GO.transform.localPosition = new Vector3(0, -((height - 1) * 3) + (2- vHight), 0);

                // Each pipe gets a hit listener registered with the owner's status controller.
                if (isPre)
                {
                    StatusControllerPreHitListener scphl = meshInfo.GO.AddComponent<StatusControllerPreHitListener>();
                    ((BuildComponentPre)buildComponent).BuildComponentStatusControllerPre.StatusControllerPreHitListeners.Add(scphl);
                    scphl.Init(((BuildComponentPre)buildComponent).BuildComponentStatusControllerPre);
                }
                else
                {
                    StatusControllerHitListener schl = meshInfo.GO.AddComponent<StatusControllerHitListener>();
                    ((BuildComponent)buildComponent).BuildComponentStatusController.StatusControllerHitListeners.Add(schl);
                    schl.Init(((BuildComponent)buildComponent).BuildComponentStatusController);
                }
            }
        }

        // Transparentcy

        public void ResetTransparentcy(int layer)
        {
            // Without pipes there is nothing to toggle.
            if (PipeMeshInfos.Count == 0)
            {
                return;
            }

            // Converts the layer to a zero-based pipe index, and only the pipe at that index stays
            // visible. With 2 pipes, layer 1 shows pipe 0 and layer 5 shows the last pipe; layer 0
            // becomes -1 and shows none.
            layer--;

            for (int i = 0; i < PipeMeshInfos.Count; i++)
            {
                ResetTransparentcy(PipeMeshInfos[i], i == layer);
            }

            if (layer >= PipeMeshInfos.Count)
            {
                ResetTransparentcy(PipeMeshInfos[PipeMeshInfos.Count - 1], true);
            }
        }
        public void ResetTransparentcy(PipeMeshInfo pipeMeshInfo, bool isVisible)
        {
            if (isPre)
            {
                // A hidden pipe also moves its collider to the transparent layer, and its renderer
                // is turned off.
                pipeMeshInfo.MeshCollider.gameObject.layer = isVisible ? Settings.LAYER_BUILDCOMPONENT_PRE : Settings.LAYER_BUILDCOMPONENT_PRE_TRANSPARENT;
            }
            else
            {
                pipeMeshInfo.MeshCollider.gameObject.layer = isVisible ? Settings.LAYER_BUILDCOMPONENT : Settings.LAYER_BUILDCOMPONENT_TRANSPARENT;
            }

            pipeMeshInfo.MeshRenderer.enabled = isVisible;
        }

        // Create

        public PipeMeshInfo CreateMeshObject()
        {
            // Create
            PipeMeshInfo info = new PipeMeshInfo();
            // Each pipe object is created under parentPipes at zero local position and rotation,
            // so the offset set later in Init places it.
            GameObject go = new GameObject();
            go.transform.SetParent(parentPipes);
            go.transform.localPosition = Vector3.zero;
            go.transform.localRotation = Quaternion.identity;

            MeshRenderer meshRenderer = go.AddComponent<MeshRenderer>();
            meshRenderer.sharedMaterial = materialPipe;
            MeshFilter meshFilter = go.AddComponent<MeshFilter>();
            // A fresh empty mesh per pipe, filled afterwards by TerrainMeshCreator.
            meshFilter.sharedMesh = new Mesh();
            MeshCollider meshCollider = go.AddComponent<MeshCollider>();

            info.GO = go;
            info.MeshRenderer = meshRenderer;
            info.MeshFilter = meshFilter;
            info.MeshCollider = meshCollider;

            // Registered so ResetTransparentcy can address the pipes by index in creation order.
            PipeMeshInfos.Add(info);

            return info;
        }

        public class PipeMeshInfo
        {
            public GameObject GO;
            public MeshFilter MeshFilter;
            public MeshRenderer MeshRenderer;
            public MeshCollider MeshCollider;

            /// <summary>
            /// Frees the meshes with DestroyImmediate but leaves the GameObject in place.
            /// </summary>
            public void Destroy()
            {
                if (MeshFilter != null)
                {
                    MonoBehaviour.DestroyImmediate(MeshFilter.sharedMesh);
                    MonoBehaviour.DestroyImmediate(MeshFilter.mesh);
                }
                if (MeshCollider != null)
                {
                    MonoBehaviour.DestroyImmediate(MeshCollider.sharedMesh);
                }
            }
        }
    }
}
