/*
 * Keeps the terrain plants in the world alive. It spawns them from network spawn messages, ticks
 * their growth and fire each frame, destroys them, and turns plants that have burned or been hit
 * by fire into plants of one fixed item. Spawns on the server build an NTS_TerrainPlantSpawn,
 * apply it locally and send it, and clients apply the same message through
 * NTTerrainPlantSpawnClient. Every spawn and destroy path also flips the ground block between dirt
 * and grass and queues chunk mesh rebuilds. On the server, damaged plants wait in a recover
 * dictionary with expiry timers, and that dictionary is what gets saved and loaded.
 */
using System.Collections.Generic;
using UnityEngine;

public class TerrainPlantManager : MonoBehaviour {
	[SerializeField]
	public GameObject PrefabTerrainPlant;
	[SerializeField]
	public Material MaterialTerrainZonePlantPrepared;
	[SerializeField]
	public List<Mesh> PlantPreparedMeshes = new List<Mesh>();

	/// <summary>
	/// Holds one pending recovery for the save system: the damaged plant and the timer that decides
	/// when it recovers.
	/// </summary>
	private class TerrainPlantRecoverInfo {
		public TerrainPlant TerrainPlant;
		public NTTimerExpire NTTimerExpire = new NTTimerExpire();

		/// <summary>
		/// Resolves the saved identity ID back to a live plant, which may give null. Load in the
		/// outer class drops entries that give null.
		/// </summary>
		public void Load(SaveTerrainPlantsManager.SaveTerrainPlantRecoverInfo save) {
			TerrainPlant = NTIdentityManager.GetObjectAs<TerrainPlant>(save.TerrainPlant);
			NTTimerExpire.Load(save.NTTimerExpire);
		}
		/// <summary>
		/// A missing plant is written as ID -1.
		/// </summary>
		public SaveTerrainPlantsManager.SaveTerrainPlantRecoverInfo Save() {
			return new SaveTerrainPlantsManager.SaveTerrainPlantRecoverInfo() {
				TerrainPlant = TerrainPlant == null ? -1 : TerrainPlant.NTIdentity.ID,
				NTTimerExpire = NTTimerExpire.Save()
			};
		}
	}

	/// <summary>
	/// Rebuilds the list of free-growing plant items from every plant item in the database. The
	/// cast needs every item in that list to be an ItemTerrainPlant, or it throws
	/// InvalidCastException.
	/// </summary>
	public static void Init() {
		ItemTerrainPlantsFreeGrowing.Clear();
		List<Item> items = ItemDataBase.GetAllPlantItemListSL();
		foreach (Item i in items) {
			if (((ItemTerrainPlant)i).PSITerrainPlant.IsFreeGrowing) {
				ItemTerrainPlantsFreeGrowing.Add((ItemTerrainPlant)i);
			}
		}
	}

	/// <summary>
	/// Static, so it is shared by every manager instance. It is only filled by Init.
	/// </summary>
	public static List<ItemTerrainPlant> ItemTerrainPlantsFreeGrowing = new List<ItemTerrainPlant>();

