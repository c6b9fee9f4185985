// J04: a new single-player game started from the main menu creates the world and the colonists and runs in GAME mode.
using Xunit;

[Collection(GameCollection.NAME)]
public class NewGameTests
{
	readonly GameFixture game;

	public NewGameTests(GameFixture game) { this.game = game; }

	[Fact]
	public void NewSinglePlayerGameCreatesWorldAndColonists()
	{
		game.StartNewSinglePlayerGame();
		try
		{
			Assert.Equal(UIManager.UIMODE.GAME, MainManager.UIManager.UIMode);
			Assert.True(NTSettings.IS_SCENE_LOADED);
			Assert.Equal((int)TerrainMapManager.MAPSIZE.S128, TerrainMapManager.TerrainMap.Width);
			Assert.NotNull(MainManager.MainPlayer);
			Assert.NotEmpty(NpcManager.NpcsMainPlayer);
		}
		finally { game.ExitToMainMenu(); }
		Assert.Equal(UIManager.UIMODE.MAIN, MainManager.UIManager.UIMode);
	}
}
