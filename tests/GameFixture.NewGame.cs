// Starts a new single-player game from the main menu as its buttons do, and leaves it by the in-game menu's exit.
using System.Reflection;
using UnityEngine;
using Xunit;

public partial class GameFixture
{
	const int MAX_WORLD_FRAMES = 20000;

	// New Game → Single player → scenario → world (smallest size) → colonists → Ready, then frames until the
	// world is created and the game runs.
	public void StartNewSinglePlayerGame()
	{
		Assert.True(MainManager.IS_MAIN_LOADED, "the game did not boot");
		UIMainPanelScript menu = MainManager.UIManager.UIMainPanelScript;
		UINetworkReadyPanelScript ready = menu.UINewGamePanelScript.UINewGameReadyPanelScript;
		// the scene's new-game ready panel is the create step's one
		FieldInfo type = typeof(UINetworkReadyPanelScript).GetField("Type", BindingFlags.Instance | BindingFlags.NonPublic);
		object sceneType = type.GetValue(ready);
		type.SetValue(ready, NTClient.STATUS_READY.READY_CREATE);
		try
		{
			menu.ButtonActionNewGame();
			menu.UINetworkSelectPanelScript.ButtonActionSinglePlayer();
			Assert.Equal(UIMainPanelScript.MAIN_MENU_MODE.NEW_GAME_SCENARIO, menu.MainMenuMode);
			ready.ButtonActionReady();
			menu.UINewGamePanelScript.UINewGameWorldPanelScript.ButtonActionSize(0);
			ready.ButtonActionReady();
			Assert.Equal(UIMainPanelScript.MAIN_MENU_MODE.NEW_GAME_COLONISTS, menu.MainMenuMode);
			ready.ButtonActionReady();
			Assert.True(MainManager.NetworkMainManager.NetworkMainLoadManager.AreAllClientsReadyCreate);
		}
		finally { type.SetValue(ready, sceneType); }
		for (int i = 0; i < MAX_WORLD_FRAMES && !(NTSettings.IS_SCENE_LOADED && !NTSettings.IS_LOADING_GAME_SERVER && !NTSettings.IS_LOADING_GAME_CLIENT); i++)
		{
			HeadlessPlayer.RunFrame();
		}
	}

	// In-game menu → Exit game → Yes, then frames until the world is torn down and the main menu is back.
	public void ExitToMainMenu()
	{
		MainManager.UIManager.UIMainPanelScript.ButtonActionExitGame();
		MainManager.UIManager.UIMainSurePanelScript.ButtonAction0();
		for (int i = 0; i < MAX_WORLD_FRAMES && (NTSettings.IS_SCENE_LOADED || MainManager.UIManager.UIMode != UIManager.UIMODE.MAIN); i++)
		{
			HeadlessPlayer.RunFrame();
		}
	}
}
