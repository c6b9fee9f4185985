/*
 * Lets the player choose single player or online co-op for a new game or for loading one.
 * ReInitFromMode sets the title key for whichever select mode is open. Both choice buttons first
 * set NTSettings.IsPlayingAsSinglePlayer, then read the current main menu mode: single player
 * opens the new-game or load panel through MainManager, while co-op moves on to the network lobby
 * mode for the same flow. Close leaves every main-menu panel, and visibility goes through a
 * UIShiftHider.
 */
using UnityEngine;


public class UINetworkSelectPanelScript : MonoBehaviour {
    [SerializeField] private UIShiftHider uiShiftHider;
    [SerializeField] private UILanguageText textTitle;

    //#################################################################################
    // Init
    //#################################################################################

    public void Init() {
        // Starts with the new-game title; ReInitFromMode replaces it for the load flow.
        this.textTitle.SetKey("ui_network_select_menu_newgame_title");
    }

    public void ReInitFromMode(UIMainPanelScript.MAIN_MENU_MODE mode) {

        // Local 
        switch (mode) {
            case UIMainPanelScript.MAIN_MENU_MODE.NEW_GAME_NETWORK_SELECT:
                this.textTitle.SetKey("ui_network_select_menu_newgame_title");
                break;
            case UIMainPanelScript.MAIN_MENU_MODE.LOAD_GAME_NETWORK_SELECT:
                this.textTitle.SetKey("ui_network_select_menu_load_title");
                break;

        }
    }

    //#################################################################################
    // Buttons for activating settings
    //#################################################################################

    public void ButtonActionSinglePlayer() {
        // The flag is set before any panel opens, so the code that runs next sees the choice.
        NTSettings.IsPlayingAsSinglePlayer = true;

        if (MainManager.UIManager.UIMainPanelScript.MainMenuMode == UIMainPanelScript.MAIN_MENU_MODE.NEW_GAME_NETWORK_SELECT) {
            MainManager.StartNewGamePanel();
        }
        // The mode is read again here, after the panel call above, rather than taken from the
        // first check.
        if (MainManager.UIManager.UIMainPanelScript.MainMenuMode == UIMainPanelScript.MAIN_MENU_MODE.LOAD_GAME_NETWORK_SELECT) {
            MainManager.StartLoadGamePanel();
        }

        AudioKeys.Play("aui_ui_click00");
    }

    public void ButtonActionOnlineCoop() {
        NTSettings.IsPlayingAsSinglePlayer = false;

        // After switching to NEW_GAME_NETWORK the second check reads the new mode, which no longer
        // equals LOAD_GAME_NETWORK_SELECT, so at most one switch happens.
        if (MainManager.UIManager.UIMainPanelScript.MainMenuMode == UIMainPanelScript.MAIN_MENU_MODE.NEW_GAME_NETWORK_SELECT) {
            MainManager.UIManager.UIMainPanelScript.SetMainMenuMode(UIMainPanelScript.MAIN_MENU_MODE.NEW_GAME_NETWORK);
        }
        if (MainManager.UIManager.UIMainPanelScript.MainMenuMode == UIMainPanelScript.MAIN_MENU_MODE.LOAD_GAME_NETWORK_SELECT) {
            MainManager.UIManager.UIMainPanelScript.SetMainMenuMode(UIMainPanelScript.MAIN_MENU_MODE.LOAD_GAME_NETWORK);
        }

        AudioKeys.Play("aui_ui_click00");
    }

    public void ButtonActionClose() {
        // Close leaves every main-menu panel, not only this one.
        MainManager.UIManager.UIMainPanelScript.ExitAllPanels();

        AudioKeys.Play("aui_ui_click00");
    }

    //#################################################################################
    // Activation
    //#################################################################################

    public void SetActive(bool isActive) {
        this.uiShiftHider.SetActive(isActive);
    }
}
