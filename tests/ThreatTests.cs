// J29: combat mode per colonist and per squad (save, rename, Ctrl+1, clear); a colonist's attack order on a raider.
// J30: a raid on the colony: announced (time stops when the setting asks), listed, its info panel, go to location,
// then the raid itself with its raider walking in.
// J30: a lightning strike drawn with the animals' hit weight strikes an animal.
// J32: the diplomacy panel lists the factions; a faction's slot opens its info.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[Collection(WorldCollection.NAME)]
public class ThreatTests
{
	readonly WorldFixture world;

	public ThreatTests(WorldFixture world) { this.world = world; }

	// the console as the log panel's console tab hands it on: unlocked, one command, locked again
	static void Console(string cmd)
	{
		// the host drops commands while it still finishes loading the world
		WorldFixture.RunFramesUntil(() => !NTSettings.IS_LOADING_GAME_SERVER, 500);
		MainCommandManager.TryApplyCommand("uc1234");
		try { MainCommandManager.TryApplyCommand(cmd); }
		finally { MainCommandManager.TryApplyCommand("lc"); }
	}

	static T Part<T>(object holder, string name) => (T)holder.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(holder);

	// Raiders head for the colony's buildings (the AI map points follow its build components): a floor dragged out
	// from the build menu on the test's plot, built at once (the game's instant-build debug setting stands in for the colonists' work).
	static void EnsureColonyBuilt()
	{
		if (AIMapPointStructureManager.AIMapPointsDefault.Count > 0) { return; }
		UIGameClickAllowedPanel.IS_ON = true;
		UIBuildMenuPanelScript menu = MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildMenuPanelScript;
		MainManager.UIManager.UIMainActionMenusPanelScript.ButtonActionSetBuildMenu();
		menu.ButtonActionBuildComponentsConstruction();
		// the scene's floor prefabs hold their parts (the start's blank prefab lacks them)
		ItemBuildComponent floor = BuildWallManager.ItemBuildComponents[new Vector2Int(BuildWallManager.CurrentFloorMat0, BuildWallManager.CurrentFloorColor0)];
		floor.PSIBuildGeneral.PrefabBuildComponent.GetComponent<BuildComponentFoundation>();
		floor.PSIBuildGeneral.PrefabBuildComponentPre.GetComponent<BuildComponentPreFoundation>();
		menu.UIBuildMenuTabConstructionPanelScript.ButtonActionFloors(null);
		// over 2 x 2 blocks of the test's plot (the mouse above the horizon: a hover over the world would set the blocks again)
		Input.SetMousePosition(new Vector3(0f, 1E+6f, 0f));
		MainManager.MainPlayer.PressPlaneController.TerrainBlockStart = WorldFixture.Plot.Ground(2, 2);
		MainManager.MainPlayer.PressPlaneController.TerrainBlockEnd = WorldFixture.Plot.Ground(3, 3);
		WorldFixture.RunFrames(2);
		DebugSettings.IS_INSTANT_BUILD = true;
		try
		{
			MainManager.MainPlayer.PlayerBuildController.OnFire1Down();
			MainManager.MainPlayer.PlayerBuildController.OnFire1Up();
			WorldFixture.RunFrames(3);
		}
		finally { DebugSettings.IS_INSTANT_BUILD = false; }
		menu.ButtonActionClose();
		UIGameClickAllowedPanel.IS_ON = false;
		Assert.NotEmpty(AIMapPointStructureManager.AIMapPointsDefault);
	}

	static float Flat(Vector3 a, Vector3 b) => Vector2.Distance(new Vector2(a.x, a.z), new Vector2(b.x, b.z));

