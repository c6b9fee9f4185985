/*
 * Drives the world settings panel of the new-game screen: it copies the static generation settings
 * held on TerrainMapManager, AIAnimalManager and Settings into input fields, a size dropdown,
 * radio groups, check marks and sliders, and writes user edits back into those statics. Most edits
 * then call MainManager.TerrainMapManager.ReCreateTerrainMap so the preview map is rebuilt. The
 * resource visibility toggles only redraw the map texture, and the name fields, animals type,
 * animal group count, tech speed and explorer mode leave the map alone. Init wires the callbacks
 * once and fills the controls. ReInit, ResetValues and SetValueBorders refresh the controls later,
 * and ReInitNewGame switches between an editable host or single-player layout and a locked client
 * layout. Slider callbacks share the Settings.IS_INVOKE_SLIDER_ACTION flag, which ResetValues
 * clears while it writes values into the sliders.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UINewGameWorldPanelScript : MonoBehaviour
{
    /// <summary>
    /// Child panel for the terrain map preview; ReInitNewGame forwards to its own ReInitNewGame
    /// before adjusting this panel.
    /// </summary>
    [SerializeField] public UINewGameWorldTerrainMapPanelScript UINewGameWorldTerrainMapPanelScript;
    [SerializeField] private UIInputField uiInputFieldName;
    [SerializeField] private UIInputField uiInputFieldSeed;
    [SerializeField] private UIDropDownMenu uiDropDownSize;
    
    /// <summary>
    /// Shows the localized reason the current world name is rejected, or is emptied when the name
    /// is acceptable or this machine is a client.
    /// </summary>
    [SerializeField] private TextMeshProUGUI textWorldNameInvalid;

    /// <summary>
    /// Lock overlay on the size dropdown; Init turns it off and then back on only in demo mode,
    /// together with disabling the dropdown.
    /// </summary>
    [SerializeField] private Image imageLockDropDownSize;
    
    [SerializeField] private Button buttonRandomizeName;
    [SerializeField] private Button buttonRandomizeSeed;
    
    /// <summary>
    /// Tab-like selectors; Standard and Advanced switch between goStandardPanel and
    /// goAdvancedPanel, and all three are enabled only for the host or in single player.
    /// </summary>
    [SerializeField] private UIMainSelectButtonPanelScript uiSelectButtonStandard;
    [SerializeField] private UIMainSelectButtonPanelScript uiSelectButtonAdvanced;
    [SerializeField] private UIMainSelectButtonPanelScript uiSelectButtonRandomize;
    
    [SerializeField] private GameObject goStandardPanel;
    [SerializeField] private GameObject goAdvancedPanel;
    
    /// <summary>
    /// Each of these check marks gets a toggle callback in Init and has its state restored from
    /// TerrainMapManager in ReInit.
    /// </summary>
    [SerializeField] private UIButtonCheckMark uiButtonCheckMarkVisResChunks;
    [SerializeField] private UIButtonCheckMark uiButtonCheckMarkVisResGround;
    [SerializeField] private UIButtonCheckMark uiButtonCheckMarkVisResMineral;
    [SerializeField] private UIButtonCheckMark uiButtonCheckMarkHillBorder;
    
    /// <summary>
    /// Slider, value label and container for the animal group count; RGS shows the container only
    /// when its flag is true.
    /// </summary>
    [SerializeField] private UISlider sliderAnimalGroups;
    [SerializeField] private TextMeshProUGUI textAnimalGroups;
    [SerializeField] private GameObject goAnimalGroups;

    /// <summary>
    /// Radio groups pick a preset index per terrain feature; the index is stored as-is in the
    /// matching STANDARD_*_TYPE static.
    /// </summary>
    [SerializeField] private UIRadioButtons uiRadioButtonsHills;
    [SerializeField] private UIRadioButtons uiRadioButtonsCliffs;
    [SerializeField] private UIRadioButtons uiRadioButtonsResources;
    [SerializeField] private UIRadioButtons uiRadioButtonsAnimals;

    /// <summary>
    /// Containers of the radio groups, hidden on clients by ReInitNewGame so only the host or a
    /// single player can pick presets.
    /// </summary>
    [SerializeField] private GameObject gouiRadioButtonsHills;
    [SerializeField] private GameObject gouiRadioButtonsCliffs;
    [SerializeField] private GameObject gouiRadioButtonsResources;
    [SerializeField] private GameObject gouiRadioButtonsAnimals;

    
    /// <summary>
    /// Each slider below is paired with a label that shows its value, written both by ResetValues
    /// and by the matching SliderAction method; float values are shown with two decimals.
    /// </summary>
    [SerializeField] private UISlider sliderHillDensity;
    [SerializeField] private TextMeshProUGUI textHillDensity;
    [SerializeField] private UISlider sliderHillRange;
    [SerializeField] private TextMeshProUGUI textHillRange;
    
    [SerializeField] private UISlider sliderHillThickness;
    [SerializeField] private TextMeshProUGUI textHillThickness;
    [SerializeField] private UISlider sliderHillRandom;
    [SerializeField] private TextMeshProUGUI textHillRandom;
    
    [SerializeField] private UISlider sliderHillHeight;
    [SerializeField] private TextMeshProUGUI textHillHeight;
    [SerializeField] private UISlider sliderHillHeightFactor;
    [SerializeField] private TextMeshProUGUI textHillHeightFactor;
    
    [SerializeField] private UISlider sliderHillEdgeSmoothIterations;
    [SerializeField] private TextMeshProUGUI textHillEdgeSmoothIterations;
    [SerializeField] private UISlider sliderHillSmothIterations;
    [SerializeField] private TextMeshProUGUI textHillSmoothIterations;
    
    [SerializeField] private UISlider sliderFracIterations;
    [SerializeField] private TextMeshProUGUI textFracIterations;
    [SerializeField] private UISlider sliderFracFactor;
    [SerializeField] private TextMeshProUGUI textFracFactor;

    
    [SerializeField] private UISlider sliderCliffDensity;
    [SerializeField] private TextMeshProUGUI textCliffDensity;
    [SerializeField] private UISlider sliderCliffRange;
    [SerializeField] private TextMeshProUGUI textCliffRange;
    
    [SerializeField] private UISlider sliderCliffSmoothIterations;
    [SerializeField] private TextMeshProUGUI textCliffSmoothIterations;
    
    [SerializeField] private UISlider sliderResourceDensity;
    [SerializeField] private TextMeshProUGUI textResourceDensity;
    [SerializeField] private UISlider sliderResourceRange;
    [SerializeField] private TextMeshProUGUI textResourceRange;
    [SerializeField] private UISlider sliderResourceThicknessIterations;
    [SerializeField] private TextMeshProUGUI textResourceThicknessIterations;
    
    [SerializeField] private UISlider sliderResourceGroundDensity;
    [SerializeField] private TextMeshProUGUI textResourceGroundDensity;
    [SerializeField] private UISlider sliderResourceGroundRange;
    [SerializeField] private TextMeshProUGUI textResourceGroundRange;
    [SerializeField] private UISlider sliderResourceGroundThicknessIterations;
    [SerializeField] private TextMeshProUGUI textResourceGroundThicknessIterations;
    
    [SerializeField] private UISlider sliderResourceMineralDensity;
    [SerializeField] private TextMeshProUGUI textResourceMineralDensity;
    [SerializeField] private UISlider sliderResourceMineralRange;
    [SerializeField] private TextMeshProUGUI textResourceMineralRange;
    [SerializeField] private UISlider sliderResourceMineralThicknessIterations;
    [SerializeField] private TextMeshProUGUI textResourceMineralThicknessIterations;

    /// <summary>
    /// Notice shown only on clients, in place of the hidden terrain controls.
    /// </summary>
    [SerializeField] private TextMeshProUGUI textOnlyHostCanEditTerrain;

    /// <summary>
    /// Public check marks for explorer mode and tech speed; goUIButtonCheckMarkTechSpeed is the
    /// container ReInitNewGame hides when there is at most one client.
    /// </summary>
    [SerializeField] public UIButtonCheckMark UIButtonCheckMarkExplorerMode;
    [SerializeField] public UIButtonCheckMark UIButtonCheckMarkTechSpeed;
    [SerializeField] public GameObject goUIButtonCheckMarkTechSpeed;
    
    /// <summary>
    /// Labels that are greyed out together with their check marks in demo mode or when this machine
    /// may not change the setting.
    /// </summary>
    [SerializeField] private TextMeshProUGUI textExplorerModeButton;
    [SerializeField] private TextMeshProUGUI textExplorerModeDesc;
    
    [SerializeField] private TextMeshProUGUI textTechSpeedButton;
    [SerializeField] private TextMeshProUGUI textTechSpeedDesc;
    
    /// <summary>
    /// One-time setup: fills the size dropdown, wires every radio group and check mark callback,
    /// restores control states through ReInit, opens the standard panel and sets the world name.
    /// </summary>
    public void Init(bool isNewGame)
    {
        // Enum.GetValues returns the members sorted by their underlying values, so the dropdown
        // index i names the i-th size in that order.
        Array enumValues = Enum.GetValues(typeof(TerrainMapManager.MAPSIZE));
        // The last one or two sizes are left out of the list: one in experimental mode, two
        // otherwise. For an enum of N members the dropdown therefore offers N-1 or N-2 entries.
        int minus = Settings.IS_EXPERIMENTALMODE ? 1 : 2;

        string[] arrValues = new string[enumValues.Length - minus];

        for (int i = 0; i < enumValues.Length - minus; i++)
        {
            arrValues[i] = ((TerrainMapManager.MAPSIZE)enumValues.GetValue(i)).ToString();
        }

        // The index reported by the dropdown is turned back into a size by ButtonActionSize, so
        // the order built here and the index-to-size mapping there have to agree.
        uiDropDownSize.ReInit(TerrainMapManager.GetMapSizeID(TerrainMapManager.CURRENT_MAP_SIZE),
            ButtonActionSize, UIDropDownMenu.CreateList(arrValues));
        
        // Reset first so the lock only shows when the demo check below sets it again.
        imageLockDropDownSize.enabled = false;
        

        if (Settings.IS_DEMOMODE)
        {
            imageLockDropDownSize.enabled = true;
            uiDropDownSize.SetEnabled(false);
        }
        
        // Callbacks are attached before ReInit restores the marked indices and check states.
        uiRadioButtonsHills.Init(ButtonActionStandardHillType);
        uiRadioButtonsCliffs.Init(ButtonActionStandardCliffType);
        uiRadioButtonsResources.Init(ButtonActionStandardResourceType);
        uiRadioButtonsAnimals.Init(ButtonActionStandardAnimalsType);
        
        uiButtonCheckMarkVisResChunks.SetActionClick(ButtonActionVisResChunks);
        uiButtonCheckMarkVisResGround.SetActionClick(ButtonActionVisResGround);
        uiButtonCheckMarkVisResMineral.SetActionClick(ButtonActionVisResMineral);
        uiButtonCheckMarkHillBorder.SetActionClick(ButtonActionHillBorderType);
        
        UIButtonCheckMarkExplorerMode.SetActionClick(ButtonActionSetExplorerMode);
        // Check marks start in the state of the global settings so the first click toggles from
        // the real value.
        UIButtonCheckMarkExplorerMode.SetOn(Settings.EXPLORER_MODE == Settings.EXPLORERMODE.ON);
        
        UIButtonCheckMarkTechSpeed.SetActionClick(ButtonActionSetTechSpeed);
        UIButtonCheckMarkTechSpeed.SetOn(Settings.TECHSPEED_MODE == Settings.TECHSPEEDMODE.FAST);
        
        // ReInit pushes the stored name, seed, slider values and toggle states into the controls.
        ReInit();

        ActionStandardPanel();
        
        // Runs after ReInit, so a freshly generated random name replaces the name ReInit put in
        // the field.
        SetRandomWorldNameIfRequired(isNewGame);
        
        // Demo mode locks the explorer and tech speed options and greys their labels; this is the
        // same block as in ReInitFromNTS.
        if (Settings.IS_DEMOMODE)
        {
            UIButtonCheckMarkExplorerMode.SetEnabled(false);
            UIButtonCheckMarkTechSpeed.SetEnabled(false);

            textExplorerModeButton.color = MainManager.Constants.COLOR_TEXT_GENERAL_DISABLED;
            textExplorerModeDesc.color = MainManager.Constants.COLOR_TEXT_GENERAL_DISABLED;
            
            textTechSpeedButton.color = MainManager.Constants.COLOR_TEXT_GENERAL_DISABLED;
            textTechSpeedDesc.color = MainManager.Constants.COLOR_TEXT_GENERAL_DISABLED;
        }
    }

    /// <summary>
    /// A new game, or a stored name that fails validation, gets a generated random name; otherwise
    /// the stored name is kept. Both paths refresh the validation message.
    /// </summary>
    private void SetRandomWorldNameIfRequired(bool isNewGame)
    {
        if (isNewGame || !TerrainMapManager.IsTerrainMapNameValid())
        {
            TerrainMapManager.WorldName = TerrainMapManager.CreateRandomWorldName();
            uiInputFieldName.InputField.text = TerrainMapManager.WorldName;
            CheckWorldNameValid();
        }
        else
        {
            uiInputFieldName.InputField.text = TerrainMapManager.WorldName;
            CheckWorldNameValid();
        }
    }

    /// <summary>
    /// Rebuilds the size dropdown dropping only the last size, the same list Init builds in
    /// experimental mode. Demo mode returns early so the dropdown keeps its demo lock.
    /// </summary>
    public void ReInitExperimental()
    {
        if (Settings.IS_DEMOMODE) return;
        
        Array enumValues = Enum.GetValues(typeof(TerrainMapManager.MAPSIZE));
        string[] arrValues = new string[enumValues.Length - 1];

        for (int i = 0; i < enumValues.Length - 1; i++)
        {
            arrValues[i] = ((TerrainMapManager.MAPSIZE)enumValues.GetValue(i)).ToString();
        }

        uiDropDownSize.ReInit(TerrainMapManager.GetMapSizeID(TerrainMapManager.CURRENT_MAP_SIZE),
            ButtonActionSize, UIDropDownMenu.CreateList(arrValues));
    }

    /// <summary>
    /// Refreshes the tech speed check mark from Settings and lets only the server change it. Demo
    /// mode then overrides this and disables both explorer and tech speed.
    /// </summary>
    public void ReInitFromNTS()
    {
        UIButtonCheckMarkTechSpeed.SetOn(Settings.TECHSPEED_MODE == Settings.TECHSPEEDMODE.FAST);
        UIButtonCheckMarkTechSpeed.SetEnabled(NTSettings.IsServer());
        if (Settings.IS_DEMOMODE)
        {
            UIButtonCheckMarkExplorerMode.SetEnabled(false);
            UIButtonCheckMarkTechSpeed.SetEnabled(false);

            textExplorerModeButton.color = MainManager.Constants.COLOR_TEXT_GENERAL_DISABLED;
            textExplorerModeDesc.color = MainManager.Constants.COLOR_TEXT_GENERAL_DISABLED;
            
            textTechSpeedButton.color = MainManager.Constants.COLOR_TEXT_GENERAL_DISABLED;
            textTechSpeedDesc.color = MainManager.Constants.COLOR_TEXT_GENERAL_DISABLED;
        }
    }
    
    /// <summary>
    /// Switches the panel between the editable layout for a host or single player and the read-only
    /// layout for a joined client, then refreshes tech speed, map size and world name.
    /// </summary>
    public void ReInitNewGame()
    {
        UINewGameWorldTerrainMapPanelScript.ReInitNewGame();
        // Host or single player: every selector, input and randomize button becomes usable, except
        // the size dropdown in demo mode.
        if (NTSettings.IsServer() || NTSettings.IsSinglePlayer())
        {
            uiSelectButtonAdvanced.SetEnabled(true);
            uiSelectButtonStandard.SetEnabled(true);
            uiSelectButtonRandomize.SetEnabled(true);

            uiInputFieldName.SetEnabled(true);
            uiInputFieldSeed.SetEnabled(true);
            uiDropDownSize.SetEnabled(!Settings.IS_DEMOMODE);
            
            buttonRandomizeName.gameObject.SetActive(true);
            buttonRandomizeSeed.gameObject.SetActive(true);
            
            gouiRadioButtonsHills.SetActive(true);
            gouiRadioButtonsCliffs.SetActive(true);
            gouiRadioButtonsResources.SetActive(true);
            // The animals radio group stays hidden in both layouts.
            gouiRadioButtonsAnimals.SetActive(false);
            
            textOnlyHostCanEditTerrain.gameObject.SetActive(false);
            
            // Reopens the standard panel so a previously open advanced panel does not stay
            // visible.
            ActionStandardPanel();
        }
        else if (!NTSettings.IsServer())
        {
            uiSelectButtonAdvanced.SetEnabled(false);
            uiSelectButtonStandard.SetEnabled(false);
            uiSelectButtonRandomize.SetEnabled(false);

            uiInputFieldName.SetEnabled(false);
            uiInputFieldSeed.SetEnabled(false);
            uiDropDownSize.SetEnabled(false);
            
            buttonRandomizeName.gameObject.SetActive(false);
            buttonRandomizeSeed.gameObject.SetActive(false);
            
            // Closes the advanced panel directly; ActionStandardPanel below then shows the
            // standard panel.
            goAdvancedPanel.SetActive(false);
            
            gouiRadioButtonsHills.SetActive(false);
            gouiRadioButtonsCliffs.SetActive(false);
            gouiRadioButtonsResources.SetActive(false);
            gouiRadioButtonsAnimals.SetActive(false);
            
            textOnlyHostCanEditTerrain.gameObject.SetActive(true);
            
            ActionStandardPanel();
        }

        UIButtonCheckMarkTechSpeed.SetOn(Settings.TECHSPEED_MODE == Settings.TECHSPEEDMODE.FAST);
        
        // The tech speed option is hidden in single player and when the client pool holds at most
        // one client. For example, a host with two clients sees it enabled unless in demo mode,
        // while a client sees it disabled and greyed.
        if (NTSettings.IsSinglePlayer() || MainManager.NetworkMainManager.NetworkMainClient.NTClientPool.NTClients.Count <= 1)
        {
            goUIButtonCheckMarkTechSpeed.SetActive(false);
        }
        else
        {
            bool isEnabled = NTSettings.IsServer() && !Settings.IS_DEMOMODE;
            goUIButtonCheckMarkTechSpeed.SetActive(true);
            UIButtonCheckMarkTechSpeed.SetEnabled(isEnabled);
            
            // Enabled labels use the key and general text colors; disabled ones use the shared
            // disabled color.
            textTechSpeedButton.color =  isEnabled ? MainManager.Constants.COLOR_KEY_TEXT :  MainManager.Constants.COLOR_TEXT_GENERAL_DISABLED;
            textTechSpeedDesc.color = isEnabled ? MainManager.Constants.COLOR_TEXT_GENERAL : MainManager.Constants.COLOR_TEXT_GENERAL_DISABLED;
        }

        // Syncs the dropdown to the current map size, which may have changed after Init, for
        // example through the host.
        uiDropDownSize.SetSelectedOnIndex(TerrainMapManager.GetMapSizeID(TerrainMapManager.CURRENT_MAP_SIZE));
        
        // A new game always gets a fresh random name here, even if a name was typed before.
        ButtonActionSetRandomWorldName();
    }

    /// <summary>
    /// Copies the stored name, seed, slider values, preset indices and toggle states into the
    /// controls without rebuilding the map itself.
    /// </summary>
    public void ReInit()
    {
        uiInputFieldName.InputField.text = TerrainMapManager.WorldName;
        uiInputFieldSeed.InputField.text = TerrainMapManager.RANDOMSEED.ToString();
        
        ResetValues();
        
        uiRadioButtonsHills.SetMarkedAtIndex(TerrainMapManager.STANDARD_HILL_TYPE);
        uiRadioButtonsCliffs.SetMarkedAtIndex(TerrainMapManager.STANDARD_CLIFF_TYPE);
        uiRadioButtonsResources.SetMarkedAtIndex(TerrainMapManager.STANDARD_RESOURCE_TYPE);
        uiRadioButtonsAnimals.SetMarkedAtIndex(TerrainMapManager.STANDARD_ANIMALS_TYPE);
        
        uiButtonCheckMarkVisResChunks.SetOn(TerrainMapManager.IS_SHOW_CHUNK_RESOURCES);
        uiButtonCheckMarkVisResGround.SetOn(TerrainMapManager.IS_SHOW_GROUND_RESOURCES);
        uiButtonCheckMarkVisResMineral.SetOn(TerrainMapManager.IS_SHOW_MINERAL_RESOURCES);
        
        uiButtonCheckMarkHillBorder.SetOn(TerrainMapManager.IS_HILL_BORDER);
    }
    
    /// <summary>
    /// Shows the developer-facing controls when isDev is true and hides them otherwise: the
    /// resource visibility and hill border check marks, the standard and advanced selectors and the
    /// animal groups slider.
    /// </summary>
    public void RGS(bool isDev)
    {
        uiButtonCheckMarkVisResMineral.gameObject.SetActive(isDev);
        uiButtonCheckMarkVisResGround.gameObject.SetActive(isDev);
        uiButtonCheckMarkVisResChunks.gameObject.SetActive(isDev);
        
        uiSelectButtonStandard.gameObject.SetActive(isDev);
        uiSelectButtonAdvanced.gameObject.SetActive(isDev);
        
        goAnimalGroups.SetActive(isDev);
        
        uiButtonCheckMarkHillBorder.gameObject.SetActive(isDev);
    }

    /// <summary>
    /// Writes every stored generation value into its slider and label. Assigning Slider.value in
    /// Unity raises the slider's change event, so the flag is cleared first; the SliderAction
    /// methods check it and return early instead of writing back and rebuilding the map once per
    /// slider.
    /// </summary>
    public void ResetValues()
    {
        Settings.IS_INVOKE_SLIDER_ACTION = false;

        // Unity clamps an assigned Slider.value into the slider's current minValue and maxValue,
        // so the ranges need to fit the stored values before this runs.
        sliderHillSmothIterations.Slider.value = TerrainMapManager.HILL_SMOOTH_ITERATIONS;
        textHillSmoothIterations.text = TerrainMapManager.HILL_SMOOTH_ITERATIONS.ToString();
        sliderFracFactor.Slider.value = TerrainMapManager.HILL_FRAGMENT_FACTOR;
        // Two-decimal format: a factor of 0.5 shows as "0.50" and 1.234 as "1.23".
        textFracFactor.text = TerrainMapManager.HILL_FRAGMENT_FACTOR.ToString("0.00");
        sliderFracIterations.Slider.value = TerrainMapManager.HILL_FRAGMENT_ITERATIONS;
        textFracIterations.text = TerrainMapManager.HILL_FRAGMENT_ITERATIONS.ToString();
        sliderHillDensity.Slider.value = TerrainMapManager.HILL_DENSITY;
        textHillDensity.text = TerrainMapManager.HILL_DENSITY.ToString();
        sliderHillRange.Slider.value = TerrainMapManager.HILL_RANGE;
        textHillRange.text = TerrainMapManager.HILL_RANGE.ToString();
        sliderHillThickness.Slider.value = TerrainMapManager.HILL_THICKNESS;
        textHillThickness.text = TerrainMapManager.HILL_THICKNESS.ToString();
        sliderHillRandom.Slider.value = TerrainMapManager.HILL_THICKNESS_FACTOR;
        textHillRandom.text = TerrainMapManager.HILL_THICKNESS_FACTOR.ToString("0.00");
        sliderHillHeight.Slider.value = TerrainMapManager.HILL_HEIGHT_DENSITY;
        textHillHeight.text = TerrainMapManager.HILL_HEIGHT_DENSITY.ToString();
        sliderHillHeightFactor.Slider.value = TerrainMapManager.HILL_HEIGHT_FACTOR;
        textHillHeightFactor.text = TerrainMapManager.HILL_HEIGHT_FACTOR.ToString("0.00");
        sliderHillEdgeSmoothIterations.Slider.value = TerrainMapManager.HILL_EDGE_SMOOTH_ITERATIONS;
        textHillEdgeSmoothIterations.text = TerrainMapManager.HILL_EDGE_SMOOTH_ITERATIONS.ToString();
        sliderCliffDensity.Slider.value = TerrainMapManager.CLIFF_DENSITY;
        textCliffDensity.text = TerrainMapManager.CLIFF_DENSITY.ToString();
        sliderCliffRange.Slider.value = TerrainMapManager.CLIFF_RANGE;
        textCliffRange.text = TerrainMapManager.CLIFF_RANGE.ToString();
        sliderCliffSmoothIterations.Slider.value = TerrainMapManager.CLIFF_SMOOTH_ITERATIONS;
        textCliffSmoothIterations.text = TerrainMapManager.CLIFF_SMOOTH_ITERATIONS.ToString();
        sliderResourceDensity.Slider.value = TerrainMapManager.RESOURCE_CHUNK_DENSITY;
        textResourceDensity.text = TerrainMapManager.RESOURCE_CHUNK_DENSITY.ToString();
        sliderResourceRange.Slider.value = TerrainMapManager.RESOURCE_CHUNK_RANGE;
        textResourceRange.text = TerrainMapManager.RESOURCE_CHUNK_RANGE.ToString();
        sliderResourceThicknessIterations.Slider.value = TerrainMapManager.RESOURCE_THICKNESS_ITERATIONS;
        textResourceThicknessIterations.text = TerrainMapManager.RESOURCE_THICKNESS_ITERATIONS.ToString();
        sliderResourceGroundDensity.Slider.value = TerrainMapManager.RESOURCE_GROUND_DENSITY;
        textResourceGroundDensity.text = TerrainMapManager.RESOURCE_GROUND_DENSITY.ToString();
        sliderResourceGroundRange.Slider.value = TerrainMapManager.RESOURCE_GROUND_RANGE;
        textResourceGroundRange.text = TerrainMapManager.RESOURCE_GROUND_RANGE.ToString();
        sliderResourceGroundThicknessIterations.Slider.value = TerrainMapManager.RESOURCE_GROUND_THICKNESS_ITERATIONS;
        textResourceGroundThicknessIterations.text = TerrainMapManager.RESOURCE_GROUND_THICKNESS_ITERATIONS.ToString();
        sliderResourceMineralDensity.Slider.value = TerrainMapManager.RESOURCE_MINERAL_DENSITY;
        textResourceMineralDensity.text = TerrainMapManager.RESOURCE_MINERAL_DENSITY.ToString();
        sliderResourceMineralRange.Slider.value = TerrainMapManager.RESOURCE_MINERAL_RANGE;
        textResourceMineralRange.text = TerrainMapManager.RESOURCE_MINERAL_RANGE.ToString();
        sliderResourceMineralThicknessIterations.Slider.value = TerrainMapManager.RESOURCE_MINERAL_THICKNESS_ITERATIONS;
        textResourceMineralThicknessIterations.text = TerrainMapManager.RESOURCE_MINERAL_THICKNESS_ITERATIONS.ToString();
        sliderAnimalGroups.Slider.value = AIAnimalManager.MAX_ANIMAL_GROUPS;
        textAnimalGroups.text = AIAnimalManager.MAX_ANIMAL_GROUPS.ToString();

        // Re-enabled at the end so later user drags are handled again; an exception in between
        // would leave slider actions switched off.
        Settings.IS_INVOKE_SLIDER_ACTION = true;
    }

    /// <summary>
    /// Takes the allowed range of every terrain slider from the border info of the terrain map
    /// manager. The animal groups slider is not given a range here.
    /// </summary>
    public void SetValueBorders()
    {
        TerrainMapManager.TerrainMapValueBorderInfo borderInfo = MainManager.TerrainMapManager.GetTerrainMapValueBorderInfo();

        sliderHillDensity.SetMinMax(borderInfo.HillDensityBorder);

        sliderHillRange.SetMinMax(borderInfo.HillRangeBorder);

        sliderHillThickness.SetMinMax(borderInfo.HillThicknessIterationsBorder);
        sliderHillRandom.SetMinMax(borderInfo.HillThicknessFactorBorder);

        sliderHillHeight.SetMinMax(borderInfo.HillHeightBorder);
        sliderHillHeightFactor.SetMinMax(borderInfo.HillHeightFactorBorder);
        
        sliderFracIterations.SetMinMax(borderInfo.HillFragmentIterationsBorder);
        sliderFracFactor.SetMinMax(borderInfo.HillFragmentFactorBorder);
        
        sliderHillEdgeSmoothIterations.SetMinMax(borderInfo.HillEdgeSmoothIterationsBorder);
        sliderHillSmothIterations.SetMinMax(borderInfo.HillSmoothIterationsBorder);

        sliderCliffDensity.SetMinMax(borderInfo.CliffDensityBorder);
        sliderCliffRange.SetMinMax(borderInfo.CliffRangeBorder);

        sliderCliffSmoothIterations.SetMinMax(borderInfo.CliffSmoothIterationsBorder);

        sliderResourceDensity.SetMinMax(borderInfo.ResourceChunkDensityBorder);
        sliderResourceRange.SetMinMax(borderInfo.ResourceChunkRangeBorder);
        sliderResourceThicknessIterations.SetMinMax(borderInfo.ResourceChunkThicknessIterationsBorder);

        sliderResourceGroundDensity.SetMinMax(borderInfo.ResourceGroundDensityBorder);
        sliderResourceGroundRange.SetMinMax(borderInfo.ResourceGroundRangeBorder);
        sliderResourceGroundThicknessIterations.SetMinMax(borderInfo.ResourceGroundThicknessIterationsBorder);

        sliderResourceMineralDensity.SetMinMax(borderInfo.ResourceMineralDensityBorder);
        sliderResourceMineralRange.SetMinMax(borderInfo.ResourceMineralRangeBorder);
        sliderResourceMineralThicknessIterations.SetMinMax(borderInfo.ResourceMineralThicknessIterationsBorder);
    }

    /// <summary>
    /// Maps dropdown indices 0 to 3 to the sizes S128, S192, S256 and S384; any other index keeps
    /// the current size but still rebuilds the map.
    /// </summary>
    public void ButtonActionSize(int value)
    {
        if (value == 0) MainManager.TerrainMapManager.SetMapSize(TerrainMapManager.MAPSIZE.S128);
        if (value == 1) MainManager.TerrainMapManager.SetMapSize(TerrainMapManager.MAPSIZE.S192);
        if (value == 2) MainManager.TerrainMapManager.SetMapSize(TerrainMapManager.MAPSIZE.S256);
        if (value == 3) MainManager.TerrainMapManager.SetMapSize(TerrainMapManager.MAPSIZE.S384);

        MainManager.TerrainMapManager.ReCreateTerrainMap();

    }

    /// <summary>
    /// Button handler that also plays the click sound; ActionStandardPanel is the silent variant
    /// used from code.
    /// </summary>
    public void ButtonActionStandardPanel()
    {
        ActionStandardPanel();

        AudioKeys.Play("aui_ui_click00");
    }

    /// <summary>
    /// Marks the standard selector and shows only the standard panel.
    /// </summary>
    public void ActionStandardPanel()
    {
        uiSelectButtonStandard.SetSelected(true);
        uiSelectButtonAdvanced.SetSelected(false);
        goStandardPanel.SetActive(true);
        goAdvancedPanel.SetActive(false);
    }

    /// <summary>
    /// On a client, with neither host nor single-player rights, both panels are hidden and nothing
    /// else changes, with no sound.
    /// </summary>
    public void ButtonActionAdvancedPanel()
    {
        if (!NTSettings.IsServer() && !NTSettings.IsSinglePlayer())
        {
            goStandardPanel.SetActive(false);
            goAdvancedPanel.SetActive(false);
            return;
        }
        
        uiSelectButtonStandard.SetSelected(false);
        uiSelectButtonAdvanced.SetSelected(true);
        goStandardPanel.SetActive(false);
        goAdvancedPanel.SetActive(true);
        
        AudioKeys.Play("aui_ui_click00");
    }

    public void ButtonActionCreate(UIButtonCheckMark uiButtonCheckMark)
    {
    }
    
    public void ButtonActionAutoCreate(UIButtonCheckMark uiButtonCheckMark)
    {
    }

    /// <summary>
    /// Flips the check mark first and then stores its new state. Only the map texture is redrawn,
    /// since showing or hiding resources does not change the generated terrain; the other two
    /// visibility handlers follow the same pattern.
    /// </summary>
    private void ButtonActionVisResChunks(UIButtonCheckMark uiButtonCheckMark)
    {
        uiButtonCheckMark.SetOn(!uiButtonCheckMark.IsOn);
        TerrainMapManager.IS_SHOW_CHUNK_RESOURCES = uiButtonCheckMark.IsOn;
        MainManager.TerrainMapManager.RecreateTerreinMapTexture();
    }

    private void ButtonActionVisResGround(UIButtonCheckMark uiButtonCheckMark)
    {
        uiButtonCheckMark.SetOn(!uiButtonCheckMark.IsOn);
        TerrainMapManager.IS_SHOW_GROUND_RESOURCES = uiButtonCheckMark.IsOn;
        MainManager.TerrainMapManager.RecreateTerreinMapTexture();
    }

    private void ButtonActionVisResMineral(UIButtonCheckMark uiButtonCheckMark)
    {
        uiButtonCheckMark.SetOn(!uiButtonCheckMark.IsOn);
        TerrainMapManager.IS_SHOW_MINERAL_RESOURCES = uiButtonCheckMark.IsOn;
        MainManager.TerrainMapManager.RecreateTerreinMapTexture();
    }

    /// <summary>
    /// Changes only the animal group count and its label, with no map rebuild. The float slider
    /// value is truncated toward zero by the cast.
    /// </summary>
    public void SliderActionAnimalGroups()
    {
        if (!Settings.IS_INVOKE_SLIDER_ACTION) return;

        AIAnimalManager.MAX_ANIMAL_GROUPS = (int)sliderAnimalGroups.Slider.value;
        textAnimalGroups.text = AIAnimalManager.MAX_ANIMAL_GROUPS.ToString();
    }

    /// <summary>
    /// Stores the chosen hill preset index, lets the terrain manager reset the hill parameters for
    /// that preset, then rebuilds the map. The cliff and resource handlers follow the same order.
    /// </summary>
    public void ButtonActionStandardHillType(int value)
    {
        TerrainMapManager.STANDARD_HILL_TYPE = value;

        MainManager.TerrainMapManager.ResetHillType(TerrainMapManager.STANDARD_HILL_TYPE);

        MainManager.TerrainMapManager.ReCreateTerrainMap();
        
        AudioKeys.Play("aui_ui_checkbox00");
    }

    public void ButtonActionStandardCliffType(int value)
    {
        TerrainMapManager.STANDARD_CLIFF_TYPE = value;

        MainManager.TerrainMapManager.ResetCliffType(TerrainMapManager.STANDARD_CLIFF_TYPE);

        MainManager.TerrainMapManager.ReCreateTerrainMap();
        
        AudioKeys.Play("aui_ui_checkbox00");
    }

    public void ButtonActionStandardResourceType(int value)
    {
        TerrainMapManager.STANDARD_RESOURCE_TYPE = value;

        MainManager.TerrainMapManager.ResetResourceType(TerrainMapManager.STANDARD_RESOURCE_TYPE);

        MainManager.TerrainMapManager.ReCreateTerrainMap();
        
        AudioKeys.Play("aui_ui_checkbox00");
    }

    /// <summary>
    /// Unlike the other presets, the animals preset is reset without rebuilding the terrain map.
    /// </summary>
    public void ButtonActionStandardAnimalsType(int value)
    {
        TerrainMapManager.STANDARD_ANIMALS_TYPE = value;

        MainManager.TerrainMapManager.ResetAnimalsType(TerrainMapManager.STANDARD_ANIMALS_TYPE);
        
        AudioKeys.Play("aui_ui_checkbox00");
    }

    /// <summary>
    /// Toggles the static first and sets the check mark from it, the reverse of the visibility
    /// handlers; the whole map is rebuilt because the hill border changes the terrain.
    /// </summary>
    public void ButtonActionHillBorderType(UIButtonCheckMark uiButtonCheckMark)
    {
        TerrainMapManager.IS_HILL_BORDER = !TerrainMapManager.IS_HILL_BORDER;
        uiButtonCheckMark.SetOn(TerrainMapManager.IS_HILL_BORDER);
        MainManager.TerrainMapManager.ReCreateTerrainMap();
    }

    /// <summary>
    /// Slider callbacks share this pattern: return while ResetValues is writing, store the
    /// truncated or float value, refresh the label, rebuild the map. A dragged value of 3.7 on an
    /// integer setting would be stored as 3.
    /// </summary>
    public void SliderActionHillSmoothIterations()
    {
        if (!Settings.IS_INVOKE_SLIDER_ACTION)
            return;

        TerrainMapManager.HILL_SMOOTH_ITERATIONS = (int)sliderHillSmothIterations.Slider.value;
        textHillSmoothIterations.text = TerrainMapManager.HILL_SMOOTH_ITERATIONS.ToString();
        MainManager.TerrainMapManager.ReCreateTerrainMap();
    }
    public void SliderActionFracIterations()
    {
        if (!Settings.IS_INVOKE_SLIDER_ACTION)
            return;

        TerrainMapManager.HILL_FRAGMENT_ITERATIONS = (int)sliderFracIterations.Slider.value;
        textFracIterations.text = TerrainMapManager.HILL_FRAGMENT_ITERATIONS.ToString();
        MainManager.TerrainMapManager.ReCreateTerrainMap();
    }

    /// <summary>
    /// Float settings are stored without truncation and shown with two decimals, for example 0.456
    /// as "0.46".
    /// </summary>
    public void SliderActionFracFactor()
    {
        if (!Settings.IS_INVOKE_SLIDER_ACTION)
            return;

        TerrainMapManager.HILL_FRAGMENT_FACTOR = sliderFracFactor.Slider.value;
        textFracFactor.text = TerrainMapManager.HILL_FRAGMENT_FACTOR.ToString("0.00");
        MainManager.TerrainMapManager.ReCreateTerrainMap();
    }

    public void SliderActionHillDensity()
    {
        if (!Settings.IS_INVOKE_SLIDER_ACTION)
            return;

        TerrainMapManager.HILL_DENSITY = (int)sliderHillDensity.Slider.value;
        textHillDensity.text = TerrainMapManager.HILL_DENSITY.ToString();
        MainManager.TerrainMapManager.ReCreateTerrainMap();
    }

    public void SliderActionHillRange()
    {
        if (!Settings.IS_INVOKE_SLIDER_ACTION)
            return;

        TerrainMapManager.HILL_RANGE = (int)sliderHillRange.Slider.value;
        textHillRange.text = TerrainMapManager.HILL_RANGE.ToString();
        MainManager.TerrainMapManager.ReCreateTerrainMap();
    }

    public void SliderActionHillThickness()
    {
        if (!Settings.IS_INVOKE_SLIDER_ACTION)
            return;

        TerrainMapManager.HILL_THICKNESS = (int)sliderHillThickness.Slider.value;
        textHillThickness.text = TerrainMapManager.HILL_THICKNESS.ToString();
        MainManager.TerrainMapManager.ReCreateTerrainMap();
    }

    public void SliderActionHillRandom()
    {
        if (!Settings.IS_INVOKE_SLIDER_ACTION)
            return;

        TerrainMapManager.HILL_THICKNESS_FACTOR = sliderHillRandom.Slider.value;
        textHillRandom.text = TerrainMapManager.HILL_THICKNESS_FACTOR.ToString("0.00");
        MainManager.TerrainMapManager.ReCreateTerrainMap();
    }

    public void SliderActionHillHeight()
    {
        if (!Settings.IS_INVOKE_SLIDER_ACTION)
            return;

        TerrainMapManager.HILL_HEIGHT_DENSITY = (int)sliderHillHeight.Slider.value;
        textHillHeight.text = TerrainMapManager.HILL_HEIGHT_DENSITY.ToString();
        MainManager.TerrainMapManager.ReCreateTerrainMap();
    }

    public void SliderActionHillHeightFactor()
    {
        if (!Settings.IS_INVOKE_SLIDER_ACTION)
            return;

        TerrainMapManager.HILL_HEIGHT_FACTOR = sliderHillHeightFactor.Slider.value;
        textHillHeightFactor.text = TerrainMapManager.HILL_HEIGHT_FACTOR.ToString("0.00");
        MainManager.TerrainMapManager.ReCreateTerrainMap();
    }

    public void SliderActionHillEdgeSmoothIterations()
    {
        if (!Settings.IS_INVOKE_SLIDER_ACTION)
            return;

        TerrainMapManager.HILL_EDGE_SMOOTH_ITERATIONS = (int)sliderHillEdgeSmoothIterations.Slider.value;
        textHillEdgeSmoothIterations.text = TerrainMapManager.HILL_EDGE_SMOOTH_ITERATIONS.ToString();
        MainManager.TerrainMapManager.ReCreateTerrainMap();
    }

    public void SliderActionCliffDensity()
    {
        if (!Settings.IS_INVOKE_SLIDER_ACTION)
            return;

        TerrainMapManager.CLIFF_DENSITY = (int)sliderCliffDensity.Slider.value;
        textCliffDensity.text = TerrainMapManager.CLIFF_DENSITY.ToString();
        MainManager.TerrainMapManager.ReCreateTerrainMap();
    }

    public void SliderActionCliffRange()
    {
        if (!Settings.IS_INVOKE_SLIDER_ACTION)
            return;

        TerrainMapManager.CLIFF_RANGE = (int)sliderCliffRange.Slider.value;
        textCliffRange.text = TerrainMapManager.CLIFF_RANGE.ToString();
        MainManager.TerrainMapManager.ReCreateTerrainMap();
    }

    public void SliderActionCliffSmoothIterations()
    {
        if (!Settings.IS_INVOKE_SLIDER_ACTION)
            return;

        TerrainMapManager.CLIFF_SMOOTH_ITERATIONS = (int)sliderCliffSmoothIterations.Slider.value;
        textCliffSmoothIterations.text = TerrainMapManager.CLIFF_SMOOTH_ITERATIONS.ToString();
        MainManager.TerrainMapManager.ReCreateTerrainMap();
    }

    public void SliderActionResourceDensity()
    {
        if (!Settings.IS_INVOKE_SLIDER_ACTION)
            return;

        TerrainMapManager.RESOURCE_CHUNK_DENSITY = (int)sliderResourceDensity.Slider.value;
        textResourceDensity.text = TerrainMapManager.RESOURCE_CHUNK_DENSITY.ToString();
        MainManager.TerrainMapManager.ReCreateTerrainMap();
    }

    public void SliderActionResourceRange()
    {
        if (!Settings.IS_INVOKE_SLIDER_ACTION)
            return;

        TerrainMapManager.RESOURCE_CHUNK_RANGE = (int)sliderResourceRange.Slider.value;
        textResourceRange.text = TerrainMapManager.RESOURCE_CHUNK_RANGE.ToString();
        MainManager.TerrainMapManager.ReCreateTerrainMap();
    }

    public void SliderActionResourceThicknessIterations()
    {
        if (!Settings.IS_INVOKE_SLIDER_ACTION)
            return;

        TerrainMapManager.RESOURCE_THICKNESS_ITERATIONS = (int)sliderResourceThicknessIterations.Slider.value;
        textResourceThicknessIterations.text = TerrainMapManager.RESOURCE_THICKNESS_ITERATIONS.ToString();
        MainManager.TerrainMapManager.ReCreateTerrainMap();
    }

    public void SliderActionResourceGroundDensity()
    {
        if (!Settings.IS_INVOKE_SLIDER_ACTION)
            return;

        TerrainMapManager.RESOURCE_GROUND_DENSITY = (int)sliderResourceGroundDensity.Slider.value;
        textResourceGroundDensity.text = TerrainMapManager.RESOURCE_GROUND_DENSITY.ToString();
        MainManager.TerrainMapManager.ReCreateTerrainMap();
    }

    public void SliderActionResourceGroundRange()
    {
        if (!Settings.IS_INVOKE_SLIDER_ACTION)
            return;

        TerrainMapManager.RESOURCE_GROUND_RANGE = (int)sliderResourceGroundRange.Slider.value;
        textResourceGroundRange.text = TerrainMapManager.RESOURCE_GROUND_RANGE.ToString();
        MainManager.TerrainMapManager.ReCreateTerrainMap();
    }

    public void SliderActionResourceGroundThicknessIterations()
    {
        if (!Settings.IS_INVOKE_SLIDER_ACTION)
            return;

        TerrainMapManager.RESOURCE_GROUND_THICKNESS_ITERATIONS = (int)sliderResourceGroundThicknessIterations.Slider.value;
        textResourceGroundThicknessIterations.text = TerrainMapManager.RESOURCE_GROUND_THICKNESS_ITERATIONS.ToString();
        MainManager.TerrainMapManager.ReCreateTerrainMap();
    }

    public void SliderActionResourceMineralDensity()
    {
        if (!Settings.IS_INVOKE_SLIDER_ACTION)
            return;

        TerrainMapManager.RESOURCE_MINERAL_DENSITY = (int)sliderResourceMineralDensity.Slider.value;
        textResourceMineralDensity.text = TerrainMapManager.RESOURCE_MINERAL_DENSITY.ToString();
        MainManager.TerrainMapManager.ReCreateTerrainMap();
    }

    public void SliderActionResourceMineralRange()
    {
        if (!Settings.IS_INVOKE_SLIDER_ACTION)
            return;

        TerrainMapManager.RESOURCE_MINERAL_RANGE = (int)sliderResourceMineralRange.Slider.value;
        textResourceMineralRange.text = TerrainMapManager.RESOURCE_MINERAL_RANGE.ToString();
        MainManager.TerrainMapManager.ReCreateTerrainMap();
    }

    public void SliderActionResourceMineralThicknessIterations()
    {
        if (!Settings.IS_INVOKE_SLIDER_ACTION)
            return;

        TerrainMapManager.RESOURCE_MINERAL_THICKNESS_ITERATIONS = (int)sliderResourceMineralThicknessIterations.Slider.value;
        textResourceMineralThicknessIterations.text = TerrainMapManager.RESOURCE_MINERAL_THICKNESS_ITERATIONS.ToString();
        MainManager.TerrainMapManager.ReCreateTerrainMap();
    }

    /// <summary>
    /// UnityEngine.Random.Range with int arguments excludes the maximum, so the seed can be any int
    /// except Int32.MaxValue. The field shows RANDOMSEED as read back after SetRandomSeed, so it
    /// matches whatever value was actually stored.
    /// </summary>
    public void ButtonActiionSetNewRandomSeed()
    {
        int newRandomSeed = UnityEngine.Random.Range(Int32.MinValue, Int32.MaxValue);
        TerrainMapManager.SetRandomSeed(newRandomSeed);
        uiInputFieldSeed.InputField.text = TerrainMapManager.RANDOMSEED.ToString();
        MainManager.TerrainMapManager.ReCreateTerrainMap();
    }
    
    /// <summary>
    /// Same as ButtonActiionSetNewRandomSeed, with a click sound played first.
    /// </summary>
    public void ButtonActionRandomize()
    {
        AudioKeys.PlayWithOutRandom("aui_ui_click00");
        int newRandomSeed = UnityEngine.Random.Range(Int32.MinValue, Int32.MaxValue);
        TerrainMapManager.SetRandomSeed(newRandomSeed);
        uiInputFieldSeed.InputField.text = TerrainMapManager.RANDOMSEED.ToString();
        MainManager.TerrainMapManager.ReCreateTerrainMap();
    }

    /// <summary>
    /// The per-feature handlers reset only their own seed in TerrainMapManager and rebuild the map,
    /// leaving the main seed field unchanged.
    /// </summary>
    public void ButtonActiionSetNewRandomSeedHills()
    {
        TerrainMapManager.ResetRandomSeedHills();
        MainManager.TerrainMapManager.ReCreateTerrainMap();
    }

    public void ButtonActiionSetNewRandomSeedCliffs()
    {
        TerrainMapManager.ResetRandomSeedCliffs();
        MainManager.TerrainMapManager.ReCreateTerrainMap();
    }

    public void ButtonActiionSetNewRandomSeedResources()
    {
        TerrainMapManager.ResetRandomSeedResources();
        MainManager.TerrainMapManager.ReCreateTerrainMap();
    }
    public void ButtonActiionSetNewRandomSeedCaves()
    {
        TerrainMapManager.ResetRandomSeedCaves();
        MainManager.TerrainMapManager.ReCreateTerrainMap();
    }

    /// <summary>
    /// validsucceed starts true and TryParseToInt can clear it through the ref parameter; text that
    /// does not parse as an int is replaced by the current seed and the map is left as it is.
    /// </summary>
    public void InputFieldActionRandomSeed()
    {
        bool validsucceed = true;
        int number = uiInputFieldSeed.TryParseToInt(ref validsucceed, Int32.MinValue, Int32.MaxValue);

        if (!validsucceed)
        {
            uiInputFieldSeed.InputField.text = TerrainMapManager.RANDOMSEED.ToString();
            return;
        }

        TerrainMapManager.SetRandomSeed(number);
        // The field is rewritten from the stored seed so it shows the normalized number, for
        // example "007" becomes "7".
        uiInputFieldSeed.InputField.text = TerrainMapManager.RANDOMSEED.ToString();
        MainManager.TerrainMapManager.ReCreateTerrainMap();
    }

    /// <summary>
    /// Runs on each edit: the name is cut to MAXCHARLIMIT_WORLDNAME characters, written back into
    /// the field and checked so the message updates while typing.
    /// </summary>
    public void InputFieldActionWorldName()
    {
        TerrainMapManager.WorldName = Settings.CLAMP_CHARS(uiInputFieldName.InputField.text, Settings.MAXCHARLIMIT_WORLDNAME);
        uiInputFieldName.InputField.text = TerrainMapManager.WorldName;
        CheckWorldNameValid();
    }
    
    /// <summary>
    /// On leaving the field, a name that is invalid or already used by a save is replaced by a new
    /// random name; a valid, unused name is kept.
    /// </summary>
    public void InputFieldActionWorldNameExit()
    {
        string worldName = uiInputFieldName.InputField.text;

        TerrainMapManager.WorldName = worldName;
        
        bool isInvalid = !TerrainMapManager.IsTerrainMapNameValid();
        bool worldExists = SaveAndLoadManager.IsWorldNameExisting(TerrainMapManager.WorldName);
        
        if (isInvalid || worldExists)
        {
            TerrainMapManager.WorldName = TerrainMapManager.CreateRandomWorldName();
            uiInputFieldName.InputField.text = TerrainMapManager.WorldName;
        }

        AudioKeys.Play("aui_ui_click00");
    }

    

    /// <summary>
    /// Clients always get an empty message. Otherwise an invalid name takes precedence over a name
    /// that clashes with an existing save, and a name passing both checks clears the message.
    /// </summary>
    private void CheckWorldNameValid()
    {
        if (NTSettings.IsClient())
        {
            textWorldNameInvalid.text = string.Empty;
            return;
        }
        
        bool isInvalid = !TerrainMapManager.IsTerrainMapNameValid();
        bool worldExists = SaveAndLoadManager.IsWorldNameExisting(TerrainMapManager.WorldName);
        if (isInvalid)
        {
            textWorldNameInvalid.text = LanguageManager.GetEntry("ui_load_menu_info_invalid_worldname_msg");
        }
        else if (worldExists)
        {
            textWorldNameInvalid.text = LanguageManager.GetEntry("ui_load_menu_info_invalid_worldname_exists_msg");
        }
        else
        {
            textWorldNameInvalid.text = string.Empty;
        }
    }

    /// <summary>
    /// Generates a new random name, shows it and refreshes the validation message; ReInitNewGame
    /// calls this at its end.
    /// </summary>
    private void ButtonActionSetRandomWorldName()
    {
        TerrainMapManager.WorldName = TerrainMapManager.CreateRandomWorldName();
        uiInputFieldName.InputField.text = TerrainMapManager.WorldName;
        CheckWorldNameValid();
    }

    /// <summary>
    /// Toggles tech speed: NORMAL becomes FAST, and any other mode becomes NORMAL. The check mark
    /// is set from the stored mode rather than from its own state.
    /// </summary>
    private void ButtonActionSetTechSpeed(UIButtonCheckMark u)
    {
        int value = Settings.TECHSPEED_MODE == Settings.TECHSPEEDMODE.NORMAL 
            ? (int) Settings.TECHSPEEDMODE.FAST
            : (int) Settings.TECHSPEEDMODE.NORMAL;
        
        Settings.SetTechSpeedMode((Settings.TECHSPEEDMODE) value);
        u.SetOn(Settings.TECHSPEED_MODE == Settings.TECHSPEEDMODE.FAST);
        
        // Passes the change to the network load manager after the setting is stored, then plays
        // the checkbox sound.
        MainManager.NetworkMainManager.NetworkMainLoadManager.TriggerNewGameUpdate();
        AudioKeys.Play("aui_ui_checkbox00");
    }
    
    /// <summary>
    /// Flips explorer mode between ON and OFF, syncs the check mark, then lets
    /// ItemExplorationManager react to the new mode.
    /// </summary>
    private void ButtonActionSetExplorerMode(UIButtonCheckMark u)
    {
        Settings.EXPLORER_MODE =
            Settings.EXPLORER_MODE == Settings.EXPLORERMODE.ON ? Settings.EXPLORERMODE.OFF : Settings.EXPLORERMODE.ON;
        
        u.SetOn(Settings.EXPLORER_MODE == Settings.EXPLORERMODE.ON);
        ItemExplorationManager.ChangeExplorerMode();
        AudioKeys.Play("aui_ui_checkbox00");
    }

    


}
