// J34: a nest event (35) from the console: the nest's rabbits build an animal nest on the map; a built animal cage's
// panel sets its mode and the animal it lures. J36: a built sprinkler's watering hour and a lightning protector's
// power-system mode set on their panels (a colonist switches the protector); the forecast machine's panel lists the coming weather.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

[Collection(WorldCollection.NAME)]
public class AnimalPrisonAndEndTests
{
	readonly WorldFixture world;

	public AnimalPrisonAndEndTests(WorldFixture world) { this.world = world; }

	// the console's ff (as J36 speeds the clock) on to the morning: at night the nest's rabbits fight the colonists and leave instead of building
	static void RunClockToDaytime()
	{
		if (NTTimeManager.GetHour() >= 7 && NTTimeManager.GetHour() < 15) return;
		MainCommandManager.TryApplyCommand("ff 100");
		NTTimeManager.SendSyncTimeClient(NTTimeManager.SPEEDMODE.FAST);
		try { WorldFixture.RunFramesUntil(() => NTTimeManager.GetHour() >= 7 && NTTimeManager.GetHour() < 15, 4000); }
		finally { MainCommandManager.TryApplyCommand("ff 5"); NTTimeManager.SendSyncTimeClient(NTTimeManager.SPEEDMODE.STOP); }
	}

	[Fact]
	public void J34_NestEventPlacesNestOnMap()
	{
		int nests = MainManager.BuildingManager.BuildComponentsNest.Count;
		bool locked = MainCommandManager.IS_CONSOLE_LOCKED;
		try
		{
			// the console drops every command while the server game still loads
			WorldFixture.RunFramesUntil(() => !NTSettings.IS_LOADING_GAME_SERVER, 2000);
			MainCommandManager.TryApplyCommand("uc1234");
			// the nest's rabbits build it while awake: earlier tests' game time may have left it evening or night; rabbits
			// that come near a working colonist fight it and leave, and the next event's rabbits try elsewhere
			for (int attempt = 0; attempt < 3 && MainManager.BuildingManager.BuildComponentsNest.Count <= nests; attempt++)
			{
				RunClockToDaytime();
				MainCommandManager.TryApplyCommand("aievent 35 0 0");
				MainManager.UIManager.UISpeedPanelScript.ButtonActionPlay01();
				WorldFixture.RunFramesUntil(() => MainManager.BuildingManager.BuildComponentsNest.Count > nests, 1500);
				MainManager.UIManager.UISpeedPanelScript.ButtonActionPlay00();
			}
		}
		finally
		{
			MainManager.UIManager.UISpeedPanelScript.ButtonActionPlay00();
			MainCommandManager.IS_CONSOLE_LOCKED = locked;
		}
		Assert.True(MainManager.BuildingManager.BuildComponentsNest.Count > nests, "no nest: hour " + NTTimeManager.GetHour() + ", " + string.Join("; ", AIAnimalManager.aiControllersAnimalNest.Select(c => c.State
			+ " " + c.Creatures.Count(x => x.LinkedCreatureStatusController.IsImmobilized()) + "/" + c.Creatures.Count + " immobilized")));
		Assert.Equal(7500, MainManager.BuildingManager.BuildComponentsNest.Last().ItemBuildComponent.PSIItem.ID);
		Assert.Equal(UIManager.UIMODE.GAME, MainManager.UIManager.UIMode);
		// the nest events' rabbits killed (as KillHerd kills a herd's) and the nest taken down: they defend it and fought the
		// colonists of the later tests (one dead, one down in J36's wait)
		foreach (CreatureStatusController rabbit in AIAnimalManager.aiControllersAnimalNest.SelectMany(c => c.Creatures).Select(Creature.TryGetStatusControllerOfCreature).Where(s => !s.IsDead()).ToList())
		{
			WorldFixture.Kill(rabbit);
		}
		MainManager.BuildingManager.DestroyBuildComponentWithOutCheck(MainManager.BuildingManager.BuildComponentsNest.Last(), NTTimeManager.NTTimeGame, null);
		WorldFixture.RunFrames(3);
		Assert.Empty(AIAnimalManager.aiControllersAnimalNest);
	}