	/// <summary>
	/// The per-frame tick lists. UpdateTerrainPlantManager walks both and removes entries in place.
	/// </summary>
	public static List<TerrainPlant> TerrainPlantsToUpdate = new List<TerrainPlant>();
	public static List<TerrainPlant> TerrainPlantsToUpdateFire = new List<TerrainPlant>();
	/// <summary>
	/// Server-side map of damaged plants to their recovery timers, keyed by plant so that a
	/// repeated hit resets one entry instead of adding another.
	/// </summary>
	private static Dictionary<TerrainPlant, TerrainPlantRecoverInfo> TerrainPlantRecoverInfos = new Dictionary<TerrainPlant, TerrainPlantRecoverInfo>();
	/// <summary>
	/// Cooldown that limits how often the recover scan runs, built with the value 5000.
	/// </summary>
	private static NTTimerCoolDown ntTimerRecoverUpdate = new NTTimerCoolDown(5000L);
	private static List<TerrainChunk3Y> terrainChunksMeshUpdate = new List<TerrainChunk3Y>();
	/// <summary>
	/// One frame of plant work. It ticks growth, ticks fire, rebuilds the plant meshes of touched
	/// chunks, and on the server also sends destroy, burn and recover batches. The four scratch
	/// lists are cleared first because they are static and reused every frame.
	/// </summary>
	public static void UpdateTerrainPlantManager() {
		terrainPlantsToDestroy.Clear();
		terrainPlantsToRecover.Clear();
		terrainPlantsToBurn.Clear();
		terrainChunksMeshUpdate.Clear();
		for (int i = 0; i < TerrainPlantsToUpdate.Count; i++) {
			bool hasDestroyed = TerrainPlantsToUpdate[i].UpdateTerrainPlant();
			// Contains keeps each chunk in the rebuild list only once, even when many plants in it
			// changed this frame.
			if (TerrainPlantsToUpdate[i].IsMeshUpdate && !terrainChunksMeshUpdate.Contains(TerrainPlantsToUpdate[i].TerrainBlock.TerrainChunk3Y)) {
				terrainChunksMeshUpdate.Add(TerrainPlantsToUpdate[i].TerrainBlock.TerrainChunk3Y);
			}
			// A plant that reports itself finished leaves the update list. Only plants whose item
			// is marked burned are also queued for a server destroy. RemoveAt(i--) keeps the index
			// on the element that shifted into slot i.
			if (hasDestroyed) {
				if (TerrainPlantsToUpdate[i].ItemTerrainPlant.PSITerrainPlant.IsBurned) {
					terrainPlantsToDestroy.Add(TerrainPlantsToUpdate[i]);
				}
				TerrainPlantsToUpdate.RemoveAt(i--);
			}
		}
		// At most 41 fire results are taken per frame: the check runs after the increment, so the
		// loop breaks once count reaches 41. Any further plants wait in the list for the next
		// frame.
		int count = 0;
		for (int i = 0; i < TerrainPlantsToUpdateFire.Count; i++) {
			if (TerrainPlantsToUpdateFire[i].UpdateTerrainPLantFire()) {
				terrainPlantsToBurn.Add(TerrainPlantsToUpdateFire[i]);
				TerrainPlantsToUpdateFire.RemoveAt(i--);
				count++;
			}
			if (count > 40) {
				break;
			}
		}
		foreach (TerrainChunk3Y tc in terrainChunksMeshUpdate) {
			tc.ReCreateTerrainPlantsOnly();
		}
		// Clients only tick and rebuild. Destroying, burning and recovering are decided here on
		// the server and reach clients as network messages.
		if (NTSettings.IsServer()) {
			if (terrainPlantsToDestroy.Count != 0) {
				BuildStructureManager.DestroyTerrainPlantsServer(terrainPlantsToDestroy, BuildStructureManager.TYPENORMAL.DEFAULT);
			}
			if (terrainPlantsToBurn.Count != 0) {
				NTBurnTerrainPlantsServer(terrainPlantsToBurn);
			}
			ntTimerRecoverUpdate.Update();
			// Finished timers are collected first and removed from the dictionary in a second
			// loop, because a Dictionary can't be changed while a foreach enumerates it.
			if (ntTimerRecoverUpdate.CheckWithReset()) {
				foreach (KeyValuePair<TerrainPlant, TerrainPlantRecoverInfo> k in TerrainPlantRecoverInfos) {
					if (k.Value.NTTimerExpire.IsFinished()) {
						terrainPlantsToRecover.Add(k.Key);
					}
				}
				foreach (TerrainPlant tp in terrainPlantsToRecover) {
					TerrainPlantRecoverInfos.Remove(tp);
				}
				NTTerrainPlantsRecoverServer(terrainPlantsToRecover);
			}
		}
	}

	/// <summary>
	/// Clears only the two tick lists. The recover dictionary and the free-growing list stay as
	/// they are.
	/// </summary>
	public static void DestroyAll() {
		TerrainPlantsToUpdate.Clear();
		TerrainPlantsToUpdateFire.Clear();
	}

	//BURN

	public static void NTBurnPlants(List<TerrainPlant> terrainPlantsDestroyed, long timeStamp) {
		// Replaces each given plant with a new plant of one fixed item on the same block. It keeps
		// the old Y rotation and carries the grow stage across, clamped to the stage range of the
		// item's first plant object. For example, stage 0 becomes 1, and stage 7 with 4 stages
		// becomes 4.
		ItemTerrainPlant itemTerrainPlant = ItemDataBase.GetItemByID<ItemTerrainPlant>(2160);
		foreach (TerrainPlant tp in terrainPlantsDestroyed) {
			TerrainBlock terrainBlock = tp.TerrainBlock;
			float rotY = tp.YRotation;
			int index = Mathf.Clamp(tp.CurrentGrowStageIndex, 1, itemTerrainPlant.PSITerrainPlant.PSITerrainPlantObjects[0].PSITerrainPlantObjectGrowStages.Count);
			// The old plant is read before this call because DestroyTerrainPlant destroys its
			// GameObject.
			DestroyTerrainPlant(tp, null, timeStamp);
			TerrainPlant terrainPlant = MainManager.TerrainManager.TerrainPlantManager.SpawnPlant(terrainBlock);
			terrainPlant.YRotation = rotY;
			terrainPlant.NTIdentity = NTIdentityManager.CreateNEWNTIdentity(terrainPlant);
			terrainPlant.Init(itemTerrainPlant, terrainBlock, false, 0, timeStamp, index);
			AddTerrainPlant(terrainPlant, terrainBlock);
			// A burned replacement gets an expiry timer of MAX_TREE_DECAY_TIME seconds, converted
			// to milliseconds.
			if (terrainPlant.IsBurned()) {
				terrainPlant.NTTimerExpire.ReInit(timeStamp, (long)(FireManager.MAX_TREE_DECAY_TIME * 1000));
			}
			TerrainZonePlantSlot res = MainManager.TerrainZoneManager.GetTerrainZonePlantSlotOnTerrainBlock(terrainBlock);
			if (res != null) {
				res.NTProgressController.FullReset();
			}
			TrySetUpTerrainPlantGoundAndMesh(terrainPlant, res != null);
			AddTerrainPlantToUpdate(terrainPlant);
		}
	}
	/// <summary>
	/// Static scratch lists filled and cleared by UpdateTerrainPlantManager. DestroyTerrainPlant
	/// also removes plants from terrainPlantsToRecover.
	/// </summary>
	private static List<TerrainPlant> terrainPlantsToRecover = new List<TerrainPlant>();
	private static List<TerrainPlant> terrainPlantsToDestroy = new List<TerrainPlant>();
	private static List<TerrainPlant> terrainPlantsToBurn = new List<TerrainPlant>();

