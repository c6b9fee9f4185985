/// <summary>
/// Holds a fixed number of item slots in which stored items decay, along with one filter entry per
/// disposable item: an accepted flag and a ceiling on the item's Status2.
/// InitBuildComponentDisposal builds empty slots and default filters for a new component, and
/// LoadBuildComponentDisposal rebuilds both lists from a save. Power and functional state decide
/// IsActive, and while a slot is active its decay runs DecayMultiplier times faster. On the server,
/// Update polls each occupied slot; when its remaining time reaches zero, it clears the slot
/// locally and sends a destroy message that clients apply through the same method. Filter changes
/// travel as arrays indexed like DisposalItemInfos, so every side must keep that list in the same
/// order.
/// </summary>
public class BuildComponentDisposal : BuildComponent
{
	public bool IsActive;

	public System.Collections.Generic.List<BuildComponentDisposal.DisposalSlot> DisposalSlots = new System.Collections.Generic.List<BuildComponentDisposal.DisposalSlot>();

	public System.Collections.Generic.List<BuildComponentDisposal.DisposalItemInfo> DisposalItemInfos = new System.Collections.Generic.List<BuildComponentDisposal.DisposalItemInfo>();

	/// <summary>
	/// Sets up a new component. It creates SlotCount empty slots and one filter per disposal item
	/// from the database, each accepted with a Status2 ceiling of 0.1. It then syncs IsActive with
	/// power so slots start at the right rate.
	/// </summary>
	public void InitBuildComponentDisposal(long timeStamp)
	{
		ItemBuildComponentDisposal itemBuildComponentDisposal = (ItemBuildComponentDisposal)this.ItemBuildComponent;
		for (int i = 0; i < itemBuildComponentDisposal.PSIBuildComponentDisposal.SlotCount; i++)
		{
			BuildComponentDisposal.DisposalSlot disposalSlot = new BuildComponentDisposal.DisposalSlot();
			disposalSlot.Init(this);
			this.DisposalSlots.Add(disposalSlot);
		}
		System.Collections.Generic.List<Item> allDisposalItemsSL = ItemDataBase.GetAllDisposalItemsSL();
		foreach (Item item in allDisposalItemsSL)
		{
			this.DisposalItemInfos.Add(new BuildComponentDisposal.DisposalItemInfo
					{
						Item = (ItemResource)item,
						IsValid = true,
						UnderSecondValue = 0.1f
					});
		}
		this.UpdateDisposalActive(timeStamp);
	}

	/// <summary>
	/// Appends the saved slots and filters in saved order, so it expects fresh, empty lists.
	/// IsActive comes from the save and is not recomputed from power here.
	/// </summary>
	public void LoadBuildComponentDisposal(SaveBuildComponentDisposal save)
	{
		this.IsActive = save.IsActive;
		foreach (SaveBuildComponentDisposal.SaveDisposalSlot saveSlot in save.DisposalSlots)
		{
			BuildComponentDisposal.DisposalSlot disposalSlot = new BuildComponentDisposal.DisposalSlot();
			disposalSlot.Load(this, saveSlot);
			this.DisposalSlots.Add(disposalSlot);
		}
		foreach (SaveBuildComponentDisposal.SaveDisposalItemInfo saveItemInfo in save.DisposalItemInfos)
		{
			BuildComponentDisposal.DisposalItemInfo disposalItemInfo = new BuildComponentDisposal.DisposalItemInfo();
			disposalItemInfo.Load(saveItemInfo);
			this.DisposalItemInfos.Add(disposalItemInfo);
		}
	}

	public SaveBuildComponentDisposal SaveBuildComponentDisposal()
	{
		SaveBuildComponentDisposal saveBuildComponentDisposal = new SaveBuildComponentDisposal
				{
					IsActive = this.IsActive
				};
		foreach (BuildComponentDisposal.DisposalSlot disposalSlot in this.DisposalSlots)
		{
			saveBuildComponentDisposal.DisposalSlots.Add(disposalSlot.Save());
		}
		foreach (BuildComponentDisposal.DisposalItemInfo disposalItemInfo in this.DisposalItemInfos)
		{
			saveBuildComponentDisposal.DisposalItemInfos.Add(disposalItemInfo.Save());
		}
		return saveBuildComponentDisposal;
	}

	/// <summary>
	/// True when the slot holds an item. The index is not range-checked, so an index outside the
	/// list makes the List indexer throw.
	/// </summary>
	public bool IsSlotIndexValidToRemove(int index)
	{
		return !this.DisposalSlots[index].IsNull();
	}

