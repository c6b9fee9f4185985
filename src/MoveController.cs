/*
 * Moves a creature's transform in one of three ways: along its current job's terrain path, pinned
 * in place while it stays, or attached to a parent while carried as an item. Each update,
 * UpdateNpcMoveController picks the mode from the creature's status and job. In path mode, game
 * time since timeStampStart becomes a distance along the TerrainPathNavigator, which returns
 * position, block, facing and the nearby doors. SetUpFromNTS sets that time origin and builds the
 * path, and registers the path end with AIPathManager; RemoveTerrainPathNavigator and
 * LoadFromNavigator keep that registration balanced. Init must run first to fetch the controllers
 * the update and path methods use.
 */
using System.Collections.Generic;
using UnityEngine;

public partial class MoveController : MonoBehaviour
{
	[System.Serializable]
	public partial class MoveAsItemInfo
	{
		/// <summary>
		/// Which kind of parent the creature is attached to; SetLinked chooses it and
		/// UpdateMoveAsItemInfo picks the matching offset from it.
		/// </summary>
		public enum TYPE
		{
			NULL,
			ITEMCONAINTER,
			TRANSPORT,
			BUILDCOMPONENT
		}

		[System.Serializable]
		public partial class MoveTransform
		{
			// Offset from the parent, and the rotation as Euler angles.
			[SerializeField]
			public Vector3 LocalPosition;

			[SerializeField]
			public Vector3 LocalRotation;
		}

		[SerializeField]
		public MoveTransform MoveTransformItemContainer;

		[SerializeField]
		public MoveTransform MoveTransformTransport;

		[SerializeField]
		public MoveTransform MoveTransformTable;

		[SerializeField]
		public MoveTransform MoveTransformGrave;

		public TYPE Type;

		public Transform Parent;

		public object LinkedObject;

		public ItemContainer LinkedItemContainer;

		public BuildComponent LinkedBuildComponent;

		public Creature LinkedCreature;

		// Euler rotation relative to the parent while lying in an item container.
		public Vector3 ItemContainerRotation;

		/// <summary>
		/// Stores each linked object's network ID, or -1 when that link is null, plus the container
		/// rotation.
		/// </summary>
		public SaveMoveItemInfo Save()
		{
			SaveMoveItemInfo result = default(SaveMoveItemInfo);
			result.NTItentityIdItemContainer = ((LinkedItemContainer == null) ? (-1) : LinkedItemContainer.NTIdentity.ID);
			result.NTItentityIdBuildComponent = ((LinkedBuildComponent == null) ? (-1) : LinkedBuildComponent.NTIdentity.ID);
			result.NTItentityIdCreature = ((LinkedCreature == null) ? (-1) : LinkedCreature.NTIdentity.ID);
			result.ItemContainerRotation = ItemContainerRotation;
			return result;
		}

		/// <summary>
		/// Restores only the container rotation; the saved IDs are not read back here.
		/// </summary>
		public void Load(SaveMoveItemInfo save)
		{
			ItemContainerRotation = save.ItemContainerRotation;
		}

		public void SetItemContainerRotation(Vector3 rotation)
		{
			ItemContainerRotation = rotation;
		}

		/// <summary>
		/// Clears all three typed links before matching, so only the one matching linkedObject is
		/// set. If linkedObject is none of the three types, or null, every typed link stays null
		/// and Type keeps its previous value.
		/// </summary>
		public void SetLinked(Transform parent, object linkedObject)
		{
			Parent = parent;
			LinkedObject = linkedObject;
			LinkedItemContainer = null;
			LinkedBuildComponent = null;
			LinkedCreature = null;
			if (linkedObject is ItemContainer)
			{
				Type = TYPE.ITEMCONAINTER;
				LinkedItemContainer = (ItemContainer)linkedObject;
			}
			if (linkedObject is BuildComponent)
			{
				Type = TYPE.BUILDCOMPONENT;
				LinkedBuildComponent = (BuildComponent)linkedObject;
			}
			if (linkedObject is Creature)
			{
				Type = TYPE.TRANSPORT;
				LinkedCreature = (Creature)linkedObject;
			}
		}