	private static void NTBurnTerrainPlantsServer(List<TerrainPlant> terrainPlantsBurned) {
		BuildStructureManager.DestroyTerrainPlantsServer(terrainPlantsBurned, BuildStructureManager.TYPENORMAL.BURN_PLANTS);
	}
	/// <summary>
	/// Sets the client's identity ID counter from the message before the IDs for the new plants are
	/// created, so they come from that starting value.
	/// </summary>
	public static void NTBurnTerrainPlantsClient(NTS_TerrainPlantsBurnedSpawn nts) {
		NTIdentityManager.SetNTIdentityID_CLIENT(nts.NTIdentiyIDInitCLIENT);
		NTBurnTerrainPlants(nts);
	}
	private static void NTBurnTerrainPlants(NTS_TerrainPlantsBurnedSpawn nts) {
		// TRandom is seeded from the message and restored at the end, so the plant object index
		// picked for each block depends only on the seed and the block order. Rotation and scale
		// use UnityEngine.Random, which this method doesn't seed.
		TRandom.InitState(nts.Seed);
		ItemTerrainPlant itemTerrainPlant = ItemDataBase.GetItemByID<ItemTerrainPlant>(2160);
		List<NTS_TerrainPlantSpawn> initNTS = new List<NTS_TerrainPlantSpawn>();
		for (int i = 0; i < nts.TerrainBlockIDs.Length; i++) {
			TerrainBlock terrainBlock = NTIdentityManager.GetObjectAs<TerrainBlock>(nts.TerrainBlockIDs[i]);
			NTS_TerrainPlantSpawn initNTS_i = new NTS_TerrainPlantSpawn {
				TimeStamp = NTTimeManager.NTTimeGame,
				ItemID = itemTerrainPlant.PSIItem.ID,
				TerrainBlockID = nts.TerrainBlockIDs[i],
				NTS_NpcSkillSyncInfo = NpcAttributeManager.ASV_Null(),
				YRotataion = itemTerrainPlant.PSITerrainPlant.IsRandomRotation ? Random.Range(-180, 180) : 0,
				ScaleFactor = itemTerrainPlant.PSITerrainPlant.MeshMultiplier * Random.Range(0.95f, 1.05f),
				PlantObjectIndex = TRandom.Range(0, itemTerrainPlant.PSITerrainPlant.PSITerrainPlantObjects.Count),
				GrowTime = FireManager.MAX_PLANT_DECAY_TIME,
			};
			initNTS_i.NTS_NTIdentity = new NTS_NTIdentity() {
				ID = NTIdentityManager.CreateNTIdentityIDServer(),
				OwnerID = -1,
			};
			initNTS.Add(initNTS_i);
		}
		MainManager.TerrainManager.TerrainPlantManager.NTTerrainPlantSpawn(initNTS);
		TRandom.RestoreState();
	}

	//SPAWN



