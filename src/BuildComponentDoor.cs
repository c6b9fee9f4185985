/// <summary>
/// Slides a door panel between closed and open positions and holds a passage mask (TPNL) on the
/// navigation level of the block below the door. Each frame, Check sets the target opening, and
/// UpdateDoor eases the panel toward it. In the mask, the low 16 bits hold per-owner and pet bits,
/// bit 31 is animals, and neutral and hostile groups use masks from AIPlayerManager. A local change
/// is recorded in TPNLWant and queued as a state update. The actual TPNL changes only when
/// NTTPNLServer or NTTPNLClient applies a message, and that also updates the nav level.
/// </summary>
public class BuildComponentDoor : BuildComponent
{
	[UnityEngine.SerializeField]
	public UnityEngine.Transform TransformDoorSlider;

	[UnityEngine.SerializeField]
	public float SlideSpeed = 1f;

	[UnityEngine.SerializeField]
	public UnityEngine.Vector3 LocalPositionClosed;

	[UnityEngine.SerializeField]
	public UnityEngine.Vector3 LocalPositionOpen;

	/// <summary>
	/// 0 is fully closed and 1 is fully open. The value is used as the Lerp factor between the two
	/// local positions.
	/// </summary>
	private float currentFactor;

	private float currentWantFactor;

	public TerrainBlock TerrainBlockDoorTrigger;

	/// <summary>
	/// Objects that hold the door open. This is a set, so adding the same object twice still needs
	/// only one removal.
	/// </summary>
	private System.Collections.Generic.HashSet<object> blockObject = new System.Collections.Generic.HashSet<object>();

	[System.NonSerialized]
	public uint TPNL;

	[System.NonSerialized]
	public uint TPNLWant;

	/// <summary>
	/// Used for new doors. It builds the initial mask and enables it on the trigger block's nav
	/// level at once.
	/// </summary>
	public void InitBuildComponentDoor()
	{
		this.TerrainBlockDoorTrigger = TF.TerrainBlockBottomBlock(this.TerrainBlock);
		this.CreateRightTPNLOnInit();
		TerrainNavigationManager.SetTPNLActiveOfTerrainNavLevel(this.TerrainBlockDoorTrigger.TerrainNavLevel, true);
		TerrainNavigationManager.SetTPNLOfTerrainNavLevel(this.TerrainBlockDoorTrigger.TerrainNavLevel, this.TPNL);
	}

	/// <summary>
	/// OR-ing 65535 sets every low bit, so all owner and pet bits start allowed, along with the
	/// owner's neutral mask.
	/// </summary>
	private void CreateRightTPNLOnInit()
	{
		this.TPNL = (65535u | AIPlayerManager.GetTPNLAllNeutral(this.NTIdentity.OwnerID));
		this.TPNLWant = this.TPNL;
	}

	/// <summary>
	/// Restores the mask and remaps owner bits to the loaded owner IDs. The nav level is not
	/// touched here, so LoadAfterTerrainNav must run afterwards. The neutral widening happens after
	/// RelinkPlayersRight has copied TPNL into TPNLWant, so it affects only TPNL.
	/// </summary>
	public void Load(SaveBuildComponentDoor save)
	{
		this.TerrainBlockDoorTrigger = TF.TerrainBlockBottomBlock(this.TerrainBlock);
		this.TPNL = save.TPNL;
		this.RelinkPlayersRight();
		this.currentFactor = save.CurrentFactor;
		this.currentWantFactor = save.CurrentWantFactor;
		this.UpdateTransform();
		if (save.IsResetNeutral && (this.TPNL & AIPlayerManager.GetAIPlayer(100).GetTPNL()) > 0u)
		{
			this.TPNL |= AIPlayerManager.GetTPNLAllNeutral(this.NTIdentity.OwnerID);
		}
	}

	public override void SetMaterialBurned(UnityEngine.Material mB)
	{
	}

	public override void SetMaterialNormal()
	{
	}

	/// <summary>
	/// Moves each set bit i in the low 16 bits to the bit given by GetLoadMappedOwnerID(i), while
	/// keeping the high 16 bits. Example: if bit 2 is set and the mapping gives 5, bit 5 is set
	/// instead.
	/// </summary>
	private void RelinkPlayersRight()
	{
		uint remappedBits = 0u;
		for (int i = 0; i < 16; i++)
		{
			uint playerBits = (this.TPNL & 65535u) >> i;
			if ((playerBits & 1u) != 0u)
			{
				remappedBits |= 1u << NTSettings.GetLoadMappedOwnerID(i);
			}
		}
		this.TPNL = remappedBits | (this.TPNL & 4294901760u);
		this.TPNLWant = this.TPNL;
	}