		/// <summary>
		/// Does nothing until a parent is linked. Item container and transport offsets are added in
		/// world space, while the build component offset is first rotated by the parent. With the
		/// parent turned 90 degrees about Y, a LocalPosition of (1,0,0) lands at (0,0,-1) from a
		/// table but stays at (1,0,0) from a container.
		/// </summary>
		public void UpdateMoveAsItemInfo(MoveController moveController)
		{
			if (Parent == null)
			{
				return;
			}
			if (Type == TYPE.ITEMCONAINTER)
			{
				moveController.transform.position = Parent.transform.position + MoveTransformItemContainer.LocalPosition;
				moveController.transform.rotation = Parent.transform.rotation * Quaternion.Euler(ItemContainerRotation);
			}
			else if (Type == TYPE.TRANSPORT)
			{
				moveController.transform.position = Parent.transform.position + MoveTransformTransport.LocalPosition;
				moveController.transform.rotation = Parent.transform.rotation * Quaternion.Euler(MoveTransformTransport.LocalRotation);
			}
			else if (Type == TYPE.BUILDCOMPONENT)
			{
				moveController.transform.position = Parent.transform.position + Parent.transform.rotation * MoveTransformTable.LocalPosition;
				moveController.transform.rotation = Parent.transform.rotation * Quaternion.Euler(MoveTransformTable.LocalRotation);
			}
		}

		/// <summary>
		/// On the server, NpcJobManager checks the container before it is destroyed; the link is
		/// cleared even when none was set.
		/// </summary>
		public void DestroyLinkedItemContainerWhenSetAlive(long timeStamp)
		{
			if (LinkedItemContainer != null)
			{
				if (NTSettings.IsServer())
				{
					NpcJobManager.CheckItemContainerDestroyServer(LinkedItemContainer);
				}
				ItemCreator.DestroyItemContainer(LinkedItemContainer, timeStamp, ItemCreator.DESTROY_TYPE.NULL);
			}
			LinkedItemContainer = null;
		}
	}

	public partial class MoveSimulator
	{
		public float DistServer;

		public float MaxTime;

		public float DistClient;

		public bool IsActive;

		public float StartTransitionTime;

		public float TransitionTime;

		public Vector3 StartPointClient;

		public Vector3 EndPointClient;

		public Vector3 StartPosition;

		public Vector3 CurrentPosition;

		public Vector3 Direction;

		/// <summary>
		/// Marks the simulator active and measures the straight distance from the given client
		/// position to the top middle of the start block.
		/// </summary>
		public void ReInit(Vector3 startPosClient, TerrainBlock terrainBlockStart, float startDistServer)
		{
			IsActive = true;
			StartPointClient = startPosClient;
			EndPointClient = TF.GetTerrainBlockGlobalTopMiddlePosition(terrainBlockStart);
			DistClient = Vector3.Distance(StartPointClient, EndPointClient);
		}

		public void RecalcualteValues(ref Vector3 position, ref Vector3 rotation, float speed)
		{
		}

		/// <summary>
		/// Its duration is distance divided by speed, clamped to between 0.001 and 0.25 seconds.
		/// For example, 1 unit at speed 2 gives 0.5, which is clamped to 0.25, while 0.1 units at
		/// speed 2 gives 0.05.
		/// </summary>
		public void Init(Vector3 currentPosition, float speed, Vector3 targetPosition)
		{
			CurrentPosition = currentPosition;
			StartPosition = CurrentPosition;
			IsActive = true;
			Direction = targetPosition - CurrentPosition;
			float magnitude = Direction.magnitude;
			StartTransitionTime = Mathf.Clamp(magnitude / speed, 0.001f, 0.25f);
			TransitionTime = 0f;
		}

