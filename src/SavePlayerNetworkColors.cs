/*
 * Named, keyed set of player colours kept as HTML hex strings, with a save time. Each colour
 * defaults to "#AAAAAAFF", an opaque grey of 170 per channel.
 */
using System;

[Serializable]
public class SavePlayerNetworkColors
{
    public string Name;
    public string Key;
    public long SaveTime;
    public string ColorStartPosition = "#AAAAAAFF";
    public string ColorNpcNamePanels = "#AAAAAAFF";
    public string ColorNpcWatchPanels = "#AAAAAAFF";
    /// <summary>
    /// Unlike SavePlayerNetWorkSettings, this set has no ColorRoofZoneBase string, so that colour
    /// has no counterpart here.
    /// </summary>
    public string ColorRoofZonePre = "#AAAAAAFF";
    public string ColorRoofZoneBuild = "#AAAAAAFF";
    public string ColorItemZone = "#AAAAAAFF";
    public string ColorPlantZone = "#AAAAAAFF";
    public string ColorTerrainJobMineCaves = "#AAAAAAFF";
    public string ColorPowerCableNoPower = "#AAAAAAFF";
    public string ColorPowerCablePower = "#AAAAAAFF";
    public string ColorPowerCableSwitchOn = "#AAAAAAFF";
    public string ColorPowerCableSwitchOff = "#AAAAAAFF";
    public string ColorPowerConnectorGenerator = "#AAAAAAFF";
    public string ColorPowerConnectorStorage = "#AAAAAAFF";
    public string ColorPowerConnectorConsumer = "#AAAAAAFF";
    public string ColorPowerConnectorPre = "#AAAAAAFF";
}