	public void NTTerrainPlantSpawnBlockServer(TerrainBlock terrainBlock, ItemTerrainPlant item) {
		// Builds a spawn message for one block with the item's own grow time. Random.Range(-180,
		// 180) with ints gives -180 to 179, and the scale is the item's multiplier times a value
		// from 0.95 to 1.05.
		NTS_TerrainPlantSpawn initNTS = new NTS_TerrainPlantSpawn {
			TimeStamp = NTTimeManager.NTTimeGame,
			ItemID = item.PSIItem.ID,
			TerrainBlockID = NTIdentityManager.GetTerrainBlockNTID(terrainBlock),
			NTS_NpcSkillSyncInfo = NpcAttributeManager.ASV_Null(),
			YRotataion = item.PSITerrainPlant.IsRandomRotation ? Random.Range(-180, 180) : 0,
			ScaleFactor = item.PSITerrainPlant.MeshMultiplier * Random.Range(0.95f, 1.05f),
			PlantObjectIndex = TRandom.Range(0, item.PSITerrainPlant.PSITerrainPlantObjects.Count),
			GrowTime = item.PSITerrainPlant.TimeGrow,
		};
		initNTS.NTS_NTIdentity = new NTS_NTIdentity() {
			ID = NTIdentityManager.CreateNTIdentityIDServer(),
			OwnerID = -1,
		};
		// Applied locally before it is sent, so the server's world already holds the plant and its
		// new identity when clients receive the message.
		NTTerrainPlantSpawn(ref initNTS);
		NetworkTerrainVegetationManager.SendTerrainPlantSpawnServer(initNTS);
	}
	public void NTTerrainPlantSpawnZoneServer(Npc npc, TerrainZonePlantSlot t) {
		// Spawns the item a zone slot allows. With an npc, the grow time is scaled by its trait
		// multiplier, for example 100 × 0.8 gives 80, and the npc's skill sync info goes into the
		// message. With no npc, the base time and a null sync info are used.
		NTS_TerrainPlantSpawn initNTS = new NTS_TerrainPlantSpawn {
			TimeStamp = NTTimeManager.NTTimeGame,
			ItemID = t.TerrainZonePlants.ItemTerrainPlantAllowed.PSIItem.ID,
			TerrainBlockID = NTIdentityManager.GetTerrainBlockNTID(t.TerrainBlock),
			NTS_NpcSkillSyncInfo = npc == null ? NpcAttributeManager.ASV_Null() : NpcAttributeManager.ASV_TerrainPlantServer(npc, t.TerrainZonePlants.ItemTerrainPlantAllowed, false),
			YRotataion = t.TerrainZonePlants.ItemTerrainPlantAllowed.PSITerrainPlant.IsRandomRotation ? Random.Range(-180, 180) : 0,
			ScaleFactor = t.TerrainZonePlants.ItemTerrainPlantAllowed.PSITerrainPlant.MeshMultiplier * Random.Range(0.95f, 1.05f),
			PlantObjectIndex = TRandom.Range(0, ItemDataBase.GetItemByID<ItemTerrainPlant>(t.TerrainZonePlants.ItemTerrainPlantAllowed.PSIItem.ID).PSITerrainPlant.PSITerrainPlantObjects.Count),
			GrowTime = npc == null
				? t.TerrainZonePlants.ItemTerrainPlantAllowed.PSITerrainPlant.TimeGrow
				: (t.TerrainZonePlants.ItemTerrainPlantAllowed.PSITerrainPlant.TimeGrow * npc.NpcAttributeController.NpcTraitController.PLANT_GROWTIME_MULTIPLIER),
		};
		initNTS.NTS_NTIdentity = new NTS_NTIdentity() {
			ID = NTIdentityManager.CreateNTIdentityIDServer(),
			OwnerID = -1,
		};
		NTTerrainPlantSpawn(ref initNTS);
		NetworkTerrainVegetationManager.SendTerrainPlantSpawnServer(initNTS);
	}

	/// <summary>
	/// Builds the plant and then hands the npc skill sync info from the message to the attribute
	/// manager.
	/// </summary>
	public void NTTerrainPlantSpawnClient(NTS_TerrainPlantSpawn nts) {
		NTTerrainPlantSpawn(ref nts);
		NpcAttributeManager.NTAddSkillToNpcCheckServerToClient(nts.NTS_NpcSkillSyncInfo);
	}

	/// <summary>
	/// Creates, registers and links one plant from a message. A zone slot on the block makes the
	/// ground dirt, and no slot makes it grass. It then refreshes chunk visibility and grass, adds
	/// the plant to the tick list, and credits the spawning npc with audio and a statistic when
	/// that npc resolves.
	/// </summary>
	private void NTTerrainPlantSpawn(ref NTS_TerrainPlantSpawn nts) {
		TerrainBlock terrainBlock = NTIdentityManager.GetObjectAs<TerrainBlock>(nts.TerrainBlockID);
		TerrainPlant terrainPlant = SpawnPlant(ref nts);
		terrainPlant.InitFromNTS(nts);
		AddTerrainPlant(terrainPlant, terrainBlock);
		TerrainZonePlantSlot res = MainManager.TerrainZoneManager.GetTerrainZonePlantSlotOnTerrainBlock(terrainBlock);
		if (res != null) {
			res.NTProgressController.FullReset();
		}
		TrySetUpTerrainPlantGoundAndMesh(terrainPlant, res != null);
		// Runs the queued chunk rebuilds before the chunk visibility is set.
		TerrainMeshChunkRecreator.ExecuteTerrainChunkRecreation();
		MainManager.TerrainManager.TrySetTerrainChunkVisibleFromPlayerNoVisCheck(terrainBlock.TerrainChunk3Y);
		terrainBlock.TerrainChunk3Y.ResetPlantVisibility();
		AddTerrainPlantToUpdate(terrainPlant);
		Npc npcx = NTIdentityManager.GetObjectAs<Npc>(nts.NTS_NpcSkillSyncInfo.NTIdentityIDNpc);
		if (npcx != null) {
			npcx.NpcEffectController.PlayAudioDirect(NpcEffectController.TYPE.PLANT_SEED);
			AIStatisticsManager.AddAIPlayerStatisticTerrainPlant(npcx.NTIdentity.OwnerID, terrainPlant.ItemTerrainPlant.PSIItem.ID, 1, 0);
		}
		TerrainGrassManager.TryUpdateGrassFromTerrainPlant(terrainPlant);
		// Runs the rebuild queue again for anything queued since the first run, including by the
		// grass update.
		TerrainMeshChunkRecreator.ExecuteTerrainChunkRecreation();
	}

