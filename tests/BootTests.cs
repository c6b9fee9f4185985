// The game starts headless as player/ starts it and reaches its main menu with the data loaded.
using System.IO;
using System.Linq;
using System.Text.Json;
using Xunit;

[Collection(GameCollection.NAME)]
public class BootTests
{
	readonly GameFixture game;

	public BootTests(GameFixture game) { this.game = game; }

	[Fact]
	public void BootReachesMainMenuWithoutException()
	{
		Assert.True(MainManager.IS_MAIN_LOADED);
		Assert.Equal(UIManager.UIMODE.MAIN, MainManager.UIManager.UIMode);
		// Boot must have finished loading, left the UI in its main-menu mode, and recorded no
		// exceptions.
		Assert.Empty(game.BootExceptions);
	}

	[Fact]
	public void ItemsOfTheDataFilesAreInItemDataBase()
	{
		// If GAME_DATA_PATH is unset, Path.Combine receives null and throws.
		string food = Path.Combine(System.Environment.GetEnvironmentVariable("GAME_DATA_PATH"), "Resources", ItemLoader.LOC_ITEMS_FOOD);
		int[] ids = JsonDocument.Parse(File.ReadAllText(food)).RootElement.GetProperty("JsonItemsFood").EnumerateArray()
			.Select(e => e.GetProperty("JsonPSIItem").GetProperty("ID").GetInt32()).ToArray();

		// Without this, an empty array would let Assert.All pass without checking anything.
		Assert.NotEmpty(ids);
		// Each food ID from the file must resolve to an ItemFood in the loaded database.
		Assert.All(ids, id => Assert.IsType<ItemFood>(ItemDataBase.GetItemByID(id)));
	}
}