	static T Part<T>(object panel, string field) => (T)panel.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(panel);

	static PlayerBuildController Build => MainManager.MainPlayer.PlayerBuildController;
	static UIBuildComponentPanelScript Panel => MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildComponentPanelScript;

	// The build menu's object (as the input file's SetBuildMode), its preview moved over the test's plot's spots until it is
	// valid (an earlier object of the test may take one), then Fire1.
	static void PlaceOnPlot(int itemID)
	{
		UIGameClickAllowedPanel.IS_ON = true;
		Input.SetMousePosition(new Vector3(0f, 1E+6f, 0f));
		MainManager.UIManager.UIMainActionMenusPanelScript.ButtonActionSetBuildMenu();
		MainManager.ModeChangeManager.SetModeBuildMenuMode(PlayerBuildController.MODE.BUILD, BuildingManager.BUILD_TYPE_SECTION.CONSTRUCTION);
		Build.SetBuildMode(ItemDataBase.GetItemByID<ItemBuildComponent>(itemID));
		// placed: a blueprint that was not there before (the colonists may finish an earlier one meanwhile)
		HashSet<BuildComponentPre> before = new HashSet<BuildComponentPre>(MainManager.BuildingManager.BuildPreManager.BuildComponentsPre);
		System.Func<bool> placed = () => MainManager.BuildingManager.BuildPreManager.BuildComponentsPre.Exists(b => !before.Contains(b));
		foreach (TerrainBlock block in WorldFixture.Plot.Spots())
		{
			MainManager.MainPlayer.PressPlaneController.TerrainBlockStart = block;
			MainManager.MainPlayer.PressPlaneController.TerrainBlockEnd = block;
			WorldFixture.RunFrames(2);
			if (!Build.BuildFurnitureInfoTotal.IsAnyValid()) { continue; }
			Build.OnFire1Down();
			Build.OnFire1Up();
			WorldFixture.RunFrames(3);
			break;
		}
		MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildMenuPanelScript.ButtonActionClose();
		UIGameClickAllowedPanel.IS_ON = false;
		Assert.True(placed());
	}

	static void BuildAndWait(System.Func<bool> built)
	{
		// wood to build with, and berries: hungry colonists look for food before they build
		WorldFixture.ReadyColonists(1000, 10);
		WorldFixture.ReadyColonists(1200, 10);
		MainManager.UIManager.UISpeedPanelScript.ButtonActionPlay01();
		try { WorldFixture.WorkUntil(built, 6000); }
		finally { MainManager.UIManager.UISpeedPanelScript.ButtonActionPlay00(); }
		Assert.True(built(), "not built; " + WorldFixture.Colonists);
	}

	[Fact]
	public void J34_CagePanelSetsLureModeAndTheAnimalToLure()
	{
		List<BuildComponentAnimalCage> cages = MainManager.BuildingManager.BuildComponentsAnimalCage;
		int count = cages.Count;
		PlaceOnPlot(4320);
		BuildAndWait(() => cages.Count > count);
		BuildComponentAnimalCage cage = cages[count];
		MainManager.ModeChangeManager.SetModeBuildComponent(cage);
		UIBCAnimalCagePanelScript panel = Panel.UIBCAnimalCagePanelScript;
		// no mode yet: the lure target is refused by the host
		panel.ButtonActionButtonSelectAnimalLure();
		MainManager.UIManager.UINpcSelectionPanelScript.ButtonActionSlot(ItemDataBase.GetItemByID<ItemAnimal>(55));
		WorldFixture.RunFrames(5);
		Assert.Null(cage.ItemAnimalLure);
		// the mode dropdown's "lure", then the goat
		UIDropDownMenu modes = Part<UIDropDownMenu>(panel, "uiDropDownMenuType");
		modes.ButtonActionItem(Part<List<UIDropDownMenuItem>>(modes, "uiDropDownItems")[(int)BuildComponentAnimalCage.TYPE.LURE]);
		WorldFixture.RunFramesUntil(() => cage.Type == BuildComponentAnimalCage.TYPE.LURE, 20);
		panel.ButtonActionButtonSelectAnimalLure();
		MainManager.UIManager.UINpcSelectionPanelScript.ButtonActionSlot(ItemDataBase.GetItemByID<ItemAnimal>(55));
		WorldFixture.RunFramesUntil(() => cage.ItemAnimalLure != null, 20);
		Assert.Equal(BuildComponentAnimalCage.TYPE.LURE, cage.Type);
		Assert.Equal(55, cage.ItemAnimalLure.PSIItem.ID);
		// the goat's lure food and count from its tame data
		Assert.Equal(1200, cage.ItemFood.PSIItem.ID);
		Assert.Equal(5, cage.MaxCount);
		MainManager.ModeChangeManager.SetModeNull();
		Assert.Equal(UIManager.UIMODE.GAME, MainManager.UIManager.UIMode);
	}