	/// <summary>
	/// Batch form used by the burn path. It runs the same steps per message but with no npc
	/// handling, and runs the queued chunk rebuilds once after the whole batch.
	/// </summary>
	private void NTTerrainPlantSpawn(List<NTS_TerrainPlantSpawn> ntss) {
		for (int i = 0; i < ntss.Count; i++) {
			NTS_TerrainPlantSpawn nts = ntss[i];

			TerrainBlock terrainBlock = NTIdentityManager.GetObjectAs<TerrainBlock>(nts.TerrainBlockID);
			TerrainPlant terrainPlant = SpawnPlant(ref nts);
			terrainPlant.InitFromNTS(nts);
			AddTerrainPlant(terrainPlant, terrainBlock);
			TerrainZonePlantSlot res = MainManager.TerrainZoneManager.GetTerrainZonePlantSlotOnTerrainBlock(terrainBlock);
			if (res != null) {
				res.NTProgressController.FullReset();
			}
			TrySetUpTerrainPlantGoundAndMesh(terrainPlant, res != null);
			MainManager.TerrainManager.TrySetTerrainChunkVisibleFromPlayerNoVisCheck(terrainBlock.TerrainChunk3Y);
			terrainBlock.TerrainChunk3Y.ResetPlantVisibility();
			AddTerrainPlantToUpdate(terrainPlant);
			TerrainGrassManager.TryUpdateGrassFromTerrainPlant(terrainPlant);
		}
		TerrainMeshChunkRecreator.ExecuteTerrainChunkRecreation();
	}

	private TerrainPlant SpawnPlant(ref NTS_TerrainPlantSpawn nts) {
		return SpawnPlant(NTIdentityManager.GetObjectAs<TerrainBlock>(nts.TerrainBlockID));
	}
	/// <summary>
	/// Instantiates the plant prefab under the chunk's plant parent, places it at the top middle of
	/// the block, and returns its TerrainPlant component, which is not yet initialised.
	/// </summary>
	private TerrainPlant SpawnPlant(TerrainBlock t) {
		TerrainBlock terrainBlock = t;
		TerrainChunk3Y terrainChunk = terrainBlock.TerrainChunk3Y;
		GameObject plant = Instantiate(PrefabTerrainPlant, terrainChunk.GOPlantControllerParent.transform);
		plant.transform.position = TF.GetTerrainBlockGlobalTopMiddlePosition(terrainBlock);
		return plant.GetComponent<TerrainPlant>();
	}

	//REMOVE

	public static void NTHarvestTerrainPlantServer(Npc npc, TerrainPlant terrainPlant) {
		//spawn seeds
		List<ItemUnitResource> junit = new List<ItemUnitResource>();
		// Each item the plant drops scales with how far the plant's timer has run, from 0 to 1,
		// before the npc's farmer controller turns it into an integer. For example, 0.5 × 4 gives
		// 2 before that controller. Drops that come out at 0, or whose item ID doesn't resolve,
		// are skipped.
		for (int i = 0; i < terrainPlant.ItemTerrainPlant.PSITerrainPlant.ItemUnitsSpawn.Count; i++) {
			ItemResource ir = ItemDataBase.GetItemByID<ItemResource>(terrainPlant.ItemTerrainPlant.PSITerrainPlant.ItemUnitsSpawn[i].IDItem);
			float resI = terrainPlant.NTTimerExpire.GetValue01() * terrainPlant.ItemTerrainPlant.PSITerrainPlant.ItemUnitsSpawn[i].Count;
			int resultQuantity = npc.NpcAttributeController.NpcAttributeItemSpawnControllerFarmer.Execute(resI);
			if (ir != null && resultQuantity != 0) {
				junit.Add(ItemUnitResource.NewItemUnitResource(ir, resultQuantity));
			}
		}
		//spawn
		int ownerID = terrainPlant.TerrainZonePlantSlot != null ? terrainPlant.TerrainZonePlantSlot.GetTerrainZoneOwnerID() : npc.NTIdentity.OwnerID;
		ItemCreator.TrySpawnItemUnitServer(junit, terrainPlant.TerrainBlock, ownerID);
		// This sync info is handed over through a static field of BuildStructureManager rather
		// than as an argument, so it has to be set before the destroy call below.
		BuildStructureManager.NTS_NPC_SKILL_SYNC_INFO = NpcAttributeManager.ASV_TerrainPlantServer(npc, terrainPlant.ItemTerrainPlant, true);
		AIStatisticsManager.AddAIPlayerStatisticTerrainPlant(npc.NTIdentity.OwnerID, terrainPlant.ItemTerrainPlant.PSIItem.ID, 0, 1);
		BuildStructureManager.DestroyTerrainPlantsFromNpcJobServer(npc, terrainPlant);
		npc.NpcEffectController.PlayAudioDirect(NpcEffectController.TYPE.PLANT_HARVEST);
	}