	/// <summary>
	/// True only for an occupied slot whose item is no longer accepted, either because its filter
	/// is off or because no filter lists it.
	/// </summary>
	public bool IsSlotIndexValidToRemoveWithValidCheck(int index)
	{
		if (this.DisposalSlots[index].IsNull())
		{
			return false;
		}
		return !this.IsItemContainerValid(this.DisposalSlots[index].ItemUnit);
	}

	/// <summary>
	/// A null container, or one whose slot is empty, counts as not accepted. Otherwise the check
	/// passes down to the item overload.
	/// </summary>
	public bool IsItemContainerValid(ItemContainer itemContainer)
	{
		return itemContainer != null && this.IsItemContainerValid(itemContainer.ItemSlot.ItemUnit);
	}

	public bool IsItemContainerValid(ItemUnitResource itemUnit)
	{
		return !itemUnit.IsNull() && this.IsItemContainerValid(itemUnit.Item);
	}

	/// <summary>
	/// Linear scan of the filters. An item with no entry, or whose entry has IsValid false, returns
	/// false.
	/// </summary>
	public bool IsItemContainerValid(ItemResource item)
	{
		foreach (BuildComponentDisposal.DisposalItemInfo disposalItemInfo in this.DisposalItemInfos)
		{
			if (disposalItemInfo.Item == item && disposalItemInfo.IsValid)
			{
				return true;
			}
		}
		return false;
	}

	public bool IsItemContainerSecondValueValid(ItemContainer itemContainer)
	{
		return itemContainer != null && this.IsItemContainerSecondValueValid(itemContainer.ItemSlot.ItemUnit);
	}

