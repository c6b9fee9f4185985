/*
 * Validates and applies requests to create, extend or remove ground zones of three kinds (items,
 * plants, trade) over sets of terrain blocks, and keeps the live zones in two lists that every
 * lookup scans. A request is first checked block by block: each entry gets an IsValid flag and a
 * preview colour. The server runs that check on its own reusable copy, time-stamps the request and
 * then executes it; the client executes what it receives. Execution builds, extends or shrinks
 * zone objects, destroys zones that become empty, and then rebuilds terrain meshes and refreshes
 * the zone panel. Trade zones are TerrainZoneItems objects and live in the items list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TerrainZoneManager : MonoBehaviour 
{
	// References
	[SerializeField]
	public UnityEngine.GameObject PrefabTerrainZoneItems;
	[SerializeField]
	public UnityEngine.GameObject PrefabTerrainZonePlants;
	[SerializeField]
	public UnityEngine.GameObject PrefabTerrainZoneTrade;

	/// <summary>
	/// Trade zones are added here too, so every items-list scan also covers them. The items list is
	/// always scanned before the plants list, which sets lookup priority.
	/// </summary>
	public List<TerrainZoneItems> TerrainZonesItems = new List<TerrainZoneItems> (128);
	public List<TerrainZonePlants> TerrainZonesPlants = new List<TerrainZonePlants> (128);

	// privates
	private BuildTerrainZoneInfoTotal BuildTerrainZoneInfoTotalSERVERCHECK = new BuildTerrainZoneInfoTotal ();
	/// <summary>
	/// Scratch list of resolved blocks shared by create, extend and remove; each of them clears it
	/// first.
	/// </summary>
	private List<TerrainBlock> terrainBlocksNTS = new List<TerrainBlock> ();
	/// <summary>
	/// Scratch set of shrunk zones for RemoveTerrainZone; it is cleared at the start of every
	/// remove.
	/// </summary>
	private List<TerrainZone> terrainZonesToRecaulculate = new List<TerrainZone> ();

	public void Init()
	{
	}

	/// <summary>
	/// Validates a request for a brand-new zone, so each block is judged on its own with no size
	/// limit. Green marks a usable block and red one that is not.
	/// </summary>
	public void CheckCreateTerrainZoneItemsValid( BuildTerrainZoneInfoTotal buildTerrainZoneInfoTotal )
	{
		for ( int i = 0; i < buildTerrainZoneInfoTotal.BuildTerrainZoneInfosSingle.Count; i++ )
		{
			BuildTerrainZoneInfoSingle single = buildTerrainZoneInfoTotal.BuildTerrainZoneInfosSingle[i];
			single.IsValid = IsTerrainBlockValidForItemZone( single.TerrainBlock, buildTerrainZoneInfoTotal.OwnerID );
			single.Color = ( single.IsValid ) ? MainManager.Constants.COLOR_PLAYER_CREATE_GREEN : MainManager.Constants.COLOR_PLAYER_CREATE_RED;
			// The entry is copied out, changed and stored back at its index; that store is what
			// carries the change into the list if the element is a value type.
			buildTerrainZoneInfoTotal.BuildTerrainZoneInfosSingle[i] = single;
		}
	}

	/// <summary>
	/// Validates extending an existing zone. A block passes only if the zone exists and belongs to
	/// the requester, the block passes the item-zone test, and the zone's tile count plus the new
	/// blocks accepted so far is still below the limit.
	/// </summary>
	public void CheckExtendTerrainZoneItemsValid( BuildTerrainZoneInfoTotal buildTerrainZoneInfoTotal )
	{
		// Zone to extend
		TerrainZoneItems zoneToExtend = NTIdentityManager.GetObjectAs<TerrainZoneItems>( buildTerrainZoneInfoTotal.NTIdentityIDTerrainZone );

		// Has owner or null
		bool hasOwnerDontNeedToMine = zoneToExtend == null ? true : zoneToExtend.NTIdentity.OwnerID == buildTerrainZoneInfoTotal.OwnerID;

		// Tiles in zoneToExtend
		int idleAmountTiles = zoneToExtend == null ? 0 : zoneToExtend.TerrainBlockZoneAreaDict.Count;
		// Counts only accepted blocks, so rejected blocks do not use up the limit.
		int currentNewTilesValid = 0;

		for ( int i = 0; i < buildTerrainZoneInfoTotal.BuildTerrainZoneInfosSingle.Count; i++ )
		{
			BuildTerrainZoneInfoSingle single = buildTerrainZoneInfoTotal.BuildTerrainZoneInfosSingle[i];
			// With a zone of 10 tiles and a limit of 12, the first two usable blocks pass; the
			// third fails because 2 + 10 is not below 12. When the zone is not found, zoneToExtend
			// != null fails, so every block is invalid.
			single.IsValid = 	hasOwnerDontNeedToMine &&
								IsTerrainBlockValidForItemZone( single.TerrainBlock, buildTerrainZoneInfoTotal.OwnerID ) && 
								zoneToExtend != null &&
								currentNewTilesValid + idleAmountTiles < Settings.MAX_ZONETILES_ITEMS;
			
			// Blocks already in this zone fail the item-zone test because it requires a block with
			// no zone on it. Looking up their slot lets them still show yellow as part of the
			// existing area.
			TerrainZoneItemSlot slot = GetTerrainZoneItemSlotOnTerrainBlock( single.TerrainBlock );
			// Yellow means accepted or already in the zone being extended; everything else is red.
			single.Color = ( ( single.IsValid || ( hasOwnerDontNeedToMine && ( !single.IsValid && slot != null && slot.TerrainZoneItem == zoneToExtend ) ) ) ) ? MainManager.Constants.COLOR_PLAYER_CREATE_YELLOW : MainManager.Constants.COLOR_PLAYER_CREATE_RED;
			buildTerrainZoneInfoTotal.BuildTerrainZoneInfosSingle[i] = single;

			if ( single.IsValid )
			{
				currentNewTilesValid++;
			}
		}
	}

	/// <summary>
	/// Marks a block removable when it lies in an items-type zone owned by the requester. Trade
	/// zones are excluded by the type test, so item remove mode cannot clear trade tiles.
	/// </summary>
	public void CheckRemoveTerrainZoneItemsValid( BuildTerrainZoneInfoTotal buildTerrainZoneInfoTotal )
	{
		for ( int i = 0; i < buildTerrainZoneInfoTotal.BuildTerrainZoneInfosSingle.Count; i++ )
		{
			BuildTerrainZoneInfoSingle single = buildTerrainZoneInfoTotal.BuildTerrainZoneInfosSingle[i];
			TerrainZoneItemSlot slot = GetTerrainZoneItemSlotOnTerrainBlock( single.TerrainBlock );
			if ( slot != null && slot.TerrainZoneItem.NTIdentity.OwnerID == buildTerrainZoneInfoTotal.OwnerID && slot.TerrainZoneItem.Type == TerrainZone.TYPE.ITEMS )
			{
				single.IsValid = true;
			}
			single.Color = ( single.IsValid ) ? MainManager.Constants.COLOR_PLAYER_CREATE_GREEN : MainManager.Constants.COLOR_PLAYER_CREATE_RED;
			buildTerrainZoneInfoTotal.BuildTerrainZoneInfosSingle[i] = single;
		}
	}

	/// <summary>
	/// Same test as the item removal, but only tiles of trade-type zones owned by the requester
	/// qualify.
	/// </summary>
	public void CheckRemoveTerrainZoneTradeValid( BuildTerrainZoneInfoTotal buildTerrainZoneInfoTotal )
	{
		for ( int i = 0; i < buildTerrainZoneInfoTotal.BuildTerrainZoneInfosSingle.Count; i++ )
		{
			BuildTerrainZoneInfoSingle single = buildTerrainZoneInfoTotal.BuildTerrainZoneInfosSingle[i];
			TerrainZoneItemSlot slot = GetTerrainZoneItemSlotOnTerrainBlock( single.TerrainBlock );
			if ( slot != null && slot.TerrainZoneItem.NTIdentity.OwnerID == buildTerrainZoneInfoTotal.OwnerID && slot.TerrainZoneItem.Type == TerrainZone.TYPE.TRADE )
			{
				single.IsValid = true;
			}
			single.Color = ( single.IsValid ) ? MainManager.Constants.COLOR_PLAYER_CREATE_GREEN : MainManager.Constants.COLOR_PLAYER_CREATE_RED;
			buildTerrainZoneInfoTotal.BuildTerrainZoneInfosSingle[i] = single;
		}
	}

	/// <summary>
	/// New plant zones use the plant test per block, with no ownership or size limit.
	/// </summary>
	public void CheckCreateTerrainZonePlantsValid( BuildTerrainZoneInfoTotal buildTerrainZoneInfoTotal )
	{
		for ( int i = 0; i < buildTerrainZoneInfoTotal.BuildTerrainZoneInfosSingle.Count; i++ )
		{
			BuildTerrainZoneInfoSingle single = buildTerrainZoneInfoTotal.BuildTerrainZoneInfosSingle[i];
			single.IsValid = IsTerrainBlockValidForPlantZone( single.TerrainBlock );
			single.Color = ( single.IsValid ) ? MainManager.Constants.COLOR_PLAYER_CREATE_GREEN : MainManager.Constants.COLOR_PLAYER_CREATE_RED;
			buildTerrainZoneInfoTotal.BuildTerrainZoneInfosSingle[i] = single;
		}
	}

	/// <summary>
	/// Follows the item extend logic: ownership, the per-block plant test, the zone's existence,
	/// and a running count of accepted blocks against the tile limit. Blocks already in this plant
	/// zone turn yellow without being counted.
	/// </summary>
	public void CheckExtendTerrainZonePlantsValid( BuildTerrainZoneInfoTotal buildTerrainZoneInfoTotal )
	{
		TerrainZonePlants zoneToExtend = NTIdentityManager.GetObjectAs<TerrainZonePlants>( buildTerrainZoneInfoTotal.NTIdentityIDTerrainZone );
		bool hasOwnerDontNeedToMine = zoneToExtend == null ? true :  zoneToExtend.NTIdentity.OwnerID == buildTerrainZoneInfoTotal.OwnerID;
		int idleAmountTiles = zoneToExtend == null ? 0 : zoneToExtend.TerrainBlockZoneAreaDict.Count;
		int currentNewTilesValid = 0;
		for ( int i = 0; i < buildTerrainZoneInfoTotal.BuildTerrainZoneInfosSingle.Count; i++ )
		{
			BuildTerrainZoneInfoSingle single = buildTerrainZoneInfoTotal.BuildTerrainZoneInfosSingle[i];
			single.IsValid = hasOwnerDontNeedToMine && IsTerrainBlockValidForPlantZone( single.TerrainBlock ) && zoneToExtend != null && zoneToExtend != null && currentNewTilesValid + idleAmountTiles < Settings.MAX_ZONETILES_ITEMS; 

			TerrainZonePlantSlot slot = GetTerrainZonePlantSlotOnTerrainBlock( single.TerrainBlock );
			single.Color = ( ( single.IsValid || ( hasOwnerDontNeedToMine && ( !single.IsValid && slot != null && slot.TerrainZonePlants == zoneToExtend ) ) ) ) ?  MainManager.Constants.COLOR_PLAYER_CREATE_YELLOW : MainManager.Constants.COLOR_PLAYER_CREATE_RED;
			buildTerrainZoneInfoTotal.BuildTerrainZoneInfosSingle[i] = single;

			if ( single.IsValid )
			{
				currentNewTilesValid++;
			}
		}

	}

	/// <summary>
	/// A block qualifies when it lies in a plant zone owned by the requester; plant zones are not
	/// split by type.
	/// </summary>
	public void CheckRemoveTerrainZonePlantsValid( BuildTerrainZoneInfoTotal buildTerrainZoneInfoTotal )
	{
		for ( int i = 0; i < buildTerrainZoneInfoTotal.BuildTerrainZoneInfosSingle.Count; i++ )
		{
			BuildTerrainZoneInfoSingle single = buildTerrainZoneInfoTotal.BuildTerrainZoneInfosSingle[i];
			TerrainZonePlantSlot slot = GetTerrainZonePlantSlotOnTerrainBlock( single.TerrainBlock );
			if ( slot != null && slot.TerrainZonePlants.NTIdentity.OwnerID == buildTerrainZoneInfoTotal.OwnerID )
			{
				single.IsValid = true;
			}
			single.Color = ( single.IsValid ) ? MainManager.Constants.COLOR_PLAYER_CREATE_GREEN : MainManager.Constants.COLOR_PLAYER_CREATE_RED;
			buildTerrainZoneInfoTotal.BuildTerrainZoneInfosSingle[i] = single;
		}
	}

	/// <summary>
	/// Sends the request to the check for its type and mode. Trade reuses the item create and
	/// extend checks and has its own remove check; an unknown type leaves the entries untouched.
	/// </summary>
	public void CheckBuildTerrainZoneInfoTotal( BuildTerrainZoneInfoTotal b )
	{
		if ( b.Type == TerrainZone.TYPE.ITEMS )
		{
			if ( b.CreateMode == PlayerTerrainZoneController.CREATE_MODE.CREATE ) 
			{
				CheckCreateTerrainZoneItemsValid( b );
			}
			if ( b.CreateMode == PlayerTerrainZoneController.CREATE_MODE.EXTEND ) 
			{
				CheckExtendTerrainZoneItemsValid( b );
			}
			if ( b.CreateMode == PlayerTerrainZoneController.CREATE_MODE.REMOVE ) 
			{
				CheckRemoveTerrainZoneItemsValid( b );
			}
		}
		else if ( b.Type == TerrainZone.TYPE.PLANTS )
		{
			if ( b.CreateMode == PlayerTerrainZoneController.CREATE_MODE.CREATE )
			{
				CheckCreateTerrainZonePlantsValid( b );
			}
			if ( b.CreateMode == PlayerTerrainZoneController.CREATE_MODE.EXTEND )
			{
				CheckExtendTerrainZonePlantsValid( b );
			}
			if ( b.CreateMode == PlayerTerrainZoneController.CREATE_MODE.REMOVE )
			{
				CheckRemoveTerrainZonePlantsValid( b );
			}
		}
		else if ( b.Type == TerrainZone.TYPE.TRADE )
		{
			if ( b.CreateMode == PlayerTerrainZoneController.CREATE_MODE.CREATE ) 
			{
				CheckCreateTerrainZoneItemsValid( b );
			}
			if ( b.CreateMode == PlayerTerrainZoneController.CREATE_MODE.EXTEND ) 
			{
				CheckExtendTerrainZoneItemsValid( b );
			}
			if ( b.CreateMode == PlayerTerrainZoneController.CREATE_MODE.REMOVE ) 
			{
				CheckRemoveTerrainZoneTradeValid( b );
			}
		}
	}

	/// <summary>
	/// Rules out a block when an item container, a build component on the block, or a build
	/// component on the block above it belongs to another owner. It also rules out furniture,
	/// path-only and animal-cage connectors above the block. Only then does it require an existing
	/// block with a nav level, inside the border and not already in any zone.
	/// </summary>
	bool IsTerrainBlockValidForItemZone( TerrainBlock terrainBlock, int ownerID )
	{
		ItemContainer itemContainerHere = MainManager.ItemContainerManager.GetItemContainerAtTerrainBlock( terrainBlock );

		if ( itemContainerHere != null && itemContainerHere.NTIdentity.OwnerID != ownerID )
		{
			return false;
		}

		BuildComponentBase bcForFenceLike = MainManager.TerrainBlockInfoDataBase.GetEntryAsType<BuildComponentBase>( terrainBlock );

		if ( bcForFenceLike != null && bcForFenceLike.NTIdentity.OwnerID != ownerID )
		{
			return false;
		}

		// The block above is checked as well, so anything standing on the tile blocks it.
		BuildComponentBase bcForPerson = MainManager.TerrainBlockInfoDataBase.GetEntryAsType<BuildComponentBase>( TF.TerrainBlockTopBlock( terrainBlock ) );
		if ( bcForPerson != null && bcForPerson.NTIdentity.OwnerID != ownerID )
		{
			return false;
		}

		BuildComponentBase.CONNECTOR_TYPE connectorType = MainManager.TerrainBlockInfoDataBase.IsConnectorTerrainBlock( TF.TerrainBlockTopBlock( terrainBlock ), null );
		if ( connectorType == BuildComponentBase.CONNECTOR_TYPE.FURNITURE || connectorType == BuildComponentBase.CONNECTOR_TYPE.PATH_ONLY || connectorType == BuildComponentBase.CONNECTOR_TYPE.ANIMAL_CAGE )
		{
			return false;
		}

		return 	terrainBlock != null && 
				terrainBlock.TerrainNavLevel != null &&
				!TF.IsOutSideBorder( terrainBlock.TerrainBlockIndex ) &&
				MainManager.TerrainZoneManager.GetTerrainZoneOnTerrainBlock( terrainBlock ) == null;
	}

	/// <summary>
	/// Plant tiles need an active growable block with a nav level, inside the border and free of
	/// any zone. Any build component on the block or above it disqualifies the tile, whoever owns
	/// it.
	/// </summary>
	bool IsTerrainBlockValidForPlantZone( TerrainBlock terrainBlock )
	{
		BuildComponentBase bcForFurniture = MainManager.TerrainBlockInfoDataBase.GetEntryAsType<BuildComponentBase>( terrainBlock );
		BuildComponentBase bcForPerson = MainManager.TerrainBlockInfoDataBase.GetEntryAsType<BuildComponentBase>( TF.TerrainBlockTopBlock( terrainBlock ) );

		  
		return 	terrainBlock != null && 
				terrainBlock.TerrainNavLevel != null &&
				terrainBlock.IsActive &&
				terrainBlock.TerrainBlockTypeInfo.IsGrowBlock && 
				MainManager.TerrainZoneManager.GetTerrainZoneOnTerrainBlock( terrainBlock ) == null &&
				!TF.IsOutSideBorder( terrainBlock.TerrainBlockIndex ) &&
				bcForFurniture == null && 
				bcForPerson == null;
	}


	/// <summary>
	/// Loads the wire request into the shared check object, runs the checks and converts the result
	/// back, so the caller's nts comes back carrying the per-block results.
	/// </summary>
	public void CheckTerrainZoneValid( ref NTS_TerrainZoneInfoTotal nts )
	{
		NTS_TerrainZoneInfoTotal.CopyTo( BuildTerrainZoneInfoTotalSERVERCHECK, nts );
		CheckBuildTerrainZoneInfoTotal( BuildTerrainZoneInfoTotalSERVERCHECK );
		nts = NTS_TerrainZoneInfoTotal.ConvertFrom( BuildTerrainZoneInfoTotalSERVERCHECK );
	}

    /// <summary>
    /// The server order matters: validate, stamp the game time, apply, and then re-check NPC jobs,
    /// because changed zones can make existing jobs invalid.
    /// </summary>
    public void ExecuteNTSTerrainZoneServer( ref NTS_TerrainZoneInfoTotal nts )
	{
		NTS_TerrainZoneInfoTotal.CopyTo( BuildTerrainZoneInfoTotalSERVERCHECK, nts );
		// The debug owner is swapped in before the checks, so the ownership tests run against the
		// fake ID.
		if ( DebugSettings.IS_FAKE_OWNER_ID_BUILD )
		{
			BuildTerrainZoneInfoTotalSERVERCHECK.OwnerID = DebugSettings.FAKE_OWNER_ID;
		}
		CheckBuildTerrainZoneInfoTotal( BuildTerrainZoneInfoTotalSERVERCHECK );
		nts = NTS_TerrainZoneInfoTotal.ConvertFrom( BuildTerrainZoneInfoTotalSERVERCHECK );

		// The stamp is set after conversion; set earlier, ConvertFrom would replace the struct and
		// lose it.
		nts.TimeStamp = NTTimeManager.NTTimeGame;
		ExecuteNTSTerrainZone( ref nts );
		NpcJobManager.CheckAllJobsValidServer();
		NpcJobManager.ExecuteNpcJobFinishControllerServer();
	}

	/// <summary>
	/// The client applies the request as given, with no checks and no new time stamp.
	/// </summary>
	public void ExecuteNTSTerrainZoneClient( ref NTS_TerrainZoneInfoTotal nts )
	{
		ExecuteNTSTerrainZone( ref nts );
	}

	/// <summary>
	/// All three types call the same create, extend and remove routines, which tell the types apart
	/// themselves. The mesh rebuild and the panel refresh run after every request, even when
	/// nothing changed.
	/// </summary>
	void ExecuteNTSTerrainZone( ref NTS_TerrainZoneInfoTotal nts )
	{
		if ( nts.Type == TerrainZone.TYPE.ITEMS )
		{
			if ( nts.CreateMode == PlayerTerrainZoneController.CREATE_MODE.CREATE )
			{
				CreateTerrainZone( ref nts );
			}
			if ( nts.CreateMode == PlayerTerrainZoneController.CREATE_MODE.EXTEND )
			{
				ExtendTerrainZone( ref nts );
			}
			if( nts.CreateMode == PlayerTerrainZoneController.CREATE_MODE.REMOVE )
			{
				RemoveTerrainZoneHere( ref nts );
			}
		}
		else if ( nts.Type == TerrainZone.TYPE.PLANTS )
		{
			if ( nts.CreateMode == PlayerTerrainZoneController.CREATE_MODE.CREATE )
			{
				CreateTerrainZone( ref nts );
			}
			if ( nts.CreateMode == PlayerTerrainZoneController.CREATE_MODE.EXTEND )
			{
				ExtendTerrainZone( ref nts );
			}
			if( nts.CreateMode == PlayerTerrainZoneController.CREATE_MODE.REMOVE )
			{
				RemoveTerrainZoneHere( ref nts );
			}
		}
		else if ( nts.Type == TerrainZone.TYPE.TRADE )
		{
			if ( nts.CreateMode == PlayerTerrainZoneController.CREATE_MODE.CREATE )
			{
				CreateTerrainZone( ref nts );
			}
			if ( nts.CreateMode == PlayerTerrainZoneController.CREATE_MODE.EXTEND )
			{
				ExtendTerrainZone( ref nts );
			}
			if( nts.CreateMode == PlayerTerrainZoneController.CREATE_MODE.REMOVE )
			{
				RemoveTerrainZoneHere( ref nts );
			}
		}
		// Rebuilds terrain chunks affected by the slot changes made above.
		TerrainMeshChunkRecreator.ExecuteTerrainChunkRecreation();
		MainManager.UIManager.UIPriorityStatsPanelScript.TryUpdateZonesAll();
	}

	/// <summary>
	/// Resolves every block index and strips its grass component, then finds the zone by network ID
	/// as the type the request names and extends it. When the zone no longer exists it returns and
	/// leaves it unchanged, although the grass has already been removed by then.
	/// </summary>
	void ExtendTerrainZone( ref NTS_TerrainZoneInfoTotal nts )
	{
		// List
		terrainBlocksNTS.Clear();
		foreach ( int terrainBlockIndex in nts.TerrainBlockIndices )
		{
			TerrainBlock tb = NTIdentityManager.GetObjectOfType<TerrainBlock>( terrainBlockIndex );
			TerrainGrassManager.TryRemoveTerrainGrassBuildComponent( tb );
			terrainBlocksNTS.Add( tb );
		}

		// Get terrainzone and check
		if ( nts.Type == TerrainZone.TYPE.ITEMS )
		{
			TerrainZoneItems terrainZone = NTIdentityManager.GetObjectAs<TerrainZoneItems>( nts.NTIdentidyID );
			if ( terrainZone == null )
			{
				return;
			}

			// Extend
			terrainZone.Extend( terrainBlocksNTS, nts.TimeStamp );
		}

		// Get terrainzone and check
		if ( nts.Type == TerrainZone.TYPE.PLANTS )
		{
			TerrainZonePlants terrainZone = NTIdentityManager.GetObjectAs<TerrainZonePlants>( nts.NTIdentidyID );
			if ( terrainZone == null )
			{
				return;
			}

			// Extend
			terrainZone.Extend( terrainBlocksNTS, nts.TimeStamp );
		}
		
		// Get terrainzone and check
		if ( nts.Type == TerrainZone.TYPE.TRADE )
		{
			// Trade zones are looked up as TerrainZoneItems, the component their prefab carries.
			TerrainZoneItems terrainZone = NTIdentityManager.GetObjectAs<TerrainZoneItems>( nts.NTIdentidyID );
			if ( terrainZone == null )
			{
				return;
			}

			// Extend
			terrainZone.Extend( terrainBlocksNTS, nts.TimeStamp );
		}
	}

	/// <summary>
	/// Public entry that leads into the same removal as the internal mode dispatch.
	/// </summary>
	public void BSMRemoveTerrainZone( ref NTS_TerrainZoneInfoTotal nts )
	{
		RemoveTerrainZone( ref nts );
	}

	void RemoveTerrainZoneHere( ref NTS_TerrainZoneInfoTotal nts )
	{
		RemoveTerrainZone( ref nts );
	}

	/// <summary>
	/// Removes each listed block from whatever zone holds it, puts its grass back, and destroys any
	/// zone left with no tiles. Zones that keep tiles are collected once and get a single mesh
	/// rebuild at the end, not one rebuild per block.
	/// </summary>
	void RemoveTerrainZone( ref NTS_TerrainZoneInfoTotal nts )
	{
		// An empty request changes nothing and skips the mesh pass.
		if ( nts.TerrainBlockIndices.Length == 0 )
		{
			return;
		}

		// List
		terrainBlocksNTS.Clear();
		foreach ( int terrainBlockIndex in nts.TerrainBlockIndices )
		{
			TerrainBlock tb = NTIdentityManager.GetObjectOfType<TerrainBlock>( terrainBlockIndex );
			terrainBlocksNTS.Add( tb );
		}

		// Remove zone meshes  
		terrainZonesToRecaulculate.Clear();
		foreach( TerrainBlock tbRemove in terrainBlocksNTS )
		{
			// A block may lie in no zone or in a different zone than its neighbours, so each block
			// is looked up on its own; a single request can shrink several zones.
			TerrainZone terrainZone = GetTerrainZoneOnTerrainBlock( tbRemove );
			if ( terrainZone != null  )
			{
				// Remove per current terrainBlock slot
				terrainZone.DestroyTerrainZoneSlot( tbRemove, nts.TimeStamp );	

				// Add grass component
				TerrainGrassManager.TryAddTerrainGrassBuildComponent( tbRemove );

				// Desotry or recalc mesh
				if ( terrainZone.TerrainBlockZoneAreaDict.Count == 0 )
				{
					DestroyTerrainZone( terrainZone, nts.TimeStamp );
				}
				else
				{
					// The Contains check keeps each zone to one rebuild, however many of its
					// blocks are removed.
					if ( !terrainZonesToRecaulculate.Contains( terrainZone ) )
					{
						terrainZonesToRecaulculate.Add( terrainZone );
					}
				}
			}
		}

		// Recalculate mesh
		foreach ( TerrainZone terrainZone in terrainZonesToRecaulculate )
		{
			// A zone can be queued by one block and then emptied and destroyed by a later block in
			// the same request. Take a 3-tile zone with all 3 removed: it is queued after the
			// first removal and destroyed on the third, so this check skips it.
			if ( !terrainZone.IsDestroyed )
			{
				terrainZone.RecalculateMeshAndIds();
			}
		}
	}

	/// <summary>
	/// Tears down the zone's contents, flags it destroyed, logs it, drops it from its list, frees
	/// its network identity and destroys the object. The type is matched exactly, so trade zones
	/// take the items branch.
	/// </summary>
	void DestroyTerrainZone( TerrainZone terrainZone, long timeStamp )
	{
		terrainZone.DestroyTerrainZone( timeStamp );
		// prevent setting it as destroyed after a player has been destroyed this zone but tried to access it
		terrainZone.IsDestroyed = true;

		if ( terrainZone.GetType() == typeof( TerrainZoneItems ) )
		{
			Log.Writeln( Log.INFO, "ItemZone destroyed. ID: " + terrainZone.NTIdentity.ID );
			TerrainZonesItems.Remove( ( TerrainZoneItems )terrainZone );
			NTIdentityManager.DestroyNTIdentity( terrainZone.NTIdentity );
			// DestroyImmediate removes the object at once instead of at the end of the frame, so
			// later code in the same call no longer finds it.
			GameObject.DestroyImmediate( terrainZone.gameObject );
		}

		if ( terrainZone.GetType() == typeof( TerrainZonePlants ) )
		{
			Log.Writeln( Log.INFO, "PlantZone destroyed. ID: " + terrainZone.NTIdentity.ID );
			TerrainZonesPlants.Remove( ( TerrainZonePlants )terrainZone );
			NTIdentityManager.DestroyNTIdentity( terrainZone.NTIdentity );
			GameObject.DestroyImmediate( terrainZone.gameObject );
		}
	}

	/// <summary>
	/// Builds a zone of the requested type from the listed blocks and registers it; it returns null
	/// for an empty request or an unknown type. Grass is stripped from every block first, for all
	/// types.
	/// </summary>
	TerrainZone CreateTerrainZone( ref NTS_TerrainZoneInfoTotal nts )
	{
		if ( nts.TerrainBlockIndices.Length == 0 )
		{
			return null;
		}

		// List
		terrainBlocksNTS.Clear();
		foreach ( int terrainBlockIndex in nts.TerrainBlockIndices )
		{
			TerrainBlock tb = NTIdentityManager.GetObjectOfType<TerrainBlock>( terrainBlockIndex );
			TerrainGrassManager.TryRemoveTerrainGrassBuildComponent( tb );
			terrainBlocksNTS.Add( tb );
		}

		// Create
		if ( nts.Type == TerrainZone.TYPE.ITEMS )
		{
			GameObject terrainZoneObj = GameObject.Instantiate( PrefabTerrainZoneItems, this.transform );
			TerrainZoneItems terrainZone = terrainZoneObj.GetComponent<TerrainZoneItems>();
			terrainZone.Type = nts.Type;
			// nts.NTIdentidyID is passed by reference, so creating the identity can write the
			// zone's network ID back into the request.
			NTIdentityManager.CreateNTId_SC ( ref terrainZone.NTIdentity, terrainZone, nts.OwnerID, ref nts.NTIdentidyID );
			terrainZone.KeyTitle = "default_title_itemzone";
			// The counter is post-incremented, so the name uses its current value and the next
			// zone gets one more. Items, plants and trade zones each keep their own counter.
			terrainZone.Name = LanguageManager.GetEntry( "default_title_itemzone" ) + TerrainZoneItems.SID_ITEMZONE++;
			terrainZone.gameObject.name = terrainZone.Name;
			// The zone's look comes from the owner's material set, so zones of different owners
			// can render differently.
			terrainZone.TerrainZoneMeshInfo.SetUpFromTerrainZoneMaterialInfo( AIPlayerManager.GetGeneralMaterials( nts.OwnerID ).TerrainZoneMaterialInfoItems );
			terrainZone.Init( terrainBlocksNTS, nts.TimeStamp );

			TerrainZonesItems.Add( terrainZone );
			return terrainZone; 
		}
		else if ( nts.Type == TerrainZone.TYPE.PLANTS )
		{
			GameObject terrainZoneObj = GameObject.Instantiate( PrefabTerrainZonePlants, this.transform );
			TerrainZonePlants terrainZone = terrainZoneObj.GetComponent<TerrainZonePlants>();
			terrainZone.Type = nts.Type;
			NTIdentityManager.CreateNTId_SC ( ref terrainZone.NTIdentity, terrainZone, nts.OwnerID, ref nts.NTIdentidyID );
			terrainZone.KeyTitle = "default_title_plantzone";
			terrainZone.Name = LanguageManager.GetEntry( "default_title_plantzone" ) + TerrainZonePlants.SID++;
			terrainZone.gameObject.name = terrainZone.Name;
			terrainZone.TerrainZoneMeshInfo.SetUpFromTerrainZoneMaterialInfo( AIPlayerManager.GetGeneralMaterials( nts.OwnerID ).TerrainZoneMaterialInfoPlants ); 
			terrainZone.Init( terrainBlocksNTS, nts.TimeStamp );

			TerrainZonesPlants.Add( terrainZone );
			return terrainZone; 
		}
		else if ( nts.Type == TerrainZone.TYPE.TRADE )
		{
			GameObject terrainZoneObj = GameObject.Instantiate( PrefabTerrainZoneTrade, this.transform );
			TerrainZoneItems terrainZone = terrainZoneObj.GetComponent<TerrainZoneItems>();
			terrainZone.Type = nts.Type;
			NTIdentityManager.CreateNTId_SC ( ref terrainZone.NTIdentity, terrainZone, nts.OwnerID, ref nts.NTIdentidyID );
			terrainZone.KeyTitle = "default_title_tradezone";
			terrainZone.Name = LanguageManager.GetEntry( "default_title_tradezone" ) + TerrainZoneItems.SID_TRADEZONE++;
			terrainZone.gameObject.name = terrainZone.Name;
			terrainZone.TerrainZoneMeshInfo.SetUpFromTerrainZoneMaterialInfo( AIPlayerManager.GetGeneralMaterials( nts.OwnerID ).TerrainZoneMaterialInfoTrade );
			terrainZone.Init( terrainBlocksNTS, nts.TimeStamp );

			TerrainZonesItems.Add( terrainZone );
			return terrainZone; 
		}
		return null;
	}

	/// <summary>
	/// Rebuilds an item or trade zone from save data and returns null for any other type. Load runs
	/// before the material setup, because the owner ID used to pick the materials comes from the
	/// loaded identity.
	/// </summary>
	public TerrainZoneItems LoadTerrainZoneItem( SaveTerrainZoneItem save )
	{
		if ( save.Type == TerrainZone.TYPE.ITEMS )
		{
			GameObject terrainZoneObj = GameObject.Instantiate( PrefabTerrainZoneItems, this.transform );
			TerrainZoneItems terrainZone = terrainZoneObj.GetComponent<TerrainZoneItems>();
			terrainZone.Load( save );
			terrainZone.gameObject.name = terrainZone.Name;
			terrainZone.TerrainZoneMeshInfo.SetUpFromTerrainZoneMaterialInfo( AIPlayerManager.GetGeneralMaterials( terrainZone.NTIdentity.OwnerID ).TerrainZoneMaterialInfoItems );
			TerrainZonesItems.Add( terrainZone );
			return terrainZone;
		}
		else if ( save.Type == TerrainZone.TYPE.TRADE )
		{
			GameObject terrainZoneObj = GameObject.Instantiate( PrefabTerrainZoneTrade, this.transform );
			TerrainZoneItems terrainZone = terrainZoneObj.GetComponent<TerrainZoneItems>();
			terrainZone.Load( save );
			terrainZone.gameObject.name = terrainZone.Name;
			terrainZone.TerrainZoneMeshInfo.SetUpFromTerrainZoneMaterialInfo( AIPlayerManager.GetGeneralMaterials( terrainZone.NTIdentity.OwnerID ).TerrainZoneMaterialInfoTrade );
			TerrainZonesItems.Add( terrainZone );
			return terrainZone;
		}
		return null;
	}

	/// <summary>
	/// Plant saves have no type check; every save passed in becomes a plant zone.
	/// </summary>
	public TerrainZonePlants LoadTerrainZonePlants( SaveTerrainZonePlants save )
	{
		GameObject terrainZoneObj = GameObject.Instantiate( PrefabTerrainZonePlants, this.transform );
		TerrainZonePlants terrainZone = terrainZoneObj.GetComponent<TerrainZonePlants>();
		terrainZone.Load( save );
		terrainZone.gameObject.name = terrainZone.Name;
		terrainZone.TerrainZoneMeshInfo.SetUpFromTerrainZoneMaterialInfo( AIPlayerManager.GetGeneralMaterials( terrainZone.NTIdentity.OwnerID ).TerrainZoneMaterialInfoPlants );
		TerrainZonesPlants.Add( terrainZone );
		return terrainZone;
	}

	/// <summary>
	/// Asks the network layer to destroy a zone. The flag is set before sending, so repeated calls
	/// while a request is already out return early and send nothing more.
	/// </summary>
	public void NTSendDestroyTerrainZoneClient( TerrainZone t )
	{
		if ( t.IsWFSV() )
		{
			return;
		}
		t.SetIsWFSV( true );

		MainManager.NetworkMainManager.NetworkTerrainZoneManager.DestroyTerrainZone( t );
	}

	/// <summary>
	/// Server-side destroy: it stamps the game time and removes the whole zone through the normal
	/// removal path. It then broadcasts a destroy for that one ID and re-checks NPC jobs. An
	/// unknown ID is marked invalid and nothing else happens.
	/// </summary>
	public void NTDestroyTerrainZoneServer( NTS_DestroyByNTIdentityID nts )
	{
		nts.TimeStamp = NTTimeManager.NTTimeGame;
		TerrainZone t = NTIdentityManager.GetObjectAs<TerrainZone>( nts.NTIdentityID );
		if ( t == null )
		{
			nts.NTIdentityID = NTIdentityManager.NT_ID_INVALID;
			return;
		}

		NTDestroyFullTerrainZone( t, nts.TimeStamp );

		// destroy because it's maybe loaded
		NTS_DestroyByNTIdentidyIDs destroyNTSID = new NTS_DestroyByNTIdentidyIDs();
		destroyNTSID.NTIdentidyIDs = new int[ 1 ];
		destroyNTSID.NTIdentidyIDs[ 0 ] = nts.NTIdentityID;
		MainManager.NetworkMainManager.NetworkDestroyManager.SendNTSDestroyByNTIdentidyIDsServer( destroyNTSID );

		NpcJobManager.CheckAllJobsValidServer();
		NpcJobManager.ExecuteNpcJobFinishControllerServer();						
	}

	public void NTDestroyTerrainZoneClient( TerrainZone terrainZone, long timeStamp )
	{
		NTDestroyFullTerrainZone( terrainZone, timeStamp ); 
	}

	/// <summary>
	/// Builds a remove request listing every tile of the zone and runs it through the shared
	/// execution path, so grass, meshes and the UI are handled as for a normal removal. Removing
	/// all tiles leaves the zone empty, and that destroys it.
	/// </summary>
	void NTDestroyFullTerrainZone( TerrainZone terrainZone, long timeStamp )
	{
		NTS_TerrainZoneInfoTotal nts = new NTS_TerrainZoneInfoTotal();
		// The array is sized to the tile count, and the loop fills one slot per dictionary entry.
		nts.TerrainBlockIndices = new int[terrainZone.TerrainBlockZoneAreaDict.Count];
		nts.TimeStamp = timeStamp;
		nts.CreateMode = PlayerTerrainZoneController.CREATE_MODE.REMOVE;
		nts.Type = terrainZone.Type;

		int i = 0;
		foreach ( KeyValuePair<TerrainBlock,TerrainZoneSlot> pair in terrainZone.TerrainBlockZoneAreaDict )
		{
			nts.TerrainBlockIndices[i] = NTIdentityManager.GetTerrainBlockNTID( pair.Key );
			i++;
		}
		// The dictionary is fully read before removal starts, so the slot removals do not change
		// it during the enumeration above.
		ExecuteNTSTerrainZone( ref nts );
		return;
	}

	/// <summary>
	/// Items and trade slots are looked up before plant slots; a block found in both kinds of list
	/// would report the items slot.
	/// </summary>
	public TerrainZoneSlot GetAnyTerrainZoneSlotOnTerrainBlock( TerrainBlock terrainBlock )
	{
		TerrainZoneSlot s = GetTerrainZoneItemSlotOnTerrainBlock( terrainBlock );
		if ( s == null )
		{
			s = GetTerrainZonePlantSlotOnTerrainBlock( terrainBlock );
		}
		return s;
	}

	/// <summary>
	/// Linear scan over every zone; the first zone whose area contains the block wins. A null block
	/// gives null.
	/// </summary>
	public TerrainZoneItemSlot GetTerrainZoneItemSlotOnTerrainBlock( TerrainBlock terrainBlock )
	{
		if ( terrainBlock == null )
		{
			return null;
		}
		foreach ( TerrainZoneItems ti in TerrainZonesItems )
		{
			if ( ti.TerrainBlockZoneAreaDict.ContainsKey( terrainBlock ) )
			{
				return ( TerrainZoneItemSlot)ti.TerrainBlockZoneAreaDict[terrainBlock];
			}
		}
		return null;
	}

	public TerrainZonePlantSlot GetTerrainZonePlantSlotOnTerrainBlock( TerrainBlock terrainBlock )
	{
		if ( terrainBlock == null )
		{
			return null;
		}
		foreach ( TerrainZonePlants tp in TerrainZonesPlants )
		{
			if ( tp.TerrainBlockZoneAreaDict.ContainsKey( terrainBlock ) )
			{
				return ( TerrainZonePlantSlot )tp.TerrainBlockZoneAreaDict[terrainBlock];
			}
		}
		return null;
	}

	/// <summary>
	/// Returns the zone on the block only when it is of type T, and default(T) otherwise, which is
	/// null for class types.
	/// </summary>
	public T GetTerrainZoneOnTerrainBlock<T>( TerrainBlock terrainBlock )
	{
		TerrainZone t = GetTerrainZoneOnTerrainBlock( terrainBlock );
		if ( t is T )
		{
			return ( T )( object )t;
		}
		return default( T );
	}	

	/// <summary>
	/// The items list is searched before the plants list, and null is returned when no zone covers
	/// the block.
	/// </summary>
	public TerrainZone GetTerrainZoneOnTerrainBlock( TerrainBlock terrainBlock )
	{
		if ( terrainBlock == null )
		{
			return null;
		}
		foreach ( TerrainZoneItems ti in TerrainZonesItems )
		{
			if ( ti.TerrainBlockZoneAreaDict.ContainsKey( terrainBlock ) )
			{
				return ti;
			}
		}
		foreach ( TerrainZonePlants tp in TerrainZonesPlants )
		{
			if ( tp.TerrainBlockZoneAreaDict.ContainsKey( terrainBlock ) )
			{
				return tp;
			}
		}
		return null;
	}

	public void SetAllTerrainZonesSelectedFalse()
	{
		foreach ( TerrainZoneItems t in TerrainZonesItems )
		{
			t.SetSelected( false );
		}
		
		foreach ( TerrainZonePlants t in TerrainZonesPlants )
		{
			t.SetSelected( false );
		}
	}

	public void SetAllTerrainZonesVisible( bool isVisible )
	{
		foreach ( TerrainZoneItems t in TerrainZonesItems )
		{
			t.SetVisible( isVisible );
		}
		
		foreach ( TerrainZonePlants t in TerrainZonesPlants )
		{
			t.SetVisible( isVisible );
		}
	}

	/// <summary>
	/// Looks the zone up first as an items zone and then as a plant zone. An unknown ID leaves
	/// everything unchanged; otherwise the name is applied to the zone, its object, the player's
	/// zone UI and the panel.
	/// </summary>
	public void TrySetTerrainZoneNameFromNTS( NTS_StateUpdateChangeName nts )
	{
		TerrainZone tz = null;
		if ( tz == null )
		{
			tz = NTIdentityManager.GetObjectOfType<TerrainZoneItems>( nts.NTIdentityID );
		}
		if ( tz == null )
		{
			tz = NTIdentityManager.GetObjectOfType<TerrainZonePlants>( nts.NTIdentityID );
		}
		if ( tz == null )
		{
			return;
		}
		tz.Name = nts.FirstName;
		tz.gameObject.name = nts.FirstName;
		MainManager.MainPlayer.PlayerZoneController.TryResetUI( tz );
		MainManager.UIManager.UIPriorityStatsPanelScript.TryUpdateZones( tz );
	}

	/// <summary>
	/// Only the main owner may rename. The name is applied locally first and then queued as a state
	/// update keyed by the zone's network ID.
	/// </summary>
	public void SendSetNewTerrainZoneName( object objectToRename, string name, string none )
	{
		TerrainZone terrainZone = ( TerrainZone )objectToRename;
		if ( !terrainZone.NTIdentity.IsMainOwner() )
		{
			return;
		}

		NTS_StateUpdateChangeName nts;
		nts = new NTS_StateUpdateChangeName();

		nts.NTIdentityID = terrainZone.NTIdentity.ID;
		nts.FirstName = name;
		TrySetTerrainZoneNameFromNTS( nts );
		MainManager.NetworkMainManager.NetworkStateUpdateManager.NTStateUpdateContollerChangeName.AddStateUpdate( terrainZone.NTIdentity.ID, nts );
		MainManager.UIManager.UIPriorityStatsPanelScript.TryUpdateZones( terrainZone );
	}

	public void ResetTransparency()
	{
		foreach ( TerrainZoneItems t in TerrainZonesItems )
		{
			t.ResetTransparency();
		}
		foreach ( TerrainZonePlants tp in TerrainZonesPlants )
		{
			tp.ResetTransparency();
		}
	}

	/// <summary>
	/// Clears every zone and its contents, resets the static items-zone state and empties both
	/// lists. Destroy is deferred to the end of the frame. The lists are cleared after the loops,
	/// because clearing them inside the loops would break the enumeration.
	/// </summary>
	public void DestroyAll()
	{
		foreach ( TerrainZoneItems t in TerrainZonesItems )
		{
			t.DestroyAll();
			GameObject.Destroy( t.gameObject );
		}
		foreach ( TerrainZonePlants tp in TerrainZonesPlants )
		{
			tp.DestroyAll();
			GameObject.Destroy( tp.gameObject );
		}

		TerrainZoneItems.DestroyAllStatic_();

		TerrainZonesItems.Clear();
		TerrainZonesPlants.Clear();
	}

	public class IndexDistanceSort
	{
		public int Index;
		public float Distance;
	}



}