		/// <summary>
		/// Lerps from StartPosition toward the target passed on this call, so a moving target is
		/// followed. Once TransitionTime exceeds the duration it deactivates and returns, leaving
		/// CurrentPosition at the last lerped point.
		/// </summary>
		public void Update(float delta, Vector3 targetPosition)
		{
			if (IsActive)
			{
				TransitionTime += delta;
				if (TransitionTime > StartTransitionTime)
				{
					IsActive = false;
					return;
				}
				CurrentPosition = Vector3.Lerp(StartPosition, targetPosition, TransitionTime / StartTransitionTime);
				Direction = targetPosition - CurrentPosition;
			}
		}

		public void SetFinished()
		{
			IsActive = false;
		}
	}

	/// <summary>
	/// Passed to the path search and the TPNL validity check; only the two reset methods and Load
	/// change it.
	/// </summary>
	public uint TPNL { get; private set; }

	[SerializeField]
	public MoveAsItemInfo MoveControllerAsItemInfo;

	[SerializeField]
	public float speed = 2.1f;

	/// <summary>
	/// Block the creature stands on; the navigator updates it during path moves, and the set
	/// methods overwrite it.
	/// </summary>
	protected TerrainBlock TerrainBlockCurrent;

	/// <summary>
	/// Game time, in milliseconds, at which the current path move began; the covered distance is
	/// measured from it.
	/// </summary>
	protected long timeStampStart;

	/// <summary>
	/// Distance along the path reached so far; on the server it equals the target distance, while
	/// on clients it trails it.
	/// </summary>
	protected float currentDistFactor;

	public Vector3 CurrentPosition = Vector3.zero;

	public bool LastReached;

	public bool EndRotationReached;

	public Creature Creature;

	private CreatureStatusController creatureStatusController;

	private CreatureJobController creatureJobController;

	private CreatureAttributeController creatureAttributeController;

	private CreatureAnimationController creatureAnimationController;

	/// <summary>
	/// Door blocks behind and ahead on the path, written by the navigator in CalculatePositionMove
	/// and read by CheckDoor.
	/// </summary>
	private TerrainBlock terrainBlockLastDoor;

	private TerrainBlock terrainBlockNextDoor;

	/// <summary>
	/// Doors this creature currently holds through AddBlockThing, kept so each can be released once
	/// with RemoveBlockThing.
	/// </summary>
	private HashSet<BuildComponentDoor> DoorCheckLinks = new HashSet<BuildComponentDoor>();

	/// <summary>
	/// Scales run speed into the distance within which the next door is held open.
	/// </summary>
	[SerializeField]
	public float DIST_DOOR_OPEN_FACTOR = 1f;

	public void Init(Creature creature)
	{
		Creature = creature;
		creatureStatusController = global::Creature.TryGetStatusControllerOfCreature(creature);
		creatureJobController = global::Creature.TryGetCreatureJobController(creature);
		creatureAttributeController = global::Creature.TryGetCreatureAttributeController(creature);
		creatureAnimationController = global::Creature.TryGetCreatureAnimationController(creature);
		TryFindCurrentTerrainBlock();
	}

	/// <summary>
	/// Snaps only the rotation to the current path's end rotation; position is left alone, and
	/// nothing happens without a job.
	/// </summary>
	public void SetInstant()
	{
		if (creatureJobController.CurrentJob == null)
		{
			return;
		}
		TerrainPathNavigator terrainPathNavigator = creatureJobController.CurrentJob.TerrainPathNavigator;
		base.transform.rotation = Quaternion.Euler(terrainPathNavigator.EndRotation);
	}

	/// <summary>
	/// Moves the logical block and CurrentPosition but not the transform; the next path update
	/// reads CurrentPosition back from the transform.
	/// </summary>
	public void SetInstantForcedAt(TerrainBlock terrainBlock)
	{
		TerrainBlockCurrent = terrainBlock;
		CurrentPosition = TF.GetTerrainBlockGlobalTopMiddlePosition(terrainBlock);
	}

