/*
 * Runs the main menu. A mode value decides which sub-panel is shown and how the side buttons
 * behave, while SetMain and SetGame swap between the title-screen and in-game button sets. Every
 * mode change goes through SetMainMenuMode into SetMenusFromMode. That method first hides all
 * panels and resets every button, then enables only what the chosen mode needs. It always ends
 * with the Steam check, which can hide all buttons and show an error. The exit buttons open a
 * confirmation panel with yes/no callbacks, and Init must run before any of this.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;


public class UIMainPanelScript : MonoBehaviour {
	/// <summary>
	/// The two MULTIPLAYER members share values with existing members, so a switch cannot list them
	/// as separate cases. They fall into the NEW_GAME_NETWORK and LOAD_GAME_NETWORK branches.
	/// </summary>
	public enum MAIN_MENU_MODE
	{
		MAIN_MENU,
		SETTINGS,
		NEW_GAME_NETWORK_SELECT,
		NEW_GAME_NETWORK,
		NEW_GAME_SCENARIO,
		NEW_GAME_WORLD,
		NEW_GAME_COLONISTS,
		LOAD_GAME_NETWORK_SELECT,
		LOAD_GAME_NETWORK,
		LOAD_GAME,
		SAVE_GAME,
		// A joined client's menu: the network panel of the new or loaded game.
		MULTIPLAYER_NEW_GAME = NEW_GAME_NETWORK,
		MULTIPLAYER_LOAD_GAME = LOAD_GAME_NETWORK,
	}

	[SerializeField]
	public UIMainSelectButtonPanelScript UIMainSelectButtonNewGame;
	[SerializeField]
	public UIMainSelectButtonPanelScript UIMainSelectButtonSaveGame;
	[SerializeField]
	public UIMainSelectButtonPanelScript UIMainSelectButtonLoadGame;
	[SerializeField]
	public UIMainSelectButtonPanelScript UIMainSelectButtonSettings;
	[SerializeField]
	public UIMainSelectButtonPanelScript UIMainSelectButtonExitGame;
	[SerializeField]
	public UIMainSelectButtonPanelScript UIMainSelectButtonExit;
	[SerializeField]
	public UIMainSelectButtonPanelScript UIMainSelectButtonUpdates;
	[SerializeField]
	public UIMainSelectButtonPanelScript UIMainSelectButtonCommunity;
	[SerializeField]
	public UIMainSelectButtonPanelScript UIMainSelectButtonCredits;



	[SerializeField]
	public UINewGamePanelScript UINewGamePanelScript;
	[SerializeField]
	public UISaveLoadPanelScript UISaveLoadPanelScript;
	[SerializeField]
	public UIMainSettingsPanelScript UIMainSettingsPanelScript;
	[SerializeField]
	public UINetworkSelectPanelScript UINetworkSelectPanelScript;
	[SerializeField]
	public UINetworkPanelScript UINetworkPanelScript;

	[SerializeField]
	private Image imageVersion;
	[SerializeField]
	private TextMeshProUGUI textVersion;
	[SerializeField]
	private GameObject goTextLines;
	[SerializeField]
	public GameObject MainBackGound;
	[SerializeField]
	public Image ImageIngameLine;
	[SerializeField]
	private TextMeshProUGUI textErrorSteamClient;

	/// <summary>
	/// Assigning this field directly does not change the display. SetMainMenuMode writes it and
	/// then rebuilds the panels from it.
	/// </summary>
	public MAIN_MENU_MODE MainMenuMode = MAIN_MENU_MODE.MAIN_MENU;

	#region Init/ReInit/RGS

	/// <summary>
	/// Each sub-panel's GameObject is activated before its Init is called. DisableAll then hides
	/// them all again, so the menu starts with every panel initialized but hidden.
	/// </summary>
	public void Init()
	{
		this.UINewGamePanelScript.gameObject.SetActive(true);
		this.UIMainSettingsPanelScript.gameObject.SetActive(true);
		this.UISaveLoadPanelScript.gameObject.SetActive(true);
		this.UINetworkPanelScript.gameObject.SetActive(true);
		this.UINetworkSelectPanelScript.gameObject.SetActive(true);

		this.UINewGamePanelScript.Init();
		this.UISaveLoadPanelScript.Init();
		this.UIMainSettingsPanelScript.Init();
		this.UINetworkSelectPanelScript.Init();
		this.UINetworkPanelScript.Init();

		this.SetVersionImage();
		this.DisableAll();
		this.SetMain();
	}

	/// <summary>
	/// The demo title wins over the experimental one. The experimental label is a fixed string, not
	/// a language entry.
	/// </summary>
	public void SetVersionImage()
	{
		string verTitle = LanguageManager.GetEntry("ui_general_version_alpha_title");
		if(Settings.IS_DEMOMODE)
		{
			verTitle = LanguageManager.GetEntry("ui_general_version_demo_title");
		}
		else if(Settings.IS_EXPERIMENTALMODE)
		{
			verTitle = "Experimental";
		}
			
		this.textVersion.text = verTitle + " " + Settings.GetVersionStrWithV();
		// Forces the layout to rebuild so the text's sizeDelta matches the new string before it is
		// read below. Without this, the width would come from the previous layout.
		LayoutRebuilder.ForceRebuildLayoutImmediate(this.textVersion.rectTransform);

		// The backing image is 17 units wider than the text and keeps its own height. For example,
		// text 120 wide gives an image 137 wide.
		this.imageVersion.rectTransform.sizeDelta = new Vector2(this.textVersion.rectTransform.sizeDelta.x + 17, this.imageVersion.rectTransform.sizeDelta.y);
	}

	/// <summary>
	/// Forwards the flag only to the world and colonists panels of the new-game panel.
	/// </summary>
	public void RGS(bool isDev)
	{
		this.UINewGamePanelScript.UINewGameWorldPanelScript.RGS(isDev);
		this.UINewGamePanelScript.UINewGameColonistsPanelScript.RGS(isDev);
	}

	/// <summary>
	/// Jumps straight to the scenario step, skipping network selection. The mode is set before the
	/// new-game panel reinitializes.
	/// </summary>
	public void ReInitNewGame()
	{
		this.SetMainMenuMode(MAIN_MENU_MODE.NEW_GAME_SCENARIO);
		this.UINewGamePanelScript.ReInitNewGame();
		MainManager.UIManager.UINetworkReadyInfoPanelScript.SetNull();
	}

	public void ReInitLoadGame()
	{
		this.SetMainMenuMode(MAIN_MENU_MODE.LOAD_GAME);
		MainManager.UIManager.UINetworkReadyInfoPanelScript.SetNull();
	}
	#endregion Init/ReInit/RGS

	#region SetMode

	public void SetMainMenuMode(MAIN_MENU_MODE mainMenuMode)
	{
		this.MainMenuMode = mainMenuMode;
		this.SetMenusFromMode();
	}

	/// <summary>
	/// Reset first: all panels hidden, no button selected, all buttons enabled, bottom buttons
	/// visible. Each case then changes only what differs from that state. MAIN_MENU keeps the reset
	/// state as it is.
	/// </summary>
	public void SetMenusFromMode()
	{
		this.DisableAll();
		this.SetAllButtonsSelectedFalse();
		this.SetAllButtonsEnabled(true);
		this.EnableBottomButtons(true);

		switch(this.MainMenuMode)
		{
			case MAIN_MENU_MODE.MAIN_MENU:
			{
				// Nothing to do	
				break;
			}
			// The selection modes (both network selects, save, settings) highlight their own
			// button and leave the others usable.
			case MAIN_MENU_MODE.NEW_GAME_NETWORK_SELECT:
			{
				this.UIMainSelectButtonNewGame.SetSelected(true);
				this.UINetworkSelectPanelScript.SetActive(true);
				this.UINetworkSelectPanelScript.ReInitFromMode(this.MainMenuMode);

				break;
			}
			// The deeper modes disable every button and hide the bottom ones, so the user can only
			// act inside the shown panel.
			case MAIN_MENU_MODE.NEW_GAME_NETWORK:
			{
				this.SetAllButtonsEnabled(false);
				this.EnableBottomButtons(false);
				this.UINetworkPanelScript.SetActive(true);
				this.UINetworkPanelScript.ReInitFromMode(this.MainMenuMode);
				// Records whether the network panel belongs to a new or a loaded game. Only the
				// two network modes write NTSettings.MenuMode; the other modes leave it as it was.
				NTSettings.MenuMode = NTSettings.MENU_MODE.NEW_GAME;
				break;
			}
			case MAIN_MENU_MODE.NEW_GAME_SCENARIO:
			{
				this.SetAllButtonsEnabled(false);
				this.EnableBottomButtons(false);
				this.UINewGamePanelScript.SetActive(true);
				this.UINewGamePanelScript.ReInitFromMode(this.MainMenuMode);

				break;
			}
			case MAIN_MENU_MODE.NEW_GAME_WORLD:
			{
				this.SetAllButtonsEnabled(false);
				this.EnableBottomButtons(false);
				this.UINewGamePanelScript.SetActive(true);
				this.UINewGamePanelScript.ReInitFromMode(this.MainMenuMode);

				break;
			}
			case MAIN_MENU_MODE.NEW_GAME_COLONISTS:
			{
				this.SetAllButtonsEnabled(false);
				this.EnableBottomButtons(false);
				this.UINewGamePanelScript.SetActive(true);
				this.UINewGamePanelScript.ReInitFromMode(this.MainMenuMode);

				break;
			}
			case MAIN_MENU_MODE.LOAD_GAME_NETWORK_SELECT:
			{
				this.UIMainSelectButtonLoadGame.SetSelected(true);
				this.UINetworkSelectPanelScript.SetActive(true);
				this.UINetworkSelectPanelScript.ReInitFromMode(this.MainMenuMode);

				break;
			}
			case MAIN_MENU_MODE.LOAD_GAME_NETWORK:
			{
				this.SetAllButtonsEnabled(false);
				this.EnableBottomButtons(false);
				this.UINetworkPanelScript.SetActive(true);
				this.UINetworkPanelScript.ReInitFromMode(this.MainMenuMode);
				NTSettings.MenuMode = NTSettings.MENU_MODE.LOAD_GAME;
				break;
			}
			case MAIN_MENU_MODE.LOAD_GAME:
			{
				this.SetAllButtonsEnabled(false);
				this.EnableBottomButtons(false);
				this.UISaveLoadPanelScript.SetActive(true);
				this.UISaveLoadPanelScript.ReInitFromMode(this.MainMenuMode);

				break;
			}
			case MAIN_MENU_MODE.SAVE_GAME:
			{
				this.UIMainSelectButtonSaveGame.SetSelected(true);
				this.UISaveLoadPanelScript.SetActive(true);
				this.UISaveLoadPanelScript.ReInitFromMode(this.MainMenuMode);

				break;
			}
			// Settings only shows its panel and does not call ReInitFromMode like the other
			// panels.
			case MAIN_MENU_MODE.SETTINGS:
			{
				this.UIMainSelectButtonSettings.SetSelected(true);
				this.UIMainSettingsPanelScript.SetActive(true);

				break;
			}
		}

		// Runs last so the Steam check overrides whatever the chosen case enabled.
		this.CSI();
	}

	/// <summary>
	/// Bottom buttons are made invisible rather than inactive, so they stay in the hierarchy.
	/// </summary>
	public void EnableBottomButtons(bool isEnabled)
	{
		this.UIMainSelectButtonUpdates.SetInvisible(!isEnabled);
		this.UIMainSelectButtonCommunity.SetInvisible(!isEnabled);
		this.UIMainSelectButtonCredits.SetInvisible(!isEnabled);
	}

	/// <summary>
	/// Title-screen button set: New, Load, Settings, Exit and the three bottom buttons. The in-game
	/// Save and Exit Game buttons are hidden.
	/// </summary>
	public void SetMain()
	{
		this.SetVersionTextLines(false);
		this.UIMainSelectButtonNewGame.gameObject.SetActive(true);
		this.UIMainSelectButtonSaveGame.gameObject.SetActive(false);
		this.UIMainSelectButtonLoadGame.gameObject.SetActive(true);
		this.UIMainSelectButtonSettings.gameObject.SetActive(true);
		this.UIMainSelectButtonExitGame.gameObject.SetActive(false);
		this.UIMainSelectButtonExit.gameObject.SetActive(true);
		this.UIMainSelectButtonUpdates.gameObject.SetActive(true);
		this.UIMainSelectButtonCommunity.gameObject.SetActive(true);
		this.UIMainSelectButtonCredits.gameObject.SetActive(true);
		this.MainBackGound.gameObject.SetActive(true);

		this.ImageIngameLine.enabled = false;

		this.CSI();
	}

	/// <summary>
	/// In-game button set, the opposite of SetMain. Only Settings is shown in both, and the main
	/// background is hidden.
	/// </summary>
	public void SetGame()
	{
		this.SetVersionTextLines(true);
		this.UIMainSelectButtonNewGame.gameObject.SetActive(false);
		this.UIMainSelectButtonSaveGame.gameObject.SetActive(true);
		this.UIMainSelectButtonLoadGame.gameObject.SetActive(false);
		this.UIMainSelectButtonSettings.gameObject.SetActive(true);
		this.UIMainSelectButtonExitGame.gameObject.SetActive(true);
		this.UIMainSelectButtonExit.gameObject.SetActive(false);
		this.UIMainSelectButtonUpdates.gameObject.SetActive(false);
		this.UIMainSelectButtonCommunity.gameObject.SetActive(false);
		this.UIMainSelectButtonCredits.gameObject.SetActive(false);
		this.MainBackGound.gameObject.SetActive(false);

		this.ImageIngameLine.enabled = true;

		this.CSI();
	}

	public void SetAllButtonsSelectedFalse()
	{
		this.UIMainSelectButtonNewGame.SetSelected(false);
		this.UIMainSelectButtonSaveGame.SetSelected(false);
		this.UIMainSelectButtonLoadGame.SetSelected(false);
		this.UIMainSelectButtonSettings.SetSelected(false);
		this.UIMainSelectButtonExitGame.SetSelected(false);
		this.UIMainSelectButtonExit.SetSelected(false);
		this.UIMainSelectButtonUpdates.SetSelected(false);
		this.UIMainSelectButtonCommunity.SetSelected(false);
		this.UIMainSelectButtonCredits.SetSelected(false);
	}

	/// <summary>
	/// The disabled-selected state of New Game and Load Game is cleared whatever isEnabled is.
	/// After that, all nine buttons take the same enabled state.
	/// </summary>
	public void SetAllButtonsEnabled(bool isEnabled)
	{
		this.UIMainSelectButtonNewGame.SetIsDisabledSelected(false);
		this.UIMainSelectButtonLoadGame.SetIsDisabledSelected(false);
		this.UIMainSelectButtonNewGame.SetEnabled(isEnabled);
		this.UIMainSelectButtonSaveGame.SetEnabled(isEnabled);
		this.UIMainSelectButtonLoadGame.SetEnabled(isEnabled);
		this.UIMainSelectButtonSettings.SetEnabled(isEnabled);
		this.UIMainSelectButtonExitGame.SetEnabled(isEnabled);
		this.UIMainSelectButtonExit.SetEnabled(isEnabled);
		this.UIMainSelectButtonUpdates.SetEnabled(isEnabled);
		this.UIMainSelectButtonCommunity.SetEnabled(isEnabled);
		this.UIMainSelectButtonCredits.SetEnabled(isEnabled);
	}
	#endregion SetMode


	#region Button Actions

	public void ButtonActionNewGame()
	{
		this.SetMainMenuMode(MAIN_MENU_MODE.NEW_GAME_NETWORK_SELECT);
		AudioKeys.Play("aui_ui_click00");
	}

	public void ButtonActionSaveGame()
	{
		this.SetMainMenuMode(MAIN_MENU_MODE.SAVE_GAME);
		AudioKeys.Play("aui_ui_click00");
	}

	public void ButtonActionLoadGame()
	{
		this.SetMainMenuMode(MAIN_MENU_MODE.LOAD_GAME_NETWORK_SELECT);
		AudioKeys.Play("aui_ui_click00");
	}

	public void ButtonActionSettings()
	{
		this.SetMainMenuMode(MAIN_MENU_MODE.SETTINGS);
		AudioKeys.Play("aui_ui_click00");
	}

	public void ButtonActionExitGame()
	{
		AudioKeys.Play("aui_ui_click00");
		this.DisableAll();
		this.SetAllButtonsSelectedFalse();
		this.UIMainSelectButtonExitGame.SetSelected(true);
		this.SetMainMenuMode(MAIN_MENU_MODE.MAIN_MENU);
		// The actions are passed by position as [yes, no].
		MainManager.UIManager.UIMainSurePanelScript.ReInit(LanguageManager.GetEntry("ui_main_sure_menu_info_exitgame_msg"), new System.Action[]{this.SurePanelExitGameActionYes, this.SurePanelExitGameActionNo});
	}

	public void ButtonActionUpdates()
	{
		MainManager.UIManager.UIStartScreenMenu.ReInit();
		AudioKeys.Play("aui_ui_click00");
	}

	public void ButtonActionCommunity()
	{
		MainManager.UIManager.UIStartCommunityMenu.ReInit();
		AudioKeys.Play("aui_ui_click00");
	}

	public void ButtonActionCredits()
	{
		MainManager.UIManager.UIStartCreditsMenu.ReInit();
		AudioKeys.Play("aui_ui_click00");
	}

	public void ForceExitGameFromMainManu()
	{
		this.SetAllButtonsSelectedFalse();
		this.DisableAll();
	}

	/// <summary>
	/// Statistics are always saved. AUTO_SAVE_ON_EXIT only controls the extra game save done before
	/// the forced exit.
	/// </summary>
	private void SurePanelExitGameActionYes()
	{
		SaveAndLoadManager.SaveStatistics();
		if(Settings.AUTO_SAVE_ON_EXIT)
		{
			SaveAndLoadManager.SaveGameExit();
		}
		MainManager.ForceExitGame();
	}

	private void SurePanelExitGameActionNo()
	{
		this.SetAllButtonsSelectedFalse();
		this.DisableAll();
	}

	public void ButtonActionExit()
	{
		this.SetAllButtonsSelectedFalse();
		this.DisableAll();
		this.UIMainSelectButtonExit.SetSelected(true);
		MainManager.UIManager.UIMainSurePanelScript.ReInit(LanguageManager.GetEntry("ui_main_sure_menu_info_closeapp_msg"), new System.Action[]{this.SurePanelExitActionYes, this.SurePanelExitActionNo});
		AudioKeys.Play("aui_ui_click00");
	}

	/// <summary>
	/// Clears the menu state before asking MainManager to close the application.
	/// </summary>
	private void SurePanelExitActionYes()
	{
		this.SetAllButtonsSelectedFalse();
		this.DisableAll();
		MainManager.ExitGame();
	}

	private void SurePanelExitActionNo()
	{
		this.SetAllButtonsSelectedFalse();
		this.DisableAll();
	}

	#endregion Button Actions


	#region  Special Actions

	public void ExitAllPanels()
	{
		this.SetMainMenuMode(MAIN_MENU_MODE.MAIN_MENU);
	}

	/// <summary>
	/// In single player, the network manager is reset in one of two ways depending on whether a
	/// scene is loaded, then the menu returns to the main mode. In a multiplayer session, nothing
	/// is closed here; the request goes to the connect-info panel instead.
	/// </summary>
	public void ExitAllPanelsNetworkQuestion()
	{
		if(NTSettings.IsSinglePlayer())
		{
			if(NTSettings.IS_SCENE_LOADED)
			{
				MainManager.NetworkMainManager.ResetToNull();
			}
			else
			{
				MainManager.NetworkMainManager.ResetNullSinglePlayerMenu();
			}

			this.ExitAllPanels();
		}
		else
		{
			UINetworkConnectInfoPanelScript.SetPanelCloseInConnectionMode();
		}
	}

	/// <summary>
	/// The lobby is disconnected first, then network state and the connect-info panel are cleared,
	/// and only then does the menu return to the main mode.
	/// </summary>
	public void ExitAllPanelsAndKillConnections()
	{
		STNetworkManager.DisconnectLobby(true);
		MainManager.NetworkMainManager.ResetToNull();
		MainManager.UIManager.UINetworkConnectInfoPanelScript.SetNull();
		this.SetMainMenuMode(MAIN_MENU_MODE.MAIN_MENU);
	}

	/// <summary>
	/// Hides only the five sub-panels; button states are left untouched.
	/// </summary>
	private void DisableAll()
	{
		this.UINewGamePanelScript.SetActive(false);
		this.UIMainSettingsPanelScript.SetActive(false);
		this.UISaveLoadPanelScript.SetActive(false);
		this.UINetworkPanelScript.SetActive(false);
		this.UINetworkSelectPanelScript.SetActive(false);

	}

	public void SetVersionTextLines(bool isEnabled)
	{
		this.goTextLines.gameObject.SetActive(isEnabled);
	}

	/// <summary>
	/// Called at the end of SetMenusFromMode, SetMain and SetGame. The error text is hidden first,
	/// so it shows only while Steam is not initialized. In that state all nine buttons and the
	/// start screen menu are hidden.
	/// </summary>
	private void CSI()
	{
		this.textErrorSteamClient.enabled = false;
		if(!SteamManager.Initialized)
		{
			this.UIMainSelectButtonNewGame.gameObject.SetActive(false);
			this.UIMainSelectButtonSaveGame.gameObject.SetActive(false);
			this.UIMainSelectButtonLoadGame.gameObject.SetActive(false);
			this.UIMainSelectButtonSettings.gameObject.SetActive(false);
			this.UIMainSelectButtonExitGame.gameObject.SetActive(false);
			this.UIMainSelectButtonExit.gameObject.SetActive(false);
			this.UIMainSelectButtonUpdates.gameObject.SetActive(false);
			this.UIMainSelectButtonCommunity.gameObject.SetActive(false);
			this.UIMainSelectButtonCredits.gameObject.SetActive(false);

			MainManager.UIManager.UIStartScreenMenu.SetActive(false);
			this.textErrorSteamClient.enabled = true;
		}
	}
	#endregion Special Actions
}
