/*
 * Player colour settings stored as Unity Color values, with CreateDefault producing the starting
 * palette. The field initializers make every colour opaque white except ColorStartPosition, which
 * is white at half alpha. CreateDefault then overwrites eight of them from hex strings and leaves
 * the rest at those initial values.
 */
using System;
using UnityEngine;
using static UnityEngine.UI.GridLayoutGroup;


[Serializable]
public class SavePlayerNetWorkSettings
{
    public Color ColorStartPosition = new Color(1, 1, 1, .5f); 
    public Color ColorNpcNamePanels = new Color(1, 1, 1, 1);
    public Color ColorNpcWatchPanels = new Color(1, 1, 1, 1);
    public Color ColorRoofZonePre = new Color(1, 1, 1, 1);
    public Color ColorRoofZoneBase = new Color(1, 1, 1, 1);
    public Color ColorRoofZoneBuild = new Color(1, 1, 1, 1);
    public Color ColorItemZone = new Color(1, 1, 1, 1);
    public Color ColorPlantZone = new Color(1, 1, 1, 1);
    public Color ColorTerrainJobMineCaves = new Color(1, 1, 1, 1);
    public Color ColorPowerCableNoPower = new Color(1, 1, 1, 1);
    public Color ColorPowerCablePower = new Color(1, 1, 1, 1); 
    public Color ColorPowerCableSwitchOn = new Color(1, 1, 1, 1);
    public Color ColorPowerCableSwitchOff = new Color(1, 1, 1, 1);
    public Color ColorPowerConnectorGenerator = new Color(1, 1, 1, 1);
    public Color ColorPowerConnectorStorage = new Color(1, 1, 1, 1);
    public Color ColorPowerConnectorConsumer = new Color(1, 1, 1, 1);
    public Color ColorPowerConnectorPre = new Color(1, 1, 1, 1);

    /// <summary>
    /// Each TryParseHtmlString call writes straight into a field through out. The literals are in
    /// #RRGGBBAA form, so "#FF6F00FF" gives r 1, g 111/255 (about 0.435), b 0 and a 1.
    /// ColorStartPosition and all the power cable and connector colours are not touched here.
    /// </summary>
    public static SavePlayerNetWorkSettings CreateDefault()
    {
        SavePlayerNetWorkSettings TMP = new SavePlayerNetWorkSettings();

        ColorUtility.TryParseHtmlString("#000000FF", out TMP.ColorNpcNamePanels);
        ColorUtility.TryParseHtmlString("#042FFFFF", out TMP.ColorNpcWatchPanels);
        ColorUtility.TryParseHtmlString("#FF6F00FF", out TMP.ColorRoofZonePre);
        ColorUtility.TryParseHtmlString("#FF6F00FF", out TMP.ColorRoofZoneBase);
        ColorUtility.TryParseHtmlString("#FF6F00FF", out TMP.ColorRoofZoneBuild);
        ColorUtility.TryParseHtmlString("#FF0000FF", out TMP.ColorItemZone);
        ColorUtility.TryParseHtmlString("#00FF00FF", out TMP.ColorPlantZone);
        ColorUtility.TryParseHtmlString("#FFFFFFFF", out TMP.ColorTerrainJobMineCaves);

        return TMP;
    }
}
