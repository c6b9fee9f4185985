// J29: a turret picked from the build menu's Defence tab, placed on the test's plot and built (the instant-build setting
// stands in for the colonists' work), takes a raider within its range as its target (a plant between them hides nothing), shoots it and wounds it
// while he walks on (nothing holds him).
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

[Collection(WorldCollection.NAME)]
public class TurretTests
{
	readonly WorldFixture world;

	public TurretTests(WorldFixture world) { this.world = world; }

	static UIBuildMenuPanelScript Menu => MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildMenuPanelScript;
	static PlayerBuildController Build => MainManager.MainPlayer.PlayerBuildController;

	static T Part<T>(object panel, string field) => (T)panel.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(panel);

	static void Console(string cmd)
	{
		WorldFixture.RunFramesUntil(() => !NTSettings.IS_LOADING_GAME_SERVER, 500);
		MainCommandManager.TryApplyCommand("uc1234");
		try { MainCommandManager.TryApplyCommand(cmd); }
		finally { MainCommandManager.TryApplyCommand("lc"); }
	}

	static bool Valid(TerrainBlock block)
	{
		MainManager.MainPlayer.PressPlaneController.TerrainBlockStart = block;
		MainManager.MainPlayer.PressPlaneController.TerrainBlockEnd = block;
		WorldFixture.RunFrames(2);
		return Build.BuildFurnitureInfoTotal.IsAnyValid();
	}

	// The raider set down (as the console's "npc t" sets a colonist down, here with its body) on the first ground block around the
	// turret (the nearest first: a raider who walks on stays in range the longest), with a plant on the line between the turret's aim
	// and the raider's: the plants lie on their own layer, which the combat masks leave out, so the turret's own view check sees the raider.
	static bool SetDownBehindAPlant(Npc raider, BuildComponentTurret turret)
	{
		StatusController eye = turret.BCCombatController.CombatViewController.StatusController;
		// every block 3 to 9 blocks out, the nearest first
		foreach (Vector2Int d in Enumerable.Range(-9, 19).SelectMany(x => Enumerable.Range(-9, 19).Select(z => new Vector2Int(x, z))).Where(d => d.sqrMagnitude >= 9).OrderBy(d => d.sqrMagnitude))
		{
			{
				TerrainBlock ground = TF.GetTerrainBlockByGlobalPosition(turret.transform.position + new Vector3(d.x, -0.5f, d.y));
				if (ground == null || !ground.IsActive) { continue; }
				raider.NpcMoveController.SetTerrainBlockCurrent(ground);
				raider.NpcJobController.SetNewNpcJob(null, JobBase.JOB_FINISHREASON_PLAYERCOMMAND);
				raider.transform.position = raider.NpcMoveController.CurrentPosition;
				Vector3 line = raider.NpcStatusController.GetAimMiddlePosition() - eye.GetAimMiddlePosition();
				if (!Physics.Raycast(new Ray(eye.GetAimMiddlePosition(), line), out RaycastHit plant, line.magnitude, MainManager.Constants.LAYERMASK_PLANTS) || TerrainPlant.IsHitTerrainPlant(plant) == null) { continue; }
				// a plant alone between them hides nothing (a building or a hill of another test may)
				if (CombatManager.IsCombatControllerTargetInRangeAndVisible(turret.BCCombatController.CombatViewController, raider.NpcStatusController)) { return true; }
			}
		}
		return false;
	}