	public void Save(SaveBuildComponentDoor save)
	{
		save.TPNL = this.TPNL;
		save.CurrentFactor = this.currentFactor;
		save.CurrentWantFactor = this.currentWantFactor;
		// Always written as false, so the neutral widening in Load happens only for saves that
		// carry true.
		save.IsResetNeutral = false;
	}

	public void LoadAfterTerrainNav()
	{
		TerrainNavigationManager.SetTPNLActiveOfTerrainNavLevel(this.TerrainBlockDoorTrigger.TerrainNavLevel, true);
		TerrainNavigationManager.SetTPNLOfTerrainNavLevel(this.TerrainBlockDoorTrigger.TerrainNavLevel, this.TPNL);
	}

	public override void DestroyBuildComponent(long timeStamp)
	{
		base.DestroyBuildComponent(timeStamp);
		TerrainNavigationManager.SetTPNLActiveOfTerrainNavLevel(this.TerrainBlockDoorTrigger.TerrainNavLevel, false);
	}

	protected void Update()
	{
		this.UpdateDoor();
	}

	/// <summary>
	/// Moves the factor toward the target by DELTA * SlideSpeed per frame and snaps to the target
	/// on overshoot. Example: with SlideSpeed 1 and DELTA 0.02, going from closed to open takes 50
	/// frames.
	/// </summary>
	private void UpdateDoor()
	{
		this.Check();
		if (this.currentWantFactor > this.currentFactor)
		{
			this.currentFactor += NTTimeManager.DELTA * this.SlideSpeed;
			if (this.currentFactor >= this.currentWantFactor)
			{
				this.currentFactor = this.currentWantFactor;
			}
		}
		if (this.currentWantFactor < this.currentFactor)
		{
			this.currentFactor -= NTTimeManager.DELTA * this.SlideSpeed;
			if (this.currentFactor <= this.currentWantFactor)
			{
				this.currentFactor = this.currentWantFactor;
			}
		}
		this.currentFactor = UnityEngine.Mathf.Clamp01(this.currentFactor);
		this.UpdateTransform();
	}

	private void UpdateTransform()
	{
		this.TransformDoorSlider.localPosition = UnityEngine.Vector3.Lerp(this.LocalPositionClosed, this.LocalPositionOpen, this.currentFactor);
	}

	/// <summary>
	/// Recomputed every frame. The door wants to be open while any blocker is registered or an item
	/// container sits on the trigger block, and closed otherwise.
	/// </summary>
	private void Check()
	{
		this.currentWantFactor = 0f;
		if (this.blockObject.Count != 0)
		{
			this.currentWantFactor = 1f;
			return;
		}
		ItemContainer itemContainerAtTerrainBlock = MainManager.ItemContainerManager.GetItemContainerAtTerrainBlock(this.TerrainBlockDoorTrigger);
		if (itemContainerAtTerrainBlock != null)
		{
			this.currentWantFactor = 1f;
		}
	}

	/// <summary>
	/// Requests only a change to the owner's own bit, computed from the applied TPNL rather than
	/// TPNLWant.
	/// </summary>
	public void SwitchTPNLMainPlayer(int ownerID, bool value)
	{
		this.SendNTTPNLClient(value ? (this.TPNL | 1u << ownerID) : (this.TPNL & ~(1u << ownerID)));
	}

	public bool IsTPNLMainPlayer(int ownerID)
	{
		return (this.TPNL & 1u << ownerID) != 0u;
	}

	public bool IsTPNLMainPlayerWant(int ownerID)
	{
		return (this.TPNLWant & 1u << ownerID) != 0u;
	}

	public void SwitchTPNLMainPlayerPets(int ownerID, bool value)
	{
		// Pet bits count down from bit 15. Owner 0 uses bit 15, and owner 3 uses bit 12.
		this.SendNTTPNLClient(value ? (this.TPNL | 1u << 15 - ownerID) : (this.TPNL & ~(1u << 15 - ownerID)));
	}

	public bool IsTPNLMainPlayerPets(int ownerID)
	{
		return (this.TPNL & 1u << 15 - ownerID) != 0u;
	}

	public bool IsTPNLMainPlayerPetsWant(int ownerID)
	{
		return (this.TPNLWant & 1u << 15 - ownerID) != 0u;
	}

