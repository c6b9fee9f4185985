/*
 * Recomputes how a power cable segment joins its neighbours, and rebuilds the meshes of the cables
 * around it. For one cable, the code looks up neighbouring pending cables and placed cables on
 * four sides and above and below. It discards neighbours of another owner unless a facing pair of
 * MP connectors links them. The surviving neighbour blocks decide the connector type of each side
 * and the mid piece. Sides where a pending cable meets a placed one are then switched to closed
 * variants and the visualizer is recreated. The neighbour refresh methods work through shared
 * static lists or a keyed dictionary, which each call clears first, so their contents only live
 * for that one call.
 */
using UnityEngine;

public static partial class BMF
{
	/// <summary>
	/// Rebuilds the connector info of one cable in place. isPre tells whether the cable itself is
	/// pending (true) or placed (false), which decides at the end which kind of neighbour closes a
	/// side.
	/// </summary>
	public static void RecaluclateBuildPowerCableInfoSingle(ref BuildPowerCableInfoSingle buildPowerCableInfoSingle, bool isPre)
	{
		BuildComponentPrePowerCable bcf = null;
		BuildComponentPrePowerCable bcr = null;
		BuildComponentPrePowerCable bcb = null;
		BuildComponentPrePowerCable bcl = null;
		BuildComponentPrePowerCable bcu = null;
		BuildComponentPrePowerCable bcd = null;
		// Pending neighbours on the four sides are resolved relative to the cable's own
		// DirectionType. Up and down come from the next call, whose lookup depends on whether this
		// cable's Type is WALLUP.
		GetRightBuildComponentsPrePowerCableInDirection(buildPowerCableInfoSingle.TerrainBlock, buildPowerCableInfoSingle.DirectionType, ref bcf, ref bcr, ref bcb, ref bcl);
		GetRightTerrainBlockPowerCableDataInDirectionWallUp(new System.Func<TerrainBlock, BuildingManager.DIRECTION_TYPE, BuildComponentPrePowerCable>(MainManager.BuildingManager.BuildPreManager.GetBuildComponentPrePowerCableAtTerrainBlock), buildPowerCableInfoSingle.TerrainBlock, buildPowerCableInfoSingle.Type == BuildComponentPowerCable.TYPE.WALLUP, ref bcu, ref bcd);
		BuildComponentPowerCable bmf = null;
		BuildComponentPowerCable bmr = null;
		BuildComponentPowerCable bmb = null;
		BuildComponentPowerCable bml = null;
		BuildComponentPowerCable bmu = null;
		BuildComponentPowerCable bmd = null;
		// The same six lookups are repeated for placed cables, so one side can have both a pending
		// and a placed neighbour.
		GetRightBuildComponentsPowerCableInDirection(buildPowerCableInfoSingle.TerrainBlock, buildPowerCableInfoSingle.DirectionType, ref bmf, ref bmr, ref bmb, ref bml);
		GetRightBuildComponentsPowerCableInDirectionWallUp(buildPowerCableInfoSingle.TerrainBlock, buildPowerCableInfoSingle.Type == BuildComponentPowerCable.TYPE.WALLUP, ref bmu, ref bmd);
		// An MP connector on the block above the cable's block is what can relax the owner check
		// below.
		BuildComponentPowerCableMPConnector mpConnector = MainManager.TerrainBlockInfoDataBase.GetEntryAsType<BuildComponentPowerCableMPConnector>(TF.TerrainBlockTopBlock(buildPowerCableInfoSingle.TerrainBlock));
		// fMode holds only for a FRONT cable with such a connector above it.
		bool fMode = buildPowerCableInfoSingle.DirectionType == BuildingManager.DIRECTION_TYPE.FRONT && mpConnector != null;
		// CheckMPOwner is true when the owner IDs differ, so each test here drops a neighbour that
		// belongs to another owner, and that side is treated as empty.
		if (!fMode)
		{
			if (bcf != null && CheckMPOwner(bcf.NTIdentity.OwnerID, buildPowerCableInfoSingle.OwnerID, bcf.TerrainBlock, bcf.BuildPowerCableInfoSingle.DirectionType))
			{
				bcf = null;
			}
			if (bcr != null && CheckMPOwner(bcr.NTIdentity.OwnerID, buildPowerCableInfoSingle.OwnerID, bcr.TerrainBlock, bcr.BuildPowerCableInfoSingle.DirectionType))
			{
				bcr = null;
			}
			if (bcb != null && CheckMPOwner(bcb.NTIdentity.OwnerID, buildPowerCableInfoSingle.OwnerID, bcb.TerrainBlock, bcb.BuildPowerCableInfoSingle.DirectionType))
			{
				bcb = null;
			}
			if (bcl != null && CheckMPOwner(bcl.NTIdentity.OwnerID, buildPowerCableInfoSingle.OwnerID, bcl.TerrainBlock, bcl.BuildPowerCableInfoSingle.DirectionType))
			{
				bcl = null;
			}
			if (bcu != null && CheckMPOwner(bcu.NTIdentity.OwnerID, buildPowerCableInfoSingle.OwnerID, bcu.TerrainBlock, bcu.BuildPowerCableInfoSingle.DirectionType))
			{
				bcu = null;
			}
			if (bcd != null && CheckMPOwner(bcd.NTIdentity.OwnerID, buildPowerCableInfoSingle.OwnerID, bcd.TerrainBlock, bcd.BuildPowerCableInfoSingle.DirectionType))
			{
				bcd = null;
			}
			if (bmf != null && CheckMPOwner(bmf.NTIdentity.OwnerID, buildPowerCableInfoSingle.OwnerID, bmf.TerrainBlock, bmf.BuildPowerCableInfoSingle.DirectionType))
			{
				bmf = null;
			}
			if (bmr != null && CheckMPOwner(bmr.NTIdentity.OwnerID, buildPowerCableInfoSingle.OwnerID, bmr.TerrainBlock, bmr.BuildPowerCableInfoSingle.DirectionType))
			{
				bmr = null;
			}
			if (bmb != null && CheckMPOwner(bmb.NTIdentity.OwnerID, buildPowerCableInfoSingle.OwnerID, bmb.TerrainBlock, bmb.BuildPowerCableInfoSingle.DirectionType))
			{
				bmb = null;
			}
			if (bml != null && CheckMPOwner(bml.NTIdentity.OwnerID, buildPowerCableInfoSingle.OwnerID, bml.TerrainBlock, bml.BuildPowerCableInfoSingle.DirectionType))
			{
				bml = null;
			}
			if (bmu != null && CheckMPOwner(bmu.NTIdentity.OwnerID, buildPowerCableInfoSingle.OwnerID, bmu.TerrainBlock, bmu.BuildPowerCableInfoSingle.DirectionType))
			{
				bmu = null;
			}
			if (bmd != null && CheckMPOwner(bmd.NTIdentity.OwnerID, buildPowerCableInfoSingle.OwnerID, bmd.TerrainBlock, bmd.BuildPowerCableInfoSingle.DirectionType))
			{
				bmd = null;
			}
		}
		else
		{
			// Pending neighbours get the usual owner filter, while the up and down neighbours are
			// not filtered at all in this branch.
			if (bcf != null && CheckMPOwner(bcf.NTIdentity.OwnerID, buildPowerCableInfoSingle.OwnerID, bcf.TerrainBlock, bcf.BuildPowerCableInfoSingle.DirectionType))
			{
				bcf = null;
			}
			if (bcr != null && CheckMPOwner(bcr.NTIdentity.OwnerID, buildPowerCableInfoSingle.OwnerID, bcr.TerrainBlock, bcr.BuildPowerCableInfoSingle.DirectionType))
			{
				bcr = null;
			}
			if (bcb != null && CheckMPOwner(bcb.NTIdentity.OwnerID, buildPowerCableInfoSingle.OwnerID, bcb.TerrainBlock, bcb.BuildPowerCableInfoSingle.DirectionType))
			{
				bcb = null;
			}
			if (bcl != null && CheckMPOwner(bcl.NTIdentity.OwnerID, buildPowerCableInfoSingle.OwnerID, bcl.TerrainBlock, bcl.BuildPowerCableInfoSingle.DirectionType))
			{
				bcl = null;
			}
			// mpMode names the one side where this connector faces a matching connector, and a
			// placed neighbour on that side is kept whatever its owner. With no pair the result is
			// SPECIAL0, which matches no side, so all four placed sides are filtered.
			BuildingManager.DIRECTION_TYPE mpMode = CheckMPConnector(mpConnector);
			if (mpMode != BuildingManager.DIRECTION_TYPE.FRONT && bmf != null && CheckMPOwner(bmf.NTIdentity.OwnerID, buildPowerCableInfoSingle.OwnerID, bmf.TerrainBlock, bmf.BuildPowerCableInfoSingle.DirectionType))
			{
				bmf = null;
			}
			if (mpMode != BuildingManager.DIRECTION_TYPE.RIGHT && bmr != null && CheckMPOwner(bmr.NTIdentity.OwnerID, buildPowerCableInfoSingle.OwnerID, bmr.TerrainBlock, bmr.BuildPowerCableInfoSingle.DirectionType))
			{
				bmr = null;
			}
			if (mpMode != BuildingManager.DIRECTION_TYPE.BACK && bmb != null && CheckMPOwner(bmb.NTIdentity.OwnerID, buildPowerCableInfoSingle.OwnerID, bmb.TerrainBlock, bmb.BuildPowerCableInfoSingle.DirectionType))
			{
				bmb = null;
			}
			if (mpMode != BuildingManager.DIRECTION_TYPE.LEFT && bml != null && CheckMPOwner(bml.NTIdentity.OwnerID, buildPowerCableInfoSingle.OwnerID, bml.TerrainBlock, bml.BuildPowerCableInfoSingle.DirectionType))
			{
				bml = null;
			}
		}
		// On each side a pending neighbour wins over a placed one, and null means that side has no
		// connection.
		TerrainBlock usedTFTB = bcf == null ? (bmf == null ? null : bmf.TerrainBlock) : bcf.TerrainBlock;
		TerrainBlock usedTRTB = bcr == null ? (bmr == null ? null : bmr.TerrainBlock) : bcr.TerrainBlock;
		TerrainBlock usedTBTB = bcb == null ? (bmb == null ? null : bmb.TerrainBlock) : bcb.TerrainBlock;
		TerrainBlock usedTLTB = bcl == null ? (bml == null ? null : bml.TerrainBlock) : bcl.TerrainBlock;
		TerrainBlock usedUTB = bcu == null ? (bmu == null ? null : bmu.TerrainBlock) : bcu.TerrainBlock;
		TerrainBlock usedDTB = bcd == null ? (bmd == null ? null : bmd.TerrainBlock) : bcd.TerrainBlock;
		// Reset first, so a cable that is no longer under a wall slot loses the flag.
		buildPowerCableInfoSingle.IsWallSlotConnector = false;
		if (buildPowerCableInfoSingle.DirectionType == BuildingManager.DIRECTION_TYPE.FRONT)
		{
			// The slot is searched for two blocks above the cable's block, as either a placed or a
			// pending component.
			BuildComponentWallSlotComponent wsc = MainManager.TerrainBlockInfoDataBase.GetEntryAsType<BuildComponentWallSlotComponent>(TF.TerrainBlockTopBlock(TF.TerrainBlockTopBlock(buildPowerCableInfoSingle.TerrainBlock)));
			BuildComponentPreWallSlotComponent pwsc = MainManager.TerrainBlockInfoDataBase.GetEntryAsType<BuildComponentPreWallSlotComponent>(TF.TerrainBlockTopBlock(TF.TerrainBlockTopBlock(buildPowerCableInfoSingle.TerrainBlock)));
			if (wsc != null || pwsc != null)
			{
				buildPowerCableInfoSingle.IsWallSlotConnector = true;
			}
		}
		// closePower is set only for a FRONT cable whose block above is a power connector, and it
		// is only passed on to the mid-connector calculation.
		bool closePower = false;
		if (buildPowerCableInfoSingle.DirectionType == BuildingManager.DIRECTION_TYPE.FRONT)
		{
			BuildComponentBase.CONNECTOR_TYPE cType = MainManager.TerrainBlockInfoDataBase.IsConnectorTerrainBlock(TF.TerrainBlockTopBlock(buildPowerCableInfoSingle.TerrainBlock), null);
			if (cType == BuildComponentBase.CONNECTOR_TYPE.POWER_CONNECTOR)
			{
				closePower = true;
			}
		}
		// Being under a wall slot counts as an upward connection even when no cable is above.
		RecaclulateBuildPowerCableInfoSingleConnectors(ref buildPowerCableInfoSingle, usedTFTB, usedTRTB, usedTBTB, usedTLTB, (usedUTB != null || buildPowerCableInfoSingle.IsWallSlotConnector), usedDTB != null, buildPowerCableInfoSingle.Type == BuildComponentPowerCable.TYPE.WALLUP, closePower);
		if (buildPowerCableInfoSingle.IsWallSlotConnector)
		{
			// This is set after the recalculation, which would otherwise overwrite it.
			// SetPCConnectorTypeClosed below leaves WALL_SLOT as it is, because it maps only open
			// values.
			buildPowerCableInfoSingle.PowerCableConnectorInfo.ConnectorTypeU = BuildComponentPowerCable.PC_CONNECTOR_TYPE.WALL_SLOT;
		}
		// A pending cable closes a side where the chosen neighbour block is the same instance the
		// placed neighbour on that side holds. Example: with no pending neighbour in front but a
		// placed one, usedTFTB is bmf.TerrainBlock, so a STRAIGHT_OPEN front becomes
		// STRAIGHT_CLOSED.
		if (isPre)
		{
			if (bmf != null && System.Object.ReferenceEquals(usedTFTB, bmf.TerrainBlock))
			{
				SetPCConnectorTypeClosed(ref buildPowerCableInfoSingle.PowerCableConnectorInfo.ConnectorTypeF);
			}
			if (bmr != null && System.Object.ReferenceEquals(usedTRTB, bmr.TerrainBlock))
			{
				SetPCConnectorTypeClosed(ref buildPowerCableInfoSingle.PowerCableConnectorInfo.ConnectorTypeR);
			}
			if (bmb != null && System.Object.ReferenceEquals(usedTBTB, bmb.TerrainBlock))
			{
				SetPCConnectorTypeClosed(ref buildPowerCableInfoSingle.PowerCableConnectorInfo.ConnectorTypeB);
			}
			if (bml != null && System.Object.ReferenceEquals(usedTLTB, bml.TerrainBlock))
			{
				SetPCConnectorTypeClosed(ref buildPowerCableInfoSingle.PowerCableConnectorInfo.ConnectorTypeL);
			}
			if (bmu != null && System.Object.ReferenceEquals(usedUTB, bmu.TerrainBlock))
			{
				SetPCConnectorTypeClosed(ref buildPowerCableInfoSingle.PowerCableConnectorInfo.ConnectorTypeU);
			}
			if (bmd != null && System.Object.ReferenceEquals(usedDTB, bmd.TerrainBlock))
			{
				SetPCConnectorTypeClosed(ref buildPowerCableInfoSingle.PowerCableConnectorInfo.ConnectorTypeD);
			}
		}
		else
		{
			// A placed cable closes a side only where a pending neighbour supplied that side's
			// block. Sides taken from placed neighbours stay as computed.
			if (bcf != null && System.Object.ReferenceEquals(usedTFTB, bcf.TerrainBlock))
			{
				SetPCConnectorTypeClosed(ref buildPowerCableInfoSingle.PowerCableConnectorInfo.ConnectorTypeF);
			}
			if (bcr != null && System.Object.ReferenceEquals(usedTRTB, bcr.TerrainBlock))
			{
				SetPCConnectorTypeClosed(ref buildPowerCableInfoSingle.PowerCableConnectorInfo.ConnectorTypeR);
			}
			if (bcb != null && System.Object.ReferenceEquals(usedTBTB, bcb.TerrainBlock))
			{
				SetPCConnectorTypeClosed(ref buildPowerCableInfoSingle.PowerCableConnectorInfo.ConnectorTypeB);
			}
			if (bcl != null && System.Object.ReferenceEquals(usedTLTB, bcl.TerrainBlock))
			{
				SetPCConnectorTypeClosed(ref buildPowerCableInfoSingle.PowerCableConnectorInfo.ConnectorTypeL);
			}
			if (bcu != null && System.Object.ReferenceEquals(usedUTB, bcu.TerrainBlock))
			{
				SetPCConnectorTypeClosed(ref buildPowerCableInfoSingle.PowerCableConnectorInfo.ConnectorTypeU);
			}
			if (bcd != null && System.Object.ReferenceEquals(usedDTB, bcd.TerrainBlock))
			{
				SetPCConnectorTypeClosed(ref buildPowerCableInfoSingle.PowerCableConnectorInfo.ConnectorTypeD);
			}
		}
		// This runs after every connector field is final, so the visualizer is built from the
		// finished info.
		MainManager.TerrainManager.TerrainBlockVisManager.TryReCreateTerrainBlockVisualizerPC(buildPowerCableInfoSingle);
	}