	[Fact]
	public void J30_RaidIsAnnouncedStopsTimeIsListedOpensGoesToLocationThenRaiderWalksIn()
	{
		EnsureColonyBuilt();
		UITopSettingsGeneralPanelScript settings = MainManager.UIManager.UITopMainPanelScript.UITopSettingsPanelScript.UITopSettingsGeneralPanelScript;
		bool stopBefore = Settings.IS_STOP_ON_EVENTS_SP;
		if (!stopBefore) { settings.ButtonActionIsStopOnEventsSP(null); }
		MainManager.UIManager.UISpeedPanelScript.ButtonActionPlay01();
		WorldFixture.RunFrames(2);
		int attacks = AINpcManager.aiControllersAttack.Count;
		AIEvent breakdown = null;
		try
		{
			Console("aievent enemyattack 0");
			WorldFixture.RunFrames(3);
			Assert.Equal(attacks + 1, AINpcManager.aiControllersAttack.Count);
			AIControllerNpcAttack raid = AINpcManager.aiControllersAttack.Last();
			Assert.NotEmpty(raid.Npcs);
			AIEvent announced = AIEventManager.AIEvents.Last();
			Assert.Equal("Raiders", announced.ItemAIEvent.Title);
			// single player with "stop on events": the announcement stops the time
			Assert.Equal(NTTimeManager.SPEEDMODE.STOP, NTTimeManager.CurrentSpeedMode);

			UIEventPanelScript panel = MainManager.UIManager.UIEventPanelScript;
			// a colonist's breakdown (one answer) opened first: the raid's panel, with none, shows no answer of it
			AIEventManager.TrySpawnAIEventColonistBreakDownServerFromCommand(NpcManager.NpcsMainPlayer.Last(), -1, 0f);
			WorldFixture.RunFrames(20);
			breakdown = AIEventManager.AIEvents.OfType<AIEventColonistBreakDown>().Last();
			panel.UIEventSlotPanelScripts.Single(s => s.AIEvent == breakdown).OnPointerClick(null);
			WorldFixture.RunFrames(2);
			Assert.Contains(Part<List<UIEventInfoOptionSlotPanelScript>>(panel.UIEventInfoPanelScript, "uiOptionsSlots"), s => s.gameObject.activeSelf);
			panel.UIEventSlotPanelScripts.Single(s => s.AIEvent == announced).OnPointerClick(null);
			WorldFixture.RunFrames(2);
			Assert.Same(announced, panel.UIEventInfoPanelScript.AIEvent);
			Assert.True(panel.UIEventInfoPanelScript.uiShiftHider.IS_ACTIVE);
			Assert.DoesNotContain(Part<List<UIEventInfoOptionSlotPanelScript>>(panel.UIEventInfoPanelScript, "uiOptionsSlots"), s => s.gameObject.activeSelf);
			AIEventManager.NT_TryAIEventRemoveServer(breakdown.EventID, AIEvent.REMOVE_REASON.ENDED);
			// go to location: the view jumps towards the raider (the camera rig keeps its offset)
			Vector3 raider = raid.Npcs[0].NpcMoveController.CurrentPosition;
			float before = Flat(MainManager.MainPlayer.PlayerMoveController.transform.position, raider);
			panel.UIEventInfoPanelScript.ButtonActionGoToLocation(true);
			WorldFixture.RunFrames(60);
			Assert.True(Flat(MainManager.MainPlayer.PlayerMoveController.transform.position, raider) < Mathf.Min(before, 20f), before + " " + MainManager.MainPlayer.PlayerMoveController.transform.position + " " + raider);
			panel.UIEventInfoPanelScript.ButtonActionClose();

			// time goes on: the preparation ends in the raid itself, whose raider walks towards the colony
			MainManager.UIManager.UISpeedPanelScript.ButtonActionPlay01();
			WorldFixture.RunFramesUntil(() => raid.State == AIControllerNpcAttack.STATE.ATTACK, 1500);
			Assert.Equal(AIControllerNpcAttack.STATE.ATTACK, raid.State);
			Assert.DoesNotContain(announced, AIEventManager.AIEvents);
			Assert.Contains(AIEventManager.AIEvents, e => e.ItemAIEvent.Title == "Raid");
			Vector3 colony = NpcManager.NpcsMainPlayer[0].NpcMoveController.CurrentPosition;
			Npc walker = raid.Npcs[0];
			float start = Flat(walker.NpcMoveController.CurrentPosition, colony);
			WorldFixture.RunFramesUntil(() => Flat(walker.NpcMoveController.CurrentPosition, colony) < start - 2f, 1500);
			Assert.True(Flat(walker.NpcMoveController.CurrentPosition, colony) < start - 2f, "the raider does not come closer");
		}
		finally
		{
			if (Settings.IS_STOP_ON_EVENTS_SP != stopBefore) { settings.ButtonActionIsStopOnEventsSP(null); }
			if (breakdown != null && AIEventManager.AIEvents.Contains(breakdown)) { AIEventManager.NT_TryAIEventRemoveServer(breakdown.EventID, AIEvent.REMOVE_REASON.ENDED); }
			Console("aievent remove enemyattack");
			MainManager.UIManager.UISpeedPanelScript.ButtonActionPlay01();
			WorldFixture.RunFrames(2);
		}
	}