	[Fact]
	public void J36_SprinklerHourProtectorPowerModeAndForecastListSetOnTheirPanels()
	{
		List<BuildComponentSprinkler> sprinklers = MainManager.BuildingManager.BuildComponentsSprinkler;
		List<BuildComponentLightningProtector> protectors = MainManager.BuildingManager.BuildComponentsLightningProtector;
		List<BuildComponentWeatherForecastMachine> forecasts = MainManager.BuildingManager.BuildComponentsWeatherForecastMachine;
		int s0 = sprinklers.Count, p0 = protectors.Count, f0 = forecasts.Count;
		PlaceOnPlot(4322);
		PlaceOnPlot(7600);
		PlaceOnPlot(4321);
		BuildAndWait(() => sprinklers.Count > s0 && protectors.Count > p0 && forecasts.Count > f0);

		// the forecast machine's panel lists the coming weather, the current entry first
		MainManager.ModeChangeManager.SetModeBuildComponent(forecasts[f0]);
		WorldFixture.RunFrames(2);
		var slots = Part<List<UIBCWeatherForecastMachineSlotPanelScript>>(Panel.UIBCWeatherForecastMachinePanelScript, "uiSlots");
		Assert.True(slots.Count > 1);
		Assert.True(slots[0].WeatherChangeEntry.TimeStampEnd <= slots[1].WeatherChangeEntry.TimeStampStart);
		Assert.NotNull(slots[1].WeatherChangeEntry.ItemWeather);

		BuildComponentSprinkler sprinkler = sprinklers[s0];
		MainManager.ModeChangeManager.SetModeBuildComponent(sprinkler);
		int hour = sprinkler.SprinklerController.SprinkleDayTime;
		Panel.UIBCSprinklerPanelScript.ButtonActionSprinkleTimeUp();
		Panel.UIBCSprinklerPanelScript.ButtonActionSprinkleTimeUp();
		Panel.UIBCSprinklerPanelScript.ButtonActionSprinkleTimeDown();
		WorldFixture.RunFrames(5);
		Assert.Equal((hour + 1) % 24, sprinkler.SprinklerController.SprinkleDayTime);

		BuildComponentLightningProtector protector = protectors[p0];
		MainManager.ModeChangeManager.SetModeBuildComponent(protector);
		bool connected = protector.WantBoolConnectWithPowerSystem.CurrentValue;
		UILightningProtectorPanelScript protectorPanel = Panel.UILightningProtectorPanelScript;
		protectorPanel.SwitchIsPowerSystem(null);
		Assert.Equal(!connected, protector.WantBoolConnectWithPowerSystem.WantValue);
		// a colonist carries the change out at the protector
		MainManager.UIManager.UISpeedPanelScript.ButtonActionPlay01();
		try { WorldFixture.WorkUntil(() => protector.WantBoolConnectWithPowerSystem.CurrentValue != connected, 4000); }
		finally { MainManager.UIManager.UISpeedPanelScript.ButtonActionPlay00(); }
		Assert.True(!connected == protector.WantBoolConnectWithPowerSystem.CurrentValue, "not switched; " + WorldFixture.Colonists);
		MainManager.ModeChangeManager.SetModeNull();
		Assert.Equal(UIManager.UIMODE.GAME, MainManager.UIManager.UIMode);
	}
}