	/// <summary>
	/// Compares the unit's Status2 with the item's ceiling and ignores IsValid. With a ceiling of
	/// 0.1, a Status2 of 0.05 passes and 0.2 fails.
	/// </summary>
	public bool IsItemContainerSecondValueValid(ItemUnitResource itemUnit)
	{
		if (itemUnit.IsNull())
		{
			return false;
		}
		foreach (BuildComponentDisposal.DisposalItemInfo disposalItemInfo in this.DisposalItemInfos)
		{
			if (disposalItemInfo.Item == itemUnit.Item && itemUnit.Status.Status2 <= disposalItemInfo.UnderSecondValue)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Returns the lowest empty slot index, or -1 when every slot is occupied or there are no
	/// slots.
	/// </summary>
	public int GetFreeSlotIndex()
	{
		for (int i = 0; i < this.DisposalSlots.Count; i++)
		{
			if (this.DisposalSlots[i].IsNull())
			{
				return i;
			}
		}
		return -1;
	}

	public bool IsDisposalSlotNull(int index)
	{
		// An index at or past Count returns false instead of throwing.
		return index < this.DisposalSlots.Count && this.DisposalSlots[index].IsNull();
	}

	public override void OnBCMPowerChangeAction(long timeStamp)
	{
		base.OnBCMPowerChangeAction(timeStamp);
		this.UpdateDisposalActive(timeStamp);
	}

	public override void OnBCMEffectRepairChangeAction(long timeStamp)
	{
		base.OnBCMEffectRepairChangeAction(timeStamp);
		this.UpdateDisposalActive(timeStamp);
	}

	/// <summary>
	/// The component is active only when power is valid and the effect controller reports it as
	/// functional. The same flag is applied to the slots first and then reported to the BCM as its
	/// in-use state.
	/// </summary>
	private void UpdateDisposalActive(long timeStamp)
	{
		bool shouldBeActive = this.BCM.IsPowerValid() && this.BCM.BCMEffectTypeController.CheckIsFunctional();
		this.OnSetDisposalActiveAction(shouldBeActive, timeStamp);
		this.BCM.TrySetIsInUseComponent(shouldBeActive, timeStamp);
	}

	/// <summary>
	/// ReInitActive settles each occupied slot's decay at the old rate before switching, so time
	/// already spent is not recounted at the new rate. The UI is then refreshed.
	/// </summary>
	public virtual void OnSetDisposalActiveAction(bool isActive, long timeStamp)
	{
		this.IsActive = isActive;
		foreach (BuildComponentDisposal.DisposalSlot disposalSlot in this.DisposalSlots)
		{
			disposalSlot.ReInitActive(timeStamp, isActive);
		}
		PlayerBuildComponentController.TryReInitBuildComponent(this);
	}

	private void Update()
	{
		if (NTSettings.IsServer())
		{
			this.UpdateServer();
		}
	}

	/// <summary>
	/// Runs every frame on the server only. Remaining time is measured against game time, and a
	/// result at or below zero destroys the item in that slot.
	/// </summary>
	private void UpdateServer()
	{
		for (int i = 0; i < this.DisposalSlots.Count; i++)
		{
			BuildComponentDisposal.DisposalSlot disposalSlot = this.DisposalSlots[i];
			if (!disposalSlot.IsNull())
			{
				if (disposalSlot.GetDecayTime(NTTimeManager.NTTimeGame) <= 0f)
				{
					this.NT_BuildComponentDisposalDestroyItemServer(i);
				}
			}
		}
	}

	/// <summary>
	/// Before spawning each stored item back onto the terrain block under the component's owner,
	/// its elapsed decay is folded into the item's own status, so the spawned item carries its
	/// reduced decay value.
	/// </summary>
	public override void DestroyBuildComponent(long timeStamp)
	{
		base.DestroyBuildComponent(timeStamp);
		for (int i = 0; i < this.DisposalSlots.Count; i++)
		{
			BuildComponentDisposal.DisposalSlot disposalSlot = this.DisposalSlots[i];
			if (!disposalSlot.IsNull())
			{
				disposalSlot.ResetDecayValue(timeStamp);
				BuildStructureManager.AddItemUnitSpawn(disposalSlot.ItemUnit, this.TerrainBlock, this.NTIdentity.OwnerID);
			}
		}
	}

	/// <summary>
	/// The collector reads the static ICVALID_UNDERSTATUS2 filter. The static is set to this
	/// entry's ceiling just before the call and reset to float.MinValue right after, so no other
	/// collector picks up this threshold.
	/// </summary>
	public void GetItemContainerCollector(ref ItemContainerCollector icc, Npc npc, BuildComponentDisposal.DisposalItemInfo itemInfo)
	{
		ItemContainerManager.ICVALID_UNDERSTATUS2 = itemInfo.UnderSecondValue;
		icc = MainManager.ItemContainerManager.TryCreateItemContainerCollectorForItem(npc.NpcMoveController.GetCurrentTerrainBlock(), npc.NpcMoveController.TPNL, itemInfo.Item, npc.NTIdentity.OwnerID, false, ItemContainerManager.ICValidFunctionAll, 1, false);
		ItemContainerManager.ICVALID_UNDERSTATUS2 = float.MinValue;
	}

	/// <summary>
	/// Sends the whole filter table, not one entry, as two parallel arrays whose index i matches
	/// DisposalItemInfos[i].
	/// </summary>
	public void NTStateUpdateClient(BuildComponentDisposal.DisposalItemInfo item)
	{
		NTS_StateUpdateBuildComponentDisposal nts_StateUpdateBuildComponentDisposal = new NTS_StateUpdateBuildComponentDisposal
		{
			NTIdentityIDBuildComponent = this.NTIdentity.ID,
			IsValids = new bool[this.DisposalItemInfos.Count],
			UnderValues = new float[this.DisposalItemInfos.Count]
		};
		for (int i = 0; i < this.DisposalItemInfos.Count; i++)
		{
			nts_StateUpdateBuildComponentDisposal.IsValids[i] = this.DisposalItemInfos[i].IsValid;
			nts_StateUpdateBuildComponentDisposal.UnderValues[i] = this.DisposalItemInfos[i].UnderSecondValue;
		}
		MainManager.NetworkMainManager.NetworkStateUpdateManager.NTStateUpdateContollerBuildComponentDisposal.AddStateUpdate(this.NTIdentity.ID, nts_StateUpdateBuildComponentDisposal);
		PlayerBuildComponentController.TryReInitBuildComponent(this);
	}

	/// <summary>
	/// Applies incoming filters by position. The arrays must be no longer than DisposalItemInfos,
	/// or the indexer throws.
	/// </summary>
	public void NTStateUpdateFromNTS(NTS_StateUpdateBuildComponentDisposal nts)
	{
		for (int i = 0; i < nts.IsValids.Length; i++)
		{
			this.DisposalItemInfos[i].IsValid = nts.IsValids[i];
			this.DisposalItemInfos[i].UnderSecondValue = nts.UnderValues[i];
		}
		PlayerBuildComponentController.TryReInitBuildComponent(this);
	}

	/// <summary>
	/// ReInit stores the unit and restarts the decay clock at the message's time stamp.
	/// ReInitActive then brings the slot to the component's current active state.
	/// </summary>
	public void NT_AddItem(NTS_BuildComponentAddItem nts)
	{
		this.DisposalSlots[nts.NTS_BuildComponentItemSlot.Index].ReInit(NTS_ItemUnitResource.ConvertTo(nts.NTS_BuildComponentItemSlot.NTS_ItemUnit), nts.TimeStamp);
		this.DisposalSlots[nts.NTS_BuildComponentItemSlot.Index].ReInitActive(nts.TimeStamp, this.IsActive);
		PlayerBuildComponentController.TryReInitBuildComponent(this);
	}

	/// <summary>
	/// Folds decay up to timeStamp into the unit before handing it out, so the returned status
	/// reflects the time it spent in the slot.
	/// </summary>
	public ItemUnitResource GetItemUnitDisposalAt(int index, long timeStamp)
	{
		this.DisposalSlots[index].ResetDecayValue(timeStamp);
		return this.DisposalSlots[index].ItemUnit;
	}

	public void NT_RemoveItem(NTS_BuildComponentRemoveItem nts)
	{
		this.DisposalSlots[nts.NTS_BuildComponentItemSlot.Index].Clear();
	}

	/// <summary>
	/// The server applies the destruction to itself first and then broadcasts the same message, so
	/// server and clients clear the same index.
	/// </summary>
	public void NT_BuildComponentDisposalDestroyItemServer(int index)
	{
		NTS_BuildComponentDisposalDestroyItem nts_BuildComponentDisposalDestroyItem = new NTS_BuildComponentDisposalDestroyItem
				{
					TimeStamp = NTTimeManager.NTTimeGame,
					NTIdentityIDBuildComponent = this.NTIdentity.ID,
					Index = index
				};
		this.NT_BuildComponentDisposalDestroyItem(nts_BuildComponentDisposalDestroyItem);
		MainManager.NetworkMainManager.NetworkBuildComponentManager.SendBuildComponentDisposalDestroyItemServer(nts_BuildComponentDisposalDestroyItem);
	}

	public void NT_BuildComponentDisposalDestroyItemClient(NTS_BuildComponentDisposalDestroyItem nts)
	{
		this.NT_BuildComponentDisposalDestroyItem(nts);
	}

	/// <summary>
	/// The item title is read for the owner's log message before Clear runs, because Clear nulls
	/// the slot's unit.
	/// </summary>
	public void NT_BuildComponentDisposalDestroyItem(NTS_BuildComponentDisposalDestroyItem nts)
	{
		if (this.NTIdentity.IsMainOwner())
		{
			LogInfo.AddMsgLinkedPosition(LanguageManager.CreateMsg("ui_ingame_logmsg_toxic_waste_disposal_decayed", new LMColorMsg(this.DisposalSlots[nts.Index].ItemUnit.Item.PSIItem.Title, MainManager.Constants.COLOR_LM_YELLOW), new LMColorMsg(this.ItemBuildComponent.PSIItem.Title, MainManager.Constants.COLOR_LM_VIOLET)), this);
		}
		this.DisposalSlots[nts.Index].Clear();
		PlayerBuildComponentController.TryReInitBuildComponent(this);
	}

	/// <summary>
	/// One filter row: whether an item is accepted and the highest Status2 allowed when collecting
	/// it. Saves store the item's ID, and Load resolves it back through the database.
	/// </summary>
	public class DisposalItemInfo
	{
		public ItemResource Item;

		public bool IsValid;

		public float UnderSecondValue;

		public void Load(SaveBuildComponentDisposal.SaveDisposalItemInfo save)
		{
			this.Item = ItemDataBase.GetItemByID<ItemResource>(save.Item);
			this.IsValid = save.IsValid;
			this.UnderSecondValue = save.UnderSecondValue;
		}

		public SaveBuildComponentDisposal.SaveDisposalItemInfo Save()
		{
			return new SaveBuildComponentDisposal.SaveDisposalItemInfo
					{
						Item = this.Item.PSIItem.ID,
						IsValid = this.IsValid,
						UnderSecondValue = this.UnderSecondValue
					};
		}
	}

	/// <summary>
	/// One storage place. An empty slot holds a null-object unit rather than null. The decay
	/// controller measures time since its last Init, and IsActive records which rate that time
	/// accrues at.
	/// </summary>
	public class DisposalSlot
	{
		public bool IsActive;

		public BuildComponentDisposal BuildComponent;

		public ItemContainerDecayController ItemContainerDecayController = new ItemContainerDecayController();

		public ItemUnitResource ItemUnit;

		public void Init(BuildComponentDisposal buildComponent)
		{
			this.BuildComponent = buildComponent;
			this.ItemUnit = ItemUnitResource.Null();
		}

		public void ReInit(ItemUnitResource itemUnit, long timeStamp)
		{
			this.ItemUnit = itemUnit;
			this.ItemContainerDecayController.Init(timeStamp);
			this.ItemContainerDecayController.DecayStatus = ItemContainerManager.DECAY_STATUS.ROTTING;
		}

		public void Clear()
		{
			// Resets IsActive so a later item starts in the inactive state until ReInitActive
			// runs. SetNull empties the existing unit object.
			this.IsActive = false;
			this.ItemUnit.SetNull();
		}

		/// <summary>
		/// Does nothing for an empty slot or when the state is unchanged. Otherwise it must settle
		/// decay before flipping IsActive, since ResetDecayValue picks the rate from the current
		/// IsActive.
		/// </summary>
		public void ReInitActive(long timeStamp, bool isActive)
		{
			if (this.IsNull())
			{
				return;
			}
			if (isActive == this.IsActive)
			{
				return;
			}
			this.ResetDecayValue(timeStamp);
			this.IsActive = isActive;
		}

		/// <summary>
		/// Folds elapsed time into StatusDecay and restarts the clock. Example: active, with
		/// StatusDecay 100, multiplier 4 and 10 elapsed, gives 100 - 10*4 = 60. Inactive, the same
		/// case gives 90.
		/// </summary>
		public void ResetDecayValue(long timeStamp)
		{
			float decayMultiplier = ((ItemBuildComponentDisposal)this.BuildComponent.ItemBuildComponent).PSIBuildComponentDisposal.DecayMultiplier;
			float statusDecay;
			if (this.IsActive)
			{
				statusDecay = (this.ItemUnit.Status.StatusDecay - this.ItemContainerDecayController.GetValueAtTimeStamp(timeStamp) * decayMultiplier);
			}
			else
			{
				statusDecay = (this.ItemUnit.Status.StatusDecay - this.ItemContainerDecayController.GetValueAtTimeStamp(timeStamp));
			}
			this.ItemUnit.Status.StatusDecay = statusDecay;
			this.ItemContainerDecayController.Init(timeStamp);
		}

		/// <summary>
		/// Remaining time in clock units at the current rate. Example: active, with StatusDecay
		/// 100, multiplier 4 and 10 elapsed, gives 100/4 - 10 = 15. That matches ResetDecayValue,
		/// which would leave 60, or 60/4 = 15 from a fresh clock.
		/// </summary>
		public float GetDecayTime(long timeStamp)
		{
			float decayMultiplier = ((ItemBuildComponentDisposal)this.BuildComponent.ItemBuildComponent).PSIBuildComponentDisposal.DecayMultiplier;
			float result;
			if (this.IsActive)
			{
				result = (this.ItemUnit.Status.StatusDecay / decayMultiplier - this.ItemContainerDecayController.GetValueAtTimeStamp(timeStamp));
			}
			else
			{
				result = (this.ItemUnit.Status.StatusDecay - this.ItemContainerDecayController.GetValueAtTimeStamp(timeStamp));
			}
			return result;
		}

		public void Load(BuildComponentDisposal buildComponent, SaveBuildComponentDisposal.SaveDisposalSlot save)
		{
			this.BuildComponent = buildComponent;
			this.ItemUnit = SaveItemUnitResource.ConvertTo(save.ItemUnitResource);
			this.ItemContainerDecayController.Load(save.ItemDecayController);
			this.IsActive = save.IsActive;
		}

		public SaveBuildComponentDisposal.SaveDisposalSlot Save()
		{
			return new SaveBuildComponentDisposal.SaveDisposalSlot
					{
						IsActive = this.IsActive,
						ItemUnitResource = SaveItemUnitResource.ConvertFrom(this.ItemUnit),
						ItemDecayController = this.ItemContainerDecayController.Save()
					};
		}

		public bool IsNull()
		{
			return this.ItemUnit.IsNull();
		}
	}
}
