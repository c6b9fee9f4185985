// J34: a nest event (35) from the console: a wild herd places an animal nest on the map.
using System.Linq;
using Xunit;

[Collection(WorldCollection.NAME)]
public class AnimalPrisonAndEndTests
{
	readonly WorldFixture world;

	public AnimalPrisonAndEndTests(WorldFixture world) { this.world = world; }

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
			// a wild herd builds the nest
			MainCommandManager.TryApplyCommand("aievent 75 0 0");
			WorldFixture.RunFrames(20);
			MainCommandManager.TryApplyCommand("aievent 35 0 0");
			MainManager.UIManager.UISpeedPanelScript.ButtonActionPlay01();
			WorldFixture.RunFramesUntil(() => MainManager.BuildingManager.BuildComponentsNest.Count > nests, 4000);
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
