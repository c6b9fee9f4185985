/*
 * Builds and drives the graphics settings panel. Each dropdown, slider and checkbox writes its
 * value into the static Settings, pushes it to Unity's QualitySettings or the main camera, and
 * marks the save as pending. Init fills every control from Settings and must run before the panel
 * is used. Choosing a quality preset replays the individual handlers with the preset's values.
 * Almost every handler ends in SetQualityCustom, which moves the preset dropdown to its last,
 * custom entry, so any manual change shows the quality as custom.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UISettingsGraphicsPanelScript : MonoBehaviour
{
   
    [SerializeField]
    public UIDropDownMenu UIDropDownMXAA;
    [SerializeField]
    public UIDropDownMenu UIDropDownFXAA;
    [SerializeField]
    public UIDropDownMenu UIDropDownToneMapping;
    [SerializeField]
    public UIDropDownMenu UIDropDownColorGradientExposure;
    [SerializeField]
    public UIDropDownMenu UIDropDownColorGradient;

    [SerializeField]
    public UIDropDownMenu UIDropDownClouds;
    
    [SerializeField]
    public UIDropDownMenu UIDropDownShadowsOn;
    [SerializeField]
    public UIDropDownMenu UIDropDownShadowResolution;
    [SerializeField]
    public UIDropDownMenu UIDropDownShadowsCascades;
    [SerializeField]
    public UIDropDownMenu UIDropDownShadowsVSync;



    [SerializeField]
    public UIDropDownMenu UIDropDownGraphicContainer;

    //Shadow Plane
    [SerializeField]
    public UISlider SliderShadowPlane;
    [SerializeField]
    public TextMeshProUGUI TextShadowPlane;


    //Plant View Range
    [SerializeField]
    public UISlider SliderPlantViewRange;
    /// <summary>
    /// Shows the plant view range with two decimals, for example 12.5 appears as "12.50".
    /// </summary>
    [SerializeField]
    public TextMeshProUGUI TextPlantViewRange;

    //Grass Plant View Range
    [SerializeField]
    public UISlider SliderGrassViewRange;
    [SerializeField]
    public TextMeshProUGUI TextGrassViewRange;

  
    //DOF
    [SerializeField]
    public UIButtonCheckMark uiButtonCheckMarkDOF;
    [SerializeField]
    public UISlider SliderDOF;
    [SerializeField]
    public TextMeshProUGUI TextDOF;

    [SerializeField]
    public UISlider SliderNightLightIntensity;
    /// <summary>
    /// Shows the slider value plus one, so a stored multiplier of 0.25 is labelled "1.25".
    /// </summary>
    [SerializeField]
    public TextMeshProUGUI TextNightLightIntensity;


    public UISettingsGraphicsPanelScript()
    {
    }

    public void Init()
    {

        //Graphic Quality Container
        List<string> listString = new List<string>();
        // The label depends on the container's position: index 0 is high, 1 is medium and 2 is
        // low. A container at index 3 or later adds no label, so the list can end up shorter than
        // the container list.
        int index = 0;
        foreach (Settings.GraphicsQualityContainer con in Settings.GraphicsQualityContainers)
        {
            if (index == 2){
                listString.Add(LanguageManager.GetEntry("ui_settings_menu_video_quality_msg_low"));
            }
            if (index == 1){
                listString.Add(LanguageManager.GetEntry("ui_settings_menu_video_quality_msg_medium"));
            }
            if (index == 0){
                listString.Add(LanguageManager.GetEntry("ui_settings_menu_video_quality_msg_high"));
            }
            index++;
        }
        // Custom goes last because SetQualityCustom and DropDownActionGraphicsAction both treat
        // the final index as custom. With three containers the list is high, medium, low, custom,
        // and custom is index 3.
        listString.Add(LanguageManager.GetEntry("ui_settings_menu_video_quality_msg_custom"));
        // The preset dropdown starts on index 0 here. The state updates later in Init call
        // SetQualityCustom, which leaves it on custom.
        this.UIDropDownGraphicContainer.ReInit(0, new System.Action<int>(this.DropDownActionGraphicsContainer), UIDropDownMenu.CreateList(listString.ToArray()));

        //MXAA
        this.UIDropDownMXAA.ReInit(Settings.MXAA, new System.Action<int>(this.DropDownActionMXAA), UIDropDownMenu.CreateList(new string[]{
            LanguageManager.GetEntry("ui_general_off_title"),
            "x2",
            "x4",
            "x8"
        }));

        //FXAA
        this.UIDropDownFXAA.ReInit(Settings.FXAA, new System.Action<int>(this.DropDownActionFXAA), UIDropDownMenu.CreateList(new string[]{
            LanguageManager.GetEntry("ui_general_off_title"),
            "0",
            "1",
            "2",
            "3",
            "4"
        }));
        this.UIDropDownClouds.ReInit(Settings.CLOUDS, new System.Action<int>(this.DropDownActionClouds), UIDropDownMenu.CreateList(new string[]{
            LanguageManager.GetEntry("ui_general_off_title"),
            LanguageManager.GetEntry("ui_general_on_title")
        }));


        //TONEMAPPING
        listString.Clear();
        index = 0;
        foreach (Settings.GraphicsToneMappingContainer con in Settings.GraphicsToneMappingContainers)
        {
            listString.Add(LanguageManager.GetEntry("ui_settings_menu_video_level_title_effects") + " "+index++);
        }
        this.UIDropDownToneMapping.ReInit(Settings.TONEMAPPING, new System.Action<int>(this.DropDownActionToneMapping), UIDropDownMenu.CreateList(new string[]{
            LanguageManager.GetEntry("ui_general_off_title"),
            LanguageManager.GetEntry("ui_general_on_title")
        }));


        //COLOR GRADIDING
        listString.Clear();
        index = 0;
        foreach (Settings.GraphicsColorGradiendContainer con in Settings.GraphicsColorGradiendContainersExposure)
        {
            listString.Add(LanguageManager.GetEntry("ui_settings_menu_video_level_title_effects") + " " + index++);
        }
        // Entries are numbered from zero, one per exposure container, so the dropdown index
        // matches the container index stored in Settings.COLOREXPOSURE.
        this.UIDropDownColorGradientExposure.ReInit(Settings.COLOREXPOSURE, new System.Action<int>(this.DropDownActionColorGradingExposure), UIDropDownMenu.CreateList(listString.ToArray()));

        listString.Clear();
        index = 0;
        foreach (Settings.GraphicsColorGradiendContainer con in Settings.GraphicsColorGradiendContainers)
        {
            listString.Add(LanguageManager.GetEntry("ui_settings_menu_video_color_title_effects") + " " + index++);
        }
        this.UIDropDownColorGradient.ReInit(Settings.COLORGRADING, new System.Action<int>(this.DropDownActionColorGrading), UIDropDownMenu.CreateList(listString.ToArray()));


        //Shadows
        this.UIDropDownShadowsOn.ReInit(Settings.SHADOWS_ON, new System.Action<int>(this.DropDownActionShadowsOn), UIDropDownMenu.CreateList(new string[]{
            LanguageManager.GetEntry("ui_general_off_title"),
            LanguageManager.GetEntry("ui_general_on_title")
        }));
        this.UIDropDownShadowResolution.ReInit(Settings.SHADOWS_RES, new System.Action<int>(this.DropDownActionShadowResolution), UIDropDownMenu.CreateList(new string[]{
            LanguageManager.GetEntry("ui_settings_menu_video_shadowres_msg_low"),
            LanguageManager.GetEntry("ui_settings_menu_video_shadowres_msg_medium"),
            LanguageManager.GetEntry("ui_settings_menu_video_shadowres_msg_high"),
            LanguageManager.GetEntry("ui_settings_menu_video_shadowres_msg_veryhigh")
        }));
        this.UIDropDownShadowsCascades.ReInit(Settings.SHADOWS_CAS, new System.Action<int>(this.DropDownActionShadowCascades), UIDropDownMenu.CreateList(new string[]{
            "0",
            "2",
            "4"
        }));
        // This list puts On before Off, the reverse of the other on/off dropdowns, and
        // DropDownActionVSync maps index 0 to sync on.
        this.UIDropDownShadowsVSync.ReInit(Settings.VSYNC, new System.Action<int>(this.DropDownActionVSync), UIDropDownMenu.CreateList(new string[]{
           LanguageManager.GetEntry("ui_general_on_title"),
           LanguageManager.GetEntry("ui_general_off_title")
        }));


        //SHADOWPLANE
        SliderShadowPlane.Slider.value = Settings.SHADOW_DISTANCE;
        // The "0.#" format keeps at most one decimal here, so 42.5 shows as "42.5" and 40 as "40".
        // SliderActionShadowPlane later shows a whole number instead.
        TextShadowPlane.text = ""+Settings.SHADOW_DISTANCE.ToString("0.#");

        //PLANTVIEWRANGE
        SliderPlantViewRange.Slider.value = Settings.PLANT_VIEW_RANGE;
        TextPlantViewRange.text = Settings.PLANT_VIEW_RANGE.ToString("0.00");

        //GRASSVIEWRANGE
        SliderGrassViewRange.Slider.value = Settings.GRASS_VIEW_RANGE;
        TextGrassViewRange.text = Settings.GRASS_VIEW_RANGE.ToString("0.00");

        //DOF
        uiButtonCheckMarkDOF.SetActionDown(ButtonActionDOF);
        // The checkbox is on only when DEPTHOFFIELD is exactly 1.
        uiButtonCheckMarkDOF.SetOn(Settings.DEPTHOFFIELD == 1);
        SliderDOF.Slider.value = Settings.DEPTHOFFIELD_VALUE;
        TextDOF.text = Settings.DEPTHOFFIELD_VALUE.ToString("0.00");
        
        //UPDATE STATE


        SetShadowSettingsOn(QualitySettings.shadows != ShadowQuality.Disable);
        SetDOFwSettingsOn(Settings.DEPTHOFFIELD == 1);

        SliderNightLightIntensity.Slider.value = Settings.NIGHT_INTENSITY_MULTIPLIER;
        // Adds one to the stored multiplier for display, matching SliderNightTimeIntensityAction.
        TextNightLightIntensity.text = (1+Settings.NIGHT_INTENSITY_MULTIPLIER).ToString("0.00");

        // Runs after every Settings value above has been read into the controls, so the camera is
        // configured from the same values the panel shows.
        MainManager.MainCamera.SetAll();
    }
    private void DropDownActionGraphicsContainer(int ddValue)
    {
        // The order matters. Applying a preset runs handlers that call SetQualityCustom and move
        // the selection to custom. Re-selecting ddValue afterwards makes the chosen preset the
        // visible selection.
        DropDownActionGraphicsAction(ddValue);
        this.UIDropDownGraphicContainer.SetSelectedOnIndex(ddValue);
    }
    private void SetQualityCustom()
    {
        // With an empty list there is no last index to select, so it returns. The two checks test
        // the same count.
        if (this.UIDropDownGraphicContainer.GetItemsCount() == 0 || UIDropDownGraphicContainer.GetItemsCount() == 0) { return; }
        // With four entries this selects index 3, the custom entry.
        UIDropDownGraphicContainer.SetSelectedOnIndex(this.UIDropDownGraphicContainer.GetItemsCount()-1);
    }
    private void DropDownActionGraphicsAction(int ddValue)
    {
        // Custom is the last entry and has no container, so nothing is applied. With three
        // containers, ddValue 3 returns here and ddValue 0 loads container 0.
        if (ddValue == UIDropDownGraphicContainer.GetItemsCount() - 1) { return; }
        Settings.GraphicsQualityContainer con = Settings.GraphicsQualityContainers[ddValue];
        //MXAA
        DropDownActionMXAA(con.MXAA);
        UIDropDownMXAA.SetSelectedOnIndex(con.MXAA);

        //FXAA
        DropDownActionFXAA(con.FXAA);
        UIDropDownFXAA.SetSelectedOnIndex(con.FXAA);

        //SHADOWS
        DropDownActionShadowsOn(con.SHADOWS_ON);
        UIDropDownShadowsOn.SetSelectedOnIndex(con.SHADOWS_ON);
        DropDownActionShadowResolution(con.SHADOWS_RES);
        UIDropDownShadowResolution.SetSelectedOnIndex(con.SHADOWS_RES);
        DropDownActionShadowCascades(con.SHADOWS_CAS);
        UIDropDownShadowsCascades.SetSelectedOnIndex(con.SHADOWS_CAS);
        DropDownActionVSync(con.VSYNC);
        UIDropDownShadowsVSync.SetSelectedOnIndex(con.VSYNC);
      
        DropDownActionToneMapping(con.TONEMAPPING);
        UIDropDownToneMapping.SetSelectedOnIndex(con.TONEMAPPING);

        // The slider value is set before its handler runs because the handler reads the value back
        // from the slider instead of taking a parameter.
        SliderShadowPlane.Slider.value = con.SHADOW_DISTANCE;
        SliderActionShadowPlane();

        SliderGrassViewRange.Slider.value = con.GRASS_VIEW_RANGE;
        SliderGrassRangeAction();

        SliderPlantViewRange.Slider.value = con.PLANT_VIEW_RANGE;
        SliderPlantRangeAction();

        //TONEMAPPING
        DropDownActionToneMapping(con.TONEMAPPING);
        UIDropDownToneMapping.SetSelectedOnIndex(con.TONEMAPPING);

        //COLOREXPOSURE
        DropDownActionColorGradingExposure(con.COLOREXPOSURE);
        UIDropDownColorGradientExposure.SetSelectedOnIndex(con.COLOREXPOSURE);

        //COLORGRADING
        DropDownActionColorGrading(con.COLORGRADING);
        UIDropDownColorGradient.SetSelectedOnIndex(con.COLORGRADING);

        //DOF
        Settings.DEPTHOFFIELD = con.DEPTHOFFIELD;
        Settings.DEPTHOFFIELD_VALUE = con.DEPTHOFFIELD_VALUE;
        MainManager.MainCamera.SetDOFEnabled();
        uiButtonCheckMarkDOF.SetOn(Settings.DEPTHOFFIELD == 1);
        SliderDOF.Slider.value = con.DEPTHOFFIELD_VALUE;
        // Copies the slider value into Settings.DEPTHOFFIELD_VALUE, overwriting the value assigned
        // a few lines above with the slider's value.
        SliderDOFAction();

        //LOAD CHANGES
        SaveAndLoadManager.SetSaveInitToDo();
        // This selection is moved to custom again by the state updates below.
        // DropDownActionGraphicsContainer selects ddValue once more after this method returns.
        UIDropDownGraphicContainer.SetSelectedOnIndex(ddValue);

        //UPDATE STATE
        SetShadowSettingsOn(QualitySettings.shadows != ShadowQuality.Disable);
        SetDOFwSettingsOn(Settings.DEPTHOFFIELD == 1);
    }

    //UPDATE STATE
    private void SetShadowSettingsOn(bool isOn)
    {
        //Shadow Quality
        UIDropDownShadowResolution.SetEnabled(isOn);
        //Shadow Cascade
        UIDropDownShadowsCascades.SetEnabled(isOn);
        //View Range
        SliderShadowPlane.SetEnabled(isOn);
        // Greys the shadow distance label along with its disabled controls.
        TextShadowPlane.color = isOn ? MainManager.Constants.COLOR_TEXT_GENERAL : MainManager.Constants.COLOR_TEXT_GENERAL_DISABLED;

        SaveAndLoadManager.SetSaveInitToDo();
        SetQualityCustom();
    }

    //UPDATE STATE
    private void SetDOFwSettingsOn(bool isOn)
    {
        SliderDOF.SetEnabled(isOn);
        TextDOF.color = isOn ? MainManager.Constants.COLOR_TEXT_GENERAL : MainManager.Constants.COLOR_TEXT_GENERAL_DISABLED;

        SaveAndLoadManager.SetSaveInitToDo();
        SetQualityCustom();
    }

    /// <summary>
    /// Maps the dropdown index to a sample count: 0 is off, 1 is 2x, 2 is 4x and 3 is 8x. Any other
    /// index leaves antialising at 0, which turns MSAA off.
    /// </summary>
    private void DropDownActionMXAA(int ddValue)
    {
        Settings.MXAA = ddValue;
        int antialising = 0;
        switch (Settings.MXAA)
        {
            case 0:
                antialising = 0;
                break;
            case 1:
                antialising = 2;
                break;
            case 2:
                antialising = 4;
                break;
            case 3:
                antialising = 8;
                break;
        }
        QualitySettings.antiAliasing = antialising;
        // Logs "Off" for zero samples, otherwise the sample count, for example "x4".
        Log.Writeln(Log.INFO, "MXAA set to: "+((antialising == 0) ? "Off" : "x"+antialising));

        SaveAndLoadManager.SetSaveInitToDo();
        SetQualityCustom();
    }
    private void DropDownActionFXAA(int value)
    {
        Settings.FXAA = value;
        MainManager.MainCamera.SetFXAA();
        // Index 0 means off. Index n is logged as FxaaPreset value n-1, so the entries labelled
        // "0" to "4" match dropdown indices 1 to 5.
        Log.Writeln(Log.INFO, "FXAA set to: " + ((Settings.FXAA == 0) ? "Off" : ((UnityEngine.PostProcessing.AntialiasingModel.FxaaPreset)(Settings.FXAA -1)).ToString() ));

        SaveAndLoadManager.SetSaveInitToDo();
        SetQualityCustom();
    }
    private void DropDownActionToneMapping(int value)
    {
        Settings.TONEMAPPING = value;
        MainManager.MainCamera.SetToneMapping();
        // The log shows the raw index for any nonzero value.
        Log.Writeln(Log.INFO, "Tonemapping set to: " + ((Settings.TONEMAPPING == 0) ? "Off" : ""+Settings.TONEMAPPING));

        SaveAndLoadManager.SetSaveInitToDo();
        SetQualityCustom();
    }
    private void DropDownActionColorGradingExposure(int value)
    {
        Settings.COLOREXPOSURE = value;
        MainManager.MainCamera.SetColorGradingExposure();
        Log.Writeln(Log.INFO, "Colorgradingexposure set to: " + ((Settings.COLOREXPOSURE == 0) ? "Off" : "" + Settings.COLOREXPOSURE));

        SaveAndLoadManager.SetSaveInitToDo();
        SetQualityCustom();
    }
    private void DropDownActionColorGrading(int value)
    {
        Settings.COLORGRADING = value;
        MainManager.MainCamera.SetColorGrading();
        Log.Writeln(Log.INFO, "Colorgrading set to: " + ((Settings.COLORGRADING == 0) ? "Off" : "" + Settings.COLORGRADING));

        SaveAndLoadManager.SetSaveInitToDo();
        SetQualityCustom();
    }
    private void DropDownActionClouds(int value)
    {
        Settings.CLOUDS = value;
        // Only Settings.CLOUDS is updated here. No renderer or camera call is made.
        Log.Writeln(Log.INFO, "CLOUDS set to: " + ((Settings.CLOUDS == 0) ? "Off" : "On"));

        SaveAndLoadManager.SetSaveInitToDo();
        SetQualityCustom();
    }
    private void DropDownActionShadowsOn(int value)
    {
        Settings.SHADOWS_ON = value;
        // Index 0 disables shadows. Any other value turns on all shadows, both hard and soft.
        QualitySettings.shadows = (Settings.SHADOWS_ON == 0)? ShadowQuality.Disable : ShadowQuality.All;
        // Enables or greys out the resolution, cascade and distance controls to match the shadow
        // state just applied.
        SetShadowSettingsOn(QualitySettings.shadows != ShadowQuality.Disable);

        SaveAndLoadManager.SetSaveInitToDo();
        SetQualityCustom();
    }
    private void DropDownActionShadowResolution(int value)
    {
        Settings.SHADOWS_RES = value;
        // Indices 0 to 3 map to Low through VeryHigh. Any other value is stored in Settings but
        // leaves QualitySettings.shadowResolution unchanged.
        switch (Settings.SHADOWS_RES)
        {
            case 0:
                QualitySettings.shadowResolution = ShadowResolution.Low;
                Log.Writeln(Log.INFO, "ShadowResolution set to: Low");
                break;
            case 1:
                QualitySettings.shadowResolution = ShadowResolution.Medium;
                Log.Writeln(Log.INFO, "ShadowResolution set to: Medium");
                break;
            case 2:
                QualitySettings.shadowResolution = ShadowResolution.High;
                Log.Writeln(Log.INFO, "ShadowResolution set to: High");
                break;
            case 3:
                QualitySettings.shadowResolution = ShadowResolution.VeryHigh;
                Log.Writeln(Log.INFO, "ShadowResolution set to: VeryHigh");
                break;
        }
        SaveAndLoadManager.SetSaveInitToDo();
        SetQualityCustom();
    }
    private void DropDownActionShadowCascades(int value)
    {
        Settings.SHADOWS_CAS = value;
        // Index 0 gives no cascades, 1 gives 2 and 2 gives 4, matching the labels "0", "2", "4".
        // Other indices are stored but not applied.
        switch (Settings.SHADOWS_CAS)
        {
            case 0:
                QualitySettings.shadowCascades = 0;
                Log.Writeln(Log.INFO, "ShadowCascades set to: 0");
                break;
            case 1:
                QualitySettings.shadowCascades = 2;
                Log.Writeln(Log.INFO, "ShadowCascades set to: 2");
                break;
            case 2:
                QualitySettings.shadowCascades = 4;
                Log.Writeln(Log.INFO, "ShadowCascades set to: 4");
                break;
        }
        SaveAndLoadManager.SetSaveInitToDo();
        SetQualityCustom();
    }
    private void DropDownActionVSync(int value)
    {
        Settings.VSYNC = value;
        // Index 0 sets vSyncCount to 1, sync on every vertical blank. Index 1 sets 0, no sync.
        // Other values leave vSyncCount unchanged.
        switch (Settings.VSYNC)
        {
            case 0:
                QualitySettings.vSyncCount = 1;
                Log.Writeln(Log.INFO, "VSync set to: On");
                break;
            case 1:
                QualitySettings.vSyncCount = 0;
                Log.Writeln(Log.INFO, "VSync set to: Off");
                break;
        }

        SaveAndLoadManager.SetSaveInitToDo();
        SetQualityCustom();
    }

    public void SliderActionShadowPlane()
    {
        // The cast truncates toward zero, so a slider at 37.8 stores and shows 37.
        int val = (int)SliderShadowPlane.Slider.value;
        Settings.SHADOW_DISTANCE =val;
        TextShadowPlane.text =""+(int)Settings.SHADOW_DISTANCE;
        // Shadow distance is applied straight to QualitySettings, not through the camera.
        QualitySettings.shadowDistance = Settings.SHADOW_DISTANCE;

        SaveAndLoadManager.SetSaveInitToDo();
        SetQualityCustom();
    }

    public void SliderPlantRangeAction()
    {
        float val = SliderPlantViewRange.Slider.value;
        TextPlantViewRange.text = val.ToString("0.00");
        Settings.PLANT_VIEW_RANGE = val;
        // Without a terrain manager only the setting and label change. A later terrain setup has
        // to read Settings.PLANT_VIEW_RANGE itself.
        if (MainManager.TerrainManager != null){
            // Recomputes which terrain chunks show plants around the main player and then resets
            // the vegetation view range, so the new value affects the current scene.
            MainManager.TerrainManager.SetTerrainChunkPlantVisibleFromMainPlayer(MainManager.MainPlayer);
            MainManager.TerrainManager.TerrainVegetationManager.ResetPlantViewRange();
        }
        SaveAndLoadManager.SetSaveInitToDo();
        SetQualityCustom();
    }

    public void SliderGrassRangeAction()
    {
        float val = SliderGrassViewRange.Slider.value;
        TextGrassViewRange.text = val.ToString("0.00");
        Settings.GRASS_VIEW_RANGE = val;
        if (MainManager.TerrainManager != null){
            // Uses the same refresh as the plant range, so changing grass range also re-evaluates
            // plant visibility per chunk.
            MainManager.TerrainManager.SetTerrainChunkPlantVisibleFromMainPlayer(MainManager.MainPlayer);
            MainManager.TerrainManager.TerrainVegetationManager.ResetPlantViewRange();
        }
        SaveAndLoadManager.SetSaveInitToDo();
        SetQualityCustom();
    }

    /// <summary>
    /// Unlike the other handlers, this does not call SetQualityCustom. Changing night intensity
    /// leaves the preset selection as it is, and presets do not set this value.
    /// </summary>
    public void SliderNightTimeIntensityAction()
    {
        float val = SliderNightLightIntensity.Slider.value;
        TextNightLightIntensity.text = (1+val).ToString("0.00");
        Settings.NIGHT_INTENSITY_MULTIPLIER = val;
        SaveAndLoadManager.SetSaveInitToDo();
    }

    public void ButtonActionDOF(UIButtonCheckMark u)
    {
        // Toggles between 0 and 1. Any value other than 0 becomes 0.
        Settings.DEPTHOFFIELD = (Settings.DEPTHOFFIELD == 0) ? 1:0;
        MainManager.MainCamera.SetDOFEnabled();

        // Enables or greys out the strength slider and its label to match the new state before the
        // checkbox is redrawn.
        SetDOFwSettingsOn(Settings.DEPTHOFFIELD == 1);
        uiButtonCheckMarkDOF.SetOn(Settings.DEPTHOFFIELD == 1);

        // Plays the checkbox sound for user clicks. Preset loading avoids this handler, so
        // applying a preset plays no sound.
        AudioKeys.Play("aui_ui_checkbox00");
        SaveAndLoadManager.SetSaveInitToDo();
        SetQualityCustom();
    }
    public void SliderDOFAction()
    {
        // The value is stored unrounded. The label shows two decimals, for example 0.5 appears as
        // "0.50".
        float val =  SliderDOF.Slider.value;
        TextDOF.text = val.ToString("0.00");

        Settings.DEPTHOFFIELD_VALUE = val;
        MainManager.MainCamera.SetDOFValue();

        SaveAndLoadManager.SetSaveInitToDo();
        SetQualityCustom();
    }
}