	[Fact]
	public void J29_BuiltTurretShootsARaiderInRange()
	{
		int turrets = MainManager.BuildingManager.BuildComponentsTurret.Count;
		// Defence tab, its turret section's first slot, with the pointer over the game world
		UIGameClickAllowedPanel.IS_ON = true;
		Input.SetMousePosition(new Vector3(0f, 1E+6f, 0f));
		MainManager.UIManager.UIMainActionMenusPanelScript.ButtonActionSetBuildMenu();
		Menu.ButtonActionBuildComponentsDefense();
		List<UIBuildSelectSectionPanelScript> sections = Part<List<UIBuildSelectSectionPanelScript>>(Menu.UIBuildMenuTabGeneralPanelScript, "uiSectionSlots");
		sections[(int)BuildingManager.BUILD_TYPE_DEFENCE_SECTION.TURRET].uiBuildSlots[0].OnPointerDown(Part<PointerEventData>(MainManager.UIManager, "pointerEventData"));
		Assert.IsType<ItemBuildComponentTurret>(Build.BuildFurnitureInfoTotal.ItemBuildComponent);
		// on the test's plot, its plants left standing (a raider is set down behind one)
		TerrainBlock spot = WorldFixture.PlotWith<TerrainPlant>(p => p.Things<TerrainPlant>().Count >= 3).Spots().FirstOrDefault(Valid);
		Assert.NotNull(spot);
		// the instant-build debug setting stands in for the colonists' work (the input file j29-turret.txt has them build it)
		DebugSettings.IS_INSTANT_BUILD = true;
		try
		{
			Build.OnFire1Down();
			Build.OnFire1Up();
			WorldFixture.RunFramesUntil(() => MainManager.BuildingManager.BuildComponentsTurret.Count > turrets, 20);
		}
		finally { DebugSettings.IS_INSTANT_BUILD = false; }
		Menu.ButtonActionClose();
		UIGameClickAllowedPanel.IS_ON = false;

		BuildComponentTurret turret = null;
		Npc raider = null;
		NTTimeManager.SPEEDMODE speed = NTTimeManager.CurrentSpeedMode;
		int attacks = AINpcManager.aiControllersAttack.Count;
		try
		{
			Assert.Equal(turrets + 1, MainManager.BuildingManager.BuildComponentsTurret.Count);
			turret = MainManager.BuildingManager.BuildComponentsTurret.Last();
			Assert.Same(spot, turret.TerrainBlock);

			// a raid (the console's aievent): its raider, set down within the turret's range behind a plant
			Console("aievent enemyattack 0");
			WorldFixture.RunFrames(3);
			Assert.Equal(attacks + 1, AINpcManager.aiControllersAttack.Count);
			raider = AINpcManager.aiControllersAttack.Last().Npcs[0];
			// the game's normal speed, a game second a real one (the fast speed's frames of a slow machine let a raider walk out of range in two or three)
			MainManager.UIManager.UISpeedPanelScript.ButtonActionPlay00();
			WorldFixture.RunFramesUntil(() => NTTimeManager.CurrentSpeedMode == NTTimeManager.SPEEDMODE.PLAY, 100);
			float health = raider.NpcStatusController.CurrentHealth;
			System.Func<int> wounds = () => raider.NpcStatusController.SEs.Values.OfType<SEInjury>().Count();
			int before = wounds();
			float range = turret.BCCombatController.CombatViewController.ViewRange;
			// up to three set-downs: the bullets fly a block a frame (the engine's fixed step) while the raider walks by the game
			// clock (the real one), so on a loaded machine's long frames he may walk out of range before a bullet reaches him
			for (int tries = 0; tries < 3 && raider.NpcStatusController.NTIdentityIDLastHit != turret.NTIdentity.ID; tries++)
			{
				Assert.True(SetDownBehindAPlant(raider, turret), "no block around the turret behind a plant in its sight");
				// the turret takes it as its target, aims and fires; its bullets wound the raider
				WorldFixture.RunFramesUntil(() => turret.BCCombatController.StatusControllerTarget == raider.NpcStatusController, 300);
				Assert.Same(raider.NpcStatusController, turret.BCCombatController.StatusControllerTarget);
				// the raider walks on as he would (to a colony building); the wait ends when the turret has hit him (his last hitter)
				// or he has walked out of its range
				WorldFixture.RunFramesUntil(() => raider.NpcStatusController.NTIdentityIDLastHit == turret.NTIdentity.ID
					|| Vector3.Distance(raider.transform.position, turret.transform.position) > range + 1f, 3000);
			}
			Assert.True(raider.NpcStatusController.NTIdentityIDLastHit == turret.NTIdentity.ID && wounds() > before, "the raider was not hit by the turret: health " + health + " -> " + raider.NpcStatusController.CurrentHealth
				+ ", " + Vector3.Distance(raider.transform.position, turret.transform.position) + " blocks from the turret, its target " + turret.BCCombatController.StatusControllerTarget);
		}
		finally
		{
			// the raid ends: its (wounded) raider leaves the shared game (the console's kill), so the next raid can start
			if (raider != null) { Console("kill " + raider.NTIdentity.ID); }
			Console("aievent remove enemyattack");
			WorldFixture.RunFramesUntil(() => AINpcManager.aiControllersAttack.Count <= attacks, 300);
			// the turret goes again (it would shoot the raiders of other tests), and with it the raiders' map points around it (as the
			// build paths update them after a removal), so a later raid heads for the colony's own buildings
			if (turret != null)
			{
				MainManager.BuildingManager.DestroyBuildComponentWithOutCheck(turret, NTTimeManager.NTTimeGame, null);
				AIMapPointStructureManager.ExecuteUpdate();
			}
			NTTimeManager.SendSyncTimeClient(speed);
			WorldFixture.RunFrames(3);
			MainManager.ModeChangeManager.SetModeNull();
		}
	}

	// J29's weapon-stats panel: a weapon's bleed rate is its bleed damage over the time one swing takes, as its damage rate is.
	[Fact]
	public void J29_WeaponStatsBleedRateFollowsTheSwingTime()
	{
		List<UIWeaponStatsSlotPanelScript> slots = Part<List<UIWeaponStatsSlotPanelScript>>(MainManager.UIManager.UIWeaponStatsPanelScript, "uiSlots");
		UIWeaponStatsSlotPanelScript slot = slots.First(s => s.Item is ItemWeaponMelee m && m.PSICombatInfoMelee.PSICombatSEinjuryInfo.BleedingTime > 0);
		var melee = ((ItemWeaponMelee)slot.Item).PSICombatInfoMelee;
		float bleed = melee.PSICombatSEinjuryInfo.BleedingTime * melee.PSICombatSEinjuryInfo.BleedingDamagePerMinute;
		Assert.Equal((bleed / melee.WeaponMeleeSpeed).ToString("0.##"), slot.textBPM.text);
	}
}