	/// <summary>
	/// While LastReached, direction is used directly as Euler angles; otherwise LookRotation turns
	/// it into a facing. Pitch and roll are zeroed so only yaw remains.
	/// </summary>
	public void SetRotationInstant(Vector3 direction)
	{
		Vector3 eulerAngles = direction;
		if (LastReached)
		{
			eulerAngles = direction;
		}
		else
		{
			Quaternion quaternion = Quaternion.LookRotation(direction, Vector3.up);
			eulerAngles = quaternion.eulerAngles;
		}
		eulerAngles.x = 0f;
		eulerAngles.z = 0f;
		base.transform.rotation = Quaternion.Euler(eulerAngles);
	}

	public void SetRotationInstant(float direction)
	{
		Vector3 euler = new Vector3(0f, direction, 0f);
		base.transform.rotation = Quaternion.Euler(euler);
	}

	public void ResetTPNL(uint tpnl)
	{
		TPNL = tpnl;
	}

	public void ResetTPNLFromAI(uint tpnl)
	{
		TPNL = tpnl;
	}

	/// <summary>
	/// Picks one mode per update, and the first match wins. A stay status pins the transform, and
	/// dead or immobilized creatures follow their linked parent. With no job the run animation is
	/// stopped. Otherwise the path move runs, the animation gets zero speed at the last point or
	/// the current run speed before it, and door holds are refreshed.
	/// </summary>
	public void UpdateNpcMoveController()
	{
		if (creatureStatusController.StatusStayController.IsActive())
		{
			CalculateFixedPosition();
		}
		else if (creatureStatusController.IsDead() || creatureStatusController.IsImmobilized())
		{
			MoveControllerAsItemInfo.UpdateMoveAsItemInfo(this);
		}
		else if (creatureJobController.CurrentJob == null)
		{
			creatureAnimationController.SetFloatVelocity(0f);
		}
		else
		{
			TerrainPathNavigator terrainPathNavigator = creatureJobController.CurrentJob.TerrainPathNavigator;
			CalculatePositionMove(terrainPathNavigator);
			creatureAnimationController.SetFloatVelocity(LastReached ? 0f : creatureAttributeController.NpcAttributeSpeedModuleRunSpeed.NpcAttributeSpeedSpanController.GetLastRunSpeedEntry());
			CheckDoor();
		}
	}

	/// <summary>
	/// Acts only while the stay status is active; for an Npc, the SPNpcsInfo call runs before the
	/// stay position and rotation are copied to the transform.
	/// </summary>
	public void CalculateFixedPosition()
	{
		if (creatureStatusController.StatusStayController.IsActive())
		{
			if (creatureStatusController.ReferencedObject is Npc)
			{
				BuildComponentSpaceProgram.SPNpcsInfo.TrySetNpcPositionFromSP(creatureStatusController.ReferencedObject as Npc);
			}
			base.transform.position = creatureStatusController.StatusStayController.StayPosition;
			base.transform.rotation = creatureStatusController.StatusStayController.StayRotation;
		}
	}

