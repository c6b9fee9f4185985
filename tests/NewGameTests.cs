// J04: New Game → Single player → Ready on the scenario, world and colonists pages reaches the game.
using System.Linq;
using Xunit;

[Collection(WorldCollection.NAME)]
public class NewGameTests
{
	readonly WorldFixture world;

	public NewGameTests(WorldFixture world) { this.world = world; }

	[Fact]
	public void NewGameReachesGameModeWithColonistsAndStartItems()
	{
		// Any exception recorded while the shared world was set up fails the test before the state
		// checks.
		Assert.Empty(world.Exceptions);
		Assert.True(NTSettings.IS_SCENE_LOADED);
		Assert.Equal(UIManager.UIMODE.GAME, MainManager.UIManager.UIMode);
		// The width is checked against both the fixed size and the live terrain map, so a map
		// built at another size fails.
		Assert.Equal(128, world.MapWidth);
		Assert.Equal(world.MapWidth, TerrainMapManager.TerrainMap.Width);
		Assert.NotNull(MainManager.MainPlayer);
		Assert.NotEmpty(NpcManager.NpcsMainPlayer);
		Assert.All(NpcManager.NpcsMainPlayer, npc => Assert.False(string.IsNullOrEmpty(npc.CreatureControlInfo.FirstName)));
		Assert.NotEmpty(MainManager.ItemContainerManager.itemContainers);
	}
}
