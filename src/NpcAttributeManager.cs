/*
 * Converts skill points to levels on a cost table that grows linearly per level, and sums a
 * creature's attribute modifiers into totals that drive its speed modules and combat factors. It
 * also formats those modifiers as colored rich text for the UI. Skill gains are applied on the
 * server by NTAddSkillToNpcServer, which scales by talent, clamps into SKILL_VALUE_RANGE,
 * recalculates attributes when the level changes and sends value and level messages that the
 * client handlers replay. Adding or removing workers on progress controllers is also applied on
 * the server, given its local effect and sent as sync packets, which
 * NTProgressControllerSyncClient routes by NTP_OBJECTTYPE. Init must run after every LoadSkillInfo
 * call, because it fills the static skill map and sets the skill value range. The static scratch
 * collections (attModsFound and the returned message lists) are reused across calls.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The only instance state is the npcSkillInfos list that Init copies into the static map. Every
/// other member is static and is reached through the class name.
/// </summary>
public class NpcAttributeManager : MonoBehaviour {
	public static int SKILL_LEVELS = 0;
	/// <summary>
	/// Floor for combined modifier values. A sum at or below it is clamped to it in the value
	/// calculations and shown as "-max" in the UI. For example, -1.2 becomes -0.95, so a factor of
	/// 1 + value stays at 0.05 or above.
	/// </summary>
	public const float MAX_MIN = -0.95f; 
	/// <summary>
	/// Collects skill infos through LoadSkillInfo until Init moves them into NpcSkillInfos.
	/// </summary>
	private List<NpcSkillInfo> npcSkillInfos = new List<NpcSkillInfo>();

	/// <summary>
	/// Static lookup from skill type to its info, filled once by Init. The title and info getters
	/// below index it directly, so they throw for a type that was never loaded.
	/// </summary>
	public static Dictionary<SKILL_TYPE,NpcSkillInfo> NpcSkillInfos = new Dictionary<SKILL_TYPE, NpcSkillInfo>();

	/// <summary>
	/// Parsing is case-insensitive because the key is upper-cased first. A null key or an unknown
	/// name throws inside the try, and any such failure falls back to FORESTER instead of reaching
	/// the caller.
	/// </summary>
	public static SKILL_TYPE GetSkillTypeByKey(string key) {
		try {
			return (SKILL_TYPE)Enum.Parse(typeof(SKILL_TYPE),key.ToUpperInvariant());
		} catch {
			return SKILL_TYPE.FORESTER;
		}
	}

	/// <summary>
	/// Only CHARISM gets a localized title here. Every other type returns Settings.UNKNOWN.
	/// </summary>
	public static string GetNameBySkillType(SKILL_TYPE skillType) {
		if(skillType == SKILL_TYPE.CHARISM)
			return LanguageManager.GetEntry("skill_charism_title");
		return Settings.UNKNOWN;
	}

	/// <summary>
	/// Must be called before Init, because Init copies this list exactly once.
	/// </summary>
	public void LoadSkillInfo(NpcSkillInfo s) {
		npcSkillInfos.Add(s);
	}

	public static UnityEngine.Vector2Int MENTAL_VALUE_RANGE = new Vector2Int(-10,11); 
	/// <summary>
	/// The upper bound set here is replaced in Init by the full point total for MAX_SKILL_LEVEL, so
	/// clamps that run before Init use this first value.
	/// </summary>
	public static UnityEngine.Vector2Int SKILL_VALUE_RANGE = new Vector2Int(0, 360000);

	/// <summary>
	/// These three values define the cost table: level i costs SKILL_START_VALUE + (i-1) *
	/// SKILL_ADD_PER_POINT points, so level 1 costs 1500, level 2 costs 1700 and level 3 costs
	/// 1900.
	/// </summary>
	public static int MAX_SKILL_LEVEL = 30;
	public static int SKILL_START_VALUE = 1500;
	public static int SKILL_ADD_PER_POINT = 200;

	/// <summary>
	/// Recomputes the skill value range, then registers the loaded skill infos. With the defaults,
	/// GetFullPointsOfSkillLevel(30) = 30*1500 + 200*(0+1+...+29) = 45000 + 87000 = 132000.
	/// </summary>
	public void Init () {
		SKILL_VALUE_RANGE = new Vector2Int(0,GetFullPointsOfSkillLevel(MAX_SKILL_LEVEL));

		foreach(NpcSkillInfo npcSkillInfo in this.npcSkillInfos) {
			// Dictionary.Add throws when a skill type is already present, so each type may be
			// loaded only once, and a second Init on the same static map would throw.
			NpcSkillInfos.Add(npcSkillInfo.SkillType, npcSkillInfo);
		}

		Log.Writeln("SKILL VALUE MAX: " + SKILL_VALUE_RANGE.y);
	}

	/// <summary>
	/// Scans every NPC owned by aiPlayerID and keeps the highest level of the given skill. It
	/// returns 0 when that owner has no NPCs.
	/// </summary>
	public static int GetMaxSkillLevelOfAIPlayer(NpcAttributeManager.SKILL_TYPE skillType, int aiPlayerID) {
		int maxSkillLevel = 0;
		foreach(Npc n in NpcManager.Npcs) {
			if(n.NTIdentity.OwnerID == aiPlayerID) {
				int sL = n.NpcAttributeController.GetSkill(skillType).Level;
				if(sL > maxSkillLevel)
					maxSkillLevel = sL;
			}
		}
		return maxSkillLevel;
	}

	/// <summary>
	/// Builds "Title: &lt;b&gt;&lt;color=#RRGGBBAA&gt;level &lt;/color&gt;&lt;/b&gt;" with the
	/// caller's color. ToHtmlStringRGBA gives the eight hex digits that the rich-text color tag
	/// takes after '#'.
	/// </summary>
	public static string GetMsgOfSkillWithColorSelf(NpcAttributeManager.SKILL_TYPE skillType, int skillLevel, Color color) {
		string hexCode = ColorUtility.ToHtmlStringRGBA(color);
		string msg = NpcAttributeManager.NpcSkillInfos[skillType].Title + ": <b><color=#"+hexCode+">"+skillLevel + " </color></b>";
		return msg;
	}

	/// <summary>
	/// Picks the color from the NPC's own level: below 5 uses the low color, and 5 or above uses
	/// the mid color.
	/// </summary>
	public static string GetMsgOfSkillWithColor(Npc npc, NpcAttributeManager.SKILL_TYPE skillType) {
		string hexLow = ColorUtility.ToHtmlStringRGBA(MainManager.Constants.COLOR_JOBSECTION_SKILLLOW);
		string hexMid = ColorUtility.ToHtmlStringRGBA(MainManager.Constants.COLOR_JOBSECTION_SKILLMID);
		int skillLevel = npc.NpcAttributeController.SkillValues[skillType].Level;
		string msg = NpcAttributeManager.NpcSkillInfos[skillType].Title + ": <b><color=#"+(skillLevel < 5 ? hexLow : hexMid)+">"+npc.NpcAttributeController.SkillValues[skillType].Level+" </color></b>";
		return msg;
	}

	/// <summary>
	/// Returns an empty string when the NPC lacks the trait or has no matching trait info.
	/// Otherwise it returns the first matching trait title, bold and in the key-text color.
	/// </summary>
	public static string GetMsgOfTaitWithColor(Npc npc, NpcTraitManager.TRAIT_TYPE traitType) {
		string hexLow = ColorUtility.ToHtmlStringRGBA(MainManager.Constants.COLOR_KEY_TEXT);
		if(!npc.NpcAttributeController.HasTrait(traitType))
			return string.Empty;

		foreach(NpcTraitInfo ts in npc.NpcAttributeController.NpcTraitInfos) {
			if(ts.TraitType == traitType) {
				return "<b><color=#"+hexLow+">"+ts.Title+"</color></b>";
			}
		}
		return string.Empty;
	}

	/// <summary>
	/// Both lookups need Init to have registered the type, or the dictionary indexer throws.
	/// </summary>
	public static string GetNameOfSkillType(NpcAttributeManager.SKILL_TYPE type) {
		return NpcSkillInfos[type].Title;
	}

	public static NpcSkillInfo GetSkillInfoOfSkillType(NpcAttributeManager.SKILL_TYPE type) {
		return NpcSkillInfos[type];
	}
		
	/// <summary>
	/// Sums the cost of levels 1 through level after clamping level to 0..MAX_SKILL_LEVEL. For
	/// example, level 3 gives 1500 + 1700 + 1900 = 5100, and level 0 or less gives 0.
	/// </summary>
	public static int GetFullPointsOfSkillLevel(int level) {
		level = Mathf.Clamp(level,0,MAX_SKILL_LEVEL);
		int points = 0;
		// The loop runs level times. Iteration i adds the cost of reaching level i from level i-1.
		for(int i = 1; i < level+1; i++) {
			points+= SKILL_START_VALUE + (i-1) * SKILL_ADD_PER_POINT;
		}
		return points;
	}

	/// <summary>
	/// Returns the cost of the given level alone, as the difference of two cumulative totals. For
	/// example, level 3 gives 5100 - 3200 = 1900. For level 0 both totals clamp to 0, so it returns
	/// 0.
	/// </summary>
	public static int GetCurrentPointsOfSkillLevel(int level) {
		int oldFull = GetFullPointsOfSkillLevel(level-1);
		int full = GetFullPointsOfSkillLevel(level);
		return full - oldFull;
	}

	/// <summary>
	/// Returns the highest level whose cumulative total is at or below value. For 3300 the test
	/// first passes at i=3 (3300 &lt; 5100), so it returns 2. A negative value returns -1 at i=0.
	/// Values at or above the level-30 total run through the loop and return MAX_SKILL_LEVEL.
	/// </summary>
	public static int GetSkillLevelFromValue(int value) {
		for(int i = 0; i < MAX_SKILL_LEVEL+1; i++) {
			if(value < GetFullPointsOfSkillLevel(i))
				return i-1;
		}
		return MAX_SKILL_LEVEL;
	}

	/// <summary>
	/// Returns the points earned inside the current level. For example, 3300 is level 2 with 3200
	/// already spent, so it returns 100.
	/// </summary>
	public static int GetSkillValueMapped(int value) {
		int skillLevel = GetSkillLevelFromValue(value);
		return value - GetFullPointsOfSkillLevel(skillLevel);
	}

	/// <summary>
	/// Returns the cost of the level after the current one. For example, 3300 is level 2, so it
	/// returns the level-3 cost of 1900. Together with GetSkillValueMapped this gives a progress
	/// pair such as 100/1900.
	/// </summary>
	public static int GetSkillValueNextStepMapped(int value) {
		int skillLevel = GetSkillLevelFromValue(value);
		return GetCurrentPointsOfSkillLevel(skillLevel+1);
	}

	/// <summary>
	/// Returns the cumulative total of the level offset by direction from the current one. Because
	/// GetFullPointsOfSkillLevel clamps, a direction of -1 at level 0 gives 0, and +1 at the
	/// maximum gives the maximum total.
	/// </summary>
	public static int GetNextSkillValue(int value, int direction) {
		int skillLevel = GetSkillLevelFromValue(value);
		return GetFullPointsOfSkillLevel(skillLevel+direction);
	}

	/// <summary>
	/// Returns the cumulative total needed for the next level. For example, 3300 gives 5100, and at
	/// the top level the clamp keeps it at the level-30 total.
	/// </summary>
	public static int GetSkillValueNextStep(int value) {
		int skillLevel = GetSkillLevelFromValue(value);
		return GetFullPointsOfSkillLevel(skillLevel+1);
	}

	/// <summary>
	/// Returns the points still missing to the next level. For example, 3300 gives 5100 - 3300 =
	/// 1800. At the maximum level it returns 0 and does no lookup.
	/// </summary>
	public static int GetSkillValueUntilNextStep(int value) {
		int skillLevel = GetSkillLevelFromValue(value);
		if(skillLevel == NpcAttributeManager.MAX_SKILL_LEVEL)
			return 0;

		int next = GetFullPointsOfSkillLevel(skillLevel+1);
		return next - value;
	}

	/// <summary>
	/// Maps a level to 0..1 of the maximum. For example, 15 of 30 gives 0.5, and values outside the
	/// range are clamped.
	/// </summary>
	public static float GetSkillLevel01(int level) {
		return Mathf.Clamp01((float)level / (float)MAX_SKILL_LEVEL);
	}

	/// <summary>
	/// Server path for a creature with no construction skill. Each pre-build component gets the
	/// worker added with a fail factor of 0, and all results go out as one multi-sync message whose
	/// array order matches buildComponentsPre.
	/// </summary>
	public static void NTProgressControllerAddWorkerBuildComponentsPreServer(Animal animal, List<BuildComponentPre> buildComponentsPre, NTP_OBJECTTYPE ntpObjectType) {
		NTS_NTProgressControllerMultiSync multiSync = new NTS_NTProgressControllerMultiSync();
		multiSync.NTS_NTProgressControllerSync = new NTS_NTProgressControllerSync[buildComponentsPre.Count];
		for(int i = 0; i < buildComponentsPre.Count; i++) {
			BuildComponentPre bc = buildComponentsPre[i];
			// Passes the component's own id, the current game time and the object type as a byte,
			// plus the fail controller that TryGetNTProgressFailControllerServer finds for that
			// id.
			NTS_NTProgressControllerSync sync = bc.NTProgressController.AddWorkerServer(bc.NTIdentity.ID, NTTimeManager.NTTimeGame, (byte)ntpObjectType, TryGetNTProgressFailControllerServer(bc.NTIdentity.ID), 0f);
			// Applies the local effect on the server as well, because the client path applies the
			// same effect when it replays the packet.
			NTProgressControllerEffectAction(sync);

			multiSync.NTS_NTProgressControllerSync[i] = sync;
		}
		// One message carries the whole batch, so clients apply the entries in array order through
		// NTProgressControllerMultiSyncClient.
		MainManager.NetworkMainManager.NetworkNpcAttributeManager.SendNTProgressControllerMultiSyncServer(multiSync);
	}

	/// <summary>
	/// Removal counterpart of the animal batch. It uses the same steps with RemoveWorkerServer and
	/// a fail factor of 0.
	/// </summary>
	public static void NTProgressControllerRemoveWorkerBuildComponentsPreServer(Animal animal, List<BuildComponentPre> buildComponentsPre, NTP_OBJECTTYPE ntpObjectType) {
		NTS_NTProgressControllerMultiSync multiSync = new NTS_NTProgressControllerMultiSync();
		multiSync.NTS_NTProgressControllerSync = new NTS_NTProgressControllerSync[buildComponentsPre.Count];
		for(int i = 0; i < buildComponentsPre.Count; i++) {
			BuildComponentPre bc = buildComponentsPre[i];
			NTS_NTProgressControllerSync sync = bc.NTProgressController.RemoveWorkerServer(bc.NTIdentity.ID, NTTimeManager.NTTimeGame, (byte)ntpObjectType, TryGetNTProgressFailControllerServer(bc.NTIdentity.ID), 0f);
			NTProgressControllerEffectAction(sync);

			multiSync.NTS_NTProgressControllerSync[i] = sync;
		}
		MainManager.NetworkMainManager.NetworkNpcAttributeManager.SendNTProgressControllerMultiSyncServer(multiSync);
	}

	/// <summary>
	/// Same batch flow as the animal overload, except that the fail factor comes from this NPC's
	/// construction level against each component's build fail info.
	/// </summary>
	public static void NTProgressControllerAddWorkerBuildComponentsPreServer(Npc npc, List<BuildComponentPre> buildComponentsPre, NTP_OBJECTTYPE ntpObjectType) {
		NTS_NTProgressControllerMultiSync multiSync = new NTS_NTProgressControllerMultiSync();
		multiSync.NTS_NTProgressControllerSync = new NTS_NTProgressControllerSync[buildComponentsPre.Count];
		for(int i = 0; i < buildComponentsPre.Count; i++) {
			BuildComponentPre bc = buildComponentsPre[i];
			// The fail factor is worked out per component, so a component with a higher
			// MaxSkillLevel in its fail info can give a higher chance for the same NPC.
			NTS_NTProgressControllerSync sync = bc.NTProgressController.AddWorkerServer(bc.NTIdentity.ID, NTTimeManager.NTTimeGame, (byte)ntpObjectType, TryGetNTProgressFailControllerServer(bc.NTIdentity.ID), GetNpcConstructionFailFactor(npc,bc.ItemBuildComponent.PSIBuildFailInfo));
			NTProgressControllerEffectAction(sync);

			multiSync.NTS_NTProgressControllerSync[i] = sync;
		}
		MainManager.NetworkMainManager.NetworkNpcAttributeManager.SendNTProgressControllerMultiSyncServer(multiSync);
	}

	/// <summary>
	/// Removal counterpart of the NPC batch. It passes the same skill-based fail factor to
	/// RemoveWorkerServer.
	/// </summary>
	public static void NTProgressControllerRemoveWorkerBuildComponentsPreServer(Npc npc, List<BuildComponentPre> buildComponentsPre, NTP_OBJECTTYPE ntpObjectType) {
		NTS_NTProgressControllerMultiSync multiSync = new NTS_NTProgressControllerMultiSync();
		multiSync.NTS_NTProgressControllerSync = new NTS_NTProgressControllerSync[buildComponentsPre.Count];
		for(int i = 0; i < buildComponentsPre.Count; i++) {
			BuildComponentPre bc = buildComponentsPre[i];
			NTS_NTProgressControllerSync sync = bc.NTProgressController.RemoveWorkerServer(bc.NTIdentity.ID, NTTimeManager.NTTimeGame, (byte)ntpObjectType, TryGetNTProgressFailControllerServer(bc.NTIdentity.ID), GetNpcConstructionFailFactor(npc,bc.ItemBuildComponent.PSIBuildFailInfo));
			NTProgressControllerEffectAction(sync);

			multiSync.NTS_NTProgressControllerSync[i] = sync;
		}
		MainManager.NetworkMainManager.NetworkNpcAttributeManager.SendNTProgressControllerMultiSyncServer(multiSync);
	}

	/// <summary>
	/// Single-object version for a replace job. The fail factor comes from the replacement
	/// component's fail info, and one sync message is sent instead of a batch.
	/// </summary>
	public static void NTProgressControllerAddWorkerFailServer(Npc npc, TerrainJobReplaceBuildComponent t, NTProgressController ntProgressController, NTP_OBJECTTYPE ntpObjectType) {
		NTS_NTProgressControllerSync sync = ntProgressController.AddWorkerServer(t.NTIdentity.ID, NTTimeManager.NTTimeGame, (byte)ntpObjectType, TryGetNTProgressFailControllerServer(t.NTIdentity.ID), GetNpcConstructionFailFactor(npc,t.ItemBuildComponentReplace.PSIBuildFailInfo));
		NTProgressControllerEffectAction(sync);
		MainManager.NetworkMainManager.NetworkNpcAttributeManager.SendNTProgressControllerSyncServer(sync);
	}

	/// <summary>
	/// Removal counterpart of the replace-job version, with the same fail factor and a single
	/// message.
	/// </summary>
	public static void NTProgressControllerRemoveWorkerFailServer(Npc npc, TerrainJobReplaceBuildComponent t, NTProgressController ntProgressController, NTP_OBJECTTYPE ntpObjectType) {
		NTS_NTProgressControllerSync sync = ntProgressController.RemoveWorkerServer(t.NTIdentity.ID, NTTimeManager.NTTimeGame, (byte)ntpObjectType, TryGetNTProgressFailControllerServer(t.NTIdentity.ID), GetNpcConstructionFailFactor(npc,t.ItemBuildComponentReplace.PSIBuildFailInfo));
		NTProgressControllerEffectAction(sync);
		MainManager.NetworkMainManager.NetworkNpcAttributeManager.SendNTProgressControllerSyncServer(sync);
	}

	/// <summary>
	/// Generic add for any progress controller identified by ntID. The caller supplies failChance
	/// and the default is -1. A fail controller is passed only when the id resolves to a pre-build
	/// component or a replace job.
	/// </summary>
	public static void NTProgressControllerAddWorkerServer(int ntID, NTProgressController ntProgressController, NTP_OBJECTTYPE ntpObjectType, float failChance = -1f) {
		NTS_NTProgressControllerSync sync = ntProgressController.AddWorkerServer(ntID, NTTimeManager.NTTimeGame, (byte)ntpObjectType, TryGetNTProgressFailControllerServer(ntID), failChance);
		NTProgressControllerEffectAction(sync);
		MainManager.NetworkMainManager.NetworkNpcAttributeManager.SendNTProgressControllerSyncServer(sync);
	}

	/// <summary>
	/// Generic removal, with the same steps as the generic add.
	/// </summary>
	public static void NTProgressControllerRemoveWorkerServer(int ntID, NTProgressController ntProgressController, NTP_OBJECTTYPE ntpObjectType, float failChance = -1f) {
		NTS_NTProgressControllerSync sync = ntProgressController.RemoveWorkerServer(ntID, NTTimeManager.NTTimeGame, (byte)ntpObjectType, TryGetNTProgressFailControllerServer(ntID), failChance);
		NTProgressControllerEffectAction(sync);
		MainManager.NetworkMainManager.NetworkNpcAttributeManager.SendNTProgressControllerSyncServer(sync);
	}

	/// <summary>
	/// Replays each entry of a batch in array order through the single-entry client handler.
	/// </summary>
	public static void NTProgressControllerMultiSyncClient(NTS_NTProgressControllerMultiSync nts) {
		for(int i = 0; i < nts.NTS_NTProgressControllerSync.Length; i++) {
			NTProgressControllerSyncClient(nts.NTS_NTProgressControllerSync[i]);
		}
	}

	/// <summary>
	/// Client replay of a server progress change. It resolves the object by id, hands the packet to
	/// the progress controller that matches the object type, then applies the same effect and
	/// fail-chance update as the server.
	/// </summary>
	public static void NTProgressControllerSyncClient(NTS_NTProgressControllerSync nts) {
		object obj = NTIdentityManager.GetObjectAs<object> (nts.NTIdentidyIDObject);
		NTP_OBJECTTYPE npot = (NTP_OBJECTTYPE)nts.ObjectType;



		// The object can be missing on the client, for example after it was removed. The packet is
		// then logged and dropped before any cast runs.
		if(obj == null) {
			Log.Writeln(Log.ERROR,"Cannot add worker client!");
			return;
		}

		// Each branch casts obj to the class implied by the object type. A new NTP_OBJECTTYPE
		// member therefore needs its own branch here, or its packets only reach the effect and
		// fail steps at the end.
		if(npot == NTP_OBJECTTYPE.TERRAINTREE) {
			TerrainTree tt = (TerrainTree)obj;
			tt.NTProgressController.NTSyncClient(nts);
		}

		if(npot == NTP_OBJECTTYPE.TERRAINJOB_MINEBLOCK) {
			TerrainJobMineBlock tjmb = (TerrainJobMineBlock)obj;
			tjmb.NTProgressController.NTSyncClient(nts);
		}

		if(npot == NTP_OBJECTTYPE.TERRAINJOB_DESTROYBUILDCOMPONENT) {
			TerrainJobDestroyBuildComponent tjbc = (TerrainJobDestroyBuildComponent)obj;
			tjbc.NTProgressController.NTSyncClient(nts);
		}

		if(npot == NTP_OBJECTTYPE.TERRAINJOB_REPLACEBUILDCOMPONENT) {
			TerrainJobReplaceBuildComponent tjrbc = (TerrainJobReplaceBuildComponent)obj;
			tjrbc.NTProgressController.NTSyncClient(nts);
		}

		if(npot == NTP_OBJECTTYPE.BUILDCOMPONENT_CRAFT) {
			BuildComponentCraft bcc = (BuildComponentCraft)obj;
			bcc.NTProgressController.NTSyncClient(nts);
		}
		
		if(npot == NTP_OBJECTTYPE.BUILDCOMPONENT_RESOURCEBURN) {
			BuildComponentResourceBurner bcrb = (BuildComponentResourceBurner)obj;
			bcrb.NTProgressController.NTSyncClient(nts);
		}

		if(npot == NTP_OBJECTTYPE.BUILDCOMPONENT_GRAVE) {
			BuildComponentGrave bcg = (BuildComponentGrave)obj;
			bcg.NTProgressController.NTSyncClient(nts);
		}

		// Repair progress is stored on the component's BCR, not on the component's main progress
		// controller.
		if(npot == NTP_OBJECTTYPE.BUILDCOMPONENT_REPAIR) {
			BuildComponent bcr = (BuildComponent)obj;
			bcr.BCR.NTProgressControllerRepair.NTSyncClient(nts);
		}

		if(npot == NTP_OBJECTTYPE.BUILDCOMPONENT_SP) {
			BuildComponentSpaceProgram bcsp = (BuildComponentSpaceProgram)obj;
			bcsp.NTProgressController.NTSyncClient(nts);
		}

		if(npot == NTP_OBJECTTYPE.BUILDCOMPONENT_PRE) {
			BuildComponentPre bcpre = (BuildComponentPre)obj;
			bcpre.NTProgressController.NTSyncClient(nts);
		}

		if(npot == NTP_OBJECTTYPE.TERRAINPLANT) {
			TerrainPlant tp = (TerrainPlant)obj;
			tp.NTProgressController.NTSyncClient(nts);
		}

		// For plant slots the id resolves to a TerrainBlock, and the slot is looked up from that
		// block through the zone manager.
		if(npot == NTP_OBJECTTYPE.TERRAINZONE_PLANTSLOT) {
			TerrainZonePlantSlot tzps = MainManager.TerrainZoneManager.GetTerrainZonePlantSlotOnTerrainBlock((TerrainBlock)obj);
			tzps.NTProgressController.NTSyncClient(nts);
		}

		// Medicate and consume progress are stored on the creature's status controller, which is
		// fetched for the resolved creature.
		if(npot == NTP_OBJECTTYPE.MEDICATE) {
			CreatureStatusController csc = Creature.TryGetStatusControllerOfCreature((Creature)obj);
			csc.NTProgressControllerMedicate.NTSyncClient(nts);
		}

		if(npot == NTP_OBJECTTYPE.CONSUME) {
			CreatureStatusController csc = Creature.TryGetStatusControllerOfCreature((Creature)obj);
			csc.NTProgressControllerConsume.NTSyncClient(nts);
		}

		// Butchering progress is stored on the animal's static position controller.
		if(npot == NTP_OBJECTTYPE.BUTCHER_STATIC) {
			Animal animal = obj as Animal;
			animal.CreatureStaticPositionController.NTProgressControllerButcher.NTSyncClient(nts);
		}

		// Effect runs before the fail update, matching the server, which also applies the effect
		// right after the controller call.
		NTProgressControllerEffectAction(nts);
		NTProgressControllerFailActionClient(nts);
	}

	/// <summary>
	/// Marks crafting stations and resource burners as in use (or free) using the packet's Type and
	/// TimeStamp. Other object types have no side effect here, and an id that no longer resolves is
	/// ignored.
	/// </summary>
	private static void NTProgressControllerEffectAction(NTS_NTProgressControllerSync nts) {
		NTIdentity ntIdentity = NTIdentityManager.GetNTIdentity(nts.NTIdentidyIDObject);
		if(ntIdentity == null || ntIdentity.ReferencedObject == null)
			return;

		object obj = ntIdentity.ReferencedObject;
		NTP_OBJECTTYPE npot = (NTP_OBJECTTYPE)nts.ObjectType;

		if(npot == NTP_OBJECTTYPE.BUILDCOMPONENT_CRAFT) {
			BuildComponentCraft bcc = (BuildComponentCraft)obj;
			bcc.SetInUseColonist(nts.Type,nts.TimeStamp);
		}

		if(npot == NTP_OBJECTTYPE.BUILDCOMPONENT_RESOURCEBURN) {
			BuildComponentResourceBurner bcrb = (BuildComponentResourceBurner)obj;
			bcrb.SetInUseColonist(nts.Type,nts.TimeStamp);
		}
	}

	/// <summary>
	/// Looks up an NPC by id and, if it exists, zeroes its component attributes at the given time.
	/// </summary>
	private static void TryRemoveWorkerComponentBoth(int npcID, long timeStamp) {
		Npc npc = NTIdentityManager.GetObjectAs<Npc>(npcID);
		if(npc != null) {
			npc.NpcStatusController.StatusAttributeController.SetComponentsAttributesZero(timeStamp);
		}
	}

	/// <summary>
	/// Only pre-build components and replace jobs carry a fail controller. Any other object, or an
	/// id that does not resolve, yields null, which is what the progress controller receives.
	/// </summary>
	private static NTProgressFailController TryGetNTProgressFailControllerServer(int id) {
		NTIdentity ntIdentity = NTIdentityManager.GetNTIdentity(id);
		if(ntIdentity == null || ntIdentity.ReferencedObject == null)
			return null;


		object obj = ntIdentity.ReferencedObject;

		if(obj is BuildComponentPre) {
			return ((BuildComponentPre)obj).NTProgressFailController;
		}

		if(obj is TerrainJobReplaceBuildComponent) {
			return ((TerrainJobReplaceBuildComponent)obj).NTProgressFailController;
		}

		return null;
	}

	/// <summary>
	/// Client side of the fail mechanic. It refreshes the fail controller from the object's
	/// progress controller and the packet's FailChance, for the same two object kinds as
	/// TryGetNTProgressFailControllerServer.
	/// </summary>
	private static void NTProgressControllerFailActionClient(NTS_NTProgressControllerSync nts) {
		NTIdentity ntIdentity = NTIdentityManager.GetNTIdentity(nts.NTIdentidyIDObject);
		if(ntIdentity == null || ntIdentity.ReferencedObject == null)
			return;

		object obj = ntIdentity.ReferencedObject;
		if(obj is BuildComponentPre) {
			BuildComponentPre bc = (BuildComponentPre)obj;
			bc.NTProgressFailController.UpdateFromNTProgressControllerClient(bc.NTProgressController, nts.FailChance);
			return;
		}

		if(obj is TerrainJobReplaceBuildComponent) {
			TerrainJobReplaceBuildComponent t = (TerrainJobReplaceBuildComponent)obj;
			t.NTProgressFailController.UpdateFromNTProgressControllerClient(t.NTProgressController, nts.FailChance);
		}
	}

	/// <summary>
	/// Sent over the network as a byte (see the (byte) casts above), so server and client need the
	/// same member order, and it cannot hold more than 256 members.
	/// </summary>
	public enum NTP_OBJECTTYPE : int {
		NULL,
		TERRAINTREE,
		TERRAINJOB_MINEBLOCK,
		TERRAINJOB_DESTROYBUILDCOMPONENT,
		BUILDCOMPONENT_CRAFT,
		BUILDCOMPONENT_RESOURCEBURN,
		BUILDCOMPONENT_GRAVE,
		BUILDCOMPONENT_REPAIR,
		BUILDCOMPONENT_PRE,
		TERRAINPLANT,
		TERRAINZONE_PLANTSLOT,
		MEDICATE,
		CONSUME,
		BUTCHER_STATIC,
		BUILDCOMPONENT_SP,
		TERRAINJOB_REPLACEBUILDCOMPONENT,
	}

	/// <summary>
	/// Gap between the job's MaxSkillLevel and the NPC's construction level, times DownFactor,
	/// clamped to the job's min and max. For example, MaxSkillLevel 10 and NPC level 4 give 6 *
	/// DownFactor. A gap of 0 or less gives 0, so a skilled enough NPC has no fail chance.
	/// </summary>
	public static float GetNpcConstructionFailFactor(Npc npc,PSIBuildFailInfo psi) {
		int modLevel = psi.MaxSkillLevel - npc.NpcAttributeController.SkillValues[SKILL_TYPE.CONSTRUCTION].Level;
		if(modLevel <= 0)
			return 0f;

		return Mathf.Clamp(modLevel * psi.DownFactor,psi.MinChanceOfFail,psi.MaxChanceOfFail);
	}

	/// <summary>
	/// Rebuilds the NPC's attribute list from its active skill attributes. The final recalculation
	/// also covers NPCs with no active attributes, whose list receives no AddNpcAttributeInfo call
	/// that would trigger a recalculation.
	/// </summary>
	public static void IntiFinishNpc(Npc npc) {
		AddAllSkillAttributes(npc);
		RecalculateNpcAttributeInfos(npc);
	}

	/// <summary>
	/// Animals get no skill attributes, so only the recalculation runs.
	/// </summary>
	public static void IntiFinishAnimal(Animal animal) {
		RecalculateNpcAttributeInfos(animal);
	}

	//Attribute Modfiers
	public enum ATT_MOD : int {
		/// <summary>
		/// The ordinal of each member indexes AttModKeys and AttModImpactByGeneral, so a member
		/// must be added at the same position in both arrays.
		/// </summary>
		WORK_SPEED_GENERAL,
		WORK_SPEED_GENERAL_WACI,
		RUN_SPEED_GENERAL,
		SCIENCE_RESEARCH_SPEED_GENERAL,
		SCIENCE_COF_GENERAL,//costs_of_fuel
		WOOD_CUT_SPEED_GENRAL,
		WOOD_CUT_ITEM_MODIFIER_GENERAL,
		MINE_SPEED_GENERAL,
		MINE_ITEM_MODIFIER_GENERAL,
		FARMERING_SPEED_GENERAL,
		FARMING_ITEM_MODIFIER_GENERAL,
		CONSTRUCTION_SPEED_GENERAL,
		CRAFTING_SPEED_GENERAL,
		COOKING_SPEED_GENERAL,
		GLOBAL_DEFENCE,
		COMBAT_MELEE_DAMAGE,
		COMBAT_MELEE_FORCE,
		COMBAT_MELEE_DEFENCE,
		COMBAT_MELEE_SPEED,
		COMBAT_RANGE_DAMAGE,
		COMBAT_RANGE_FORCE,
		COMBAT_RANGE_DEFENCE,
		COMBAT_RANGE_SPEED,
		COMBAT_RANGE_ACCUACY,
		COMBAT_FIRE_DAMAGE,
		DOCTOR_MEDICATE_SPEED,
		DOCTOR_MEDICATE_QUALITY,
		HEALING_FACTOR,
		CHARISM_TALK,
		TAMING_SPEED,
		TAMING_TRUST_VALUE,
		VIEW_RANGE_GENERAL,
		NULL
	}

	/// <summary>
	/// AttrCause values select the cause text in GetCauseMsgsOfAllAttModCombined. DEATH also lets
	/// general work-speed entries impact every modifier type.
	/// </summary>
	public enum ATT_MOD_CAUSE : int {
		UNKNOWN,
		SKILL,
		SKILL_ATT,
		WEAPON,
		BED,
		STARVING,
		SLEEP_DEPRIVATION,
		INJURIES,
		IMMOBILIZED,
		DEATH,
		TRAIT,
		SENILITY,
		DISEASES,
		POISONINGS,
		COMPONENT,
		CAPTIVE,
		WEAPON_QUALITY_LEVEL,
		ANIMAL_COMMAND,
		TRUST_LEVEL,
	}

	/// <summary>
	/// The ordinal of each member matches the position of its key in AttModIconKeys, and it is also
	/// the sort order of GetMsgsOfAllNpcAttributeInfosCombined.
	/// </summary>
	public enum ATT_MOD_ICON : int {
		DEFENCE,
		VIEWRANGE,
		WORKSPEED,
		RUNSPEED,
		FORESTER,
		MINER,
		FARMER,
		CONSTRUCTION,
		CRAFTING,
		COOKING,
		MEDICINE,
		SCIENCE,
		WEAPONS_RANGE,
		FIRE,
		WEAPONS_MEELE,
		CHARISM,
		TAMING,
	}

	/// <summary>
	/// Position i is the asset key for ATT_MOD_ICON i. AddAttModIcon relies on this to turn a
	/// loaded key into its enum.
	/// </summary>
	public static string[] AttModIconKeys = new string[] {
		"attmodicon_defence",
		"attmodicon_viewrange",
		"attmodicon_workspeed",
		"attmodicon_runspeed",
		"attmodicon_forester",
		"attmodicon_miner",
		"attmodicon_farmer",
		"attmodicon_construction",
		"attmodicon_crafting",
		"attmodicon_cooking",
		"attmodicon_medicine",
		"attmodicon_science",
		"attmodicon_weaponsrange",
		"attmodicon_fire",
		"attmodicon_weaponsmelee",
		"attmodicon_charism",
		"attmodicon_taming"
	};

	/// <summary>
	/// Filled by AddAttModIcon. The message builders index it directly, so every icon they may pick
	/// must be loaded first.
	/// </summary>
	private static Dictionary<ATT_MOD_ICON,Sprite> attmotIcons = new Dictionary<ATT_MOD_ICON, Sprite>();

	/// <summary>
	/// Keys not in AttModIconKeys are ignored. Loading the same key twice throws from
	/// Dictionary.Add.
	/// </summary>
	public static void AddAttModIcon(string key, Sprite sprite) {
		for(int i = 0; i < AttModIconKeys.Length; i++) {
			if(AttModIconKeys[i] == key) {
				attmotIcons.Add((ATT_MOD_ICON)i,sprite);
				Log.Writeln("AttModIcon Loaded "+ (ATT_MOD_ICON)i + " " + key);
			}
		}
	}

	/// <summary>
	/// Position i is the localization key stem for ATT_MOD i. "_v0" and "_vItem" are appended to it
	/// for the two message styles.
	/// </summary>
	public static string[] AttModKeys = new string[] {
		"attmod_workspeed_general",
		"attmod_workspeed_general_waci",
		"attmod_runspeed_general",
		"attmod_researchspeed_general",
		"attmod_researchcof_general",
		"attmod_woodcutspeed_general",
		"attmod_woodcutitemmod_general",
		"attmod_miningspeed_general",
		"attmod_miningitemmod_general",
		"attmod_farmingspeed_general",
		"attmod_farmingitemmod_general",
		"attmod_constructionspeed_general",
		"attmod_craftingspeed_general",
		"attmod_cookingspeed_general",
		"attmod_global_defence",
		"attmod_combat_melee_damage",
		"attmod_combat_melee_force",
		"attmod_combat_melee_defence",
		"attmod_combat_melee_speed",
		"attmod_combat_range_damage",
		"attmod_combat_range_force",
		"attmod_combat_range_defence",
		"attmod_combat_range_speed",
		"attmod_combat_range_accuracy"	,
		"attmod_combat_fire_damage"	,
		"attmod_doctor_medicate_speed"	,
		"attmod_doctor_medicate_quality"	,
		"attmod_healing_factor"	,
		"attmod_charism_talk"		,
		"attmod_taming_speed"		,
		"attmod_taming_trust_value",
		"attmod_viewrange_general"
	};

	/// <summary>
	/// Position i says whether general work-speed entries also count toward ATT_MOD i (see
	/// IsAttModImpacted). For example, position 15, COMBAT_MELEE_DAMAGE, is true, and position 14,
	/// GLOBAL_DEFENCE, is false.
	/// </summary>
	public static bool[] AttModImpactByGeneral = new bool[] {
		false,
		false,
		false,
		true,
		false,
		true,
		true,
		true,
		true,
		true,
		true,
		true,
		true,
		true,
		false,
		true,
		true,
		false,
		true,
		true,
		true,
		false,
		true,
		true,
		true,
		true,
		true,
		false,
		false,
		false,
		false,
		false
	};

	/// <summary>
	/// Weight of a general work-speed entry when it is counted toward attMod. Melee damage, force
	/// and speed and the ranged damage, force, speed and accuracy count at 0.5 from
	/// WORK_SPEED_GENERAL and at 0 from the WACI variant. Fire damage counts at 0 from both. Other
	/// pairs, including an entry counted toward its own type, weigh 1. attModCause is not read.
	/// </summary>
	private static float GetAddModModifier(ATT_MOD attMod, ATT_MOD attModGeneral, int attModCause) {
		if(attModGeneral != NpcAttributeManager.ATT_MOD.WORK_SPEED_GENERAL && attModGeneral != NpcAttributeManager.ATT_MOD.WORK_SPEED_GENERAL_WACI)
			return 1;

		if(attMod == NpcAttributeManager.ATT_MOD.COMBAT_MELEE_DAMAGE) {
			if(attModGeneral == NpcAttributeManager.ATT_MOD.WORK_SPEED_GENERAL_WACI)
				return 0.0f;
			else
				return 0.5f;
		}

		if(attMod == NpcAttributeManager.ATT_MOD.COMBAT_MELEE_FORCE) {
			if(attModGeneral == NpcAttributeManager.ATT_MOD.WORK_SPEED_GENERAL_WACI)
				return 0.0f;
			else
				return 0.5f;
		}
		
		if(attMod == NpcAttributeManager.ATT_MOD.COMBAT_MELEE_SPEED) {
			if(attModGeneral == NpcAttributeManager.ATT_MOD.WORK_SPEED_GENERAL_WACI)
				return 0.0f;
			else
				return 0.5f;
		}

		if(attMod == NpcAttributeManager.ATT_MOD.COMBAT_RANGE_DAMAGE) {
			if(attModGeneral == NpcAttributeManager.ATT_MOD.WORK_SPEED_GENERAL_WACI)
				return 0.0f;
			else
				return 0.5f;
		}
		
		if(attMod == NpcAttributeManager.ATT_MOD.COMBAT_RANGE_FORCE) {
			if(attModGeneral == NpcAttributeManager.ATT_MOD.WORK_SPEED_GENERAL_WACI)
				return 0.0f;
			else
				return 0.5f;
		}
		
		if(attMod == NpcAttributeManager.ATT_MOD.COMBAT_RANGE_SPEED) {
			if(attModGeneral == NpcAttributeManager.ATT_MOD.WORK_SPEED_GENERAL_WACI)
				return 0.0f;
			else
				return 0.5f;
		}

		if(attMod == NpcAttributeManager.ATT_MOD.COMBAT_RANGE_ACCUACY) {
			if(attModGeneral == NpcAttributeManager.ATT_MOD.WORK_SPEED_GENERAL_WACI)
				return 0.0f;
			else
				return 0.5f;
		}

		if(attMod == NpcAttributeManager.ATT_MOD.COMBAT_FIRE_DAMAGE) {
			if(attModGeneral == NpcAttributeManager.ATT_MOD.WORK_SPEED_GENERAL_WACI)
				return 0.0f;
			else
				return 0.0f;
		}

		return 1;
	}

	/// <summary>
	/// A different entry type impacts attMod only when it is one of the two general work-speed
	/// types, and either the flag table allows that impact or the entry's cause is DEATH.
	/// </summary>
	private static bool IsAttModImpacted(ATT_MOD attMod, ATT_MOD attModGeneral, ATT_MOD_CAUSE attModCauseGeneral) {
		if(attModGeneral != NpcAttributeManager.ATT_MOD.WORK_SPEED_GENERAL && attModGeneral != NpcAttributeManager.ATT_MOD.WORK_SPEED_GENERAL_WACI)
			return false;
		return AttModImpactByGeneral[(int)attMod] || attModCauseGeneral == NpcAttributeManager.ATT_MOD_CAUSE.DEATH;
	}

	/// <summary>
	/// Linear search of AttModKeys. An unknown key is logged and mapped to ATT_MOD.NULL.
	/// </summary>
	public static ATT_MOD GetAttModFromKey(string key) {
		for(int i = 0; i < AttModKeys.Length; i++) {
			if(AttModKeys[i] == key) {
				return (ATT_MOD)i;
			}
		}
		Log.Writeln(Log.ERR_LI,"Can't load attmod : "+key);
		return NpcAttributeManager.ATT_MOD.NULL;
	}

	/// <summary>
	/// Shared scratch for the message builders and RecalculateNpcAttributeInfos. Each caller clears
	/// it first, so a returned list is only valid until the next call.
	/// </summary>
	private static List<NpcAttributeInfoStruct> npcAttributeInfoStructs = new List<NpcAttributeInfoStruct>();
	private static HashSet<ATT_MOD> attModsFound = new HashSet<ATT_MOD>();
	/// <summary>
	/// One UI row: icon, colored value text, localized label, and the modifier and icon it stands
	/// for.
	/// </summary>
	public struct NpcAttributeInfoStruct {
		public Sprite SpriteImage;
		public string Num;
		public string Msg;
		public ATT_MOD AttMod;
		public ATT_MOD_ICON AttModIcon;
	}

	/// <summary>
	/// Builds one row per distinct modifier for a creature's attribute list. Both work-speed types
	/// are merged into a single row first. Each other type is then summed with the work-speed
	/// entries that impact it, zero totals are dropped, and the rows are sorted by icon.
	/// </summary>
	public static List<NpcAttributeInfoStruct> GetMsgsOfAllNpcAttributeInfosCombined(List<NpcAttributeInfo> n, bool isAnimal = false) {
		npcAttributeInfoStructs.Clear();
		attModsFound.Clear();

		//find work speed (+-)
		float speed = 0f;
		// Sums both work-speed types so they show as one row. For example, -0.2 from one cause and
		// +0.1 from another show as "-10%".
		for(int i = 0; i < n.Count; i++) {
			NpcAttributeManager.ATT_MOD attr = n[i].AttrType;
			switch(attr)
			{
			case NpcAttributeManager.ATT_MOD.WORK_SPEED_GENERAL:
			case NpcAttributeManager.ATT_MOD.WORK_SPEED_GENERAL_WACI:
				speed += n[i].Value;
				break;
			}
		}
		//add workspeed
		if(speed != 0) {
			// Marking both work-speed types as found keeps the per-type loop below from adding a
			// second work-speed row.
			Sprite sprite = null;
			ATT_MOD_ICON attmr = ATT_MOD_ICON.WORKSPEED;
			sprite = attmotIcons[attmr];
			// "0." rounds to a whole percent. For example, 0.3 shows as "+30%", and a negative
			// value carries its own minus sign.
			string workSpeedMsg = (speed > 0 ? "+" : string.Empty) + (100*speed).ToString("0.")  + "%";
			// At or below MAX_MIN the number is replaced by "-max", matching the floor that the
			// value calculations apply.
			if(speed <= MAX_MIN)
				workSpeedMsg = ("-max");
			string hexCode = ColorUtility.ToHtmlStringRGBA(speed > 0 ? MainManager.Constants.COLOR_ATTRIBUTE_POSITIVE : MainManager.Constants.COLOR_ATTRIBUTE_NEGATIVE);
			workSpeedMsg = "<b><color=#"+hexCode+">"+workSpeedMsg+"</color></b>";
			// The label uses the key of WORK_SPEED_GENERAL, because the merged row stands for both
			// types.
			string attModMsg = LanguageManager.GetEntry(AttModKeys[0]+"_v0");
			npcAttributeInfoStructs.Add(new NpcAttributeInfoStruct(){SpriteImage=sprite, AttModIcon=attmr,Num=workSpeedMsg,Msg=attModMsg, AttMod = ATT_MOD.WORK_SPEED_GENERAL});
			attModsFound.Add(ATT_MOD.WORK_SPEED_GENERAL);
			attModsFound.Add(ATT_MOD.WORK_SPEED_GENERAL_WACI);
		}
		


		// The outer loop visits each modifier type once, at its first entry. Types that appear
		// only through work-speed impact get no row of their own.
		for(int i = 0; i < n.Count; i++) {
			if(attModsFound.Contains(n[i].AttrType))
				continue;

			float value = 0f;
			NpcAttributeManager.ATT_MOD attModSel = n[i].AttrType;
			attModsFound.Add(attModSel);
			// The inner sum starts at i and adds the same-type entries plus impacting work-speed
			// entries, each weighted by GetAddModModifier. For example, melee damage +0.1 followed
			// by WORK_SPEED_GENERAL -0.2 from starving gives 0.1 - 0.2*0.5 = 0, so no row is made.
			for(int j = i; j < n.Count; j++) {
				if(n[j].AttrType != attModSel) {
					if(!IsAttModImpacted(attModSel,n[j].AttrType,n[j].AttrCause))
						continue;
				}
				value += n[j].Value * GetAddModModifier(attModSel,n[j].AttrType,n[j].CauseType);
			}
			// A modifier that cancels out to exactly 0 is left out of the list.
			if(value == 0)
				continue;

			Sprite sprite = null;
			// MEDICINE is the fallback icon for any type not matched below. Science, crafting and
			// cooking rows are skipped for animals.
			ATT_MOD_ICON attmr = ATT_MOD_ICON.MEDICINE;
			if(attModSel == NpcAttributeManager.ATT_MOD.WOOD_CUT_SPEED_GENRAL || attModSel == NpcAttributeManager.ATT_MOD.WOOD_CUT_ITEM_MODIFIER_GENERAL) {
				attmr = ATT_MOD_ICON.FORESTER;
			} else if(attModSel == NpcAttributeManager.ATT_MOD.MINE_SPEED_GENERAL || attModSel == NpcAttributeManager.ATT_MOD.MINE_ITEM_MODIFIER_GENERAL) {
				attmr = ATT_MOD_ICON.MINER;
			} else if(attModSel == NpcAttributeManager.ATT_MOD.FARMERING_SPEED_GENERAL || attModSel == NpcAttributeManager.ATT_MOD.FARMING_ITEM_MODIFIER_GENERAL) {
				attmr = ATT_MOD_ICON.FARMER;
			} else if(attModSel == NpcAttributeManager.ATT_MOD.SCIENCE_RESEARCH_SPEED_GENERAL || attModSel == NpcAttributeManager.ATT_MOD.SCIENCE_COF_GENERAL) {
				if(isAnimal)
					continue;
				attmr = ATT_MOD_ICON.SCIENCE;
			} else if(attModSel == NpcAttributeManager.ATT_MOD.CONSTRUCTION_SPEED_GENERAL) {
				attmr = ATT_MOD_ICON.CONSTRUCTION;
			} else if(attModSel == NpcAttributeManager.ATT_MOD.CRAFTING_SPEED_GENERAL) {
				if(isAnimal)
					continue;
				attmr = ATT_MOD_ICON.CRAFTING;
			} else if(attModSel == NpcAttributeManager.ATT_MOD.COOKING_SPEED_GENERAL) {
				if(isAnimal)
					continue;
				attmr = ATT_MOD_ICON.COOKING;
			} else if(attModSel == NpcAttributeManager.ATT_MOD.DOCTOR_MEDICATE_SPEED || attModSel == NpcAttributeManager.ATT_MOD.DOCTOR_MEDICATE_QUALITY || attModSel == NpcAttributeManager.ATT_MOD.HEALING_FACTOR) {
				attmr = ATT_MOD_ICON.MEDICINE;
			} else if(attModSel == NpcAttributeManager.ATT_MOD.COMBAT_MELEE_DAMAGE || attModSel == NpcAttributeManager.ATT_MOD.COMBAT_MELEE_FORCE || attModSel == NpcAttributeManager.ATT_MOD.COMBAT_MELEE_DEFENCE || attModSel == NpcAttributeManager.ATT_MOD.COMBAT_MELEE_SPEED) {
				attmr = ATT_MOD_ICON.WEAPONS_MEELE;
			} else if(attModSel == NpcAttributeManager.ATT_MOD.COMBAT_RANGE_DAMAGE || attModSel == NpcAttributeManager.ATT_MOD.COMBAT_RANGE_FORCE || attModSel == NpcAttributeManager.ATT_MOD.COMBAT_RANGE_DEFENCE || attModSel == NpcAttributeManager.ATT_MOD.COMBAT_RANGE_SPEED || attModSel == NpcAttributeManager.ATT_MOD.COMBAT_RANGE_ACCUACY) {
				attmr = ATT_MOD_ICON.WEAPONS_RANGE;
			} else if(attModSel == NpcAttributeManager.ATT_MOD.COMBAT_FIRE_DAMAGE) {
				attmr = ATT_MOD_ICON.FIRE;
			} else if(attModSel == NpcAttributeManager.ATT_MOD.RUN_SPEED_GENERAL) {
				attmr = ATT_MOD_ICON.RUNSPEED;
			} else if(attModSel == NpcAttributeManager.ATT_MOD.WORK_SPEED_GENERAL || attModSel == NpcAttributeManager.ATT_MOD.WORK_SPEED_GENERAL_WACI) {
				attmr = ATT_MOD_ICON.WORKSPEED;
			} else if(attModSel == NpcAttributeManager.ATT_MOD.GLOBAL_DEFENCE || attModSel == NpcAttributeManager.ATT_MOD.COMBAT_MELEE_DEFENCE || attModSel == NpcAttributeManager.ATT_MOD.COMBAT_RANGE_DEFENCE) {
				attmr = ATT_MOD_ICON.DEFENCE;
			} else if(attModSel == NpcAttributeManager.ATT_MOD.CHARISM_TALK) {
				attmr = ATT_MOD_ICON.CHARISM;
			} else if(attModSel == NpcAttributeManager.ATT_MOD.TAMING_SPEED || attModSel == NpcAttributeManager.ATT_MOD.TAMING_TRUST_VALUE) {
				attmr = ATT_MOD_ICON.TAMING;
			} else if(attModSel == NpcAttributeManager.ATT_MOD.VIEW_RANGE_GENERAL) {
				attmr = ATT_MOD_ICON.VIEWRANGE;
			}
			// Throws if the chosen icon was never loaded through AddAttModIcon.
			sprite = attmotIcons[attmr];
			

			string valueText;
			// Defence is a flat number, so 5 shows as "+5". Every other type is a fraction shown
			// as a percent.
			if(attModSel == NpcAttributeManager.ATT_MOD.GLOBAL_DEFENCE) {
				valueText = (value > 0 ? "+" : string.Empty) + value.ToString("0.");
			} else {
				valueText = (value > 0 ? "+" : string.Empty) + (100*value).ToString("0.")  + "%";
				if(value <= MAX_MIN)
				valueText = ("-max");
			}
			string hexCode = ColorUtility.ToHtmlStringRGBA(value >= 0 ? MainManager.Constants.COLOR_ATTRIBUTE_POSITIVE : MainManager.Constants.COLOR_ATTRIBUTE_NEGATIVE);
			valueText = "<b><color=#"+hexCode+">"+valueText+"</color></b>";
			string msg = LanguageManager.GetEntry(AttModKeys[(int)attModSel]+"_v0");
			npcAttributeInfoStructs.Add(new NpcAttributeInfoStruct(){SpriteImage=sprite, AttModIcon=attmr,Num=valueText,Msg=msg, AttMod = attModSel});
		}
		// Orders rows by icon enum value. List.Sort is not stable, so rows that share an icon,
		// such as several melee modifiers, may come in any order.
		npcAttributeInfoStructs.Sort(delegate(NpcAttributeInfoStruct x, NpcAttributeInfoStruct y) {
			return x.AttModIcon.CompareTo(y.AttModIcon);
		});
			return npcAttributeInfoStructs;
	}


	public struct NpcAttributeCauseInfoStruct {
		public string Msg;
	}

	/// <summary>
	/// Shared result list for GetCauseMsgsOfAllAttModCombined. It is cleared on each call, so
	/// callers must copy it to keep it.
	/// </summary>
	private static List<NpcAttributeCauseInfoStruct> npcAttributeCauseInfoStructs = new List<NpcAttributeCauseInfoStruct>();

	/// <summary>
	/// Lists one line per entry that contributes to attMod, each giving the weighted value and
	/// where it comes from. A null creature returns the empty list.
	/// </summary>
	public static List<NpcAttributeCauseInfoStruct> GetCauseMsgsOfAllAttModCombined(ATT_MOD attMod, Creature creature) {
		npcAttributeCauseInfoStructs.Clear();


		if(creature == null) {
			return npcAttributeCauseInfoStructs;
		}
		List<NpcAttributeInfo> npcAttributeInfos = Creature.TryGetCreatureAttributeController(creature).NpcAttributeInfos;

		for(int i = 0; i < npcAttributeInfos.Count; i++) {
			// For work speed only the two work-speed types are listed. For any other modifier, its
			// own entries and the impacting work-speed entries are listed, as in the combined sum.
			if(attMod == ATT_MOD.WORK_SPEED_GENERAL || attMod == ATT_MOD.WORK_SPEED_GENERAL_WACI) {
				if(npcAttributeInfos[i].AttrType != ATT_MOD.WORK_SPEED_GENERAL && npcAttributeInfos[i].AttrType != ATT_MOD.WORK_SPEED_GENERAL_WACI)
					continue;
			} else {
				if(npcAttributeInfos[i].AttrType != attMod) {
					if(!IsAttModImpacted(attMod,npcAttributeInfos[i].AttrType,npcAttributeInfos[i].AttrCause))
						continue;
				}
			}
				
			if(npcAttributeInfos[i].Value == 0)
				continue;


			// Weighting can zero out an entry even when its raw value is not 0, for example WACI
			// work speed toward melee damage, so zero is checked again after it.
			float value = npcAttributeInfos[i].Value * GetAddModModifier(attMod,npcAttributeInfos[i].AttrType,npcAttributeInfos[i].CauseType);
			if(value == 0)
				continue;

			string causeMsg;
			// The format follows the entry's own type, so a defence entry shows as a flat number
			// and the rest as percents.
			if(npcAttributeInfos[i].AttrType == ATT_MOD.GLOBAL_DEFENCE) {
				causeMsg = (value > 0 ? "+" : string.Empty) + value.ToString("0.");
			} else {
				causeMsg = (value > 0 ? "+" : string.Empty) + (100*value).ToString("0.")  + "%";
				if(value <= MAX_MIN)
					causeMsg = ("-max");
			}

			string hexCode = ColorUtility.ToHtmlStringRGBA(value > 0 ? MainManager.Constants.COLOR_ATTRIBUTE_POSITIVE : MainManager.Constants.COLOR_ATTRIBUTE_NEGATIVE);
			causeMsg = "<b><color=#"+hexCode+">"+causeMsg+"</color></b>";

			// The chosen cause text is appended after the colored value, separated by one space.
			if(npcAttributeInfos[i].AttrCause == ATT_MOD_CAUSE.SKILL) {
				causeMsg = causeMsg + " " + LanguageManager.GetEntry("attmod_cause_from_skill");
			} else if(npcAttributeInfos[i].AttrCause == ATT_MOD_CAUSE.SKILL_ATT) {
				causeMsg = causeMsg + " " + LanguageManager.GetEntry("attmod_cause_from_skill_att");
			} else if(npcAttributeInfos[i].AttrCause == ATT_MOD_CAUSE.WEAPON) {
				// Weapon causes name the NPC's equipped item that carries this attribute info.
				// Non-NPCs, or an NPC with no matching item, get the unknown text.
				if(!(creature is Npc)) {
					causeMsg = causeMsg + " " + LanguageManager.GetEntry("attmod_cause_from_unknown");
				} else {
					ItemEquipment item = ((Npc)creature).NpcItemUseController.GetItemOfAttributeInfo(npcAttributeInfos[i]);

					if(item == null) {
						causeMsg = causeMsg + " " + LanguageManager.GetEntry("attmod_cause_from_unknown");
					} else {
						causeMsg = causeMsg + " " + LanguageManager.ReplaceValues(LanguageManager.GetEntry("attmod_cause_from_item"),new string[]{item.PSIItem.Title});
					}
				}
			} else if(npcAttributeInfos[i].AttrCause == ATT_MOD_CAUSE.BED) {
				// Bed causes name the linked bed's item. A missing NPC, bed slot or bed component
				// falls back to the unknown text.
				if(!(creature is Npc) || ((Npc)creature).NpcStatusController.BedNpcSlotLinked == null || ((Npc)creature).NpcStatusController.BedNpcSlotLinked.BuildComponent == null) {
					causeMsg = causeMsg + " " + LanguageManager.GetEntry("attmod_cause_from_unknown");
				} else {
					causeMsg = causeMsg + " " + LanguageManager.ReplaceValues(LanguageManager.GetEntry("attmod_cause_from_item"),new string[]{((Npc)creature).NpcStatusController.BedNpcSlotLinked.BuildComponent.ItemBuildComponent.PSIItem.Title});

				}
			} else if(npcAttributeInfos[i].AttrCause == ATT_MOD_CAUSE.INJURIES) {
				causeMsg = causeMsg + " " + LanguageManager.GetEntry("attmod_cause_from_injuries");
			} else if(npcAttributeInfos[i].AttrCause == ATT_MOD_CAUSE.STARVING) {
				causeMsg = causeMsg + " " + LanguageManager.GetEntry("attmod_cause_from_starving");
			} else if(npcAttributeInfos[i].AttrCause == ATT_MOD_CAUSE.SLEEP_DEPRIVATION) {
				causeMsg = causeMsg + " " + LanguageManager.GetEntry("attmod_cause_from_sleep_deprivation");
			} else if(npcAttributeInfos[i].AttrCause == ATT_MOD_CAUSE.IMMOBILIZED) {
				causeMsg = causeMsg + " " + LanguageManager.GetEntry("attmod_cause_from_immobilization");
			} else if(npcAttributeInfos[i].AttrCause == ATT_MOD_CAUSE.CAPTIVE) {
				causeMsg = causeMsg + " " + LanguageManager.GetEntry("attmod_cause_from_captive");
			} else if(npcAttributeInfos[i].AttrCause == ATT_MOD_CAUSE.DEATH) {
				causeMsg = causeMsg + " " + LanguageManager.GetEntry("attmod_cause_from_death");
			} else if(npcAttributeInfos[i].AttrCause == ATT_MOD_CAUSE.TRAIT) {
				// CauseType holds the trait id here. If no trait is found, the literal "unknown"
				// is used as the trait name.
				NpcTraitInfo npcTraitInfo = NpcTraitManager.GetNpcTraitInfoByID(npcAttributeInfos[i].CauseType);
				if(npcTraitInfo != null) {
					causeMsg = causeMsg + " " + LanguageManager.GetEntryAndReplaceValues("attmod_cause_from_trait", new string[] {npcTraitInfo.Title});
				} else {
					causeMsg = causeMsg + " " + LanguageManager.GetEntryAndReplaceValues("attmod_cause_from_trait", new string[] {"unknown"});
				}
			} else if(npcAttributeInfos[i].AttrCause == ATT_MOD_CAUSE.SENILITY) {
				causeMsg = causeMsg + " " + LanguageManager.GetEntry("attmod_cause_from_senility");
			} else if(npcAttributeInfos[i].AttrCause == ATT_MOD_CAUSE.DISEASES) {
				causeMsg = causeMsg + " " + LanguageManager.GetEntry("attmod_cause_from_diseases");
			} else if(npcAttributeInfos[i].AttrCause == ATT_MOD_CAUSE.POISONINGS) {
				// For poisonings, CauseType holds the item id of the poison source, and its title
				// is put into the message.
				ItemSE item = ItemDataBase.GetItemSEByID(npcAttributeInfos[i].CauseType);
				causeMsg = causeMsg + " " + LanguageManager.GetEntryAndReplaceValues("attmod_cause_from_poisonings",new string[] {item.Title});
			} else if(npcAttributeInfos[i].AttrCause == ATT_MOD_CAUSE.COMPONENT) {
				causeMsg = causeMsg + " " + LanguageManager.GetEntry("attmod_cause_from_component");
			} else if(npcAttributeInfos[i].AttrCause == ATT_MOD_CAUSE.WEAPON_QUALITY_LEVEL) {
				causeMsg = causeMsg + " " + LanguageManager.GetEntry("attmod_cause_from_weaponqualitylevel");
			} else if(npcAttributeInfos[i].AttrCause == ATT_MOD_CAUSE.ANIMAL_COMMAND) {
				causeMsg = causeMsg + " " + LanguageManager.GetEntry("attmod_cause_from_animalcommand");
			} else if(npcAttributeInfos[i].AttrCause == ATT_MOD_CAUSE.TRUST_LEVEL) {
				causeMsg = causeMsg + " " + LanguageManager.GetEntry("attmod_cause_from_trustlevel");
			} else {
				causeMsg = causeMsg + " " + LanguageManager.GetEntry("attmod_cause_from_unknown");
			}

			npcAttributeCauseInfoStructs.Add(new NpcAttributeCauseInfoStruct(){Msg = causeMsg});
		}

		return npcAttributeCauseInfoStructs;
	}

	/// <summary>
	/// Returns "0 label" when the combined value is 0. Otherwise the value is formatted by
	/// GetMsgOfNpcAttributeInfo with sign and color on.
	/// </summary>
	public static string GetMsgsOfNpcAttributeInfosCombined(List<NpcAttributeInfo> n,ATT_MOD attMod, bool sign, bool color) {
		float value = GetValuesOfNpcAttributeInfosCombined(n, attMod);
		if(value == 0) {
			return (0 + " " + LanguageManager.GetEntry(AttModKeys[(int)attMod]+"_v0"));
		}
		return GetMsgOfNpcAttributeInfo(attMod,value,true,true);
	}
	
	/// <summary>
	/// Convenience overload that discards the computed value.
	/// </summary>
	public static string GetMsgsOfNpcAttributeInfosCombined(List<NpcAttributeInfo> n,ATT_MOD attMod) {
		float value = 0;
		return GetMsgsOfNpcAttributeInfosCombined(n,attMod,ref value);
	}

	/// <summary>
	/// Returns the signed, uncolored message and also hands the combined value back through value.
	/// </summary>
	public static string GetMsgsOfNpcAttributeInfosCombined(List<NpcAttributeInfo> n,ATT_MOD attMod, ref float value) {
		value = GetValuesOfNpcAttributeInfosCombined(n, attMod);
		return GetMsgOfNpcAttributeInfo(attMod,value,true,false);
	}
		
	/// <summary>
	/// Shows the total factor instead of the change. Most modifiers start from 1, so +0.2 crafting
	/// speed gives "120%". SCIENCE_COF_GENERAL starts from 0. No plus sign is added.
	/// </summary>
	public static string GetMsgsOfNpcAttributeTotal(List<NpcAttributeInfo> n,ATT_MOD attMod) {
		float baseValue = attMod == ATT_MOD.SCIENCE_COF_GENERAL ? 0 : 1;
		float value = baseValue + GetValuesOfNpcAttributeInfosCombined(n, attMod);
		return GetMsgOfNpcAttributeInfo(attMod,value,false);
	}

	/// <summary>
	/// Formats a single entry's own value, signed and without color.
	/// </summary>
	public static string GetMsgOfNpcAttributeInfo(NpcAttributeInfo n) {
		return GetMsgOfNpcAttributeInfo(n.AttrType,n.Value,true,false);
	}

	/// <summary>
	/// Returns only the localized label, with no number.
	/// </summary>
	public static string GetMsgOfNpcAttributeInfoBlank(NpcAttributeInfo n) {
		string attModMsg = LanguageManager.GetEntry(AttModKeys[(int)n.AttrType]+"_v0");
		return attModMsg;
	}

	public static string GetMsgOfNpcAttributeInfoItem(NpcAttributeInfo n) {
		return GetMsgOfNpcAttributeInfoItem(n.AttrType,n.Value,true,true);
	}

	/// <summary>
	/// Like GetMsgOfNpcAttributeInfo but with up to two decimals and the "_vItem" template, where
	/// the value is put into a placeholder instead of being placed before the label. For example,
	/// 0.1234 becomes "+12.34%".
	/// </summary>
	public static string GetMsgOfNpcAttributeInfoItem(ATT_MOD AttrType, float Value, bool sign = true, bool withColor = false) {
		string value;
		if(AttrType == ATT_MOD.GLOBAL_DEFENCE) {
			value = (Value > 0 && sign ? "+" : string.Empty) + Value.ToString("0.##");
		} else {
			value = (Value > 0 && sign ? "+" : string.Empty) + (100*Value).ToString("0.##")  + "%";
		}

		if(withColor) {
			string hexCode = ColorUtility.ToHtmlStringRGBA(Value > 0 ? MainManager.Constants.COLOR_ATTRIBUTE_POSITIVE : MainManager.Constants.COLOR_ATTRIBUTE_NEGATIVE);
			value = "<b><color=#"+hexCode+">"+value+"</color></b>";
		}

		string attModMsg = LanguageManager.GetEntry(AttModKeys[(int)AttrType]+"_vItem");
		attModMsg = LanguageManager.ReplaceValues(attModMsg,new string[] {value});
		return attModMsg;
	}

	/// <summary>
	/// Combined value of one modifier over a whole list, using the same inclusion and weighting
	/// rules as the message builders. Unlike RecalculateNpcAttributeInfos, it floors the running
	/// sum after each entry, so -1.0 then +0.5 gives -0.45 instead of -0.5.
	/// </summary>
	private static float GetValuesOfNpcAttributeInfosCombined(List<NpcAttributeInfo> n, ATT_MOD attMod) {	
		float value = 0;
		for(int i = 0; i < n.Count; i++) {
			if(n[i].AttrType != attMod) {
				if(!IsAttModImpacted(attMod,n[i].AttrType,n[i].AttrCause))
					continue;
			}

			// Zero entries are skipped before weighting, so they never trigger the floor.
			if(n[i].Value == 0)
				continue;

			value += n[i].Value * GetAddModModifier(attMod,n[i].AttrType,n[i].CauseType);
			if(value <= MAX_MIN)
				value = MAX_MIN;
		}
		return value;
	}

	/// <summary>
	/// Final value for a creature, read from its attribute controller's list.
	/// </summary>
	public static float GetFinalNpcAttributeInfosValue(Creature creature, ATT_MOD attMod) {
		CreatureAttributeController creatureAttributeController = Creature.TryGetCreatureAttributeController(creature);
		return GetValuesOfNpcAttributeInfosCombined(creatureAttributeController.NpcAttributeInfos, attMod);
	}

	/// <summary>
	/// Final value for a building, read from the defence info of the component's item.
	/// </summary>
	public static float GetFinalNpcAttributeInfosValue(BuildComponent buildComponent, ATT_MOD attMod) {
		return GetValuesOfNpcAttributeInfosCombined(buildComponent.ItemBuildComponent.PSIBuildDefenceInfo.NpcAttributeInfos, attMod);
	}

	public static string GetMsgOfNpcAttributeInfo(ATT_MOD AttrType, float Value, bool sign = true, bool withColor = false) {
		string value;
		if(AttrType == ATT_MOD.GLOBAL_DEFENCE) {
			value = (Value > 0 && sign ? "+" : string.Empty) + Value.ToString("0.##");
		} else {
			value = (Value > 0 && sign ? "+" : string.Empty) + (100*Value).ToString("0.##")  + "%";
		}

		if(withColor) {
			string hexCode = ColorUtility.ToHtmlStringRGBA(Value > 0 ? MainManager.Constants.COLOR_ATTRIBUTE_POSITIVE : MainManager.Constants.COLOR_ATTRIBUTE_NEGATIVE);
			value = "<b><color=#"+hexCode+">"+value+"</color></b>";
		}

		string attModMsg =value + " " + LanguageManager.GetEntry(AttModKeys[(int)AttrType]+"_v0");
		return attModMsg;
	}

	/// <summary>
	/// Same number formatting as GetMsgOfNpcAttributeInfo but without the label, for callers that
	/// place the label themselves.
	/// </summary>
	public static string GetValueOfNpcAttributeInfo(ATT_MOD AttrType, float Value, bool sign = true, bool withColor = false) {
		string value;
		if(AttrType == ATT_MOD.GLOBAL_DEFENCE) {
			value = (Value > 0 && sign ? "+" : string.Empty) + Value.ToString("0.##");
		} else {
			value = (Value > 0 && sign ? "+" : string.Empty) + (100*Value).ToString("0.##")  + "%";
		}

		if(withColor) {
			string hexCode = ColorUtility.ToHtmlStringRGBA(Value > 0 ? MainManager.Constants.COLOR_ATTRIBUTE_POSITIVE : MainManager.Constants.COLOR_ATTRIBUTE_NEGATIVE);
			value = "<b><color=#"+hexCode+">"+value+"</color></b>";
		}
		return value;
	}

	/// <summary>
	/// Adds the entry when value is true and removes it when false, then recalculates at time t.
	/// </summary>
	public static void AddNpcAttributeInfoTest(Creature creature, NpcAttributeInfo n, long t, bool value) {
		CreatureAttributeController creatureAttributeController = Creature.TryGetCreatureAttributeController(creature);

		if(value) {
			creatureAttributeController.NpcAttributeInfos.Add(n);
			RecalculateNpcAttributeInfos(creature,t);
		} else {
			creatureAttributeController.NpcAttributeInfos.Remove(n);
			RecalculateNpcAttributeInfos(creature,t);
		}
	}

	/// <summary>
	/// Weapon entries are added and removed with the caller's timestamp, so the speed modules
	/// record the change at that time instead of the current game time.
	/// </summary>
	public static void AddNpcAttributeInfoWeapon(Creature creature, NpcAttributeInfo n, long timeStamp) {
		CreatureAttributeController creatureAttributeController = Creature.TryGetCreatureAttributeController(creature);
		creatureAttributeController.NpcAttributeInfos.Add(n);
		RecalculateNpcAttributeInfos(creature,timeStamp);
	}

	public static void RemoveNpcAttributeInfoWeapon(Creature creature, NpcAttributeInfo n, long timeStamp) {
		CreatureAttributeController creatureAttributeController = Creature.TryGetCreatureAttributeController(creature);
		creatureAttributeController.NpcAttributeInfos.Remove(n);
		RecalculateNpcAttributeInfos(creature,timeStamp);
	}

	/// <summary>
	/// Adds one entry and recalculates at once. Adding several entries in a row recalculates once
	/// per entry.
	/// </summary>
	private static void AddNpcAttributeInfo(Creature creature, NpcAttributeInfo n) {
		CreatureAttributeController creatureAttributeController = Creature.TryGetCreatureAttributeController(creature);
		creatureAttributeController.NpcAttributeInfos.Add(n);
		RecalculateNpcAttributeInfos(creature);
	}
	
	/// <summary>
	/// Removal counterpart of AddNpcAttributeInfo. List.Remove drops only the first equal entry.
	/// </summary>
	private static void RemoveNpcAttributeInfo(Creature creature, NpcAttributeInfo n) {
		CreatureAttributeController creatureAttributeController = Creature.TryGetCreatureAttributeController(creature);
		creatureAttributeController.NpcAttributeInfos.Remove(n);
		RecalculateNpcAttributeInfos(creature);
	}

	/// <summary>
	/// Removes every entry linked to the given item id, then recalculates once.
	/// </summary>
	public static void RemoveNpcAttributeInfosWithLinkedItemID(Creature creature, int id, long timeStamp) {
		for(int i = 0; i < creature.LinkedCreatureAttributeController.NpcAttributeInfos.Count; i++) {
			if(creature.LinkedCreatureAttributeController.NpcAttributeInfos[i].LinkedItemID == id) {
				// Decrementing i after RemoveAt makes the loop check the element that moved into
				// slot i, so adjacent matches are not skipped.
				creature.LinkedCreatureAttributeController.NpcAttributeInfos.RemoveAt(i--);
			}
		}
		RecalculateNpcAttributeInfos(creature);
	}
	
	/// <summary>
	/// Recalculates at the current game time.
	/// </summary>
	private static void RecalculateNpcAttributeInfos(Creature creature) {
		RecalculateNpcAttributeInfos(creature,NTTimeManager.NTTimeGame);
	}

	/// <summary>
	/// Recomputes all derived values of a creature from its attribute list, then refreshes its
	/// attribute UI. Each modifier type is summed once, as in the message builders, floored at
	/// MAX_MIN, and routed to its speed module, spawn controller or local factor. The modules then
	/// get the timestamp, and the combat factors are written last.
	/// </summary>
	public static void RecalculateNpcAttributeInfos(Creature creature, long timeStamp) {
		//Set npc attribute values...
		if(creature is Npc) {
			// NPC branch: covers work, science, medicate, item spawn, run speed, combat, charism
			// and view range.
			Npc npc = (Npc)creature;
			// The item spawn controllers are reset before the loop, because the loop feeds each of
			// them with AddAttributeValue.
			npc.NpcAttributeController.NpcAttributeItemSpawnControllerForester.ResetForLoop();
			npc.NpcAttributeController.NpcAttributeItemSpawnControllerMiner.ResetForLoop();
			npc.NpcAttributeController.NpcAttributeItemSpawnControllerFarmer.ResetForLoop();
			float meeleSpeed = 0;
			float rangeSpeed = 0;
			float rangeAccuracy = 0f;
			float charism = 0;
			float meeleDefence = 0;
			float rangeDefence = 0;
			float viewRange = 0;
			float runSpeed = 1;

			// The shared set keeps each modifier type to one pass. It is cleared here because the
			// message builders use it too.
			attModsFound.Clear();
			
			List<NpcAttributeInfo> npcAttributeInfos = npc.NpcAttributeController.NpcAttributeInfos;
			for(int i = 0; i < npcAttributeInfos.Count; i++) {
				if(attModsFound.Contains(npcAttributeInfos[i].AttrType))
					continue;
				
				float value = 0f;
				NpcAttributeManager.ATT_MOD attModSel = npcAttributeInfos[i].AttrType;
				attModsFound.Add(attModSel);
				// Same inclusion and weighting as GetMsgsOfAllNpcAttributeInfosCombined, so the
				// values applied match the values shown in the UI rows.
				for(int j = i; j < npcAttributeInfos.Count; j++) {
					if(npcAttributeInfos[j].AttrType != attModSel) {
						if(!IsAttModImpacted(attModSel,npcAttributeInfos[j].AttrType,npcAttributeInfos[j].AttrCause))
							continue;
					}
					value += npcAttributeInfos[j].Value * GetAddModModifier(attModSel,npcAttributeInfos[j].AttrType,npcAttributeInfos[j].CauseType);
				}
				// Types that sum to 0 are skipped, so their modules receive no AddAttChange in
				// this pass.
				if(value == 0)
					continue;
				
				// Flooring the total keeps every 1 + value factor at 0.05 or above.
				if(value <= MAX_MIN)
					value = MAX_MIN;

				// Run speed is a multiplier that starts at 1. For example, a -0.3 modifier gives
				// 0.7.
				if(npcAttributeInfos[i].AttrType == NpcAttributeManager.ATT_MOD.RUN_SPEED_GENERAL) {
					runSpeed = runSpeed + value;
				}

				//ADD TO NPC		
				//Forester
			    if(npcAttributeInfos[i].AttrType == NpcAttributeManager.ATT_MOD.WOOD_CUT_SPEED_GENRAL) {
					npc.NpcAttributeController.NpcAttributeSpeedModuleForester.AddAttChange(value);
		        }
		        if(npcAttributeInfos[i].AttrType == NpcAttributeManager.ATT_MOD.MINE_SPEED_GENERAL) {
					npc.NpcAttributeController.NpcAttributeSpeedModuleMiner.AddAttChange(value);
		        }
		        if(npcAttributeInfos[i].AttrType == NpcAttributeManager.ATT_MOD.FARMERING_SPEED_GENERAL) {
					npc.NpcAttributeController.NpcAttributeSpeedModuleFarmer.AddAttChange(value);
		        }

				if(npcAttributeInfos[i].AttrType == NpcAttributeManager.ATT_MOD.CONSTRUCTION_SPEED_GENERAL) {
					npc.NpcAttributeController.NpcAttributeSpeedModuleConstruction.AddAttChange(value);
				}

				if(npcAttributeInfos[i].AttrType == NpcAttributeManager.ATT_MOD.SCIENCE_RESEARCH_SPEED_GENERAL) {
					npc.NpcAttributeController.NpcAttributeSpeedModuleScience.AddAttChange(value);
				}

				if(npcAttributeInfos[i].AttrType == NpcAttributeManager.ATT_MOD.SCIENCE_COF_GENERAL) {
					npc.NpcAttributeController.NpcAttributeSpeedModuleScienceCOF.AddAttChange(value);
				}

				// Item-modifier types go to the spawn controllers that were reset above, not to
				// speed modules.
				if(npcAttributeInfos[i].AttrType == NpcAttributeManager.ATT_MOD.WOOD_CUT_ITEM_MODIFIER_GENERAL) {
					npc.NpcAttributeController.NpcAttributeItemSpawnControllerForester.AddAttributeValue(value);
				}

				if(npcAttributeInfos[i].AttrType == NpcAttributeManager.ATT_MOD.MINE_ITEM_MODIFIER_GENERAL) {
					npc.NpcAttributeController.NpcAttributeItemSpawnControllerMiner.AddAttributeValue(value);
				}

				if(npcAttributeInfos[i].AttrType == NpcAttributeManager.ATT_MOD.FARMING_ITEM_MODIFIER_GENERAL) {
					npc.NpcAttributeController.NpcAttributeItemSpawnControllerFarmer.AddAttributeValue(value);
				}				

				if(npcAttributeInfos[i].AttrType == NpcAttributeManager.ATT_MOD.CRAFTING_SPEED_GENERAL) {
					npc.NpcAttributeController.NpcAttributeSpeedModuleCrafting.AddAttChange(value);
				}
				
				if(npcAttributeInfos[i].AttrType == NpcAttributeManager.ATT_MOD.COOKING_SPEED_GENERAL) {
					npc.NpcAttributeController.NpcAttributeSpeedModuleCooking.AddAttChange(value);
				}

				if(npcAttributeInfos[i].AttrType == NpcAttributeManager.ATT_MOD.DOCTOR_MEDICATE_SPEED) {
					npc.NpcAttributeController.NpcAttributeSpeedModuleMedicate.AddAttChange(value);
				}

				if(npcAttributeInfos[i].AttrType == NpcAttributeManager.ATT_MOD.COMBAT_MELEE_SPEED) {
					meeleSpeed += value;
		        }

				if(npcAttributeInfos[i].AttrType == NpcAttributeManager.ATT_MOD.COMBAT_MELEE_DEFENCE) {
					meeleDefence += value;
		        }

				if(npcAttributeInfos[i].AttrType == NpcAttributeManager.ATT_MOD.COMBAT_RANGE_SPEED) {
					rangeSpeed += value;
		        }

				if(npcAttributeInfos[i].AttrType == NpcAttributeManager.ATT_MOD.COMBAT_RANGE_DEFENCE) {
					rangeDefence += value;
		        }

				if(npcAttributeInfos[i].AttrType == NpcAttributeManager.ATT_MOD.COMBAT_RANGE_ACCUACY) {
					rangeAccuracy += value;
		        }

				if(npcAttributeInfos[i].AttrType == NpcAttributeManager.ATT_MOD.CHARISM_TALK) {
					charism += value;
		        }

		        if(npcAttributeInfos[i].AttrType == NpcAttributeManager.ATT_MOD.TAMING_SPEED) {
		        }

		        if(npcAttributeInfos[i].AttrType == NpcAttributeManager.ATT_MOD.TAMING_TRUST_VALUE) {
		        }

				if(npcAttributeInfos[i].AttrType == NpcAttributeManager.ATT_MOD.VIEW_RANGE_GENERAL) {
					viewRange += value;
		        }
			}
			// Run speed never drops below 0.1, so a creature at the floor still moves slowly
			// instead of stopping.
			if(runSpeed < 0.1f)
				runSpeed = 0.1f;
			// Run speed is recorded as a timed sync entry. The work modules below are committed at
			// the same timestamp, after all AddAttChange calls of the loop.
			npc.NpcAttributeController.NpcAttributeSpeedModuleRunSpeed.AddSpeedSyncEntry(timeStamp,runSpeed);
			npc.NpcAttributeController.NpcAttributeSpeedModuleForester.SetAttChange(timeStamp);
			npc.NpcAttributeController.NpcAttributeSpeedModuleMiner.SetAttChange(timeStamp);
			npc.NpcAttributeController.NpcAttributeSpeedModuleFarmer.SetAttChange(timeStamp);
			npc.NpcAttributeController.NpcAttributeSpeedModuleConstruction.SetAttChange(timeStamp);
			npc.NpcAttributeController.NpcAttributeSpeedModuleCrafting.SetAttChange(timeStamp);
			npc.NpcAttributeController.NpcAttributeSpeedModuleCooking.SetAttChange(timeStamp);
			npc.NpcAttributeController.NpcAttributeSpeedModuleScience.SetAttChange(timeStamp);
			npc.NpcAttributeController.NpcAttributeSpeedModuleScienceCOF.SetAttChange(timeStamp);
			npc.NpcAttributeController.NpcAttributeSpeedModuleMedicate.SetAttChange(timeStamp);

			//Set misc attributes on NPC
			npc.NpcAttributeController.AttributeMeleeWeaponSpeed = 1f/Mathf.Clamp(1+meeleSpeed,0.1f,10f);
			// Both weapon speed values are inverted, so a faster modifier gives a smaller factor.
			// For example, melee speed +0.25 gives 1/1.25 = 0.8. The clamp to 0.1..10 keeps the
			// factor between 0.1 and 10.
			npc.NpcAttributeController.AttributeRangeWeaponSpeed = 1f/Mathf.Clamp(1+rangeSpeed,0.1f,10f);
			// A positive accuracy lowers the factor linearly, for example 0.2 gives 0.8. A
			// negative accuracy raises it steeply, for example -0.5 gives 1.5^1.3, about 1.69.
			// Both results are clamped to 0.01..10.
			npc.NpcAttributeController.AttributeRangeWeaponAccuracy = rangeAccuracy >= 0f ? Mathf.Clamp(1f-rangeAccuracy,0.01f,10f) : Mathf.Clamp(Mathf.Pow(1f-rangeAccuracy,1.3f),0.01f,10f);
			// Charism and view range are plain multipliers that start at 1 and are not clamped.
			npc.NpcAttributeController.AttributeCharismModifier = 1+charism;
			// Defence factors use the same inverse and clamp as weapon speed, so +0.25 defence
			// gives 0.8.
			npc.NpcAttributeController.AttributeMeleeWeaponDefence = 1f/Mathf.Clamp(1+meeleDefence,0.1f,10f);
			npc.NpcAttributeController.AttributeRangeWeaponDefence = 1f/Mathf.Clamp(1+rangeDefence,0.1f,10f);
			npc.NpcAttributeController.AttributeViewRangeModifier = 1 + viewRange;


		} else if(creature is Animal) {
			// Animal branch: covers only run speed, construction speed and the combat factors,
			// with the same sums, floor and formulas as the NPC branch.
			Animal animal = (Animal)creature;
			float runSpeed = 1;
			float meeleSpeed = 0;
			float rangeSpeed = 0;
			float rangeAccuracy = 0f;
			float meeleDefence = 0;
			float rangeDefence = 0;
			attModsFound.Clear();
			
			List<NpcAttributeInfo> npcAttributeInfos = animal.AnimalAttributeController.NpcAttributeInfos;
			for(int i = 0; i < npcAttributeInfos.Count; i++) {
				if(attModsFound.Contains(npcAttributeInfos[i].AttrType))
					continue;
				
				float value = 0f;
				NpcAttributeManager.ATT_MOD attModSel = npcAttributeInfos[i].AttrType;
				attModsFound.Add(attModSel);
				for(int j = i; j < npcAttributeInfos.Count; j++) {
					if(npcAttributeInfos[j].AttrType != attModSel) {
						if(!IsAttModImpacted(attModSel,npcAttributeInfos[j].AttrType,npcAttributeInfos[j].AttrCause))
							continue;
					}
					value += npcAttributeInfos[j].Value * GetAddModModifier(attModSel,npcAttributeInfos[j].AttrType,npcAttributeInfos[j].CauseType);
				}
				if(value == 0)
					continue;
				
				if(value <= MAX_MIN)
					value = MAX_MIN;

				if(npcAttributeInfos[i].AttrType == NpcAttributeManager.ATT_MOD.RUN_SPEED_GENERAL) {
					runSpeed = runSpeed + value;
				}

				if(npcAttributeInfos[i].AttrType == NpcAttributeManager.ATT_MOD.CONSTRUCTION_SPEED_GENERAL) {
					animal.AnimalAttributeController.NpcAttributeSpeedModuleConstruction.AddAttChange(value);
				}

				if(npcAttributeInfos[i].AttrType == NpcAttributeManager.ATT_MOD.COMBAT_MELEE_SPEED) {
		           meeleSpeed += value;
		        }
		        if(npcAttributeInfos[i].AttrType == NpcAttributeManager.ATT_MOD.COMBAT_MELEE_DEFENCE) {
		           meeleDefence += value;
		        }
		        if(npcAttributeInfos[i].AttrType == NpcAttributeManager.ATT_MOD.COMBAT_RANGE_SPEED) {
		            rangeSpeed += value;
		        }
		        if(npcAttributeInfos[i].AttrType == NpcAttributeManager.ATT_MOD.COMBAT_RANGE_DEFENCE) {
		            rangeDefence += value;
		        }
				if(npcAttributeInfos[i].AttrType == NpcAttributeManager.ATT_MOD.COMBAT_RANGE_ACCUACY) {
					rangeAccuracy += value;
				}
			}
			//Set misc attributes on NPC
			animal.AnimalAttributeController.AttributeMeleeWeaponSpeed = 1f/Mathf.Clamp(1+meeleSpeed,0.1f,10f);
			animal.AnimalAttributeController.AttributeRangeWeaponSpeed = 1f/Mathf.Clamp(1+rangeSpeed,0.1f,10f);
			animal.AnimalAttributeController.AttributeRangeWeaponAccuracy = rangeAccuracy >= 0f ? Mathf.Clamp(1f-rangeAccuracy,0.01f,10f) : Mathf.Clamp(Mathf.Pow(1f-rangeAccuracy,1.3f),0.01f,10f);
			animal.AnimalAttributeController.AttributeMeleeWeaponDefence = 1f/Mathf.Clamp(1+meeleDefence,0.1f,10f);
			animal.AnimalAttributeController.AttributeRangeWeaponDefence = 1f/Mathf.Clamp(1+rangeDefence,0.1f,10f);

			// Unlike the NPC branch, the animal run speed has no 0.1 floor here. It relies only on
			// the MAX_MIN floor of each total.
			animal.AnimalAttributeController.NpcAttributeSpeedModuleRunSpeed.AddSpeedSyncEntry(timeStamp,runSpeed);
			animal.AnimalAttributeController.NpcAttributeSpeedModuleConstruction.SetAttChange(timeStamp);
		}
		
		// Creatures that are neither Npc nor Animal reach only this UI refresh.
		TryReInitAttUI(creature);
	}

	/// <summary>
	/// Without a main player there is no NPC panel to refresh, so nothing happens.
	/// </summary>
	public static void TryReInitAttUI(Creature creature) {
		if(MainManager.MainPlayer != null)
			MainManager.MainPlayer.PlayerNpcController.TryReInitAttsExistingCreature(creature);
	}

	/// <summary>
	/// Client request to unlock a skill attribute. The NPC's waiting flag is set before sending,
	/// and a second request is refused while it is still set. The flag is cleared by the server's
	/// reply, either the set or the invalid message.
	/// </summary>
	public static void NTSendNpcSkillAttributeSetClient(Npc npc, SKILL_TYPE skillType, int typeID) {
		if(npc.NpcAttributeController.IS_WFSV())
			return;

		NTS_NpcSkillAttributeSet nts = new NTS_NpcSkillAttributeSet();
		nts.NTIdentityIDNpc = npc.NTIdentity.ID;
		nts.SkillType = (byte)skillType;
		nts.AttributeID = (byte)typeID;
		nts.Value = true;
		npc.NpcAttributeController.SetIsWFSV(true);
		MainManager.NetworkMainManager.NetworkNpcAttributeManager.SendNpcSkillAttributeSetClient(nts);
	}

	/// <summary>
	/// Server check of an unlock request, in order: the NPC exists (reason 0), the attribute is not
	/// already active (1), enough points are available (2), and the required attributes are met
	/// (3). Only a request that passes all four is applied and sent on.
	/// </summary>
	public static void NTNpcSkillAttributeSetServer(NTS_NpcSkillAttributeSet nts) {
		Npc npc = NTIdentityManager.GetObjectAs<Npc>(nts.NTIdentityIDNpc);
		if(npc == null) {
			MainManager.NetworkMainManager.NetworkNpcAttributeManager.SendNpcAttributesInvalidServer(new NTS_NpcAttributesInvalid(){Reason = 0});
			return;
		}

		bool activeAttribute = npc.NpcAttributeController.SkillValues[(NpcAttributeManager.SKILL_TYPE)nts.SkillType].IsSkillAtributeActive(nts.AttributeID);
		if(activeAttribute) {
			MainManager.NetworkMainManager.NetworkNpcAttributeManager.SendNpcAttributesInvalidServer(new NTS_NpcAttributesInvalid(){NTIdentityIDNpc = nts.NTIdentityIDNpc, Reason = 1});
			return;
		}
		
		bool validPoints = npc.NpcAttributeController.SkillValues[(NpcAttributeManager.SKILL_TYPE)nts.SkillType].IsSkillAttributeValidPoints(nts.AttributeID);
		if(!validPoints) {
			MainManager.NetworkMainManager.NetworkNpcAttributeManager.SendNpcAttributesInvalidServer(new NTS_NpcAttributesInvalid(){NTIdentityIDNpc = nts.NTIdentityIDNpc, Reason = 2});
			return;
		}

		bool validRequiredAttributes = npc.NpcAttributeController.SkillValues[(NpcAttributeManager.SKILL_TYPE)nts.SkillType].IsSkillAttributeValidRequiredAttributes(nts.AttributeID);
		if(!validRequiredAttributes) {
			MainManager.NetworkMainManager.NetworkNpcAttributeManager.SendNpcAttributesInvalidServer(new NTS_NpcAttributesInvalid(){NTIdentityIDNpc = nts.NTIdentityIDNpc, Reason = 3});
			return;
		}

		// The server applies the attribute itself before broadcasting, and clients apply it again
		// through NTNpcSkillAttributeSetClient.
		NTNpcSkillAttributeSetFromNTS(nts);
		MainManager.NetworkMainManager.NetworkNpcAttributeManager.SendNpcSkillAttributeSetServer(nts);
		
	}

	/// <summary>
	/// Client side of an accepted unlock. It applies the same change as the server.
	/// </summary>
	public static void NTNpcSkillAttributeSetClient(NTS_NpcSkillAttributeSet nts) {
		NTNpcSkillAttributeSetFromNTS(nts);
	}

	/// <summary>
	/// Expects the NPC id to resolve. It clears the waiting flag, stores the attribute id among the
	/// skill's active types, and adds each attribute info of that skill attribute, which
	/// recalculates after each one.
	/// </summary>
	public static void NTNpcSkillAttributeSetFromNTS(NTS_NpcSkillAttributeSet nts) {
		Npc npc = NTIdentityManager.GetObjectAs<Npc>(nts.NTIdentityIDNpc);
		npc.NpcAttributeController.SetIsWFSV(false);

		// Types lists the active attribute ids. AddAllSkillAttributes reads this list later to
		// rebuild the NPC's attributes.
		npc.NpcAttributeController.SkillValues[(NpcAttributeManager.SKILL_TYPE)nts.SkillType].Types.Add(nts.AttributeID);
		//Add stuff to NPC
		foreach(NpcAttributeInfo npcAttributeInfo in npc.NpcAttributeController.SkillValues[(NpcAttributeManager.SKILL_TYPE)nts.SkillType].NpcSkillInfo.GetNpcSkillInfoAttributeByID(nts.AttributeID).NpcAttributeInfos) {
			AddNpcAttributeInfo(npc, npcAttributeInfo);
		}
		PlayerNpcController.TryReInitExistingCreatureS(npc);
	}

	/// <summary>
	/// Adds the infos of every active attribute of every skill. It does not remove existing
	/// entries, so calling it on an NPC whose list already holds them adds them a second time.
	/// </summary>
	public static void AddAllSkillAttributes(Npc npc) {
		foreach (KeyValuePair<SKILL_TYPE, NpcAttributeController.NpcSkill> entry in npc.NpcAttributeController.SkillValues) {
			foreach(byte skill in entry.Value.Types) {
				foreach(NpcAttributeInfo npcAttributeInfo in entry.Value.NpcSkillInfo.GetNpcSkillInfoAttributeByID(skill).NpcAttributeInfos) {
					AddNpcAttributeInfo(npc, npcAttributeInfo);
				}
			}
		}
	}

	/// <summary>
	/// Only the main owner's client handles rejections. It clears the waiting flag so the player
	/// can retry, refreshes the NPC, and logs the reason code sent by NTNpcSkillAttributeSetServer.
	/// </summary>
	public static void NTNpcAttributeInvalidFromNTS(NTS_NpcAttributesInvalid nts, int ownerID) {
		if(ownerID != NTSettings.MAIN_OWNER_ID)
			return;

		Npc npc = NTIdentityManager.GetObjectAs<Npc>(nts.NTIdentityIDNpc);
		if(npc != null) {
			npc.NpcAttributeController.SetIsWFSV(false);
			PlayerNpcController.TryReInitExistingCreatureS(npc);
		}

		if(nts.Reason == 0) {
			Log.Writeln(Log.NTERR, "Set skill attr: no npc");
		} else if(nts.Reason == 1) {
			Log.Writeln(Log.NTERR, "Set skill attr: attr already active");
		} else if(nts.Reason == 2) {
			Log.Writeln(Log.NTERR, "Set skill attr: not enough points");
		} else if(nts.Reason == 3) {
			Log.Writeln(Log.NTERR, "Set skill attr: is locked");
		}
	}

	/// <summary>
	/// Builds a sync info with NPC id -1 and nothing else set.
	/// </summary>
	public static NTS_NpcSkillSyncInfo ASV_Null() {
		NTS_NpcSkillSyncInfo nts = new NTS_NpcSkillSyncInfo();
		nts.NTIdentityIDNpc = -1;
		return nts;
	}
	
	/// <summary>
	/// The ASV_ methods choose the skill and base points for an activity and pass them to
	/// NTAddSkillToNpcServer. A null NPC returns NTS_NpcSkillSyncInfo.Null() instead. Tree cutting
	/// uses the cut value of the tree's current grow stage.
	/// </summary>
	public static NTS_NpcSkillSyncInfo ASV_CutTreeServer(Npc npc, TerrainTree terrainTree) {
		if(npc == null)
			return NTS_NpcSkillSyncInfo.Null();
			
		return NTAddSkillToNpcServer(npc,npc.NpcAttributeController.SkillValues[SKILL_TYPE.FORESTER],terrainTree.GetPSITerrainTreeObjectObjectGrowStage().SkillValueCut);
	}

	public static NTS_NpcSkillSyncInfo ASV_MineBlockServer(Npc npc, List<TerrainBlock> terrainBlocks) {
		if(npc == null)
			return NTS_NpcSkillSyncInfo.Null();
		
		// Points are summed over all mined blocks, so one call can award several blocks' worth.
		int val = 0;
		foreach(TerrainBlock terrainBlock in terrainBlocks) {
			val += terrainBlock.TerrainBlockTypeInfo.SkillValue;
		}

		return NTAddSkillToNpcServer(npc,npc.NpcAttributeController.SkillValues[SKILL_TYPE.MINER],val);
	}

	public static NTS_NpcSkillSyncInfo ASV_MineRockServer(Npc npc, TerrainRock terrainRock) {
		if(npc == null)
			return NTS_NpcSkillSyncInfo.Null();
		
		return NTAddSkillToNpcServer(npc,npc.NpcAttributeController.SkillValues[SKILL_TYPE.MINER],terrainRock.ItemTerrainRock.PSITerrainRock.SkillValueMine);
	}

	public static NTS_NpcSkillSyncInfo ASV_TerrainPlantServer(Npc npc,ItemTerrainPlant item, bool isHarvest) {
		if(npc == null)
			return NTS_NpcSkillSyncInfo.Null();
		// Harvesting and preparing a plant award different values from the plant's data.
		return NTAddSkillToNpcServer(npc,npc.NpcAttributeController.SkillValues[SKILL_TYPE.FARMER],isHarvest ? item.PSITerrainPlant.SkillValueHarvest : item.PSITerrainPlant.SkillValuePrepare);
	}

	public static NTS_NpcSkillSyncInfo ASV_BuildComponentServer(Npc npc,List<BuildComponent> buildComponents,bool isMoveFurniture) {
		if(npc == null)
			return NTS_NpcSkillSyncInfo.Null();

		// Moving furniture always awards 1 construction point, whatever the components are.
		if(isMoveFurniture) {
			return NTAddSkillToNpcServer(npc, npc.NpcAttributeController.SkillValues[SKILL_TYPE.CONSTRUCTION], 1);
		}

		int val = 0;
		foreach(BuildComponent b in buildComponents) {
			val += b.ItemBuildComponent.PSIBuildInfo.SkillValue;
		}
		
		return NTAddSkillToNpcServer(npc,npc.NpcAttributeController.SkillValues[SKILL_TYPE.CONSTRUCTION],val);
	}

	public static NTS_NpcSkillSyncInfo ASV_ReplaceBuildComponentServer(Npc npc, List<TerrainJobReplaceBuildComponent> terrainJobs) {
		if(npc == null)
			return NTS_NpcSkillSyncInfo.Null();
		
		int val = 0;
		foreach(TerrainJobReplaceBuildComponent b in terrainJobs) {
			val += b.ItemBuildComponentReplace.PSIBuildInfo.SkillValue;
		}
		
		return NTAddSkillToNpcServer(npc,npc.NpcAttributeController.SkillValues[SKILL_TYPE.CONSTRUCTION],val);
	}

	public static NTS_NpcSkillSyncInfo ASV_RepairComponentServer(Npc npc, BuildComponent buildComponent) {
		if(npc == null)
			return NTS_NpcSkillSyncInfo.Null();
		
		return NTAddSkillToNpcServer(npc, npc.NpcAttributeController.SkillValues[NpcAttributeManager.SKILL_TYPE.CONSTRUCTION], buildComponent.BCR.GetRepairSkillValue());
	}

	public static NTS_NpcSkillSyncInfo ASV_ConstructionServer(Npc npc, int skillValue) {
		if(npc == null)
			return NTS_NpcSkillSyncInfo.Null();

		return NTAddSkillToNpcServer(npc, npc.NpcAttributeController.SkillValues[NpcAttributeManager.SKILL_TYPE.CONSTRUCTION], skillValue);
	}

	public static NTS_NpcSkillSyncInfo ASV_DestroyComponentServer(Npc npc, BuildComponent buildComponent) {
		if(npc == null)
			return NTS_NpcSkillSyncInfo.Null();
		
		// Destroying awards half the component's build value, truncated. For example, 15 gives 7.
		return NTAddSkillToNpcServer(npc, npc.NpcAttributeController.SkillValues[NpcAttributeManager.SKILL_TYPE.CONSTRUCTION], (int)(buildComponent.ItemBuildComponent.PSIBuildInfo.SkillValue/2f));
	}

	public static NTS_NpcSkillSyncInfo ASV_MedicateServer(Npc npc, int skillValue) {
		if(npc == null)
			return NTS_NpcSkillSyncInfo.Null();
		
		return NTAddSkillToNpcServer(npc, npc.NpcAttributeController.SkillValues[NpcAttributeManager.SKILL_TYPE.MEDICINE], skillValue);
	}

	public static NTS_NpcSkillSyncInfo ASV_ScienceServer(Npc npc, int value) {
		if(npc == null)
			return NTS_NpcSkillSyncInfo.Null();
		
		return NTAddSkillToNpcServer(npc, npc.NpcAttributeController.SkillValues[NpcAttributeManager.SKILL_TYPE.SCIENCE], value);
	}

	public static NTS_NpcSkillSyncInfo ASV_CraftingServer(Npc npc, int value) {
		if(npc == null)
			return NTS_NpcSkillSyncInfo.Null();
		
		return NTAddSkillToNpcServer(npc, npc.NpcAttributeController.SkillValues[NpcAttributeManager.SKILL_TYPE.CRAFTING], value);
	}

	public static NTS_NpcSkillSyncInfo ASV_CombatMelee(Npc npc, int value) {
		if(npc == null)
			return NTS_NpcSkillSyncInfo.Null();
		
		return NTAddSkillToNpcServer(npc, npc.NpcAttributeController.SkillValues[NpcAttributeManager.SKILL_TYPE.WEAPONS_MEELE], value);
	}

	public static NTS_NpcSkillSyncInfo ASV_CombatRange(Npc npc, int value) {
		if(npc == null)
			return NTS_NpcSkillSyncInfo.Null();
		
		return NTAddSkillToNpcServer(npc, npc.NpcAttributeController.SkillValues[NpcAttributeManager.SKILL_TYPE.WEAPONS_RANGE], value);
	}
	
	public static NTS_NpcSkillSyncInfo ASV_DefaultServer(Npc npc, SKILL_TYPE skillType, int value) {
		if(npc == null)
			return NTS_NpcSkillSyncInfo.Null();
		
		return NTAddSkillToNpcServer(npc, npc.NpcAttributeController.SkillValues[skillType], value);
	}

	public static NTS_NpcSkillSyncInfo ASV_Charism(Npc npc, int value) {
		if(npc == null)
			return NTS_NpcSkillSyncInfo.Null();

		return NTAddSkillToNpcServer(npc, npc.NpcAttributeController.SkillValues[NpcAttributeManager.SKILL_TYPE.CHARISM], value);
	}

	public static NTS_NpcSkillSyncInfo ASV_Taming(Npc npc, int value) {
		if(npc == null)
			return NTS_NpcSkillSyncInfo.Null();
		
		return NTAddSkillToNpcServer(npc, npc.NpcAttributeController.SkillValues[NpcAttributeManager.SKILL_TYPE.TAMING], value);
	}

	/// <summary>
	/// Talent bonus as a fraction: level 1 gives +25%, level 2 gives +50%, and any other level
	/// gives none.
	/// </summary>
	public static float GetTalentModifier(int talentLevel) {
		if(talentLevel == 1)
			return 1f * 0.25f;
		else if(talentLevel == 2)
			return 1f * 0.5f;
		return 0;
	}

	/// <summary>
	/// Server-side skill gain. It scales the points by talent, clamps the new total into
	/// SKILL_VALUE_RANGE and stores it. On a level change it also recalculates attributes, sends
	/// the level sync, logs a message for the owner and refreshes the related UI.
	/// </summary>
	private static NTS_NpcSkillSyncInfo NTAddSkillToNpcServer(Npc npc, NpcAttributeController.NpcSkill n, int value) {
		if(npc == null)
			return NTS_NpcSkillSyncInfo.Null();
		int newLevel = 0;
		// The cast truncates. For example, 100 points at talent level 2 become (int)(100*1.5) =
		// 150, and 3 points at level 1 become (int)3.75 = 3.
		value = (int)(value * (1f + GetTalentModifier(n.TalentLevel)));
		// The clamp is on the total, so the stored gain can be smaller than value near either end
		// of the range, while the returned info still carries the full scaled value.
		bool newLevelGenerated = n.SetNewValueServer(Mathf.Clamp(n.Value + value,SKILL_VALUE_RANGE.x,SKILL_VALUE_RANGE.y),ref newLevel);
		// Attributes are recalculated only on a level change. Points earned within a level leave
		// the modifiers as they are.
		if(newLevelGenerated) {
			n.SetNewLevel(newLevel,NTTimeManager.NTTimeGame);
			RecalculateNpcAttributeInfos(npc);
			MainManager.NetworkMainManager.NetworkNpcAttributeManager.SendNpcSkillLevelSyncServer(new NTS_NpcSkillLevelSync(){NTIdentityIDNpc=npc.NTIdentity.ID, TimeStamp = NTTimeManager.NTTimeGame,Type=(byte)n.SkillType,Level=(byte)newLevel});
			// Only the owner of the NPC gets the "new skill level" log entry.
			if(npc.NTIdentity.IsMainOwner())
					LogInfo.AddMsgLinkedPosition(LanguageManager.CreateMsg("ui_ingame_logmsg_npc_new_skill_level",new LMColorMsg[] {new LMColorMsg(npc.CreatureControlInfo.FirstName, MainManager.Constants.COLOR_LM_ORANGE),new LMColorMsg(GetNameOfSkillType(n.SkillType) + " " + n.Level, MainManager.Constants.COLOR_LM_SKILL)}),npc);
			npc.NpcAttributeController.TryReInitSkillRelations();

			MainManager.UIManager.UIEventPanelScript.UIEventInfoPanelScript.UIEventInfoInteractionPanelScript.TryReInitNpc(npc);
			MainManager.UIManager.UITradeMainPanelScript.ReInitNpcsTrader(npc);
		}
		// The creature panel is refreshed on every gain, so the progress bar moves even without a
		// level change.
		PlayerNpcController.TryReInitExistingCreatureS(npc);

		Log.Writeln(Log.INFO , "Skill added - " + GetNameOfSkillType(n.SkillType) + ": +" + value + " [" + npc.CreatureControlInfo.FirstName + "]");
		// The returned info carries the talent-scaled gain. The client adds this same amount in
		// NTAddSkillToNpcCheckServerToClient.
		return new NTS_NpcSkillSyncInfo(){NTIdentityIDNpc = npc.NTIdentity.ID, Value = value, Type = (byte)n.SkillType};
	}

	/// <summary>
	/// The server already applied the gain in NTAddSkillToNpcServer, so only clients apply it here.
	/// Levels are not derived here; they arrive in the separate level sync message.
	/// </summary>
	public static void NTAddSkillToNpcCheckServerToClient(NTS_NpcSkillSyncInfo nts) {
		if(NTSettings.IsServer())
			return;

		Npc npc = NTIdentityManager.GetObjectAs<Npc>(nts.NTIdentityIDNpc);
		if(npc == null)
			return;
		// Uses the same clamp as the server, so both sides end with the same value as long as they
		// started equal.
		int newValue = Mathf.Clamp(npc.NpcAttributeController.SkillValues[(NpcAttributeManager.SKILL_TYPE)nts.Type].Value+nts.Value,SKILL_VALUE_RANGE.x,SKILL_VALUE_RANGE.y);
		npc.NpcAttributeController.SkillValues[(NpcAttributeManager.SKILL_TYPE)nts.Type].SetNewValueClient(newValue);
		PlayerNpcController.TryReInitExistingCreatureS(npc);
		Log.Writeln(Log.INFO , "Skill added - " + GetNameOfSkillType((NpcAttributeManager.SKILL_TYPE)nts.Type) + ": +" + nts.Value + " [" + npc.CreatureControlInfo.FirstName + "]");
	}

	/// <summary>
	/// Client replay of a level change. The server's timestamp is used, so the level takes effect
	/// at the same game time on both sides, and then the same recalculation, log and UI steps as
	/// the server run.
	/// </summary>
	public static void NTNpcSkillLevelSyncClient(NTS_NpcSkillLevelSync nts) {
		Npc npc = NTIdentityManager.GetObjectAs<Npc>(nts.NTIdentityIDNpc);
		if(npc == null)
			return;
		npc.NpcAttributeController.SkillValues[(NpcAttributeManager.SKILL_TYPE)nts.Type].SetNewLevel(nts.Level,nts.TimeStamp);
		RecalculateNpcAttributeInfos(npc);
		PlayerNpcController.TryReInitExistingCreatureS(npc);
		if(npc.NTIdentity.IsMainOwner())
			LogInfo.AddMsgLinkedPosition(LanguageManager.CreateMsg("ui_ingame_logmsg_npc_new_skill_level",new LMColorMsg[] {new LMColorMsg(npc.CreatureControlInfo.FirstName, MainManager.Constants.COLOR_LM_ORANGE),new LMColorMsg(GetNameOfSkillType((NpcAttributeManager.SKILL_TYPE)nts.Type) + " " + nts.Level, MainManager.Constants.COLOR_LM_SKILL)}),npc);
		npc.NpcAttributeController.TryReInitSkillRelations();

		MainManager.UIManager.UIEventPanelScript.UIEventInfoPanelScript.UIEventInfoInteractionPanelScript.TryReInitNpc(npc);
		MainManager.UIManager.UITradeMainPanelScript.ReInitNpcsTrader(npc);
	}

	/// <summary>
	/// Local command path: the raw value is added with no talent scaling and no network message. On
	/// a level change it recalculates attributes.
	/// </summary>
	public static void AddSkillValueCMD(Npc npc, int type, int value) {
		NpcAttributeController.NpcSkill n = npc.NpcAttributeController.SkillValues[(NpcAttributeManager.SKILL_TYPE)type];

		int newValue = Mathf.Clamp(n.Value+value,SKILL_VALUE_RANGE.x,SKILL_VALUE_RANGE.y);
		int newLevel = 0;
		bool newLevelGenerated = n.SetNewValueServer(newValue,ref newLevel);
		if(newLevelGenerated) {
			n.SetNewLevel(newLevel,NTTimeManager.NTTimeGame);
			RecalculateNpcAttributeInfos(npc);
		}
		PlayerNpcController.TryReInitExistingCreatureS(npc);
	}

	/// <summary>
	/// Sent as a byte in skill messages and used as the key of SkillValues, so the member order
	/// must be the same on server and client.
	/// </summary>
	public enum SKILL_TYPE : int {
		WEAPONS_MEELE,
		WEAPONS_RANGE,
		SCIENCE,
		MEDICINE,
		CRAFTING,
		CONSTRUCTION,
		FARMER,
		MINER,
		FORESTER,
		CHARISM,
		TAMING
	}

}