	/// <summary>
	/// Returns unless the path is VALID, so LastReached and EndRotationReached keep their old
	/// values on an invalid path.
	/// </summary>
	private void CalculatePositionMove(TerrainPathNavigator terrainPathNavigator)
	{
		if (terrainPathNavigator.ProgressState != TerrainPathNavigator.PROGRESSSTATE.VALID)
		{
			return;
		}
		// Refreshes CurrentPosition from the transform before the navigator receives it by ref.
		CurrentPosition = base.transform.position;
		Vector3 direction = Vector3.zero;
		LastReached = false;
		EndRotationReached = false;
		NpcAttributeSpeedSpanEvaluateController npcAttributeSpeedSpanEvaluateController = creatureAttributeController.NpcAttributeSpeedModuleRunSpeed.NpcAttributeSpeedSpanEvaluateController;
		npcAttributeSpeedSpanEvaluateController.CheckReset(creatureAttributeController.NpcAttributeSpeedModuleRunSpeed.NpcAttributeSpeedSpanController, NTTimeManager.NTTimeGame);
		float speedFactor = npcAttributeSpeedSpanEvaluateController.EvaluateSpeed(creatureAttributeController.NpcAttributeSpeedModuleRunSpeed.NpcAttributeSpeedSpanController, NTTimeManager.NTTimeGame);
		// A start time later than game time is clamped to zero elapsed seconds.
		float elapsedSeconds = (float)(NTTimeManager.NTTimeGame - timeStampStart) / 1000f;
		if (elapsedSeconds < 0f)
		{
			elapsedSeconds = 0f;
		}
		// Distance the creature should have covered: 2 seconds at speed factor 1 and speed 2.1
		// gives 4.2.
		float targetDistFactor = elapsedSeconds * speedFactor * speed;
		// The server jumps straight to the target distance. Clients move toward it by at most
		// maxStep per update and never overshoot. With target 4.2, current 4.0 and maxStep 0.05,
		// current becomes 4.05; from 4.18 it becomes 4.2.
		if (NTSettings.IsServer())
		{
			currentDistFactor = targetDistFactor;
		}
		else
		{
			float distToTarget = targetDistFactor - currentDistFactor;
			float maxStep = speed * NTTimeManager.DELTA * NTSettings.NPCJOB_COMPENSATOR_TIME * creatureAttributeController.NpcAttributeSpeedModuleRunSpeed.NpcAttributeSpeedSpanController.GetLastRunSpeedEntry();
			if (distToTarget < 0f)
			{
				currentDistFactor -= maxStep;
				if (currentDistFactor < targetDistFactor)
				{
					currentDistFactor = targetDistFactor;
				}
			}
			else
			{
				currentDistFactor += maxStep;
				if (currentDistFactor > targetDistFactor)
				{
					currentDistFactor = targetDistFactor;
				}
			}
		}
		// Turns the distance into block, position, travel direction, end flag and the doors behind
		// and ahead.
		terrainPathNavigator.RecaluclateValues(currentDistFactor, ref TerrainBlockCurrent, ref CurrentPosition, ref direction, ref LastReached, ref terrainBlockLastDoor, ref terrainBlockNextDoor);
		base.transform.position = CurrentPosition;
		// Falls back to forward so LookRotation never gets a zero vector.
		if (direction == Vector3.zero)
		{
			direction = Vector3.forward;
		}
		Vector3 eulerAngles = direction;
		if (LastReached)
		{
			eulerAngles = direction;
		}
		else
		{
			Quaternion quaternion = Quaternion.LookRotation(direction, Vector3.up);
			eulerAngles = quaternion.eulerAngles;
		}
		eulerAngles.x = 0f;
		eulerAngles.z = 0f;
		// Rotation eases toward the target by DELTA times 10 each update, and is left untouched
		// while no time has elapsed.
		if (elapsedSeconds > 0f)
		{
			base.transform.rotation = Quaternion.Lerp(base.transform.rotation, Quaternion.Euler(eulerAngles), NTTimeManager.DELTA * 10f);
		}
		// The end rotation counts as reached once within 5 degrees.
		if (LastReached)
		{
			EndRotationReached = Quaternion.Angle(base.transform.rotation, Quaternion.Euler(eulerAngles)) < 5f;
		}
		Creature.ResetTranparency();
	}

	/// <summary>
	/// Takes the block at the transform's position, then asks TF for a walkable block below it.
	/// CurrentPosition changes only when one is found, and TerrainBlockCurrent may end up null.
	/// </summary>
	public void TryFindCurrentTerrainBlock()
	{
		TerrainBlockCurrent = TF.GetTerrainBlockByGlobalPosition(base.transform.position);
		TerrainBlockCurrent = TF.GetWalkableTerrainBlockInYMinus(TerrainBlockCurrent);
		if (TerrainBlockCurrent != null)
		{
			CurrentPosition = TF.GetTerrainBlockGlobalTopMiddlePosition(TerrainBlockCurrent);
		}
	}

	/// <summary>
	/// Registers the loaded path end with AIPathManager, pairing with the removals in SetUpFromNTS
	/// and RemoveTerrainPathNavigator.
	/// </summary>
	public void LoadFromNavigator(TerrainPathNavigator terrainPathNavigator)
	{
		if (terrainPathNavigator.LastTerrainBlockTargetAIPath != null)
		{
			AIPathManager.AddTerrainPathEnd(terrainPathNavigator.LastTerrainBlockTargetAIPath);
		}
	}

