/*
 * Coordinates the new-game menu, holding the scenario, world, colonists and items sub-panels,
 * their tab buttons and the ready panel. Init and ReInitNewGame call through to the sub-panels.
 * ReInitFromMode shows the sub-panel for the given mode and relabels the ready button. The tab
 * buttons do not show panels themselves; they set the main menu mode on UIMainPanelScript.
 * SetAllSecondMenusNull is the shared way for sub-panels to close the cloth, trait and item-select
 * side menus.
 */
using UnityEngine;

public class UINewGamePanelScript : MonoBehaviour
{
    [SerializeField] UIShiftHider uiShiftHider;

    [SerializeField] public UIMainSelectButtonPanelScript UIMainSelectButtonScenario;
    [SerializeField] public UIMainSelectButtonPanelScript UIMainSelectButtonWorld;
    [SerializeField] public UIMainSelectButtonPanelScript UIMainSelectButtonColonists;
    [SerializeField] public UIMainSelectButtonPanelScript UIMainSelectButtonItems;

    [SerializeField] public UINewGameScenarioPanelScript UINewGameScenarioPanelScript;
    [SerializeField] public UINewGameWorldPanelScript UINewGameWorldPanelScript;
    [SerializeField] public UINewGameColonistsPanelScript UINewGameColonistsPanelScript;
    [SerializeField] public UINewGameItemsPanelScript UINewGameItemsPanelScript;

    [SerializeField] public UINetworkReadyPanelScript UINewGameReadyPanelScript;


    /// <summary>
    /// The world panel is initialised with true, and the items panel's Init also runs its ReInit.
    /// </summary>
    public void Init()
    {
        this.UINewGameScenarioPanelScript.Init();
        this.UINewGameWorldPanelScript.Init(true);
        this.UINewGameColonistsPanelScript.Init();
        this.UINewGameItemsPanelScript.Init();
        UINewGameReadyPanelScript.Init();
    }

    public void ReInitNewGame()
    {
        this.UINewGameScenarioPanelScript.ReInitNewGame();
        this.UINewGameColonistsPanelScript.ReInit();
        this.UINewGameWorldPanelScript.ReInitNewGame();
    }

    /// <summary>
    /// Hides the three mode panels and clears every tab button before showing the requested one, so
    /// only that panel stays visible. A mode outside the three cases leaves them all hidden. The
    /// colonists case also closes the item select menu and runs the items Init again, so the item
    /// list matches the current start items.
    /// </summary>
    public void ReInitFromMode(UIMainPanelScript.MAIN_MENU_MODE mode)
    {
        this.DisableAll();
        this.SetAllButtonsSelectedFalse();
        
        this.UINewGameReadyPanelScript.UpdateFromNTClients();

        switch (mode)
        {
            case UIMainPanelScript.MAIN_MENU_MODE.NEW_GAME_SCENARIO:
                this.UIMainSelectButtonScenario.SetIsDisabledSelected(true);
                this.UINewGameScenarioPanelScript.gameObject.SetActive(true);
                // Scenario and world use the continue label; only the colonists step uses the
                // ready label.
                this.UINewGameReadyPanelScript.uiSelectButtonReady.SetKey("ui_general_continue_title");
                break;
            case UIMainPanelScript.MAIN_MENU_MODE.NEW_GAME_WORLD:
                this.UIMainSelectButtonWorld.SetIsDisabledSelected(true);
                this.UINewGameWorldPanelScript.gameObject.SetActive(true);
                this.UINewGameReadyPanelScript.uiSelectButtonReady.SetKey("ui_general_continue_title");
                break;
            case UIMainPanelScript.MAIN_MENU_MODE.NEW_GAME_COLONISTS:
                this.UIMainSelectButtonColonists.SetIsDisabledSelected(true);
                this.UINewGameColonistsPanelScript.gameObject.SetActive(true);
                this.UINewGameItemsPanelScript.UIMainNewGameItemSelectPanelScript.SetNull();
                UINewGameReadyPanelScript.uiSelectButtonReady.SetKey("ui_general_ready_title");
                this.UINewGameItemsPanelScript.Init();
                break;
        }
        UINewGameReadyPanelScript.UpdatePanelEnabled();
    }

    /// <summary>
    /// While ready is on, the scenario and world tabs are disabled and the colonists tab stays
    /// marked. Turning it off enables the scenario and world tabs again.
    /// </summary>
    public void SetReadyEnabled(bool isReadyEnabled)
    {
        this.SetAllButtonsSelectedFalse();

        if (isReadyEnabled)
        {
            this.UIMainSelectButtonScenario.SetEnabled(false);
            this.UIMainSelectButtonWorld.SetEnabled(false);
            this.UIMainSelectButtonColonists.SetIsDisabledSelected(true);
        }
        else
        {
            this.UIMainSelectButtonScenario.SetEnabled(true);
            this.UIMainSelectButtonWorld.SetEnabled(true); 
            this.UIMainSelectButtonColonists.SetIsDisabledSelected(false);
        }
    }

