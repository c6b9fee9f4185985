/*
 * Holds one serializable bundle of colours for markers, panels, zones, power cables, previews,
 * prisoners and animal panels, plus a scale vector for each of the three zone colours; it has no
 * methods, so other code only reads and writes its public fields.
 */
using System;
using UnityEngine;

/// <summary>
/// One named colour set (ItemLoader fills it from the AI player file); players point at one through AIPlayerMaterialContainer.MCs.
/// </summary>
[Serializable]
public class AIPlayerGeneralColorContainer
{
    public string Title;
    public string Key;

    /// <summary>
    /// Each Color field is a struct that starts with all components at zero, so any colour left
    /// unset stays fully transparent black.
    /// </summary>
    public Color ColorStartPosition;
    public Color ColorFactionBanner;
    public Color ColorAIEventTarget;
    public Color ColorNamePanels;
    public Color ColorWatchPanels;

    public Color ColorItemZone;
    /// <summary>
    /// The default keeps the x and z factors at 1 and cuts y to 0.2; the plant and trade zone
    /// factors below share this default.
    /// </summary>
    public Vector3 ItemZoneFactors = new Vector3(1, 0.2f, 1);
    public Color ColorPlantZone;
    public Vector3 PlantZoneFactors = new Vector3(1, 0.2f, 1);
    public Color ColorTradeZone;
    public Vector3 TradeZoneFactors = new Vector3(1, 0.2f, 1);

    public Color ColorTerrainJobMineBlock;
    public Color ColorTerrainJobDestroyBC;

    public Color ColorBluePrint;

    public Color ColorPowerCableBluePrint;
    public Color ColorPowerCableNoPower;
    public Color ColorPowerCablePower;
    public Color ColorPowerCableSwitchOn;
    public Color ColorPowerCableSwitchOff;

    public Color ColorPowerConnectorGenerator;
    public Color ColorPowerConnectorStorage;
    public Color ColorPowerConnectorConsumer;
    public Color ColorPowerConnectorPre;
    public Color ColorPowerConnectorLightingProtector;

    public Color ColorSpeedPanel;
    public Color ColorMenuNamePanels;
    public Color ColorEventSlotPanelFO;

    public Color ColorLPPre;
    public Color ColorLPValid;
    public Color ColorLPInvalid;

    public Color ColorSprinklerPre;
    public Color ColorSprinklerValid;
    public Color ColorSprinklerInvalid;

    public Color ColorMPControlValid;

    public Color ColorBuildComponentIconPanel;
    public Color ColorText;

    public Color ColorNamePanelsPrisoner;
    public Color ColorIconsPrisoner;

    public Color ColorAnimalPanelHealthBar;
    public Color ColorAnimalPanelHealthBarHurt;
    public Color ColorAnimalPanelHealthBarWarning;
    public Color ColorAnimalPanelAttackIcon;
    public Color ColorAnimalPanelWarningIcon;
    public Color ColorAnimalPanelJobIcon;
}