	/// <summary>
	/// Starts a new path move from network data. Time origin and distance reset, and the speed
	/// evaluator re-inits at the same timestamp, so elapsed time and speed share one origin.
	/// </summary>
	public void SetUpFromNTS(NTS_MoveControllerInit nts, NTS_PathNavigatorInit ntsPath, TerrainPathNavigator terrainPathNavigator, long timeStamp)
	{
		TerrainBlockCurrent = NTIdentityManager.GetObjectAs<TerrainBlock>(nts.TerrainBlock);
		timeStampStart = timeStamp;
		currentDistFactor = 0f;
		creatureAttributeController.NpcAttributeSpeedModuleRunSpeed.NpcAttributeSpeedSpanEvaluateController.ReInit(timeStamp);
		// The previous path end is unregistered while the navigator still holds it, before Clear.
		if (terrainPathNavigator.LastTerrainBlockTargetAIPath != null)
		{
			AIPathManager.RemoveTerrainPathEnd(terrainPathNavigator.LastTerrainBlockTargetAIPath);
		}
		terrainPathNavigator.Clear();
		TerrainBlock terrainBlockCurrent = NTIdentityManager.GetObjectAs<TerrainBlock>(ntsPath.TerrainBlockStart);
		List<TerrainBlock> targets = NTS_PathNavigatorInit.ConvertToTerrainBlocksTarget(ntsPath);
		// Only Npc creatures use the smart search type.
		TerrainPathManager.TryGetTerrainPathInstant(terrainBlockCurrent, targets, terrainPathNavigator, TPNL, (Creature is Npc) ? TerrainNavigationManager.TERRAINPATHSEARCHTYPE.SMART0 : TerrainNavigationManager.TERRAINPATHSEARCHTYPE.DEFAULT);
		// After an invalid search the navigator stays cleared and no path end is registered.
		if (terrainPathNavigator.ProgressState == TerrainPathNavigator.PROGRESSSTATE.INVALID)
		{
			return;
		}
		terrainPathNavigator.SetEndRotation(ntsPath.EndRotation);
		terrainPathNavigator.ReInitStartDist(nts.CurrentPosition);
		// The registered end is the last entry of the network end list, taken only when the new
		// path has targets.
		if (terrainPathNavigator.TerrainBlocksTarget.Count != 0)
		{
			terrainPathNavigator.LastTerrainBlockTargetAIPath = NTIdentityManager.GetObjectAs<TerrainBlock>(ntsPath.TerrainBlocksEnd[ntsPath.TerrainBlocksEnd.Length - 1]);
		}
		if (terrainPathNavigator.LastTerrainBlockTargetAIPath != null)
		{
			AIPathManager.AddTerrainPathEnd(terrainPathNavigator.LastTerrainBlockTargetAIPath);
		}
	}

	/// <summary>
	/// Unregisters only when the navigator has targets, the same condition under which SetUpFromNTS
	/// set the end.
	/// </summary>
	public void RemoveTerrainPathNavigator(TerrainPathNavigator terrainPathNavigator)
	{
		if (terrainPathNavigator.TerrainBlocksTarget.Count != 0)
		{
			AIPathManager.RemoveTerrainPathEnd(terrainPathNavigator.LastTerrainBlockTargetAIPath);
		}
	}

	public TerrainBlock GetCurrentTerrainBlock()
	{
		return TerrainBlockCurrent;
	}

	public Vector3 GetCurrentPosition()
	{
		return CurrentPosition;
	}

	public void SetTerrainBlockCurrent(TerrainBlock terrainBlock)
	{
		TerrainBlockCurrent = terrainBlock;
		if (TerrainBlockCurrent != null)
		{
			CurrentPosition = TF.GetTerrainBlockGlobalTopMiddlePosition(TerrainBlockCurrent);
		}
	}

	/// <summary>
	/// Needs one more reached point than targets: with targets 2, three reached points are
	/// required.
	/// </summary>
	public bool IsTerrainPathNavigatorTargetReached(TerrainPathNavigator terrainPathNavigator, int targets)
	{
		return terrainPathNavigator.TargetPointsReached >= targets + 1;
	}