	[Fact]
	public void J29_CombatModeForOneColonistAndASquadSavedRenamedOpenedWithCtrl1AndCleared()
	{
		UITopWorkPanelScript work = MainManager.UIManager.UITopMainPanelScript.UITopWorkPanelScript;
		Npc first = work.UITopNpcSectionMainPanelScripts[0].Npc;
		Npc second = work.UITopNpcSectionMainPanelScripts[1].Npc;
		bool was = first.CreatureCombatController.IsInCombatState;
		work.UITopNpcSectionMainPanelScripts[0].ButtonActionCombatMode();
		WorldFixture.RunFrames(3);
		Assert.Equal(!was, first.CreatureCombatController.IsInCombatState);
		work.UITopNpcSectionMainPanelScripts[0].ButtonActionCombatMode();
		WorldFixture.RunFrames(3);
		Assert.Equal(was, first.CreatureCombatController.IsInCombatState);

		// Ctrl held, two colonists' names clicked: the squad menu with both
		UISquadMenuPanelScript menu = MainManager.UIManager.UISquadMenuPanelScript;
		List<UISquadMenuSquadSlotPanelScript> slots = Part<List<UISquadMenuSquadSlotPanelScript>>(menu, "uiSquadSlots");
		Input.SetButton("LCrtl", true);
		WorldFixture.RunFrames(1);
		try
		{
			work.UITopNpcSectionMainPanelScripts[0].ButtonActionNpcName();
			work.UITopNpcSectionMainPanelScripts[1].ButtonActionNpcName();
		}
		finally { Input.SetButton("LCrtl", false); }
		WorldFixture.RunFrames(2);
		PlayerSquadController squad = MainManager.MainPlayer.PlayerSquadController;
		Assert.True(menu.uiShiftHider.IS_ACTIVE);
		Assert.Equal(new Creature[] { first, second }, squad.CurrentCreatures.OrderBy(c => c == first ? 0 : 1).ToArray());

		menu.ButtonActionSetCombatModeAllTrue();
		WorldFixture.RunFrames(3);
		Assert.True(first.CreatureCombatController.IsInCombatState && second.CreatureCombatController.IsInCombatState);
		menu.ButtonActionSetCombatModeAllFalse();
		WorldFixture.RunFrames(3);
		Assert.False(first.CreatureCombatController.IsInCombatState || second.CreatureCombatController.IsInCombatState);

		// save into the first slot, rename it
		AISquad saved = slots[0].AISquad;
		slots[0].ButtonActionSave();
		WorldFixture.RunFrames(3);
		Assert.Equal(2, saved.Creatures.Count);
		slots[0].ButtonActionEdit();
		Part<UIInputField>(menu.UINameChangePanelScript, "inputField0").InputField.text = "Guards";
		menu.UINameChangePanelScript.ButtonActionChange();
		WorldFixture.RunFrames(3);
		Assert.Equal("Guards", saved.Name);
		menu.ButtonActionClose();
		WorldFixture.RunFrames(2);
		Assert.False(squad.IsActive);

		// Ctrl+1 opens the saved squad again; clear empties it
		Input.SetButton("LCrtl", true);
		WorldFixture.RunFrames(1);
		Input.SetButton("1", true);
		WorldFixture.RunFrames(1);
		Input.SetButton("1", false);
		Input.SetButton("LCrtl", false);
		WorldFixture.RunFrames(2);
		Assert.True(squad.IsActive);
		Assert.Equal(2, squad.CurrentCreatures.Count);
		slots[0].ButtonActionClear();
		WorldFixture.RunFrames(3);
		Assert.Empty(saved.Creatures);
		menu.ButtonActionClose();
		WorldFixture.RunFrames(2);
	}