	/// <summary>
	/// Links or unlinks the plant and the zone slot found on its block, on both sides. When no slot
	/// is found, only the plant's reference is cleared.
	/// </summary>
	public void TryLinkTerrainPlantWithTerrainZoneItemSlot(TerrainPlant terrainPlant, bool isLinked) {
		TerrainZonePlantSlot terrainZonePlantSlot = MainManager.TerrainZoneManager.GetTerrainZonePlantSlotOnTerrainBlock(terrainPlant.TerrainBlock);
		if (terrainZonePlantSlot != null) {
			if (isLinked) {
				terrainPlant.TerrainZonePlantSlot = terrainZonePlantSlot;
				terrainZonePlantSlot.TerrainPlant = terrainPlant;
			} else {
				terrainPlant.TerrainZonePlantSlot = null;
				terrainZonePlantSlot.TerrainPlant = null;
			}
		} else {
			terrainPlant.TerrainZonePlantSlot = null;
		}
	}

	/// <summary>
	/// The same as the method above, seen from the slot. It finds the plant on the slot's block and
	/// links or unlinks both sides. When no plant is found, only the slot is cleared.
	/// </summary>
	public static void TryLinkTerrainZoneItemSlotWithTerrainPlant(TerrainZonePlantSlot terrainZonePlantSlot, bool isLinked) {
		TerrainPlant terrainPlant = terrainZonePlantSlot.TerrainBlock.TerrainChunk3Y.GetTerrainPlantAtTerrainBlock(terrainZonePlantSlot.TerrainBlock);
		if (terrainPlant != null) {
			if (isLinked) {
				terrainZonePlantSlot.TerrainPlant = terrainPlant;
				terrainPlant.TerrainZonePlantSlot = terrainZonePlantSlot;
			} else {
				terrainZonePlantSlot.TerrainPlant = null;
				terrainPlant.TerrainZonePlantSlot = null;
			}
		} else {
			terrainZonePlantSlot.TerrainPlant = null;
		}
		// Runs even when no plant was found, so it may be passed null.
		Player.TryReInitTerrainPlant(terrainPlant);
	}

	/// <summary>
	/// Always queues the plant mesh and the prepared-plant mesh of the chunk. Then it sets the
	/// block to dirt when add is true, or to grass when it is false. When the block already has
	/// that type it returns early, so no block mesh rebuild is queued.
	/// </summary>
	public static void TrySetUpTerrainPlantGoundAndMesh(TerrainPlant terrainPlant, bool add) {
		if (terrainPlant == null) {
			return;
		}
		TerrainMeshChunkRecreator.TryAddMeshChunkToRecreate(terrainPlant.ItemTerrainPlant, terrainPlant.TerrainBlock.TerrainChunk3Y);
		TerrainMeshChunkRecreator.TryAddMeshChunkToRecreatePlantsPrepared(terrainPlant.TerrainBlock.TerrainChunk3Y);
		if (add) {
			if (terrainPlant.TerrainBlock.TerrainBlockTypeInfo == TerrainBlockManager.GetTerrainBlockTypeInfoDirt()) {
				return;
			}
			terrainPlant.TerrainBlock.TerrainBlockTypeInfo = TerrainBlockManager.GetTerrainBlockTypeInfoDirt();
			TerrainMeshChunkRecreator.TryAddMeshChunkToRecreateBlocks(terrainPlant.TerrainBlock.TerrainChunk3Y);
		} else {
			if (terrainPlant.TerrainBlock.TerrainBlockTypeInfo == TerrainBlockManager.GetTerrainBlockTypeInfoGrass()) {
				return;
			}
			terrainPlant.TerrainBlock.TerrainBlockTypeInfo = TerrainBlockManager.GetTerrainBlockTypeInfoGrass();
			TerrainMeshChunkRecreator.TryAddMeshChunkToRecreateBlocks(terrainPlant.TerrainBlock.TerrainChunk3Y);
		}
	}

	/// <summary>
	/// Only active grow blocks are handled. The block's plant, and any cut job already made for it,
	/// are queued on BuildStructureManager to be destroyed.
	/// </summary>
	public static void TryRemoveTerrainPlantBuildComponent(TerrainBlock terrainBlock) {
		if (terrainBlock == null || !terrainBlock.TerrainBlockTypeInfo.IsGrowBlock || !terrainBlock.IsActive) {
			return;
		}
		TerrainPlant terrainPlant = GetTerrainPlantOnTerrainBlock(terrainBlock);
		if (terrainPlant == null) {
			return;
		}
		BuildStructureManager.AddTerrainPlantToDestroyBuild(terrainPlant);
		TerrainJobCutPlant jobCutPlant = TerrainJobManager.CheckIfTerrainJobsCutPlantAlreadyExists(terrainPlant);
		if (jobCutPlant == null) {
			return;
		}
		BuildStructureManager.AddTerrainJobToDestroyBuild(jobCutPlant);
	}

	/// <summary>
	/// Looks the plant up through the block's chunk and may return null.
	/// </summary>
	public static TerrainPlant GetTerrainPlantOnTerrainBlock(TerrainBlock terrainBlock) {
		return terrainBlock.TerrainChunk3Y.GetTerrainPlantAtTerrainBlock(terrainBlock);
	}

