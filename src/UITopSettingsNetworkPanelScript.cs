/*
 * A Unity settings panel that lets the user pick one AI player from a dropdown and edit that
 * player's color set through a bank of color-picker triggers. It can also replace the whole color
 * set with a preset pattern, and it tunes two global timing values with sliders. CurrentOwnerIndex
 * is the shared state: the owner dropdown sets it, ReInitFromNetworkSettings reads it to load
 * every picker with that owner's colors, and each color callback writes back into that owner's
 * set. Each callback then refreshes only the scene systems that draw that color. ReInit builds
 * both dropdowns and syncs the sliders, Init only reloads the pickers, and Update mirrors two
 * clocks into labels every frame.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class UITopSettingsNetworkPanelScript : MonoBehaviour
{
	[SerializeField]
	public UIDropDownMenu UIDropDownColors;

	[SerializeField]
	public UIDropDownMenu UIDropDownSelectColorPattern;

	[SerializeField]
	private UISlider sliderNpcJobCompensatorFactor;

	[SerializeField]
	private TextMeshProUGUI textNpcJobCompensatorFactor;

	[SerializeField]
	private UISlider sliderTimeFactor;

	[SerializeField]
	private TextMeshProUGUI textTimeFactor;

	[SerializeField]
	private UIColorPickerTriggerPanelScript uiColorTriggerPlayerNamePanel;

	[SerializeField]
	private UIColorPickerTriggerPanelScript uiColorTriggerPlayerWatchPanel;

	[SerializeField]
	private UIColorPickerTriggerPanelScript uiColorTriggerPlayerItemZone;

	[SerializeField]
	private UIColorPickerTriggerPanelScript uiColorTriggerPlayerPlantZone;

	[SerializeField]
	private UIColorPickerTriggerPanelScript uiColorTriggerPlayerTradeZone;

	[SerializeField]
	private UIColorPickerTriggerPanelScript uiColorTriggerPlayerTerrainJobMineBlock;

	[SerializeField]
	private UIColorPickerTriggerPanelScript uiColorTriggerPlayerTerrainJobDestroyBCs;

	[SerializeField]
	private UIColorPickerTriggerPanelScript uiColorTriggerPlayerBuildComponentPre;

	[SerializeField]
	private UIColorPickerTriggerPanelScript uiColorTriggerPlayerBuildComponentPrePS;

	[SerializeField]
	private UIColorPickerTriggerPanelScript uiColorTriggerPlayerPowerCableNoPower;

	[SerializeField]
	private UIColorPickerTriggerPanelScript uiColorTriggerPlayerPowerCablePower;

	[SerializeField]
	private UIColorPickerTriggerPanelScript uiColorTriggerPlayerPowerCableSwitchOn;

	[SerializeField]
	private UIColorPickerTriggerPanelScript uiColorTriggerPlayerPowerCableSwitchOff;

	[SerializeField]
	private UIColorPickerTriggerPanelScript uiColorTriggerPlayerPowerGenerator;

	[SerializeField]
	private UIColorPickerTriggerPanelScript uiColorTriggerPlayerPowerStorage;

	[SerializeField]
	private UIColorPickerTriggerPanelScript uiColorTriggerPlayerPowerConsumer;

	[SerializeField]
	private UIColorPickerTriggerPanelScript uiColorTriggerPlayerPowerPre;

	[SerializeField]
	private UIColorPickerTriggerPanelScript uiColorTriggerPlayerPowerLightningProtector;

	[SerializeField]
	private UIColorPickerTriggerPanelScript uiColorTriggerPlayerSpeed;

	[SerializeField]
	private UIColorPickerTriggerPanelScript uiColorTriggerPlayerMenuNames;

	[SerializeField]
	private UIColorPickerTriggerPanelScript uiColorTriggerPlayerLPPre;

	[SerializeField]
	private UIColorPickerTriggerPanelScript uiColorTriggerPlayerLPValid;

	[SerializeField]
	private UIColorPickerTriggerPanelScript uiColorTriggerPlayerLPInvalid;

	[SerializeField]
	private UIColorPickerTriggerPanelScript uiColorTriggerPlayerSprinklerPre;

	[SerializeField]
	private UIColorPickerTriggerPanelScript uiColorTriggerPlayerSprinklerValid;

	[SerializeField]
	private UIColorPickerTriggerPanelScript uiColorTriggerPlayerSprinklerInvalid;

	[SerializeField]
	private UIColorPickerTriggerPanelScript uiColorTriggerPlayerMPControlValid;

	[SerializeField]
	private UIColorPickerTriggerPanelScript uiColorTriggerPlayerNamePanelPrisoner;

	[SerializeField]
	private UIColorPickerTriggerPanelScript uiColorTriggerPlayerIconsPrisoner;

	[SerializeField]
	private UIColorPickerTriggerPanelScript uiColorTriggerPlayerFactionBanner;

	[SerializeField]
	private UIColorPickerTriggerPanelScript uiColorTriggerPlayerEventTarget;

	[SerializeField]
	public TextMeshProUGUI textTimeGameValue;

	[SerializeField]
	public TextMeshProUGUI textTimeServerValue;

	/// <summary>
	/// Holds an owner ID, not a dropdown position: DropDownActionAIPlayers stores the selected
	/// player's OwnerID here, and ReInit stores NTSettings.MAIN_OWNER_ID. Every picker load and
	/// every color callback reads it when it runs, so changing it redirects all later edits to
	/// another player. It stays 1 until ReInit or the dropdown sets it.
	/// </summary>
	public int CurrentOwnerIndex = 1;

	/// <summary>
	/// Rebuilds both dropdowns from AIPlayerManager's collections and syncs the sliders and labels
	/// from the current global settings; use it when the player list or settings may have changed,
	/// where Init only refreshes the pickers.
	/// </summary>
	public void ReInit()
	{
		// The titles are listed in the AIPlayers enumeration order, and DropDownActionAIPlayers
		// later turns a position in this list back into a player through GetAIPlayerAtIndex, so
		// both must follow the same order or a pick would select the wrong owner.
		List<string> list = new List<string>();
		foreach (KeyValuePair<int, AIPlayer> aIPlayer in AIPlayerManager.AIPlayers)
		{
			list.Add(aIPlayer.Value.Title);
		}
		UIDropDownColors.ReInit(AIPlayerManager.GetIndexOfAIPlayer(NTSettings.MAIN_OWNER_ID), (Action<int>)DropDownActionAIPlayers, UIDropDownMenu.CreateList(list.ToArray()));
		// Set before ReInitFromNetworkSettings so that the pickers load the main owner's colors,
		// matching the entry the dropdown was just told to select.
		CurrentOwnerIndex = NTSettings.MAIN_OWNER_ID;
		ReInitFromNetworkSettings();
		list = new List<string>();
		foreach (KeyValuePair<string, AIPlayerGeneralColorContainer> mC in AIPlayerManager.MCS)
		{
			list.Add(mC.Value.Title);
		}
		// The pattern dropdown always starts at position 0; this shows only the first pattern's
		// title and does not apply it, because the owner's colors change only when
		// DropDownActionColorPattern runs.
		UIDropDownSelectColorPattern.ReInit(0, (Action<int>)DropDownActionColorPattern, UIDropDownMenu.CreateList(list.ToArray()));
		sliderNpcJobCompensatorFactor.Slider.value = NTSettings.NPCJOB_COMPENSATOR_TIME;
		textNpcJobCompensatorFactor.text = NTSettings.NPCJOB_COMPENSATOR_TIME.ToString("0.00");
		// The slider works in steps of 20: SliderActionNTTimer multiplies its value by 20 to get
		// NTTIMEDIFF, so here the stored difference is divided by 20 to place the handle, e.g.
		// NTTIMEDIFF 60 puts the slider at 3.
		sliderTimeFactor.Slider.value = (float)(NTTimeManager.NTTIMEDIFF / 20);
		// The label shows the raw NTTIMEDIFF, not the slider position.
		textTimeFactor.text = string.Empty + NTTimeManager.NTTIMEDIFF;
	}

	/// <summary>
	/// Reloads only the color pickers for the owner already in CurrentOwnerIndex; dropdowns and
	/// sliders keep whatever values they had.
	/// </summary>
	public void Init()
	{
		ReInitFromNetworkSettings();
	}

	/// <summary>
	/// Runs every frame, so both labels track the game clock and the always-running clock while the
	/// panel is active.
	/// </summary>
	private void Update()
	{
		textTimeGameValue.text = string.Empty + NTTimeManager.NTTimeGame;
		textTimeServerValue.text = string.Empty + NTTimeManager.NTTimeAlways;
	}

	/// <summary>
	/// Binds each of the 31 pickers to its callback and the current value of one color field for
	/// CurrentOwnerIndex. It must run again whenever CurrentOwnerIndex or the owner's color set
	/// changes, or the pickers keep showing the previous values. The callbacks read
	/// CurrentOwnerIndex when a color is chosen, not when they are bound here.
	/// </summary>
	public void ReInitFromNetworkSettings()
	{
		uiColorTriggerPlayerNamePanel.Init(ActionColorPlayerNamePanel, AIPlayerManager.GetGeneralMaterials(CurrentOwnerIndex).MCs.ColorNamePanels, true);
		uiColorTriggerPlayerWatchPanel.Init(ActionColorPlayerWatchPanel, AIPlayerManager.GetGeneralMaterials(CurrentOwnerIndex).MCs.ColorWatchPanels, true);
		uiColorTriggerPlayerItemZone.Init(ActionColorPlayerItemZone, AIPlayerManager.GetGeneralMaterials(CurrentOwnerIndex).MCs.ColorItemZone, true);
		uiColorTriggerPlayerPlantZone.Init(ActionColorPlayerPlantZone, AIPlayerManager.GetGeneralMaterials(CurrentOwnerIndex).MCs.ColorPlantZone, true);
		uiColorTriggerPlayerTradeZone.Init(ActionColorPlayerTradeZone, AIPlayerManager.GetGeneralMaterials(CurrentOwnerIndex).MCs.ColorTradeZone, true);
		uiColorTriggerPlayerTerrainJobMineBlock.Init(ActionColorPlayerTerrainJobMineBlock, AIPlayerManager.GetGeneralMaterials(CurrentOwnerIndex).MCs.ColorTerrainJobMineBlock, true);
		uiColorTriggerPlayerTerrainJobDestroyBCs.Init(ActionColorPlayerTerrainJobDestroyBC, AIPlayerManager.GetGeneralMaterials(CurrentOwnerIndex).MCs.ColorTerrainJobDestroyBC, true);
		// The blueprint trigger edits ColorBluePrint and the PS trigger on the next line edits
		// ColorPowerCableBluePrint; their callbacks refresh different systems.
		uiColorTriggerPlayerBuildComponentPre.Init(ActionColorBuildComponentPre, AIPlayerManager.GetGeneralMaterials(CurrentOwnerIndex).MCs.ColorBluePrint, true);
		uiColorTriggerPlayerBuildComponentPrePS.Init(ActionColorBuildComponentPrePS, AIPlayerManager.GetGeneralMaterials(CurrentOwnerIndex).MCs.ColorPowerCableBluePrint, true);
		uiColorTriggerPlayerPowerCableNoPower.Init(ActionColorPlayerPowerCableNoPower, AIPlayerManager.GetGeneralMaterials(CurrentOwnerIndex).MCs.ColorPowerCableNoPower, true);
		uiColorTriggerPlayerPowerCablePower.Init(ActionColorPlayerPowerCablePower, AIPlayerManager.GetGeneralMaterials(CurrentOwnerIndex).MCs.ColorPowerCablePower, true);
		uiColorTriggerPlayerPowerCableSwitchOn.Init(ActionColorPlayerPowerCableSwitchOn, AIPlayerManager.GetGeneralMaterials(CurrentOwnerIndex).MCs.ColorPowerCableSwitchOn, true);
		uiColorTriggerPlayerPowerCableSwitchOff.Init(ActionColorPlayerPowerCableSwitchOff, AIPlayerManager.GetGeneralMaterials(CurrentOwnerIndex).MCs.ColorPowerCableSwitchOff, true);
		uiColorTriggerPlayerPowerGenerator.Init(ActionColorPlayerPowerGenerator, AIPlayerManager.GetGeneralMaterials(CurrentOwnerIndex).MCs.ColorPowerConnectorGenerator, true);
		uiColorTriggerPlayerPowerStorage.Init(ActionColorPlayerPowerStorage, AIPlayerManager.GetGeneralMaterials(CurrentOwnerIndex).MCs.ColorPowerConnectorStorage, true);
		uiColorTriggerPlayerPowerConsumer.Init(ActionColorPlayerPowerConsumer, AIPlayerManager.GetGeneralMaterials(CurrentOwnerIndex).MCs.ColorPowerConnectorConsumer, true);
		uiColorTriggerPlayerPowerPre.Init(ActionColorPlayerPowerPre, AIPlayerManager.GetGeneralMaterials(CurrentOwnerIndex).MCs.ColorPowerConnectorPre, true);
		uiColorTriggerPlayerPowerLightningProtector.Init(ActionColorPlayerPowerLightningProtector, AIPlayerManager.GetGeneralMaterials(CurrentOwnerIndex).MCs.ColorPowerConnectorLightingProtector, true);
		uiColorTriggerPlayerSpeed.Init(ActionColorPlayerSpeed, AIPlayerManager.GetGeneralMaterials(CurrentOwnerIndex).MCs.ColorSpeedPanel, true);
		uiColorTriggerPlayerMenuNames.Init(ActionColorPlayerMenuNames, AIPlayerManager.GetGeneralMaterials(CurrentOwnerIndex).MCs.ColorMenuNamePanels, true);
		uiColorTriggerPlayerLPPre.Init(ActionColorPlayerLPPre, AIPlayerManager.GetGeneralMaterials(CurrentOwnerIndex).MCs.ColorLPPre, true);
		uiColorTriggerPlayerLPValid.Init(ActionColorPlayerLPValid, AIPlayerManager.GetGeneralMaterials(CurrentOwnerIndex).MCs.ColorLPValid, true);
		uiColorTriggerPlayerLPInvalid.Init(ActionColorPlayerLPInvalid, AIPlayerManager.GetGeneralMaterials(CurrentOwnerIndex).MCs.ColorLPInvalid, true);
		uiColorTriggerPlayerSprinklerPre.Init(ActionColorPlayerSprinklerPre, AIPlayerManager.GetGeneralMaterials(CurrentOwnerIndex).MCs.ColorSprinklerPre, true);
		uiColorTriggerPlayerSprinklerValid.Init(ActionColorPlayerSprinklerValid, AIPlayerManager.GetGeneralMaterials(CurrentOwnerIndex).MCs.ColorSprinklerValid, true);
		uiColorTriggerPlayerSprinklerInvalid.Init(ActionColorPlayerSprinklerInvalid, AIPlayerManager.GetGeneralMaterials(CurrentOwnerIndex).MCs.ColorSprinklerInvalid, true);
		uiColorTriggerPlayerMPControlValid.Init(ActionColorPlayerMPControlValid, AIPlayerManager.GetGeneralMaterials(CurrentOwnerIndex).MCs.ColorMPControlValid, true);
		uiColorTriggerPlayerNamePanelPrisoner.Init(ActionColorPlayerNamePanelPrisoner, AIPlayerManager.GetGeneralMaterials(CurrentOwnerIndex).MCs.ColorNamePanelsPrisoner, true);
		uiColorTriggerPlayerIconsPrisoner.Init(ActionColorPlayerIconsPrisoner, AIPlayerManager.GetGeneralMaterials(CurrentOwnerIndex).MCs.ColorIconsPrisoner, true);
		uiColorTriggerPlayerFactionBanner.Init(ActionColorPlayerFactionBanner, AIPlayerManager.GetGeneralMaterials(CurrentOwnerIndex).MCs.ColorFactionBanner, true);
		uiColorTriggerPlayerEventTarget.Init(ActionColorPlayerEventTarget, AIPlayerManager.GetGeneralMaterials(CurrentOwnerIndex).MCs.ColorAIEventTarget, true);
	}

	/// <summary>
	/// Plays the click sound, then opens the coop settings panel.
	/// </summary>
	public void ButtonActionCoopSettings()
	{
		AudioKeys.Play("aui_ui_click00");
		MainManager.UIManager.UIMainNTCoopPanelScript.SetActive();
	}

	/// <summary>
	/// Copies the slider value into NTSettings unscaled, so the slider's own range is the allowed
	/// range; the label rounds to two decimals, e.g. 1.237 shows as "1.24".
	/// </summary>
	public void SliderActionNpcNTCompensator()
	{
		float value = sliderNpcJobCompensatorFactor.Slider.value;
		NTSettings.NPCJOB_COMPENSATOR_TIME = value;
		textNpcJobCompensatorFactor.text = NTSettings.NPCJOB_COMPENSATOR_TIME.ToString("0.00");
	}

	public void SliderActionNTTimer()
	{
		// The cast applies to the slider value before the multiply, so any fraction is dropped
		// first: a slider value of 3.7 becomes 3, giving NTTIMEDIFF 60.
		long timeDiff = (long)sliderTimeFactor.Slider.value * 20;
		NTTimeManager.NTTIMEDIFF = timeDiff;
		textTimeFactor.text = string.Empty + NTTimeManager.NTTIMEDIFF;
	}

	/// <summary>
	/// value is a position in the list ReInit built. It is mapped to that player's OwnerID and the
	/// pickers are reloaded, so further edits go to the new owner.
	/// </summary>
	public void DropDownActionAIPlayers(int value)
	{
		CurrentOwnerIndex = AIPlayerManager.GetAIPlayerAtIndex(value).OwnerID;
		ReInitFromNetworkSettings();
	}

	/// <summary>
	/// Replaces the current owner's whole color set with the pattern at this dropdown position. The
	/// assignment comes first so that every refresh call after it reads the new colors. The calls
	/// cover each system that the single-color callbacks below refresh, but unlike most of those
	/// callbacks they run without checking MainManager.MainPlayer. The last step reloads the
	/// pickers so they show the pattern's colors.
	/// </summary>
	public void DropDownActionColorPattern(int value)
	{
		AIPlayerManager.AIPlayers[CurrentOwnerIndex].AIPlayerMaterialContainer.MCs = AIPlayerManager.GetMCAtIndex(value);
		MainManager.UIManager.UIIconsOverviewPanel.ReInitPlayerColorPanels();
		CMManager.ResetMaterialsTerrainZoneColors(CurrentOwnerIndex);
		TerrainJobManager.ResetColorsTerrainJobMineCaveColors();
		TerrainJobManager.ResetColorsTerrainJobDestroyBCColors();
		MainManager.BuildingManager.BuildPowerManager.ResetHighLightColorsBuildPowerSystems();
		CMManager.ResetPowerConnectorColors(CurrentOwnerIndex);
		CMManager.ResetBuildComponentPreColors(CurrentOwnerIndex);
		CMManager.ResetBuildComponentVizualizerColors(CurrentOwnerIndex);
		MainManager.BuildingManager.BuildPreManager.ResetAllBuildComponentsPreColors(CurrentOwnerIndex);
		ReInitFromNetworkSettings();
	}

	/// <summary>
	/// Each callback below follows the same shape: store one color in the current owner's set, then
	/// refresh the display that uses it. This one and the watch panel callback refresh the icon
	/// overview panel directly, with no MainPlayer check.
	/// </summary>
	private void ActionColorPlayerNamePanel(Color color)
	{
		AIPlayerManager.GetGeneralMaterials(CurrentOwnerIndex).MCs.ColorNamePanels = color;
		MainManager.UIManager.UIIconsOverviewPanel.ReInitPlayerColorPanels();
	}

	private void ActionColorPlayerWatchPanel(Color color)
	{
		AIPlayerManager.GetGeneralMaterials(CurrentOwnerIndex).MCs.ColorWatchPanels = color;
		MainManager.UIManager.UIIconsOverviewPanel.ReInitPlayerColorPanels();
	}

	/// <summary>
	/// All three zone colors share one refresh that rebuilds the terrain zone materials for this
	/// owner.
	/// </summary>
	private void ActionColorPlayerItemZone(Color color)
	{
		AIPlayerManager.GetGeneralMaterials(CurrentOwnerIndex).MCs.ColorItemZone = color;
		CMManager.ResetMaterialsTerrainZoneColors(CurrentOwnerIndex);
	}

	private void ActionColorPlayerPlantZone(Color color)
	{
		AIPlayerManager.GetGeneralMaterials(CurrentOwnerIndex).MCs.ColorPlantZone = color;
		CMManager.ResetMaterialsTerrainZoneColors(CurrentOwnerIndex);
	}

	private void ActionColorPlayerTradeZone(Color color)
	{
		AIPlayerManager.GetGeneralMaterials(CurrentOwnerIndex).MCs.ColorTradeZone = color;
		CMManager.ResetMaterialsTerrainZoneColors(CurrentOwnerIndex);
	}

	/// <summary>
	/// The color is always stored, but the refresh runs only while MainManager.MainPlayer is set;
	/// without one, the new value is just kept in the set.
	/// </summary>
	private void ActionColorPlayerTerrainJobMineBlock(Color color)
	{
		AIPlayerManager.GetGeneralMaterials(CurrentOwnerIndex).MCs.ColorTerrainJobMineBlock = color;
		if (MainManager.MainPlayer != null)
		{
			TerrainJobManager.ResetColorsTerrainJobMineCaveColors();
		}
	}

	/// <summary>
	/// Refreshes the mine-cave colors as well as the destroy colors, not only the destroy colors.
	/// </summary>
	private void ActionColorPlayerTerrainJobDestroyBC(Color color)
	{
		AIPlayerManager.GetGeneralMaterials(CurrentOwnerIndex).MCs.ColorTerrainJobDestroyBC = color;
		if (MainManager.MainPlayer != null)
		{
			TerrainJobManager.ResetColorsTerrainJobMineCaveColors();
			TerrainJobManager.ResetColorsTerrainJobDestroyBCColors();
		}
	}

	/// <summary>
	/// Blueprint color feeds two refreshes: the build-component preview colors for this owner and
	/// every existing preview in BuildPreManager.
	/// </summary>
	private void ActionColorBuildComponentPre(Color color)
	{
		AIPlayerManager.GetGeneralMaterials(CurrentOwnerIndex).MCs.ColorBluePrint = color;
		if (MainManager.MainPlayer != null)
		{
			CMManager.ResetBuildComponentPreColors(CurrentOwnerIndex);
			MainManager.BuildingManager.BuildPreManager.ResetAllBuildComponentsPreColors(CurrentOwnerIndex);
		}
	}

	/// <summary>
	/// The power-cable blueprint color affects both the power-system highlights and the power
	/// connector colors, so both refreshes run.
	/// </summary>
	private void ActionColorBuildComponentPrePS(Color color)
	{
		AIPlayerManager.GetGeneralMaterials(CurrentOwnerIndex).MCs.ColorPowerCableBluePrint = color;
		if (MainManager.MainPlayer != null)
		{
			MainManager.BuildingManager.BuildPowerManager.ResetHighLightColorsBuildPowerSystems();
			CMManager.ResetPowerConnectorColors(CurrentOwnerIndex);
		}
	}

	/// <summary>
	/// The four cable colors (no power, power, switch on, switch off) share one refresh of the
	/// power-system highlights, which takes no owner argument.
	/// </summary>
	private void ActionColorPlayerPowerCableNoPower(Color color)
	{
		AIPlayerManager.GetGeneralMaterials(CurrentOwnerIndex).MCs.ColorPowerCableNoPower = color;
		if (MainManager.MainPlayer != null)
		{
			MainManager.BuildingManager.BuildPowerManager.ResetHighLightColorsBuildPowerSystems();
		}
	}

	private void ActionColorPlayerPowerCablePower(Color color)
	{
		AIPlayerManager.GetGeneralMaterials(CurrentOwnerIndex).MCs.ColorPowerCablePower = color;
		if (MainManager.MainPlayer != null)
		{
			MainManager.BuildingManager.BuildPowerManager.ResetHighLightColorsBuildPowerSystems();
		}
	}

	private void ActionColorPlayerPowerCableSwitchOn(Color color)
	{
		AIPlayerManager.GetGeneralMaterials(CurrentOwnerIndex).MCs.ColorPowerCableSwitchOn = color;
		if (MainManager.MainPlayer != null)
		{
			MainManager.BuildingManager.BuildPowerManager.ResetHighLightColorsBuildPowerSystems();
		}
	}

	private void ActionColorPlayerPowerCableSwitchOff(Color color)
	{
		AIPlayerManager.GetGeneralMaterials(CurrentOwnerIndex).MCs.ColorPowerCableSwitchOff = color;
		if (MainManager.MainPlayer != null)
		{
			MainManager.BuildingManager.BuildPowerManager.ResetHighLightColorsBuildPowerSystems();
		}
	}

	/// <summary>
	/// The five connector colors (generator, storage, consumer, pre, lightning protector) share one
	/// refresh of this owner's connector colors.
	/// </summary>
	private void ActionColorPlayerPowerGenerator(Color color)
	{
		AIPlayerManager.GetGeneralMaterials(CurrentOwnerIndex).MCs.ColorPowerConnectorGenerator = color;
		if (MainManager.MainPlayer != null)
		{
			CMManager.ResetPowerConnectorColors(CurrentOwnerIndex);
		}
	}

	private void ActionColorPlayerPowerStorage(Color color)
	{
		AIPlayerManager.GetGeneralMaterials(CurrentOwnerIndex).MCs.ColorPowerConnectorStorage = color;
		if (MainManager.MainPlayer != null)
		{
			CMManager.ResetPowerConnectorColors(CurrentOwnerIndex);
		}
	}

	private void ActionColorPlayerPowerConsumer(Color color)
	{
		AIPlayerManager.GetGeneralMaterials(CurrentOwnerIndex).MCs.ColorPowerConnectorConsumer = color;
		if (MainManager.MainPlayer != null)
		{
			CMManager.ResetPowerConnectorColors(CurrentOwnerIndex);
		}
	}

	private void ActionColorPlayerPowerPre(Color color)
	{
		AIPlayerManager.GetGeneralMaterials(CurrentOwnerIndex).MCs.ColorPowerConnectorPre = color;
		if (MainManager.MainPlayer != null)
		{
			CMManager.ResetPowerConnectorColors(CurrentOwnerIndex);
		}
	}

	private void ActionColorPlayerPowerLightningProtector(Color color)
	{
		AIPlayerManager.GetGeneralMaterials(CurrentOwnerIndex).MCs.ColorPowerConnectorLightingProtector = color;
		if (MainManager.MainPlayer != null)
		{
			CMManager.ResetPowerConnectorColors(CurrentOwnerIndex);
		}
	}

	/// <summary>
	/// Refreshes only the in-game speed panels, and only while MainManager.MainPlayer is set.
	/// </summary>
	private void ActionColorPlayerSpeed(Color color)
	{
		AIPlayerManager.GetGeneralMaterials(CurrentOwnerIndex).MCs.ColorSpeedPanel = color;
		if (MainManager.MainPlayer != null)
		{
			MainManager.UIManager.UISpeedPanelScript.UISpeedIngamePanelScript.ReInitSpeedPanels();
		}
	}

	/// <summary>
	/// Stores the color with no refresh; the new value shows only where the menu name color is next
	/// read.
	/// </summary>
	private void ActionColorPlayerMenuNames(Color color)
	{
		AIPlayerManager.GetGeneralMaterials(CurrentOwnerIndex).MCs.ColorMenuNamePanels = color;
	}

	/// <summary>
	/// The LP, sprinkler and MP control colors all share the refresh of this owner's
	/// build-component visualizer colors.
	/// </summary>
	private void ActionColorPlayerLPPre(Color color)
	{
		AIPlayerManager.GetGeneralMaterials(CurrentOwnerIndex).MCs.ColorLPPre = color;
		if (MainManager.MainPlayer != null)
		{
			CMManager.ResetBuildComponentVizualizerColors(CurrentOwnerIndex);
		}
	}

	private void ActionColorPlayerLPValid(Color color)
	{
		AIPlayerManager.GetGeneralMaterials(CurrentOwnerIndex).MCs.ColorLPValid = color;
		if (MainManager.MainPlayer != null)
		{
			CMManager.ResetBuildComponentVizualizerColors(CurrentOwnerIndex);
		}
	}

	private void ActionColorPlayerLPInvalid(Color color)
	{
		AIPlayerManager.GetGeneralMaterials(CurrentOwnerIndex).MCs.ColorLPInvalid = color;
		if (MainManager.MainPlayer != null)
		{
			CMManager.ResetBuildComponentVizualizerColors(CurrentOwnerIndex);
		}
	}

	private void ActionColorPlayerSprinklerPre(Color color)
	{
		AIPlayerManager.GetGeneralMaterials(CurrentOwnerIndex).MCs.ColorSprinklerPre = color;
		if (MainManager.MainPlayer != null)
		{
			CMManager.ResetBuildComponentVizualizerColors(CurrentOwnerIndex);
		}
	}

	private void ActionColorPlayerSprinklerValid(Color color)
	{
		AIPlayerManager.GetGeneralMaterials(CurrentOwnerIndex).MCs.ColorSprinklerValid = color;
		if (MainManager.MainPlayer != null)
		{
			CMManager.ResetBuildComponentVizualizerColors(CurrentOwnerIndex);
		}
	}

	private void ActionColorPlayerSprinklerInvalid(Color color)
	{
		AIPlayerManager.GetGeneralMaterials(CurrentOwnerIndex).MCs.ColorSprinklerInvalid = color;
		if (MainManager.MainPlayer != null)
		{
			CMManager.ResetBuildComponentVizualizerColors(CurrentOwnerIndex);
		}
	}

	private void ActionColorPlayerMPControlValid(Color color)
	{
		AIPlayerManager.GetGeneralMaterials(CurrentOwnerIndex).MCs.ColorMPControlValid = color;
		if (MainManager.MainPlayer != null)
		{
			CMManager.ResetBuildComponentVizualizerColors(CurrentOwnerIndex);
		}
	}

	/// <summary>
	/// Like the name panel colors, both prisoner colors refresh the icon overview panel directly,
	/// with no MainPlayer check.
	/// </summary>
	private void ActionColorPlayerNamePanelPrisoner(Color color)
	{
		AIPlayerManager.GetGeneralMaterials(CurrentOwnerIndex).MCs.ColorNamePanelsPrisoner = color;
		MainManager.UIManager.UIIconsOverviewPanel.ReInitPlayerColorPanels();
	}

	private void ActionColorPlayerIconsPrisoner(Color color)
	{
		AIPlayerManager.GetGeneralMaterials(CurrentOwnerIndex).MCs.ColorIconsPrisoner = color;
		MainManager.UIManager.UIIconsOverviewPanel.ReInitPlayerColorPanels();
	}

	/// <summary>
	/// Stores the banner color only; no display is refreshed here.
	/// </summary>
	private void ActionColorPlayerFactionBanner(Color color)
	{
		AIPlayerManager.GetGeneralMaterials(CurrentOwnerIndex).MCs.ColorFactionBanner = color;
	}

	/// <summary>
	/// Stores the event target color only, with no refresh.
	/// </summary>
	private void ActionColorPlayerEventTarget(Color color)
	{
		AIPlayerManager.GetGeneralMaterials(CurrentOwnerIndex).MCs.ColorAIEventTarget = color;
	}
}