	public float GetCurrentRoatationY()
	{
		return base.transform.rotation.eulerAngles.y;
	}

	public bool CheckIfPathIsAlreadyValid(TerrainPathNavigator terrainPathNavigator)
	{
		return terrainPathNavigator.CheckIfPathAlreadyValid();
	}

	public bool CheckIfPathTPNLIsAlreadyValid(TerrainPathNavigator terrainPathNavigator)
	{
		bool result = terrainPathNavigator.CheckIfPathTPNLAlreadyValid(TPNL);
		return result;
	}

	public NTS_PathNavigatorInit CreatePathNTS(TerrainPathNavigator terrainPathNavigator, int targetReached, JobBase job)
	{
		return terrainPathNavigator.CreateNTS(TerrainBlockCurrent, targetReached, job);
	}

	/// <summary>
	/// With a job and navigator it returns that path end even when null; only without them does it
	/// fall back to the current block.
	/// </summary>
	public TerrainBlock TryGetCurrentTerrainBlockPathEnd()
	{
		if (creatureJobController.CurrentJob != null && creatureJobController.CurrentJob.TerrainPathNavigator != null)
		{
			TerrainBlock lastTerrainBlockTargetAIPath = creatureJobController.CurrentJob.TerrainPathNavigator.LastTerrainBlockTargetAIPath;
			return lastTerrainBlockTargetAIPath;
		}
		return GetCurrentTerrainBlock();
	}

	/// <summary>
	/// Stores the transform, path distance and time origin so a move can resume at the same
	/// distance; the block is stored as its network ID.
	/// </summary>
	public SaveMoveController Save()
	{
		return new SaveMoveController
		{
			TPNL = TPNL,
			Position = base.transform.position,
			Rotation = base.transform.rotation,
			CurrentDistFactor = currentDistFactor,
			CurrentPosition = CurrentPosition,
			TerrainBlockCurrent = NTIdentityManager.GetTerrainBlockNTID(TerrainBlockCurrent),
			TimeStampStart = timeStampStart,
			LastReached = LastReached,
			SaveMoveItemInfo = MoveControllerAsItemInfo.Save()
		};
	}

	/// <summary>
	/// Mirrors Save field for field, resolving the block from its network ID.
	/// </summary>
	public void Load(SaveMoveController save)
	{
		TPNL = save.TPNL;
		base.transform.position = save.Position;
		base.transform.rotation = save.Rotation;
		TerrainBlockCurrent = NTIdentityManager.GetObjectAs<TerrainBlock>(save.TerrainBlockCurrent);
		currentDistFactor = save.CurrentDistFactor;
		timeStampStart = save.TimeStampStart;
		CurrentPosition = save.CurrentPosition;
		LastReached = save.LastReached;
		MoveControllerAsItemInfo.Load(save.SaveMoveItemInfo);
	}