	/// <summary>
	/// For each plant item in the chunk, rebuilds the main plant mesh with that item's transparent
	/// index, then the Out mesh with -1 when there is one. It then rebuilds the chunk's prepared
	/// mesh and resets plant visibility.
	/// </summary>
	public static void ReCreateAllTerrainChunkPlantsMeshes(TerrainChunk3Y terrainChunk) {
		foreach (KeyValuePair<ItemTerrainPlant, TerrainChunkItemTerrainPlants> kv in terrainChunk.TerrainChunkPlantsDict) {
			TerrainChunkItemTerrainPlants tcitp = kv.Value;
			TerrainMeshCreator.ReCreateTerrainChunkTerrainPlants(ref tcitp
				, tcitp.TerrainMeshInfosPlants
				, tcitp.TransparentIndex
			);
			if (tcitp.TerrainMeshInfosPlantsOut != null) {
				TerrainMeshCreator.ReCreateTerrainChunkTerrainPlants(ref tcitp
				, tcitp.TerrainMeshInfosPlantsOut
				, -1
			);
			}
		}
		TerrainMeshCreator.ReCreateTerrainChunkTerrainPlantsPreparedMesh(terrainChunk, terrainChunk.TransparentIndex);
		terrainChunk.ResetPlantVisibility();
	}
	/// <summary>
	/// The same rebuild for a single item. The dictionary indexer throws KeyNotFoundException if
	/// the chunk holds no plants of that item.
	/// </summary>
	public static void ReCreateTerrainChunkPlantsMeshes(TerrainChunk3Y terrainChunk, ItemTerrainPlant itemTerrainPlant) {
		TerrainChunkItemTerrainPlants tcitp = terrainChunk.TerrainChunkPlantsDict[itemTerrainPlant];
		TerrainMeshCreator.ReCreateTerrainChunkTerrainPlants(ref tcitp
		, tcitp.TerrainMeshInfosPlants
		, tcitp.TransparentIndex
		);
		if (tcitp.TerrainMeshInfosPlantsOut != null) {
			TerrainMeshCreator.ReCreateTerrainChunkTerrainPlants(ref tcitp
				, tcitp.TerrainMeshInfosPlantsOut
				, -1
				);
		}
		TerrainMeshCreator.ReCreateTerrainChunkTerrainPlantsPreparedMesh(terrainChunk, terrainChunk.TransparentIndex);
		terrainChunk.ResetPlantVisibility();
	}
	/// <summary>
	/// The server also records the plant, whether it is burned, and the current game time with the
	/// vegetation placer before it is destroyed.
	/// </summary>
	public static void DestroyTerrainPlantServer(TerrainPlant terrainPlant, object damageDealer, long timeStamp) {
		TerrainVegetationManager.TerrainVegetationPlacer.AddPlantEntry(terrainPlant, terrainPlant.IsBurned(), NTTimeManager.NTTimeGame);
		DestroyTerrainPlant(terrainPlant, damageDealer, timeStamp);
	}
	public static void DestroyTerrainPlantClient(TerrainPlant terrainPlant, long timeStamp) {
		DestroyTerrainPlant(terrainPlant, null, timeStamp);
	}
	/// <summary>
	/// Takes the plant out of the chunk's per-item sets, the identity registry, both tick lists and
	/// the pending recover list, and sets its ground back to grass. It then runs the plant's own
	/// teardown, the grass update and the AI callback.
	/// </summary>
	private static void DestroyTerrainPlant(TerrainPlant terrainPlant, object damageDealer, long timeStamp) {
		RemoveTerrainPlantOnTerrainBlock(terrainPlant.TerrainBlock);
		NTIdentityManager.DestroyNTIdentity(terrainPlant.NTIdentity.ID);
		RemoveTerrainPlantToUpdate(terrainPlant);
		RemoveTerrainPlantToUpdateFire(terrainPlant);
		terrainPlantsToRecover.Remove(terrainPlant);
		TrySetUpTerrainPlantGoundAndMesh(terrainPlant, false);
		terrainPlant.DestroyTerrainPlant();
		TerrainGrassManager.TryUpdateGrassFromTerrainPlant(terrainPlant);
		AICF.AICF_DestroyTerrainPlantActionServer(terrainPlant, damageDealer, timeStamp);
		// Destroyed last and at once, because every step above still reads the plant component and
		// its block.
		DestroyImmediate(terrainPlant.gameObject);
	}

	public static void AddTerrainPlantToUpdate(TerrainPlant t) {
		TerrainPlantsToUpdate.Add(t);
	}
	public static void RemoveTerrainPlantToUpdate(TerrainPlant t) {
		TerrainPlantsToUpdate.Remove(t);
	}
	public static void AddTerrainPlantToUpdateFire(TerrainPlant t) {
		TerrainPlantsToUpdateFire.Add(t);
	}
	public static void RemoveTerrainPlantToUpdateFire(TerrainPlant t) {
		TerrainPlantsToUpdateFire.Remove(t);
	}
	/// <summary>
	/// Removes the block's entry from every item's set in the chunk, since the plant's item isn't
	/// used to pick one set.
	/// </summary>
	private static ItemTerrainPlant RemoveTerrainPlantOnTerrainBlock(TerrainBlock terrainBlock) {
		foreach (KeyValuePair<ItemTerrainPlant, TerrainChunkItemTerrainPlants> kvp in terrainBlock.TerrainChunk3Y.TerrainChunkPlantsDict) {
			TerrainChunkItemTerrainPlants tcitp = kvp.Value;
			tcitp.TerrainPlants.Remove(terrainBlock);
		}
		return null;
	}