    public void ButtonActionScenario()
    {
        MainManager.UIManager.UIMainPanelScript.SetMainMenuMode(UIMainPanelScript.MAIN_MENU_MODE.NEW_GAME_SCENARIO);
        AudioKeys.Play(AudioKeys.AUKEY_UIMAINMENU_CLICK);
    }

    public void ButtonActionWorld()
    {
        MainManager.UIManager.UIMainPanelScript.SetMainMenuMode(UIMainPanelScript.MAIN_MENU_MODE.NEW_GAME_WORLD);
        AudioKeys.Play(AudioKeys.AUKEY_UIMAINMENU_CLICK);
    }

    public void ButtonActionColonists()
    {
        MainManager.UIManager.UIMainPanelScript.SetMainMenuMode(UIMainPanelScript.MAIN_MENU_MODE.NEW_GAME_COLONISTS);
        AudioKeys.Play(AudioKeys.AUKEY_UIMAINMENU_CLICK);
    }

    public void ButtonActionItems()
    {
        MainManager.UIManager.UIMainPanelScript.SetMainMenuMode(UIMainPanelScript.MAIN_MENU_MODE.NEW_GAME_COLONISTS);
        AudioKeys.Play(AudioKeys.AUKEY_UIMAINMENU_CLICK);
    }

    public void SetAllButtonsSelectedFalse()
    {
        this.UIMainSelectButtonScenario.SetIsDisabledSelected(false);
        this.UIMainSelectButtonWorld.SetIsDisabledSelected(false);
        this.UIMainSelectButtonColonists.SetIsDisabledSelected(false);
        this.UIMainSelectButtonItems.SetIsDisabledSelected(false);

        this.UIMainSelectButtonScenario.SetSelected(false);
        this.UIMainSelectButtonWorld.SetSelected(false);
        this.UIMainSelectButtonColonists.SetSelected(false);
        this.UIMainSelectButtonItems.SetSelected(false);
    }

    /// <summary>
    /// Only the three mode panels are hidden here; the items panel is left as it is.
    /// </summary>
    public void DisableAll()
    {
        this.UINewGameScenarioPanelScript.gameObject.SetActive(false);
        this.UINewGameWorldPanelScript.gameObject.SetActive(false);
        this.UINewGameColonistsPanelScript.gameObject.SetActive(false);
    }

    public void ButtonActionExit()
    {
        MainManager.UIManager.UIMainPanelScript.ExitAllPanelsNetworkQuestion();
        AudioKeys.Play(AudioKeys.AUKEY_UIMAINMENU_CLICK);
    }

    public void ButtonActionSavePattern()
    {
    }

    public void SetActive(bool isActive)
    {
        this.uiShiftHider.SetActive(isActive);
    }

    /// <summary>
    /// The world map's start positions are reset for every message, before the host check.
    /// </summary>
    public void ResetStartValuesClient(NTS_NewGameStartPositionsUpdate nts)
    {
        this.UINewGameWorldPanelScript.UINewGameWorldTerrainMapPanelScript.ResetStartPositions();

        //Solo tengo que actualizar el nuevo juego si soy el host !!!!! :-)
        if (!nts.IsHost) return;


        AIDifficultyManager.SetDifficultyNewGameMenu(nts.Difficulty); 
        AIDifficultyManager.ResetPeaceTimeDays(nts.PeaceDays);
        // TechSpeed is cast straight to the TECHSPEEDMODE enum, so it carries the enum's
        // underlying value.
        Settings.SetTechSpeedMode((Settings.TECHSPEEDMODE)nts.TechSpeed);
      

        // Runs after the difficulty, peace days and tech speed are applied.
        this.UINewGameScenarioPanelScript.ReInitFromNTS();
        this.UINewGameWorldPanelScript.ReInitFromNTS();
    }

    /// <summary>
    /// Closes the cloth change menus of both editors, the trait select menu and the item select
    /// menu. The colonist, pet and item click handlers call this, either before or after opening
    /// their own menu.
    /// </summary>
    public void SetAllSecondMenusNull()
    {
        this.UINewGameColonistsPanelScript.UINewGameColonistEditPanelScript.UIClothChangeMainPanelScript.SetNull();
        this.UINewGameColonistsPanelScript.UINewGameColonistEditPanelScript.UINpcTraitSelectPanelScript.SetNull();
        this.UINewGameColonistsPanelScript.UINewGameColonistPetEditPanelScript.UIClothChangeMainPanelScript.SetNull();
        this.UINewGameItemsPanelScript.UIMainNewGameItemSelectPanelScript.SetNull();
    }
}
