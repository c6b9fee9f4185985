// J34: a nest event (35) from the console: the nest's rabbits build an animal nest on the map.
using System.Linq;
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
		try { WorldFixture.RunFramesUntil(() => NTTimeManager.GetHour() == 7, 4000); }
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
			// the nest's rabbits build it while awake: earlier tests' game time may have left it evening or night
			RunClockToDaytime();
			MainCommandManager.TryApplyCommand("aievent 35 0 0");
			MainManager.UIManager.UISpeedPanelScript.ButtonActionPlay01();
			WorldFixture.RunFramesUntil(() => MainManager.BuildingManager.BuildComponentsNest.Count > nests, 2000);
		}
		finally
		{
			MainManager.UIManager.UISpeedPanelScript.ButtonActionPlay00();
			MainCommandManager.IS_CONSOLE_LOCKED = locked;
		}
		Assert.True(MainManager.BuildingManager.BuildComponentsNest.Count > nests);
		Assert.Equal(7500, MainManager.BuildingManager.BuildComponentsNest.Last().ItemBuildComponent.PSIItem.ID);
		Assert.Equal(UIManager.UIMODE.GAME, MainManager.UIManager.UIMode);
	}
}