	/// <summary>
	/// Rebuilds door holds on every call. All earlier holds are released first, then the doors at
	/// the last door block and the current block are held. The next door is held only when close
	/// enough. The set keeps one door from being held twice when these blocks share it.
	/// </summary>
	public void CheckDoor()
	{
		if (TerrainBlockCurrent == null)
		{
			return;
		}
		RemoveAllDoorCheckLinks();
		BuildComponentDoor buildComponentDoor = null;
		BuildComponentDoor buildComponentDoorCurrent = null;
		BuildComponentDoor buildComponentDoorNext = null;
		if (terrainBlockLastDoor != null)
		{
			buildComponentDoor = MainManager.TerrainBlockInfoDataBase.GetEntryAsType<BuildComponentDoor>(TF.TerrainBlockTopBlock(terrainBlockLastDoor));
		}
		if (TerrainBlockCurrent != null)
		{
			buildComponentDoorCurrent = MainManager.TerrainBlockInfoDataBase.GetEntryAsType<BuildComponentDoor>(TF.TerrainBlockTopBlock(TerrainBlockCurrent));
		}
		if (terrainBlockNextDoor != null)
		{
			buildComponentDoorNext = MainManager.TerrainBlockInfoDataBase.GetEntryAsType<BuildComponentDoor>(TF.TerrainBlockTopBlock(terrainBlockNextDoor));
		}
		if (buildComponentDoor != null && !DoorCheckLinks.Contains(buildComponentDoor))
		{
			buildComponentDoor.AddBlockThing(Creature, 1f);
			DoorCheckLinks.Add(buildComponentDoor);
		}
		if (buildComponentDoorCurrent != null && !DoorCheckLinks.Contains(buildComponentDoorCurrent))
		{
			buildComponentDoorCurrent.AddBlockThing(Creature, 1f);
			DoorCheckLinks.Add(buildComponentDoorCurrent);
		}
		if (buildComponentDoorNext != null && !DoorCheckLinks.Contains(buildComponentDoorNext) && TerrainBlockCurrent != null)
		{
			// Half the path distance to the next door block plus the offset from the current
			// block's top middle. Path distance 2 and offset 0.3 give 1.3, which is held open
			// since factor 1 times run speed 2 gives 2.
			float distToNextDoor = TF.GetTerrainBlockPathDist(TerrainBlockCurrent, terrainBlockNextDoor) / 2f + Vector3.Distance(TF.GetTerrainBlockGlobalTopMiddlePosition(TerrainBlockCurrent), CurrentPosition);
			if (DIST_DOOR_OPEN_FACTOR * creatureAttributeController.NpcAttributeSpeedModuleRunSpeed.NpcAttributeSpeedSpanController.GetLastRunSpeedEntry() > distToNextDoor)
			{
				buildComponentDoorNext.AddBlockThing(Creature, 1f);
				DoorCheckLinks.Add(buildComponentDoorNext);
			}
		}
	}

	public void RemoveAllDoorCheckLinks()
	{
		foreach (BuildComponentDoor doorCheckLink in DoorCheckLinks)
		{
			// Unity's null comparison skips destroyed doors.
			if (doorCheckLink != null)
			{
				doorCheckLink.RemoveBlockThing(Creature, 1f);
			}
		}
		DoorCheckLinks.Clear();
	}

	/// <summary>
	/// Parent must be linked before UpdateMoveAsItemInfo snaps the transform to it. The logical
	/// block then becomes the container's block, or the block below a linked build component when
	/// one exists.
	/// </summary>
	public void SetMoveControllerAsItem(Transform parent, object linkedObject)
	{
		MoveControllerAsItemInfo.SetLinked(parent, linkedObject);
		Creature.OnLinkAction(linkedObject);
		MoveControllerAsItemInfo.UpdateMoveAsItemInfo(this);
		if (MoveControllerAsItemInfo.LinkedItemContainer != null)
		{
			SetTerrainBlockCurrent(MoveControllerAsItemInfo.LinkedItemContainer.TerrainBlock);
		}
		if (MoveControllerAsItemInfo.LinkedBuildComponent != null && TF.TerrainBlockBottomBlock(MoveControllerAsItemInfo.LinkedBuildComponent.TerrainBlock) != null)
		{
			SetTerrainBlockCurrent(TF.TerrainBlockBottomBlock(MoveControllerAsItemInfo.LinkedBuildComponent.TerrainBlock));
		}
	}

	/// <summary>
	/// Handles only an item container link: the block returns to the container's block and
	/// NpcJobManager is asked to recheck this controller.
	/// </summary>
	public void ResetMoveControllerAsItem()
	{
		if (MoveControllerAsItemInfo.LinkedItemContainer != null)
		{
			SetTerrainBlockCurrent(MoveControllerAsItemInfo.LinkedItemContainer.TerrainBlock);
			NpcJobManager.CheckAfterRelinkItemOnMoveControllerServer(this);
		}
	}

	/// <summary>
	/// Applies the item attachment pose once.
	/// </summary>
	public void TestLoadUpdate()
	{
		MoveControllerAsItemInfo.UpdateMoveAsItemInfo(this);
	}
}