	// A strike drawn with the animals' hit weight alone (the NPCs' zero) looks for its target among the animals: a wild herd
	// brought by the console's `aievent 75`.
	[Fact]
	public void J30_LightningDrawnWithTheAnimalWeightStrikesAnAnimal()
	{
		AIDifficultyManager.LIGHTINGSTRIKE_HIT_PROBABILITY was = AIDifficultyManager.DIFF_MODIFIER__LIGHTINGSTRIKE_HIT_PROBABILITY;
		int animals = NpcManager.Animals.Count;
		try
		{
			Console("aievent 75 0 0");
			WorldFixture.RunFrames(5);
			Assert.True(NpcManager.Animals.Count > animals);
			AIDifficultyManager.DIFF_MODIFIER__LIGHTINGSTRIKE_HIT_PROBABILITY = new AIDifficultyManager.LIGHTINGSTRIKE_HIT_PROBABILITY() { VALUE_ANIMAL = 1f };
			AIETLightingstrikeController lightning = new AIETLightingstrikeController();
			typeof(AIETLightingstrikeController).GetMethod("MakeLightingStrikeAction", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(lightning, null);
			List<Creature> tried = Part<List<Creature>>(lightning, "creaturesToCheck");
			Assert.NotEmpty(tried);
			Assert.All(tried, c => Assert.IsAssignableFrom<Animal>(c));
		}
		finally
		{
			AIDifficultyManager.DIFF_MODIFIER__LIGHTINGSTRIKE_HIT_PROBABILITY = was;
			WorldFixture.KillHerd(animals, null);
		}
	}

	[Fact]
	public void J32_DiplomacyPanelListsTheFactionsAndASlotOpensItsInfo()
	{
		UITopMainPanelScript top = MainManager.UIManager.UITopMainPanelScript;
		UITopDiplomacyPanelScript panel = top.UITopDiplomacyPanelScript;
		top.ButtonActionDiplomacyPanel();
		WorldFixture.RunFrames(2);
		Assert.True(panel.uiShiftHider.IS_ACTIVE);
		List<UITopDiplomacyFactionSlotPanelScript> slots = Part<List<UITopDiplomacyFactionSlotPanelScript>>(panel, "uiFactionSlotsPlayer").Where(u => u.AIFactionController != null).ToList();
		Assert.NotEmpty(slots);
		// the colony's own faction and the wanderers (a general faction) have their slots
		AIFactionController wanderers = AIFactionManager.GetAIFactionControllerByAIPlayerID(100);
		Assert.Contains(slots, u => u.AIFactionController == AIFactionManager.GetAIFactionControllerByAIPlayerID(NTSettings.MAIN_OWNER_ID));
		Assert.Contains(slots, u => u.AIFactionController == wanderers);
		panel.ButtonActionFactionSlot(wanderers);
		WorldFixture.RunFrames(2);
		Assert.Same(wanderers, panel.UITopDiplomacyFactionInfoPanelScript.AIFactionController);
		top.ButtonActionDiplomacyPanel();
		WorldFixture.RunFrames(2);
		Assert.False(panel.uiShiftHider.IS_ACTIVE);
	}

	[Fact]
	public void J29_AttackOrderFromTheJobListWoundsARaider()
	{
		EnsureColonyBuilt();
		// the colonists alive, fed and up by day (earlier tests' raids and game time may have left them down, hungry or asleep)
		WorldFixture.ColonistUp();
		// an earlier raid's controller may end in the same frames
		HashSet<AIControllerNpcAttack> earlier = new HashSet<AIControllerNpcAttack>(AINpcManager.aiControllersAttack);
		Console("aievent enemyattack 0");
		WorldFixture.RunFrames(3);
		AIControllerNpcAttack raid = Assert.Single(AINpcManager.aiControllersAttack, c => !earlier.Contains(c));
		Npc raider = raid.Npcs[0];
		List<UITopNpcSectionMainPanelScript> rows = MainManager.UIManager.UITopMainPanelScript.UITopWorkPanelScript.UITopNpcSectionMainPanelScripts;
		System.Func<UITopNpcSectionMainPanelScript> nearest = () => rows.Where(r => r.Npc != null).OrderBy(r => Flat(raider.NpcMoveController.CurrentPosition, r.Npc.NpcMoveController.CurrentPosition)).First();
		UITopNpcSectionMainPanelScript row = null;
		Npc npc = null;
		try
		{
			// the raid comes to the colony: the raider walks to one of the colony's buildings (the AI map point it picks at random)
			// and waits there (its attack job's wait)
			MainManager.UIManager.UISpeedPanelScript.ButtonActionPlay01();
			System.Func<float> near = () => Flat(raider.NpcMoveController.CurrentPosition, nearest().Npc.NpcMoveController.CurrentPosition);
			System.Func<bool> waits = () => raider.NpcJobController.CurrentJob is CreatureJobGoToTerrainBlock go && go.JobType == (byte)CreatureJobGoToTerrainBlock.JOBTYPE_NPC.ATTACKING
				&& go.ProgressState == CreatureJobGoToTerrainBlock.PROGESSSTATE.WAIT;
			WorldFixture.WorkUntil(() => raid.State == AIControllerNpcAttack.STATE.ATTACK && (near() < 15f || waits()), 6000);
			// a building away from the colonists' work (earlier tests' buildings stand on their plots around the home): no colonist
			// comes into the raider's sight, it waits there until the raid's time (900 game seconds, a night's fast run or slow
			// frames use it up) ends the raid and it leaves the map. The nearest colonist is sent there: a right click on the
			// raider's block, go there
			if (raid.State == AIControllerNpcAttack.STATE.ATTACK && near() >= 15f)
			{
				UINpcActionJobSelectSlotPanelScript goThere = WorldFixture.JobEntry(nearest().Npc, null, null, NpcJobManager.NPCJOB_ICONTYPE.GO_THERE, raider.NpcMoveController.GetCurrentTerrainBlock());
				Assert.True(goThere.JobSelectInfo.IsValid, goThere.JobSelectInfo.Msg);
				MainManager.UIManager.UINpcActionPanelScript.UINpcActionJobSelectPanelScript.ButtonActionSelectJob(goThere, 0);
				WorldFixture.WorkUntil(() => raid.State != AIControllerNpcAttack.STATE.ATTACK || near() < 15f, 3000);
			}
			row = nearest();
			npc = row.Npc;
			Assert.True(Flat(raider.NpcMoveController.CurrentPosition, npc.NpcMoveController.CurrentPosition) < 15f, "the raider stays away: " + raid.State + " at " + raider.NpcMoveController.CurrentPosition + ", " + npc.CreatureControlInfo.FirstName + " at " + npc.NpcMoveController.CurrentPosition
				+ ", hour " + NTTimeManager.GetHour() + ", immobilized " + raid.Npcs.Count(n => n.NpcStatusController.IsImmobilized()) + "/" + raid.Npcs.Count);

			// the colonist in combat mode, selected from the bar, a right click on the raider: attack
			row.ButtonActionCombatMode();
			WorldFixture.RunFrames(3);
			Assert.True(npc.CreatureCombatController.IsInCombatState);
			row.ButtonActionNpcName();
			System.Func<int> wounds = () => raider.NpcStatusController.SEs.Values.OfType<SEInjury>().Count();
			int before = wounds();
			UINpcActionJobSelectPanelScript list = MainManager.UIManager.UINpcActionPanelScript.UINpcActionJobSelectPanelScript;
			for (int order = 0; order < 5 && wounds() == before; order++)
			{
				MainManager.NpcJobManager.ReInitNpcJobsSelectInfoNpc(npc, raider.NpcMoveController.GetCurrentTerrainBlock(), raider.NpcStatusController, null, null, null);
				List<UINpcActionJobSelectSlotPanelScript> slots = Part<List<UINpcActionJobSelectSlotPanelScript>>(list, "uiNpcActionJobSelectSlotPanelScripts");
				UINpcActionJobSelectSlotPanelScript attack = slots.FirstOrDefault(slot => slot.gameObject.activeSelf && slot.JobSelectInfo.JobInfo.NpcJobIconType == NpcJobManager.NPCJOB_ICONTYPE.ATTACK_MELEE);
				// once the two are locked in melee the list offers only a retreat: the fight goes on
				if (npc.CreatureCombatController.IsInMeleeCombat) { WorldFixture.RunFramesUntil(() => wounds() > before, 300); continue; }
				Assert.True(attack != null, string.Join(",", slots.Where(x => x.gameObject.activeSelf).Select(x => x.JobSelectInfo.JobInfo.NpcJobIconType + ":" + x.JobSelectInfo.IsValid)));
				if (attack.JobSelectInfo.IsValid) { list.ButtonActionSelectJob(attack, 0); }
				WorldFixture.RunFramesUntil(() => wounds() > before, 300);
			}
			Assert.True(wounds() > before, "the raider was not hit: " + npc.NpcJobController.CurrentJob + " " + npc.NpcMoveController.CurrentPosition + " " + raider.NpcMoveController.CurrentPosition
				+ " attacks " + npc.CreatureCombatController.CombatMeeleController.GetAttacksCount() + "/" + raider.CreatureCombatController.CombatMeeleController.GetAttacksCount() + " wounds " + wounds());
		}
		finally
		{
			Console("aievent remove enemyattack");
			CombatManager.SetNpcCombatWatchStateClient(npc, false);
			WorldFixture.RunFrames(3);
			MainManager.ModeChangeManager.SetModeNull();
		}
	}
}