	/// <summary>
	/// Bit 31 (2147483648) controls animals. Clearing it masks with 2147483647.
	/// </summary>
	public void SwitchTPNLAnimals(bool value)
	{
		this.SendNTTPNLClient((value ? (this.TPNL | 2147483648u) : (this.TPNL & 2147483647u)));
	}

	public bool IsTPNLAnimals()
	{
		return (this.TPNL & 2147483648u) != 0u;
	}

	public bool IsTPNLAnimalsWant()
	{
		return (this.TPNLWant & 2147483648u) != 0u;
	}

	public void SwitchTPNLNeutral(bool value)
	{
		this.SendNTTPNLClient((value ? (this.TPNL | AIPlayerManager.GetTPNLAllNeutral(this.NTIdentity.OwnerID)) : (this.TPNL & ~AIPlayerManager.GetTPNLAllNeutral(this.NTIdentity.OwnerID))));
	}

	public bool IsTPNLNeutral()
	{
		return (this.TPNL & AIPlayerManager.GetTPNLAllNeutral(this.NTIdentity.OwnerID)) != 0u;
	}

	public bool IsTPNLNeutralWant()
	{
		return (this.TPNLWant & AIPlayerManager.GetTPNLAllNeutral(this.NTIdentity.OwnerID)) != 0u;
	}

	public void SwitchTPNLEnemies(bool value)
	{
		this.SendNTTPNLClient((value ? (this.TPNL | AIPlayerManager.GetTPNLAllHostile(this.NTIdentity.OwnerID)) : (this.TPNL & ~AIPlayerManager.GetTPNLAllHostile(this.NTIdentity.OwnerID))));
	}

	public bool IsTPNLEnemies()
	{
		return (this.TPNL & AIPlayerManager.GetTPNLAllHostile(this.NTIdentity.OwnerID)) != 0u;
	}

	public bool IsTPNLEnemiesWant()
	{
		return (this.TPNLWant & AIPlayerManager.GetTPNLAllHostile(this.NTIdentity.OwnerID)) != 0u;
	}

	/// <summary>
	/// Captures the old mask so NPC job paths can be rechecked against the change after it has been
	/// applied and broadcast.
	/// </summary>
	public void NTTPNLServer(uint tpnl)
	{
		uint previousTpnl = this.TPNL;
		NTS_BuildComponentDoorTPNL nts_BuildComponentDoorTPNL = new NTS_BuildComponentDoorTPNL
		{
			NTIdentityIDBuildComponent = this.NTIdentity.ID,
			TPNL = tpnl
		};
		this.NTTPNL(nts_BuildComponentDoorTPNL);
		MainManager.NetworkMainManager.NetworkBuildComponentManager.SendBuildComponentDoorTPNLServer(nts_BuildComponentDoorTPNL);
		NpcJobManager.CheckPathsTPNLValidServer(previousTpnl, this.TPNL);
	}

	public void NTTPNLClient(NTS_BuildComponentDoorTPNL nts)
	{
		this.NTTPNL(nts);
	}

	/// <summary>
	/// Writing the mask to the nav level is what makes pathfinding follow the new permissions.
	/// </summary>
	private void NTTPNL(NTS_BuildComponentDoorTPNL nts)
	{
		this.TPNL = nts.TPNL;
		TerrainNavigationManager.SetTPNLOfTerrainNavLevel(this.TerrainBlockDoorTrigger.TerrainNavLevel, this.TPNL);
		PlayerBuildComponentController.TryReInitBuildComponent(this);
	}

	/// <summary>
	/// Changes nothing but TPNLWant. TPNL stays as it is until a server message arrives.
	/// </summary>
	public void SendNTTPNLClient(uint newTPNL)
	{
		this.TPNLWant = newTPNL;
		MainManager.NetworkMainManager.NetworkStateUpdateManager.NTStateUpdateContollerBuildDoorTPNL.AddStateUpdate(this.NTIdentity.ID, new NTS_StateUpdateBuildDoorTPNL
		{
			NTIdentityIDBuildComponent = this.NTIdentity.ID,
			TPNL = newTPNL
		});
	}

	/// <summary>
	/// A received request updates only the wanted mask and the UI, not the applied TPNL.
	/// </summary>
	public void NTStateUpdateTPNL(uint newTPNL)
	{
		this.TPNLWant = newTPNL;
		PlayerBuildComponentController.TryReInitBuildComponent(this);
	}

	public void AddBlockThing(object referencedObject, float factor = 1f)
	{
		this.blockObject.Add(referencedObject);
	}

	public void RemoveBlockThing(object referencedObject, float factor = 1f)
	{
		this.blockObject.Remove(referencedObject);
	}
}