	/// <summary>
	/// The chunk files the plant under its ItemTerrainPlant, so the plant must be initialised
	/// before this is called.
	/// </summary>
	public static void AddTerrainPlant(TerrainPlant terrainPlant, TerrainBlock terrainBlock) { 
		terrainBlock.TerrainChunk3Y.AddTerrainPlant(terrainPlant, terrainPlant.ItemTerrainPlant);
	}

	/// <summary>
	/// Rebuilds the recover dictionary from the save and skips entries whose plant no longer
	/// resolves. Dictionary.Add throws ArgumentException if two entries resolve to the same plant.
	/// </summary>
	public static void Load(SaveTerrainPlantsManager save) {
		foreach (var li in save.SaveTerrainPlantRecoverInfos) {
			var tpri = new TerrainPlantRecoverInfo();
			tpri.Load(li);
			if (tpri.TerrainPlant != null) {
				TerrainPlantRecoverInfos.Add(tpri.TerrainPlant, tpri);
			}
		}
	}

	/// <summary>
	/// Writes one entry for each plant that is still waiting to recover.
	/// </summary>
	public static SaveTerrainPlantsManager Save() {
		SaveTerrainPlantsManager save = new SaveTerrainPlantsManager();
		foreach (var k in TerrainPlantRecoverInfos) {
			save.SaveTerrainPlantRecoverInfos.Add(k.Value.Save());
		}
		return save;
	}

	/// <summary>
	/// Health is set on every side. Only the server tracks recovery: each hit restarts the plant's
	/// timer at RecoverTime seconds, in milliseconds, from this time stamp.
	/// </summary>
	public static void DamageTerrainPlant(TerrainPlant terrainPlant, float currentHealth, long timeStamp) {
		terrainPlant.TerrainPlantStatusController.CurrentHealth = currentHealth;
		UIPlantInfoPanelScript.TryReInitPlant(terrainPlant);
		if (NTSettings.IsServer()) {
			if (!TerrainPlantRecoverInfos.ContainsKey(terrainPlant)) {
				TerrainPlantRecoverInfos.Add(terrainPlant, new TerrainPlantRecoverInfo { TerrainPlant = terrainPlant });
			}
			TerrainPlantRecoverInfos[terrainPlant].NTTimerExpire.ReInit(timeStamp, (long)(terrainPlant.ItemTerrainPlant.PSITerrainPlantStatusInfo.RecoverTime * 1000));
		}
	}

	/// <summary>
	/// Returns at once when the shared terrainPlantsToRecover list is empty. Otherwise it packs the
	/// plants' identity IDs into one message, splits it with GetSplitList, then applies each part
	/// locally and sends it.
	/// </summary>
	public static void NTTerrainPlantsRecoverServer(List<TerrainPlant> terrainPlants) {
		if (terrainPlantsToRecover.Count == 0) {
			return;
		}
		NTS_TerrainPlantsRecover ntsTerrainPlantsRecover;
		ntsTerrainPlantsRecover = new NTS_TerrainPlantsRecover();
		ntsTerrainPlantsRecover.TimeStamp = NTTimeManager.NTTimeGame;
		ntsTerrainPlantsRecover.NTIdentidyIDs = new int[terrainPlants.Count];
		for (int i = 0; i < terrainPlants.Count; i++) {
			ntsTerrainPlantsRecover.NTIdentidyIDs[i] = terrainPlants[i].NTIdentity.ID;
		}
		List<NTS_TerrainPlantsRecover> ntsTerrainPlantsRecovers = NTS_TerrainPlantsRecover.GetSplitList(ntsTerrainPlantsRecover);
		for (int i = 0; i < ntsTerrainPlantsRecovers.Count; i++) {
			NTTerrainPlantsRecover(ntsTerrainPlantsRecovers[i]);
			NetworkTerrainVegetationManager.SendTerrainPlantsRecoverServer(ntsTerrainPlantsRecovers[i]);
		}
	}

	public static void NTTerrainPlantsRecoverClient(NTS_TerrainPlantsRecover nts) {
		NTTerrainPlantsRecover(nts);
	}

	/// <summary>
	/// IDs that no longer resolve to a plant, for example because the plant was destroyed after the
	/// message was built, are skipped.
	/// </summary>
	private static void NTTerrainPlantsRecover(NTS_TerrainPlantsRecover nts) {
		Log.Writeln(Log.INFO, "TerrainPlants recovered: " + nts.NTIdentidyIDs.Length);
		foreach (int id in nts.NTIdentidyIDs) {
			TerrainPlant terrainPlant = NTIdentityManager.GetObjectAs<TerrainPlant>(id);
			if (terrainPlant == null) {
				continue;
			}
			terrainPlant.TerrainPlantStatusController.SetRecovered();
			UIPlantInfoPanelScript.TryReInitPlant(terrainPlant);
		}
	}
}
