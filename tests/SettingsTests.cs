// J03: a setting changed through its settings panel is written to init.json by the debounced save.
using UnityEngine;
using Xunit;

[Collection(GameCollection.NAME)]
public class SettingsTests
{
	const int MAX_FRAMES = 400;

	readonly GameFixture game;

	public SettingsTests(GameFixture game) { this.game = game; }

	static bool SavedSpacePlayMode() =>
		ItemLoader.LoadInit<ItemLoader.JsonInit>(Application.dataPath + ItemLoader.LOC_INIT).SaveSettings.IS_SPACE_ACTIVATE_PLAY_MODE;

	// The panel flips the setting and asks for a save; init.json holds it only after the 3 s cool-down.
	[Fact]
	public void GeneralPanelToggleIsSavedToInitFileAfterCoolDown()
	{
		Assert.True(MainManager.IS_MAIN_LOADED);
		UITopSettingsGeneralPanelScript panel = MainManager.UIManager.UITopMainPanelScript.UITopSettingsPanelScript.UITopSettingsGeneralPanelScript;
		bool before = Settings.IS_SPACE_ACTIVATE_PLAY_MODE;
		ItemLoader.SaveInitFile();
		try
		{
			panel.ButtonActionIsSpaceActivatePlayMode(null);
			Assert.Equal(!before, Settings.IS_SPACE_ACTIVATE_PLAY_MODE);

			for (int i = 0; i < 10; i++) { HeadlessPlayer.RunFrame(); }
			Assert.Equal(before, SavedSpacePlayMode());

			for (int i = 0; i < MAX_FRAMES && SavedSpacePlayMode() == before; i++) { HeadlessPlayer.RunFrame(); }
			Assert.Equal(!before, SavedSpacePlayMode());
		}
		finally
		{
			Settings.IS_SPACE_ACTIVATE_PLAY_MODE = before;
			ItemLoader.SaveInitFile();
		}
	}
}
