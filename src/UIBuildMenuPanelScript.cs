/*
 * Drives the build menu. Eight section callbacks each store the chosen section in CurrentSortType
 * and pass it to ButtonAction. ButtonAction shows one of three tab panels, sets the title and,
 * once a player exists, resets the build mode for that section. Init must run before use: it
 * initializes the tab panels, binds the callbacks to the switch buttons and opens the construction
 * section. The destroy and replace buttons toggle modes through ModeChangeManager, while the
 * destroy sub-mode buttons write straight to the player's build controller. ReInit replays the
 * stored section to restore the panel.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIBuildMenuPanelScript : MonoBehaviour
{
    [SerializeField]
    public UIShiftHider uiShiftHider;

    [SerializeField]
    public UISwitchButtonsSelect UISwitchButtonsSelect;

    [SerializeField]
    private TextMeshProUGUI textTitle;

    [SerializeField]
    public UIBuildMenuTabConstructionPanelScript UIBuildMenuTabConstructionPanelScript;

    [SerializeField]
    public UIBuildMenuTabRoofPanelScript UIBuildMenuTabRoofPanelScript;

    [SerializeField]
    public UIBuildMenuTabGeneralPanelScript UIBuildMenuTabGeneralPanelScript;

    [SerializeField]
    public UIMainSelectButtonPanelScript UISelectButtonPowerTab;

    /// <summary>
    /// Last section opened by a tab callback; ReInit replays it, so it has to match the visible
    /// tab.
    /// </summary>
    public BuildingManager.BUILD_TYPE_SECTION CurrentSortType;

    [SerializeField]
    public UIMainSelectButtonPanelScript UISelectButtonDestroyBuildComponent;

    [SerializeField]
    public UIMainSelectButtonPanelScript UISelectButtonDestroyBlocks;

    [SerializeField]
    public UIMainSelectButtonPanelScript UISelectButtonDestroyPowerCables;

    [SerializeField]
    public UIMainSelectButtonPanelScript UISelectButtonReplaceMaterial;

    public void Init()
	{
		UIBuildMenuTabConstructionPanelScript.Init();
		UIBuildMenuTabRoofPanelScript.Init();
		UIBuildMenuTabGeneralPanelScript.Init();
		// Callbacks are bound in this order, so switch button index 0 is construction, 5 is power
		// and 7 is animals; this differs from the order in which the methods below are declared.
		UISwitchButtonsSelect.Init(ButtonActionBuildComponentsConstruction, ButtonActionBuildComponentsRoofs, ButtonActionBuildComponentsDoors, ButtonActionBuildComponentsCraftTables, ButtonActionBuildComponentsFurniture, ButtonActionBuildComponentsPower, ButtonActionBuildComponentsDefense, ButtonActionBuildComponentsAnimals);
		// Highlights button 0 and runs its callback by hand, so the highlighted button, the
		// visible panel and CurrentSortType start out matching.
		UISwitchButtonsSelect.SetButtonClickedAtIndex(0);
		ButtonActionBuildComponentsConstruction();
	}

	public void ButtonActionBuildComponentsConstruction()
	{
		CurrentSortType = BuildingManager.BUILD_TYPE_SECTION.CONSTRUCTION;
		ButtonAction(CurrentSortType);
		AudioKeys.Play("aui_ui_switch00");
	}

	public void ButtonActionBuildComponentsRoofs()
	{
		CurrentSortType = BuildingManager.BUILD_TYPE_SECTION.ROOFS;
		ButtonAction(CurrentSortType);
		AudioKeys.Play("aui_ui_switch00");
	}

	public void ButtonActionBuildComponentsDoors()
	{
		CurrentSortType = BuildingManager.BUILD_TYPE_SECTION.DOORS;
		ButtonAction(CurrentSortType);
		AudioKeys.Play("aui_ui_switch00");
	}

	public void ButtonActionBuildComponentsCraftTables()
	{
		CurrentSortType = BuildingManager.BUILD_TYPE_SECTION.CRAFT;
		ButtonAction(CurrentSortType);
		AudioKeys.Play("aui_ui_switch00");
	}

	public void ButtonActionBuildComponentsFurniture()
	{
		CurrentSortType = BuildingManager.BUILD_TYPE_SECTION.FURNITURE;
		ButtonAction(CurrentSortType);
		AudioKeys.Play("aui_ui_switch00");
	}

	public void ButtonActionBuildComponentsDefense()
	{
		CurrentSortType = BuildingManager.BUILD_TYPE_SECTION.DEFENCE;
		ButtonAction(CurrentSortType);
		AudioKeys.Play("aui_ui_switch00");
	}

	public void ButtonActionBuildComponentsAnimals()
	{
		CurrentSortType = BuildingManager.BUILD_TYPE_SECTION.ANIMALS;
		ButtonAction(CurrentSortType);
		AudioKeys.Play("aui_ui_switch00");
	}

	public void ButtonActionBuildComponentsPower()
	{
		CurrentSortType = BuildingManager.BUILD_TYPE_SECTION.POWER;
		ButtonAction(CurrentSortType);
		AudioKeys.Play("aui_ui_switch00");
	}

	public void ButtonActionDestroyBuildComponent()
	{
		// Pressing again while already in DESTROY mode drops back to MODE.NULL instead of entering
		// DESTROY again.
		if (MainManager.MainPlayer.PlayerBuildController.Mode == PlayerBuildController.MODE.DESTROY)
		{
			MainManager.ModeChangeManager.SetModeBuildMenuMode(PlayerBuildController.MODE.NULL);
		}
		else
		{
			MainManager.ModeChangeManager.SetModeBuildMenuMode(PlayerBuildController.MODE.DESTROY);
		}
		AudioKeys.Play("aui_ui_click00");
	}

	public void ButtonActionDestroyModeBlocks()
	{
		// Only picks what the destroy tool targets; the overall build mode is left as it is.
		MainManager.MainPlayer.PlayerBuildController.SetDestroyMode(DestroyBuildComponentsInfoTotal.MODE.BLOCK);
		AudioKeys.Play("aui_ui_click00");
	}

	public void ButtonActionDestroyModePowerCables()
	{
		MainManager.MainPlayer.PlayerBuildController.SetDestroyMode(DestroyBuildComponentsInfoTotal.MODE.POWERCABLE);
		AudioKeys.Play("aui_ui_click00");
	}

	public void ButtonActionReplaceMaterial()
	{
		// Same toggle as the destroy button, for REPLACE mode.
		if (MainManager.MainPlayer.PlayerBuildController.Mode == PlayerBuildController.MODE.REPLACE)
		{
			MainManager.ModeChangeManager.SetModeBuildMenuMode(PlayerBuildController.MODE.NULL);
		}
		else
		{
			MainManager.ModeChangeManager.SetModeBuildMenuMode(PlayerBuildController.MODE.REPLACE);
		}
		AudioKeys.Play("aui_ui_click00");
	}

	/// <summary>
	/// Construction and roofs have their own panels. Every other section shares the general panel,
	/// which is told the section so it can fill itself, and gets its title from the branch below.
	/// </summary>
	public void ButtonAction(BuildingManager.BUILD_TYPE_SECTION buildTypeSection)
	{
		if (buildTypeSection == BuildingManager.BUILD_TYPE_SECTION.CONSTRUCTION)
		{
			// Hiding all three panels first leaves exactly one visible after the SetActive that
			// follows.
			SetAllPanelsActiveFalse();
			((Component)UIBuildMenuTabConstructionPanelScript).gameObject.SetActive(value: true);
			((TMP_Text)textTitle).text = LanguageManager.GetEntry("ui_main_action_build_tab_construction_title");
		}
		else if (buildTypeSection == BuildingManager.BUILD_TYPE_SECTION.ROOFS)
		{
			SetAllPanelsActiveFalse();
			((Component)UIBuildMenuTabRoofPanelScript).gameObject.SetActive(value: true);
			((TMP_Text)textTitle).text = LanguageManager.GetEntry("ui_main_action_build_tab_roofs_title");
		}
		else
		{
			if (buildTypeSection == BuildingManager.BUILD_TYPE_SECTION.DOORS)
			{
				((TMP_Text)textTitle).text = LanguageManager.GetEntry("ui_main_action_build_tab_doors_title");
			}
			else if (buildTypeSection == BuildingManager.BUILD_TYPE_SECTION.CRAFT)
			{
				((TMP_Text)textTitle).text = LanguageManager.GetEntry("ui_main_action_build_tab_crafting_title");
			}
			else if (buildTypeSection == BuildingManager.BUILD_TYPE_SECTION.POWER)
			{
				((TMP_Text)textTitle).text = LanguageManager.GetEntry("ui_main_action_build_tab_power_title");
			}
			else if (buildTypeSection == BuildingManager.BUILD_TYPE_SECTION.DEFENCE)
			{
				((TMP_Text)textTitle).text = LanguageManager.GetEntry("ui_main_action_build_tab_defence_title");
			}
			else if (buildTypeSection == BuildingManager.BUILD_TYPE_SECTION.ANIMALS)
			{
				((TMP_Text)textTitle).text = LanguageManager.GetEntry("ui_main_action_build_tab_animals_title");
			}
			// The general panel is activated before its ButtonAction call, so it is filled while
			// active.
			SetAllPanelsActiveFalse();
			((Component)UIBuildMenuTabGeneralPanelScript).gameObject.SetActive(value: true);
			UIBuildMenuTabGeneralPanelScript.ButtonAction(buildTypeSection);
		}

        // During Init the player may not exist yet; the panels and title are still set, but the
        // build controller and mode are left untouched.
        if (MainManager.MainPlayer == null)
            return;

        // The roof zone is shown only while the roofs section is open; for example, switching from
        // roofs to doors turns it off.
        MainManager.MainPlayer.PlayerBuildController.ShowRoofZone = (buildTypeSection == BuildingManager.BUILD_TYPE_SECTION.ROOFS);
        // Any section switch, ReInit included, also resets the build mode to MODE.NULL, which ends
        // an active destroy or replace mode.
        MainManager.ModeChangeManager.SetModeBuildMenuMode(PlayerBuildController.MODE.NULL, buildTypeSection);
	}

	private void SetAllPanelsActiveFalse()
	{
		((Component)UIBuildMenuTabConstructionPanelScript).gameObject.SetActive(value: false);
		((Component)UIBuildMenuTabRoofPanelScript).gameObject.SetActive(value: false);
		((Component)UIBuildMenuTabGeneralPanelScript).gameObject.SetActive(value: false);
	}

	public void ReInitFromScienceManager()
	{
		// Only the general panel is refreshed; the construction and roof panels are not touched.
		UIBuildMenuTabGeneralPanelScript.ReInitFields();
	}

	public void ReInit()
	{
		// Reruns the section logic without a sound, so it also resets the build mode as
		// ButtonAction does.
		ButtonAction(CurrentSortType);
	}

	public void ButtonActionClose()
	{
		MainManager.ModeChangeManager.SetModeNull();
		AudioKeys.Play("aui_ui_click00");
	}

	public void SetActive(bool isActive)
	{
		// Visibility is passed to uiShiftHider rather than toggling this GameObject.
		uiShiftHider.SetActive(isActive);
	}
}
