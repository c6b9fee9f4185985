/*
 * Builds and runs a debug settings panel whose controls mostly change static flags read elsewhere.
 * Init sets the day/night slider from the current factor, creates 22 check-mark slots from a
 * prefab, and gives each slot a label, a handler and a starting state taken from the matching
 * flag. Each handler flips its flag, updates its check mark and, for some flags, refreshes the
 * affected systems straight away. Sliders change the day/night factor and the UI line and panel
 * colors, and show a mapped hour value. Six RGB buttons change the panel background color in steps
 * of 1/256 and refresh the R, G and B readouts.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using UnityEngine.Serialization;

public class UITopSettingsDebugPanelScript : MonoBehaviour
{
    /// <summary>
    /// Prefab that Init instantiates once per debug slot, under parentUIDeugCheckMark.
    /// </summary>
    [SerializeField]
    private GameObject prefabUIDebugCheckMark;

    [SerializeField]
    private Transform parentUIDeugCheckMark;

    [SerializeField]
    public UISlider SliderDNTime;

    [SerializeField]
    public TextMeshProUGUI TextDNTime;

    [SerializeField]
    public UISlider SliderHOURTime;

    [SerializeField]
    public TextMeshProUGUI TextHOURTime;

    /// <summary>
    /// Readouts for the red, green and blue channels of ColorPanelsDark, written by ReInitUITexts
    /// on a 0–256 scale.
    /// </summary>
    [SerializeField]
    private TextMeshProUGUI textUIR;

    [SerializeField]
    private TextMeshProUGUI textUIG;

    [SerializeField]
    private TextMeshProUGUI textUIB;

    /// <summary>
    /// Passed to UITools.CreateAndLinkPanelPrefab each time Init creates a slot.
    /// </summary>
    [SerializeField]
    private List<UITopSettingsDebugSlotPanelScript> uiDebugSlots = new List<UITopSettingsDebugSlotPanelScript>();

    /// <summary>
    /// Shows the slider value to two decimals (0.456 is shown as "0.46") and writes the exact value
    /// into DebugSettings.DAY_NIGHT_FACTOR, where other code reads it at once.
    /// </summary>
    public void SliderDNTimeAction()
    {
        float val = SliderDNTime.Slider.value;
        TextDNTime.text = val.ToString("0.00");
        DebugSettings.DAY_NIGHT_FACTOR = val;
    }

    #region General Status

    public void Init()
    {
        // Sets the slider from the stored factor first, so opening the panel does not reset the
        // factor to the slider's default.
        SliderDNTime.Slider.value = DebugSettings.DAY_NIGHT_FACTOR;
        TextDNTime.text = DebugSettings.DAY_NIGHT_FACTOR.ToString("0.00");

        // The loop index chooses each slot's label, handler and starting state. Handler numbers
        // skip 08 and 14, so from i = 8 on the suffix is ahead of the index: i = 8 uses
        // ButtonAction09 and i = 13 uses ButtonAction15. Slots 0, 13, 19, 20 and 21 always start
        // off, whatever their underlying state.
        for (int i = 0; i < 22; i++)
        {
            UITopSettingsDebugSlotPanelScript s = UITools.CreateAndLinkPanelPrefab(prefabUIDebugCheckMark, parentUIDeugCheckMark, uiDebugSlots);
            s.gameObject.SetActive(true);
            if (i == 0)
            {
                s.Reinit(ButtonAction00, "Vis Nav", false);
            }
            if (i == 1)
            {
                s.Reinit(ButtonAction01, "In THB", DebugSettings.IS_PLAYER_OUT_TERRAINHILLBORDER);
            }
            if (i == 2)
            {
                s.Reinit(ButtonAction02, "Instant Build", DebugSettings.IS_INSTANT_BUILD);
            }
            if (i == 3)
            {
                s.Reinit(ButtonAction03, "DayNightCycle Disabled", DebugSettings.IS_DAYNIGHTCYCLE_DISABLED);
            }
            if (i == 4)
            {
                s.Reinit(ButtonAction04, "LightingStrike on Click", DebugSettings.IS_LIGHTNINGSTRIKE_ONMOUSEHIT);
            }
            if (i == 5)
            {
                s.Reinit(ButtonAction05, "Weather disabled", DebugSettings.IS_WEATHER_DISABLED);
            }
            if (i == 6)
            {
                s.Reinit(ButtonAction06, "Sleeping Disabled", DebugSettings.IS_NPC_SLEEPING_COMMAND_DISABLED);
            }
            if (i == 7)
            {
                s.Reinit(ButtonAction07, "ScienceItems Disabled", DebugSettings.IS_ENABLE_ALL_SCIENCESYSTEM_ITEMS);
            }
            if (i == 8)
            {
                s.Reinit(ButtonAction09, "Show CaveBlockTops", DebugSettings.IS_SHOW_CAVEBLOCK_TOPS);
            }
            if (i == 9)
            {
                s.Reinit(ButtonAction10, "Control H colonists", Settings.IS_MAIN_CONTROL_HOSTILE_NPCS);
            }
            if (i == 10)
            {
                s.Reinit(ButtonAction11, "Combat Attack", Settings.IS_COMBAT_ATTACK);
            }
            if (i == 11)
            {
                // This slot is on when the time speed change is 0, matching how ButtonAction12
                // sets the mark.
                s.Reinit(ButtonAction12, "NT0", NTSettings.TIME_SPEED_CHANGE == 0);
            }
            if (i == 12)
            {
                s.Reinit(ButtonAction13, "TreeRespawn Disabled", DebugSettings.IS_TREE_RESPAWN_DISABLED);
            }
            if (i == 13)
            {
                s.Reinit(ButtonAction15, "Vis TerrainNav", false);
            }
            if (i == 14)
            {
                // Starts from the current ambient occlusion state of the main camera's
                // post-processing profile.
                s.Reinit(ButtonAction16, "PostEffects (dead)", MainManager.MainCamera.PostProcessingProfile.ambientOcclusion.enabled);
            }
            if (i == 15)
            {
                s.Reinit(ButtonAction17, "Show AISectionMap", DebugSettings.IS_SHOW_AISECTIONMAP);
            }
            if (i == 16)
            {
                s.Reinit(ButtonAction18, "Show EventIDs", DebugSettings.IS_SHOW_EVENTIDS);
            }
            if (i == 17)
            {
                s.Reinit(ButtonAction19, "Attack own C", DebugSettings.IS_ALLOWED_ATTACK_OWN_COLONISTS);
            }
            if (i == 18)
            {
                s.Reinit(ButtonAction20, "Show AI Map Points", DebugSettings.IS_SHOW_AIMAPPOINTS);
            }
            if (i == 19)
            {
                s.Reinit(ButtonAction21, "Vis construction", false);
            }
            if (i == 20)
            {
                s.Reinit(ButtonAction22, "Disable AIEvent Trigger", false);
            }
            if (i == 21)
            {
                s.Reinit(ButtonAction23, "UI Debug", false);
            }
        }
        // Fills the RGB readouts so they match the current panel color before any button is
        // pressed.
        ReInitUITexts();
    }

    /// <summary>
    /// An argument of 1 sets grey colors for the selected main menu button and the skill and mental
    /// value bars; any other value sets green ones.
    /// </summary>
    private void ButtonActionUI(int i)
    {
        if (i == 1)
        {
            MainManager.Constants.COLOR_MAINMENU_BUTTON_SELECTED = new Color32(80, 80, 80, 255);
            MainManager.Constants.COLOR_SKILL_BAR_ENABLED = new Color32(100, 100, 100, 255);
            MainManager.Constants.COLOR_MENTAL_VALUES_BAR_ENABLED = new Color32(100, 100, 100, 255);
        }
        else
        {
            MainManager.Constants.COLOR_MAINMENU_BUTTON_SELECTED = new Color32(0, 90, 0, 255);
            MainManager.Constants.COLOR_SKILL_BAR_ENABLED = new Color32(0, 125, 0, 255);
            MainManager.Constants.COLOR_MENTAL_VALUES_BAR_ENABLED = new Color32(0, 125, 0, 255);
        }
    }

    /// <summary>
    /// Handlers use one of two patterns. Some flip the mark from its own IsOn and flip the flag
    /// separately, so the two stay equal only because Init seeded the mark from the flag. Others,
    /// such as 06, 10, 11, 13, 18, 19 and 20, flip the flag and then set the mark from it, so the
    /// mark always follows the flag.
    /// </summary>
    public void ButtonAction00(UIButtonCheckMark uibuttonCheckMark)
    {
        uibuttonCheckMark.SetOn(!uibuttonCheckMark.IsOn);
        MainManager.DebugManager.IsVisualiseTerrainNavLevels0 = !MainManager.DebugManager.IsVisualiseTerrainNavLevels0;
    }

    public void ButtonAction01(UIButtonCheckMark uibuttonCheckMark)
    {
        uibuttonCheckMark.SetOn(!uibuttonCheckMark.IsOn);
        DebugSettings.IS_PLAYER_OUT_TERRAINHILLBORDER = !DebugSettings.IS_PLAYER_OUT_TERRAINHILLBORDER;
    }

    public void ButtonAction02(UIButtonCheckMark uibuttonCheckMark)
    {
        uibuttonCheckMark.SetOn(!uibuttonCheckMark.IsOn);
        DebugSettings.IS_INSTANT_BUILD = !DebugSettings.IS_INSTANT_BUILD;
    }
    public void ButtonAction03(UIButtonCheckMark uibuttonCheckMark)
    {
        uibuttonCheckMark.SetOn(!uibuttonCheckMark.IsOn);
        DebugSettings.IS_DAYNIGHTCYCLE_DISABLED = !DebugSettings.IS_DAYNIGHTCYCLE_DISABLED;
    }

    public void ButtonAction04(UIButtonCheckMark uibuttonCheckMark)
    {
        uibuttonCheckMark.SetOn(!uibuttonCheckMark.IsOn);
        DebugSettings.IS_LIGHTNINGSTRIKE_ONMOUSEHIT = !DebugSettings.IS_LIGHTNINGSTRIKE_ONMOUSEHIT;
    }
    public void ButtonAction05(UIButtonCheckMark uibuttonCheckMark)
    {
        uibuttonCheckMark.SetOn(!uibuttonCheckMark.IsOn);
        DebugSettings.IS_WEATHER_DISABLED = !DebugSettings.IS_WEATHER_DISABLED;
        // Runs after the flag flips, so the weather controller sees the new value of
        // IS_WEATHER_DISABLED.
        WeatherManager.WeatherChangeController.DisableEnableWeather();
    }
    public void ButtonAction06(UIButtonCheckMark uibuttonCheckMark)
    {
        DebugSettings.IS_NPC_SLEEPING_COMMAND_DISABLED = !DebugSettings.IS_NPC_SLEEPING_COMMAND_DISABLED;
        uibuttonCheckMark.SetOn(DebugSettings.IS_NPC_SLEEPING_COMMAND_DISABLED);
    }

    public void ButtonAction07(UIButtonCheckMark uibuttonCheckMark)
    {
        uibuttonCheckMark.SetOn(!uibuttonCheckMark.IsOn);
        DebugSettings.IS_ENABLE_ALL_SCIENCESYSTEM_ITEMS = !DebugSettings.IS_ENABLE_ALL_SCIENCESYSTEM_ITEMS;
        // Rebuilds the build menu and the weapon stats panel so they reflect the changed science
        // item flag without a reload.
        MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildMenuPanelScript.ReInitFromScienceManager();
        MainManager.UIManager.UIWeaponStatsPanelScript.ReInitFromExplorerMode();
    }

    public void ButtonAction09(UIButtonCheckMark uibuttonCheckMark)
    {
        uibuttonCheckMark.SetOn(!uibuttonCheckMark.IsOn);
        // The flag flips before the visibility pass below, so both loops use the new value.
        DebugSettings.IS_SHOW_CAVEBLOCK_TOPS = !DebugSettings.IS_SHOW_CAVEBLOCK_TOPS;
        TerrainBlock tb;
        // Arrays are reference types, so this is the manager's own array, not a copy; the
        // recalculation acts on the live blocks.
        TerrainBlock[,,] tbsClone = MainManager.TerrainManager.TerrainBlocks;
        int tbsCloneSizeX = tbsClone.GetLength(0);
        int tbsCloneSizeY = tbsClone.GetLength(1);
        int tbsCloneSizeZ = tbsClone.GetLength(2);
        for (int x = 0; x < tbsCloneSizeX; x++)
        {
            for (int y = 0; y < tbsCloneSizeY; y++)
            {
                for (int z = 0; z < tbsCloneSizeZ; z++)
                {
                    tb = tbsClone[x, y, z];
                    // Runs once for every block in all three dimensions, so the cost grows with
                    // the full terrain volume.
                    TF.RecaluclateTerrainBlockVisibility(tb);
                }
            }
        }

        TerrainChunk3Y tc;
        TerrainChunk3Y[,,] tcs = MainManager.TerrainManager.TerrainChunks3Y;
        int tcsSizeX = tcs.GetLength(0);
        int tcsSizeY = tcs.GetLength(1);
        int tcsSizeZ = tcs.GetLength(2);
        for (int x = 0; x < tcsSizeX; x++)
        {
            for (int y = 0; y < tcsSizeY; y++)
            {
                for (int z = 0; z < tcsSizeZ; z++)
                {
                    tc = tcs[x, y, z];
                    // When the flag is on, each chunk's cave plane gets the normal cave material;
                    // when it is off, it gets the black cave material. The chunk's block mesh is
                    // then rebuilt so the change shows.
                    tc.TerrainMeshInfoCavePlane.MeshRenderer.sharedMaterial = DebugSettings.IS_SHOW_CAVEBLOCK_TOPS ? MainManager.TerrainManager.TerrainBlockManager.MaterialTerrainBlocksCave : MainManager.TerrainManager.TerrainBlockManager.MaterialTerrainBlocksCaveBlack;
                    tc.ReCreateTerrainBlocksOnly();
                }
            }
        }
    }

    public void ButtonAction10(UIButtonCheckMark uibuttonCheckMark)
    {
        Settings.IS_MAIN_CONTROL_HOSTILE_NPCS = !Settings.IS_MAIN_CONTROL_HOSTILE_NPCS;
        uibuttonCheckMark.SetOn(Settings.IS_MAIN_CONTROL_HOSTILE_NPCS);
    }
    public void ButtonAction11(UIButtonCheckMark uibuttonCheckMark)
    {
        Settings.IS_COMBAT_ATTACK = !Settings.IS_COMBAT_ATTACK;
        uibuttonCheckMark.SetOn(Settings.IS_COMBAT_ATTACK);
    }
    public void ButtonAction12(UIButtonCheckMark uibuttonCheckMark)
    {
        // Switches between 0 and 1000. The mark is on exactly when the value is 0, as in the NT0
        // slot's starting state.
        if (NTSettings.TIME_SPEED_CHANGE == 0)
        {
            NTSettings.TIME_SPEED_CHANGE = 1000;
            uibuttonCheckMark.SetOn(false);
        }
        else
        {
            NTSettings.TIME_SPEED_CHANGE = 0;
            uibuttonCheckMark.SetOn(true);
        }
        // Copies the new value into the wait timer's StopTime so the timer uses it.
        NTTimeManager.NTWaitTimer.StopTime = NTSettings.TIME_SPEED_CHANGE;
    }

    public void ButtonAction13(UIButtonCheckMark uibuttonCheckMark)
    {
        DebugSettings.IS_TREE_RESPAWN_DISABLED = !DebugSettings.IS_TREE_RESPAWN_DISABLED;
        uibuttonCheckMark.SetOn(DebugSettings.IS_TREE_RESPAWN_DISABLED);
    }

    public void ButtonAction15(UIButtonCheckMark uibuttonCheckMark)
    {
        uibuttonCheckMark.SetOn(!uibuttonCheckMark.IsOn);
        MainManager.DebugManager.IsVizualizePathManager = !MainManager.DebugManager.IsVizualizePathManager;
    }

    public void ButtonAction16(UIButtonCheckMark uibuttonCheckMark)
    {
        // Sets the mark from the ambient occlusion state of the post-processing profile; this
        // method changes no setting.
        uibuttonCheckMark.SetOn(MainManager.MainCamera.PostProcessingProfile.ambientOcclusion.enabled);
    }

    public void ButtonAction17(UIButtonCheckMark uibuttonCheckMark)
    {
        DebugSettings.IS_SHOW_AISECTIONMAP = !DebugSettings.IS_SHOW_AISECTIONMAP;
        // Passes the new flag value to debug panel 0 of the icons overview panel, so that panel
        // follows the AI section map flag.
        MainManager.UIManager.UIIconsOverviewPanel.SetDebugPanelsEnabled(0, DebugSettings.IS_SHOW_AISECTIONMAP);
    }
    public void ButtonAction18(UIButtonCheckMark uibuttonCheckMark)
    {
        DebugSettings.IS_SHOW_EVENTIDS = !DebugSettings.IS_SHOW_EVENTIDS;
        uibuttonCheckMark.SetOn(DebugSettings.IS_SHOW_EVENTIDS);
        // After the flag flips, the science panel's IDs are reset and the item ID text, the NPC ID
        // text and the work and pet panel indices are shown or hidden to match the flag.
        MainManager.UIManager.UITopMainPanelScript.UITopSciencePanelScript.ResetIDs();
        MainManager.UIManager.UIItemInfoPanelScript.textItemID.enabled = DebugSettings.IS_SHOW_EVENTIDS;
        MainManager.UIManager.UINpcActionPanelScript.textID.enabled = DebugSettings.IS_SHOW_EVENTIDS;
        MainManager.UIManager.UITopMainPanelScript.UITopWorkPanelScript.SetUITopPanelIndicesEnabled(DebugSettings.IS_SHOW_EVENTIDS);
        MainManager.UIManager.UITopMainPanelScript.UITopPetPanelScript.SetUITopPanelIndicesEnabled(DebugSettings.IS_SHOW_EVENTIDS);
    }
    public void ButtonAction19(UIButtonCheckMark uibuttonCheckMark)
    {
        DebugSettings.IS_ALLOWED_ATTACK_OWN_COLONISTS = !DebugSettings.IS_ALLOWED_ATTACK_OWN_COLONISTS;
        uibuttonCheckMark.SetOn(DebugSettings.IS_ALLOWED_ATTACK_OWN_COLONISTS);
    }
    public void ButtonAction20(UIButtonCheckMark uibuttonCheckMark)
    {
        DebugSettings.IS_SHOW_AIMAPPOINTS = !DebugSettings.IS_SHOW_AIMAPPOINTS;
        uibuttonCheckMark.SetOn(DebugSettings.IS_SHOW_AIMAPPOINTS);
        // Turns the AI map point visualizers on or off to match the new flag.
        MainManager.VisualisationManager.SetAIMapPointVizualizersEnabled(DebugSettings.IS_SHOW_AIMAPPOINTS);
    }
    public void ButtonAction21(UIButtonCheckMark uibuttonCheckMark)
    {
        uibuttonCheckMark.SetOn(!uibuttonCheckMark.IsOn);
        MainManager.DebugManager.IsVisualizeStructureWeight = !MainManager.DebugManager.IsVisualizeStructureWeight;
    }
    public void ButtonAction22(UIButtonCheckMark uibuttonCheckMark)
    {
        DebugSettings.IS_TRIGGER_AIEVENT = !DebugSettings.IS_TRIGGER_AIEVENT;
        uibuttonCheckMark.SetOn(!uibuttonCheckMark.IsOn);
    }
    public void ButtonAction23(UIButtonCheckMark uibuttonCheckMark)
    {
        DebugSettings.IS_SHOW_CURSORINFO = !DebugSettings.IS_SHOW_CURSORINFO;
        uibuttonCheckMark.SetOn(!uibuttonCheckMark.IsOn);
    }

    #endregion General Status

    #region Terrain Shaders
    public void ButtonActionReloadTerrainShaders()
    {
        // Reloads the terrain block shaders and the grass shader.
        MainManager.TerrainManager.TerrainBlockManager.ReloadShaders();
        TerrainVegetationManager.ReloadGrassShader();
    }

    #endregion

    #region General Color View
    public void SliderActionImageColor(UISlider u)
    {
        // Uses the slider value as a grey level with full alpha, e.g. 0.3 gives (0.3, 0.3, 0.3,
        // 1), then applies it to all UI colors.
        MainManager.UIManager.ColorLinesDark = new Color(u.Slider.value, u.Slider.value, u.Slider.value, 1);
        MainManager.UIManager.SetAllColors(MainManager.UIManager.ColorLinesDark);
    }

    public void SliderActionPanelColor(UISlider u)
    {
        // The panel color is black, with the slider value as its alpha.
        MainManager.UIManager.ColorPanelsDark = new Color(0, 0, 0, u.Slider.value);
        MainManager.UIManager.SetAllColors(MainManager.UIManager.ColorLinesDark);
    }

    public void SliderActionHOURTime(UISlider u)
    {
        // Maps the slider linearly from 43200 at 0 to 2160000 at 1; at 0.5, t = 43200 + 1058400 =
        // 1101600. Only the text label is updated; no time value is stored.
        float t = 43200f + 2116800f * u.Slider.value;
        TextHOURTime.text = NTTimeManager.ConvertToCoolMappedValue(t);
    }

    #endregion General Color View

    #region UIRGB
    private void ReInitUITexts()
    {
        // Each channel is multiplied by 256 and floored, so 0.5 shows as 128 and a full channel of
        // 1.0 shows as 256.
        textUIR.text = string.Empty + Mathf.FloorToInt(MainManager.UIManager.ColorPanelsDark.r * 256f);
        textUIG.text = string.Empty + Mathf.FloorToInt(MainManager.UIManager.ColorPanelsDark.g * 256f);
        textUIB.text = string.Empty + Mathf.FloorToInt(MainManager.UIManager.ColorPanelsDark.b * 256f);
    }

    /// <summary>
    /// Values 0–5 pick a channel and a direction: even values add 1/256 and odd values subtract it,
    /// e.g. red 0.5 becomes 0.50390625 and shows as 129. There is no clamp, and any other value
    /// leaves the color unchanged but still refreshes the panels and readouts.
    /// </summary>
    public void ChangeUIBack(int value)
    {
        if (value == 0)
            MainManager.UIManager.ColorPanelsDark.r += 1f / 256f;
        if (value == 1)
            MainManager.UIManager.ColorPanelsDark.r -= 1f / 256f;
        if (value == 2)
            MainManager.UIManager.ColorPanelsDark.g += 1f / 256f;
        if (value == 3)
            MainManager.UIManager.ColorPanelsDark.g -= 1f / 256f;
        if (value == 4)
            MainManager.UIManager.ColorPanelsDark.b += 1f / 256f;
        if (value == 5)
            MainManager.UIManager.ColorPanelsDark.b -= 1f / 256f;

        // Applies the new color to the panels first, then refreshes the readouts so the numbers
        // match what is shown.
        MainManager.UIManager.SetPanelColors();
        ReInitUITexts();
    }
    #endregion UIRGB

    #region Testing

    public void ButtonActionTest()
    {
        // Looks up item 2000 as an ItemTerrainPlant, passes it to ChangePlantMesh, then rebuilds
        // every plant mesh in the terrain.
        ItemTerrainPlant itemPlant = ItemDataBase.GetItemByID<ItemTerrainPlant>(2000);
        ChangePlantMesh(itemPlant);
        MainManager.TerrainManager.RecreateAllPlantMeshes();
    }

    [SerializeField]
    string text = "TestMsg";

    public static void ChangePlantMesh(ItemTerrainPlant item)
    {
        
    }

    #endregion

}