	/// <summary>
	/// Returns true when the two owner IDs differ, which callers read as an instruction to drop the
	/// neighbour. Equal IDs return false.
	/// </summary>
	private static bool CheckMPOwner(int ownerID0, int ownerID1, TerrainBlock terrainBlock, BuildingManager.DIRECTION_TYPE directionType)
	{
		if (ownerID0 == ownerID1)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Checks whether this connector faces another connector turned the opposite way, in the block
	/// its rotation points to. Example: DEG_90 looks at the right block, and a connector there at
	/// DEG_270 yields RIGHT. Any other case, including a missing neighbour connector, yields
	/// SPECIAL0. mpConnector is dereferenced without a check, so callers must pass a non-null one,
	/// as the fMode test ensures.
	/// </summary>
	public static BuildingManager.DIRECTION_TYPE CheckMPConnector(BuildComponentPowerCableMPConnector mpConnector)
	{
		if (mpConnector.RotationType == BuildComponentBase.ROATATION_TYPE.DEG_0)
		{
			BuildComponentPowerCableMPConnector mpf = MainManager.TerrainBlockInfoDataBase.GetEntryAsType<BuildComponentPowerCableMPConnector>(TF.TerrainBlockFrontBlock(mpConnector.TerrainBlock));
			if (mpf != null && mpf.RotationType == BuildComponentBase.ROATATION_TYPE.DEG_180)
			{
				return BuildingManager.DIRECTION_TYPE.FRONT;
			}
		}
		if (mpConnector.RotationType == BuildComponentBase.ROATATION_TYPE.DEG_90)
		{
			BuildComponentPowerCableMPConnector mpr = MainManager.TerrainBlockInfoDataBase.GetEntryAsType<BuildComponentPowerCableMPConnector>(TF.TerrainBlockRightBlock(mpConnector.TerrainBlock));
			if (mpr != null && mpr.RotationType == BuildComponentBase.ROATATION_TYPE.DEG_270)
			{
				return BuildingManager.DIRECTION_TYPE.RIGHT;
			}
		}
		if (mpConnector.RotationType == BuildComponentBase.ROATATION_TYPE.DEG_180)
		{
			BuildComponentPowerCableMPConnector mpb = MainManager.TerrainBlockInfoDataBase.GetEntryAsType<BuildComponentPowerCableMPConnector>(TF.TerrainBlockBackBlock(mpConnector.TerrainBlock));
			if (mpb != null && mpb.RotationType == BuildComponentBase.ROATATION_TYPE.DEG_0)
			{
				return BuildingManager.DIRECTION_TYPE.BACK;
			}
		}
		if (mpConnector.RotationType == BuildComponentBase.ROATATION_TYPE.DEG_270)
		{
			BuildComponentPowerCableMPConnector mpl = MainManager.TerrainBlockInfoDataBase.GetEntryAsType<BuildComponentPowerCableMPConnector>(TF.TerrainBlockLeftBlock(mpConnector.TerrainBlock));
			if (mpl != null && mpl.RotationType == BuildComponentBase.ROATATION_TYPE.DEG_90)
			{
				return BuildingManager.DIRECTION_TYPE.LEFT;
			}
		}
		return BuildingManager.DIRECTION_TYPE.SPECIAL0;
	}

	/// <summary>
	/// Turns each OPEN connector variant into its CLOSED counterpart. NULL, values that are already
	/// closed, WALL_SLOT and any other value are left unchanged. Each if tests a different value,
	/// so a change made by one cannot trigger a later one.
	/// </summary>
	public static void SetPCConnectorTypeClosed(ref BuildComponentPowerCable.PC_CONNECTOR_TYPE connectorType)
	{
		if (connectorType == BuildComponentPowerCable.PC_CONNECTOR_TYPE.STRAIGHT_OPEN)
		{
			connectorType = BuildComponentPowerCable.PC_CONNECTOR_TYPE.STRAIGHT_CLOSED;
		}
		if (connectorType == BuildComponentPowerCable.PC_CONNECTOR_TYPE.SHORT_OPEN)
		{
			connectorType = BuildComponentPowerCable.PC_CONNECTOR_TYPE.SHORT_CLOSED;
		}
		if (connectorType == BuildComponentPowerCable.PC_CONNECTOR_TYPE.CORNERDOWN_OPEN)
		{
			connectorType = BuildComponentPowerCable.PC_CONNECTOR_TYPE.CORNERDOWN_CLOSED;
		}
		if (connectorType == BuildComponentPowerCable.PC_CONNECTOR_TYPE.CORNERUP_OPEN)
		{
			connectorType = BuildComponentPowerCable.PC_CONNECTOR_TYPE.CORNERUP_CLOSED;
		}
		if (connectorType == BuildComponentPowerCable.PC_CONNECTOR_TYPE.STRAIGHT_WALLUP_OPEN)
		{
			connectorType = BuildComponentPowerCable.PC_CONNECTOR_TYPE.STRAIGHT_WALLUP_CLOSED;
		}
		if (connectorType == BuildComponentPowerCable.PC_CONNECTOR_TYPE.STRAIGHT_WALLDOWN_OPEN)
		{
			connectorType = BuildComponentPowerCable.PC_CONNECTOR_TYPE.STRAIGHT_WALLDOWN_CLOSED;
		}
		if (connectorType == BuildComponentPowerCable.PC_CONNECTOR_TYPE.WALLUP_UP_OPEN)
		{
			connectorType = BuildComponentPowerCable.PC_CONNECTOR_TYPE.WALLUP_UP_CLOSED;
		}
		if (connectorType == BuildComponentPowerCable.PC_CONNECTOR_TYPE.WALLUP_DOWN_OPEN)
		{
			connectorType = BuildComponentPowerCable.PC_CONNECTOR_TYPE.WALLUP_DOWN_CLOSED;
		}
	}

	/// <summary>
	/// Inverse of SetPCConnectorTypeClosed: each CLOSED variant becomes its OPEN counterpart and
	/// every other value stays.
	/// </summary>
	public static void SetPCConnectorTypeOpen(ref BuildComponentPowerCable.PC_CONNECTOR_TYPE connectorType)
	{
		if (connectorType == BuildComponentPowerCable.PC_CONNECTOR_TYPE.STRAIGHT_CLOSED)
		{
			connectorType = BuildComponentPowerCable.PC_CONNECTOR_TYPE.STRAIGHT_OPEN;
		}
		if (connectorType == BuildComponentPowerCable.PC_CONNECTOR_TYPE.SHORT_CLOSED)
		{
			connectorType = BuildComponentPowerCable.PC_CONNECTOR_TYPE.SHORT_OPEN;
		}
		if (connectorType == BuildComponentPowerCable.PC_CONNECTOR_TYPE.CORNERDOWN_CLOSED)
		{
			connectorType = BuildComponentPowerCable.PC_CONNECTOR_TYPE.CORNERDOWN_OPEN;
		}
		if (connectorType == BuildComponentPowerCable.PC_CONNECTOR_TYPE.CORNERUP_CLOSED)
		{
			connectorType = BuildComponentPowerCable.PC_CONNECTOR_TYPE.CORNERUP_OPEN;
		}
		if (connectorType == BuildComponentPowerCable.PC_CONNECTOR_TYPE.STRAIGHT_WALLUP_CLOSED)
		{
			connectorType = BuildComponentPowerCable.PC_CONNECTOR_TYPE.STRAIGHT_WALLUP_OPEN;
		}
		if (connectorType == BuildComponentPowerCable.PC_CONNECTOR_TYPE.STRAIGHT_WALLDOWN_CLOSED)
		{
			connectorType = BuildComponentPowerCable.PC_CONNECTOR_TYPE.STRAIGHT_WALLDOWN_OPEN;
		}
		if (connectorType == BuildComponentPowerCable.PC_CONNECTOR_TYPE.WALLUP_UP_CLOSED)
		{
			connectorType = BuildComponentPowerCable.PC_CONNECTOR_TYPE.WALLUP_UP_OPEN;
		}
		if (connectorType == BuildComponentPowerCable.PC_CONNECTOR_TYPE.WALLUP_DOWN_CLOSED)
		{
			connectorType = BuildComponentPowerCable.PC_CONNECTOR_TYPE.WALLUP_DOWN_OPEN;
		}
	}

	/// <summary>
	/// Recomputes every connector from scratch, based on which sides have a neighbour block. isUp
	/// and isDown are presence flags, isWallUp picks the family of vertical connectors, and isCon
	/// is only passed on to the mid connector.
	/// </summary>
	private static void RecaclulateBuildPowerCableInfoSingleConnectors(ref BuildPowerCableInfoSingle buildPowerCableInfoSingle, TerrainBlock terrainBlockF, TerrainBlock terrainBlockR, TerrainBlock terrainBlockB, TerrainBlock terrainBlockL, bool isUp, bool isDown, bool isWallUp, bool isCon)
	{
		// Everything is cleared first, so a side whose neighbour vanished ends as NULL. A wall-up
		// cable keeps MidType NULL, because only the other branch sets it.
		buildPowerCableInfoSingle.PowerCableConnectorInfo.MidType = BuildComponentPowerCable.PC_MID_TYPE.NULL;
		buildPowerCableInfoSingle.PowerCableConnectorInfo.ConnectorTypeF = BuildComponentPowerCable.PC_CONNECTOR_TYPE.NULL;
		buildPowerCableInfoSingle.PowerCableConnectorInfo.ConnectorTypeR = BuildComponentPowerCable.PC_CONNECTOR_TYPE.NULL;
		buildPowerCableInfoSingle.PowerCableConnectorInfo.ConnectorTypeB = BuildComponentPowerCable.PC_CONNECTOR_TYPE.NULL;
		buildPowerCableInfoSingle.PowerCableConnectorInfo.ConnectorTypeL = BuildComponentPowerCable.PC_CONNECTOR_TYPE.NULL;
		buildPowerCableInfoSingle.PowerCableConnectorInfo.ConnectorTypeU = BuildComponentPowerCable.PC_CONNECTOR_TYPE.NULL;
		buildPowerCableInfoSingle.PowerCableConnectorInfo.ConnectorTypeD = BuildComponentPowerCable.PC_CONNECTOR_TYPE.NULL;
		if (terrainBlockF != null)
		{
			// The side type depends on both blocks and on the cable's own direction, so the same
			// neighbour can give different shapes for cables facing different ways.
			buildPowerCableInfoSingle.PowerCableConnectorInfo.ConnectorTypeF = GetPCConnectorTpye(buildPowerCableInfoSingle.TerrainBlock, terrainBlockF, buildPowerCableInfoSingle.DirectionType, BuildingManager.DIRECTION_TYPE.FRONT);
		}
		if (terrainBlockR != null)
		{
			buildPowerCableInfoSingle.PowerCableConnectorInfo.ConnectorTypeR = GetPCConnectorTpye(buildPowerCableInfoSingle.TerrainBlock, terrainBlockR, buildPowerCableInfoSingle.DirectionType, BuildingManager.DIRECTION_TYPE.RIGHT);
		}
		if (terrainBlockB != null)
		{
			buildPowerCableInfoSingle.PowerCableConnectorInfo.ConnectorTypeB = GetPCConnectorTpye(buildPowerCableInfoSingle.TerrainBlock, terrainBlockB, buildPowerCableInfoSingle.DirectionType, BuildingManager.DIRECTION_TYPE.BACK);
		}
		if (terrainBlockL != null)
		{
			buildPowerCableInfoSingle.PowerCableConnectorInfo.ConnectorTypeL = GetPCConnectorTpye(buildPowerCableInfoSingle.TerrainBlock, terrainBlockL, buildPowerCableInfoSingle.DirectionType, BuildingManager.DIRECTION_TYPE.LEFT);
		}
		if (isWallUp)
		{
			// A wall-up cable always has both vertical ends, closed where a neighbour exists and
			// open otherwise.
			buildPowerCableInfoSingle.PowerCableConnectorInfo.ConnectorTypeU = (isUp ? BuildComponentPowerCable.PC_CONNECTOR_TYPE.STRAIGHT_WALLUP_CLOSED : BuildComponentPowerCable.PC_CONNECTOR_TYPE.STRAIGHT_WALLUP_OPEN);
			buildPowerCableInfoSingle.PowerCableConnectorInfo.ConnectorTypeD = (isDown ? BuildComponentPowerCable.PC_CONNECTOR_TYPE.STRAIGHT_WALLDOWN_CLOSED : BuildComponentPowerCable.PC_CONNECTOR_TYPE.STRAIGHT_WALLDOWN_OPEN);
		}
		else
		{
			// Other cables get vertical ends only where a neighbour exists, and the down end uses
			// the CORNERUP_CLOSED shape.
			buildPowerCableInfoSingle.PowerCableConnectorInfo.ConnectorTypeU = (isUp ? BuildComponentPowerCable.PC_CONNECTOR_TYPE.STRAIGHT_CLOSED : BuildComponentPowerCable.PC_CONNECTOR_TYPE.NULL);
			buildPowerCableInfoSingle.PowerCableConnectorInfo.ConnectorTypeD = (isDown ? BuildComponentPowerCable.PC_CONNECTOR_TYPE.CORNERUP_CLOSED : BuildComponentPowerCable.PC_CONNECTOR_TYPE.NULL);
			// The mid piece is chosen from the six presence flags plus isCon.
			RecalculateMidConnector(ref buildPowerCableInfoSingle.PowerCableConnectorInfo, terrainBlockF != null, terrainBlockR != null, terrainBlockB != null, terrainBlockL != null, isUp, isDown, isCon);
		}
	}

	/// <summary>
	/// Refreshes the cables around the given one but not the cable itself. Each neighbour found is
	/// recalculated against its own surroundings, its collider and highlight mesh are rebuilt, and
	/// its chunk is queued for re-meshing. No owner filtering happens here, so neighbours of any
	/// owner are refreshed.
	/// </summary>
	public static void RecalculateNeighbourPowerCableMeshes(BuildPowerCableInfoSingle buildPowerCableInfoSingle)
	{
		// The shared lists are cleared on each call, so they hold only the neighbours of this
		// call.
		BuildComponentPrePowerCablesToUpdate.Clear();
		BuildComponentPowerCablesToUpdate.Clear();
		BuildComponentPrePowerCable bcf = null;
		BuildComponentPrePowerCable bcr = null;
		BuildComponentPrePowerCable bcb = null;
		BuildComponentPrePowerCable bcl = null;
		BuildComponentPrePowerCable bcu = null;
		BuildComponentPrePowerCable bcd = null;
		// The lookups match the ones in RecaluclateBuildPowerCableInfoSingle, using this cable's
		// direction and WALLUP type.
		GetRightBuildComponentsPrePowerCableInDirection(buildPowerCableInfoSingle.TerrainBlock, buildPowerCableInfoSingle.DirectionType, ref bcf, ref bcr, ref bcb, ref bcl);
		GetRightTerrainBlockPowerCableDataInDirectionWallUp(new System.Func<TerrainBlock, BuildingManager.DIRECTION_TYPE, BuildComponentPrePowerCable>(MainManager.BuildingManager.BuildPreManager.GetBuildComponentPrePowerCableAtTerrainBlock), buildPowerCableInfoSingle.TerrainBlock, buildPowerCableInfoSingle.Type == BuildComponentPowerCable.TYPE.WALLUP, ref bcu, ref bcd);
		BuildComponentPowerCable bmf = null;
		BuildComponentPowerCable bmr = null;
		BuildComponentPowerCable bmb = null;
		BuildComponentPowerCable bml = null;
		BuildComponentPowerCable bmu = null;
		BuildComponentPowerCable bmd = null;
		GetRightBuildComponentsPowerCableInDirection(buildPowerCableInfoSingle.TerrainBlock, buildPowerCableInfoSingle.DirectionType, ref bmf, ref bmr, ref bmb, ref bml);
		GetRightBuildComponentsPowerCableInDirectionWallUp(buildPowerCableInfoSingle.TerrainBlock, buildPowerCableInfoSingle.Type == BuildComponentPowerCable.TYPE.WALLUP, ref bmu, ref bmd);
		if (bcf != null)
		{
			BuildComponentPrePowerCablesToUpdate.Add(bcf);
		}
		if (bcr != null)
		{
			BuildComponentPrePowerCablesToUpdate.Add(bcr);
		}
		if (bcb != null)
		{
			BuildComponentPrePowerCablesToUpdate.Add(bcb);
		}
		if (bcl != null)
		{
			BuildComponentPrePowerCablesToUpdate.Add(bcl);
		}
		if (bcu != null)
		{
			BuildComponentPrePowerCablesToUpdate.Add(bcu);
		}
		if (bcd != null)
		{
			BuildComponentPrePowerCablesToUpdate.Add(bcd);
		}
		if (bmf != null)
		{
			BuildComponentPowerCablesToUpdate.Add(bmf);
		}
		if (bmr != null)
		{
			BuildComponentPowerCablesToUpdate.Add(bmr);
		}
		if (bmb != null)
		{
			BuildComponentPowerCablesToUpdate.Add(bmb);
		}
		if (bml != null)
		{
			BuildComponentPowerCablesToUpdate.Add(bml);
		}
		if (bmu != null)
		{
			BuildComponentPowerCablesToUpdate.Add(bmu);
		}
		if (bmd != null)
		{
			BuildComponentPowerCablesToUpdate.Add(bmd);
		}
		// Pending neighbours are recalculated with isPre true and placed ones with false, matching
		// what each neighbour is.
		foreach (BuildComponentPrePowerCable bcppc in BuildComponentPrePowerCablesToUpdate)
		{
			RecaluclateBuildPowerCableInfoSingle(ref bcppc.BuildPowerCableInfoSingle, true);
			// The mesh is rebuilt only after the recalculation, because it is built from the
			// updated info.
			RecreateMeshCollider(bcppc.BuildPowerCableInfoSingle, bcppc.MeshCollider, bcppc.MeshFilterHighLight);
			TerrainMeshChunkRecreator.TryAddMeshChunkToRecreate(bcppc);
		}
		foreach (BuildComponentPowerCable bcpc in BuildComponentPowerCablesToUpdate)
		{
			RecaluclateBuildPowerCableInfoSingle(ref bcpc.BuildPowerCableInfoSingle, false);
			RecreateMeshCollider(bcpc.BuildPowerCableInfoSingle, bcpc.MeshCollider, bcpc.MeshFilterHighLight);
			TerrainMeshChunkRecreator.TryAddMeshChunkToRecreate(bcpc);
		}
	}

	/// <summary>
	/// Rebuilds the mesh the collider already holds instead of allocating a new one. It then
	/// assigns that mesh to both the collider and the highlight filter, so both share one mesh.
	/// Reassigning sharedMesh is what makes Unity rebuild the collider's physics shape after the
	/// mesh data has changed.
	/// </summary>
	public static void RecreateMeshCollider(BuildPowerCableInfoSingle buildPowerCableInfoSingle, MeshCollider meshCollider, MeshFilter visMesh)
	{
		Mesh newMesh = meshCollider.sharedMesh;
		TerrainMeshCreator.CreateBuildComponentPowerCableMeshSingle(buildPowerCableInfoSingle, newMesh);
		meshCollider.sharedMesh = newMesh;
		visMesh.sharedMesh = newMesh;
	}

	/// <summary>
	/// Batch form used in build mode. Every cable of the batch is indexed by GetPCKey of its block
	/// and direction before any of them is recalculated, and bFake is handed unchanged to each
	/// recalculation.
	/// </summary>
	public static void RecalculateNeighbourPowerCableMeshes(System.Collections.Generic.List<BuildPowerCableInfoSingle> buildPowerCableInfosSingle, System.Collections.Generic.List<BuildPowerCableInfoSingle> bFake)
	{
		// The dictionary is shared and rebuilt on each call, and two cables with the same block
		// and direction would produce the same key.
		dictBuildPowerCableInfoSingle.Clear();
		foreach (BuildPowerCableInfoSingle cableInfo in buildPowerCableInfosSingle)
		{
			dictBuildPowerCableInfoSingle.Add(GetPCKey(cableInfo.TerrainBlock, cableInfo.DirectionType), cableInfo);
		}
		for (int i = 0; i < buildPowerCableInfosSingle.Count; i++)
		{
			// The element is copied out, updated through ref and written back by index, so the
			// change reaches the list even when the info type is a value type.
			BuildPowerCableInfoSingle cableInfo = buildPowerCableInfosSingle[i];
			RecaluclateBuildPowerCableInfoSingleBuildMode(ref cableInfo, bFake);
			buildPowerCableInfosSingle[i] = cableInfo;
		}
	}
}
