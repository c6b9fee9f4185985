/*
 * Holds per-owner material sets and resets their colors. The static Reset methods look up an
 * owner's general materials through AIPlayerManager and ask them to reinitialise one colour group.
 * Each serializable info class pairs a SetMaterials method with a SetColor or SetColors method.
 * SetMaterials replaces every field with a new Material copied from the given set. The colour
 * methods then write owner colours into shader properties, which affects only the copies when
 * SetMaterials has already run.
 */
using UnityEngine;
using System;

using System.Linq;

public class CMManager : MonoBehaviour
{
    [SerializeField] public BuildComponentPreMaterialInfo BuildComponentPreMaterialInfo;

    [SerializeField] public TerrainZoneMaterialInfo TerrainZoneMaterialInfoDefault;

    [SerializeField] public CMPowerConnectorMaterials CMPowerConnectorMaterials;

    [SerializeField] public BuildComponentVizualizerMaterialInfo BuildComponentVizualizerMaterialInfoDefault;

    /// <summary>
    /// Static and stateless; ownerIndex alone selects whose materials are reinitialised.
    /// </summary>
    public static void ResetMaterialsTerrainZoneColors(int ownerIndex)
    {
        AIPlayerManager.GetGeneralMaterials(ownerIndex).ReInitTerrainZoneColors();
    }

    public static void ResetPowerConnectorColors(int ownerIndex)
    {
        AIPlayerManager.GetGeneralMaterials(ownerIndex).ReInitPowerColors();
    }

    public static void ResetBuildComponentPreColors(int ownerIndex)
    {
        AIPlayerManager.GetGeneralMaterials(ownerIndex).ReInitBuildComponentPreColors();
    }

    public static void ResetBuildCableColors(int ownerIndex)
    {
        AIPlayerManager.GetGeneralMaterials(ownerIndex).ReInitBuildComponentPreColors();
    }

    public static void ResetBuildComponentVizualizerColors(int ownerIndex)
    {
        AIPlayerManager.GetGeneralMaterials(ownerIndex).ReInitBuildComponentVizualizerColors();
    }



}

[System.Serializable]
public class TerrainZoneMaterialInfo
{
    public Material MaterialZone;
    public Material MaterialBorder;
    public Material MaterialBorderSelected;
    
    public TerrainZoneMaterialInfo()
    {

    }

    public void SetMaterials(TerrainZoneMaterialInfo terrainZoneMaterialInfo)
    {
        // The Material copy constructor gives this instance its own materials, so later SetColor
        // calls leave the source set's materials unchanged.
        MaterialZone = new Material(terrainZoneMaterialInfo.MaterialZone);
        MaterialBorder = new Material(terrainZoneMaterialInfo.MaterialBorder);
        MaterialBorderSelected = new Material(terrainZoneMaterialInfo.MaterialBorderSelected);
    }

    /// <summary>
    /// mins.x caps the zone colour, mins.y caps the border colour, and mins.z scales the
    /// selected-border colour. Example: colour (1, 0.5, 0.2) with mins (0.6, 0.8, 0.5) gives zone
    /// (0.6, 0.5, 0.2, 0.1), border (0.8, 0.5, 0.2, 1) and selected (0.5, 0.25, 0.1, 0.65).
    /// </summary>
    public void SetColor(Color color, Vector3 mins, bool noZone = false)
    {
        // Each channel is capped on its own, so capping only the brighter channels can shift the
        // hue. noZone sets alpha 0, making the fill fully transparent while the borders keep their
        // colour.
        MaterialZone.SetColor("_Color", new Color(Mathf.Min(color.r, mins.x), Mathf.Min(color.g, mins.x), Mathf.Min(color.b, mins.x), noZone ? 0 : 0.1f));
        MaterialBorder.SetColor("_Color", new Color(Mathf.Min(color.r, mins.y), Mathf.Min(color.g, mins.y), Mathf.Min(color.b, mins.y), 1f));
        // Here the channels are multiplied rather than capped, so a z above 1 can push them past
        // 1.
        MaterialBorderSelected.SetColor("_Color", new Color(color.r * mins.z, color.g * mins.z, color.b * mins.z, 0.65f));
    }
}

[System.Serializable]
public class BuildComponentPreMaterialInfo
{
    public Material MaterialPre;
    public Color ColorMaterialPreSpecial;

    public BuildComponentPreMaterialInfo()
    {

    }

    public void SetMaterials(BuildComponentPreMaterialInfo b)
    {
        MaterialPre = new Material(b.MaterialPre);
    }

    /// <summary>
    /// Writes the shader's _TintColor and also keeps the same colour in ColorMaterialPreSpecial,
    /// which can then be read without querying the material.
    /// </summary>
    public void SetColor(Color color)
    {
        MaterialPre.SetColor("_TintColor", color);
        ColorMaterialPreSpecial = color;
    }
}

[Serializable]
public class CMPowerConnectorMaterials
{
    public Material MaterialPowerCablePre;
    public Material MaterialPowerConnectorGeneratorH;
    public Material MaterialPowerConnectorStorageH;
    public Material MaterialPowerConnectorConsumerH;
    public Material MaterialPowerConnectorPre;
    public Material MaterialPowerConnectorLightingProtectorH;
    public Material MaterialPowerConnectorSwitchOn;
    public Material MaterialPowerConnectorSwitchOff;

    public CMPowerConnectorMaterials()
    {

    }

    public void SetMaterials(CMPowerConnectorMaterials c)
    {
        MaterialPowerCablePre = new Material(c.MaterialPowerCablePre);
        MaterialPowerConnectorGeneratorH = new Material(c.MaterialPowerConnectorGeneratorH);
        MaterialPowerConnectorStorageH = new Material(c.MaterialPowerConnectorStorageH);
        MaterialPowerConnectorConsumerH = new Material(c.MaterialPowerConnectorConsumerH);
        MaterialPowerConnectorPre = new Material(c.MaterialPowerConnectorPre);
        MaterialPowerConnectorLightingProtectorH = new Material(c.MaterialPowerConnectorLightingProtectorH);
        MaterialPowerConnectorSwitchOn = new Material(c.MaterialPowerConnectorSwitchOn);
        MaterialPowerConnectorSwitchOff = new Material(c.MaterialPowerConnectorSwitchOff); 
    }

    /// <summary>
    /// Every connector material takes its _ColorHighLight from the owner's MCs colour container.
    /// The switch on and off materials use the cable switch colours rather than connector colours.
    /// </summary>
    public void SetColors(AIPlayerMaterialContainer a)
    {
        MaterialPowerCablePre.SetColor("_ColorHighLight", a.MCs.ColorPowerCableBluePrint);
        MaterialPowerConnectorGeneratorH.SetColor("_ColorHighLight", a.MCs.ColorPowerConnectorGenerator);
        MaterialPowerConnectorStorageH.SetColor("_ColorHighLight", a.MCs.ColorPowerConnectorStorage);
        MaterialPowerConnectorConsumerH.SetColor("_ColorHighLight", a.MCs.ColorPowerConnectorConsumer);
        MaterialPowerConnectorPre.SetColor("_ColorHighLight", a.MCs.ColorPowerConnectorPre);
        MaterialPowerConnectorLightingProtectorH.SetColor("_ColorHighLight", a.MCs.ColorPowerConnectorLightingProtector);
        MaterialPowerConnectorSwitchOn.SetColor("_ColorHighLight", a.MCs.ColorPowerCableSwitchOn);
        MaterialPowerConnectorSwitchOff.SetColor("_ColorHighLight", a.MCs.ColorPowerCableSwitchOff); 
    }
}

[Serializable]
public class BuildComponentVizualizerMaterialInfo
{
    public Material MaterialLPPre;
    public Material MaterialLPValid;
    public Material MaterialLPInvalid;
    public Material MaterialLPPreC;
    public Material MaterialLPValidC;
    public Material MaterialLPInvalidC;

    public Material MaterialSprinklerPre;
    public Material MaterialSprinklerValid;
    public Material MaterialSprinklerInvalid;

    public Color ColorMaterialPreSpecial;

    public Material MaterialMPControlBannerValid;
    public Material MaterialMPControlBannerValidAttack;
    public Material MaterialMPControlBannerValidDefend;
    public Material MaterialMPControlCircleValid;

    public BuildComponentVizualizerMaterialInfo()
    {

    }

    /// <summary>
    /// Copies all thirteen materials. ColorMaterialPreSpecial is a Color, so it is neither copied
    /// here nor set in SetColors.
    /// </summary>
    public void SetMaterials(BuildComponentVizualizerMaterialInfo b)
    {
        MaterialLPPre = new Material(b.MaterialLPPre);
        MaterialLPValid = new Material(b.MaterialLPValid);
        MaterialLPInvalid = new Material(b.MaterialLPInvalid);
        MaterialLPPreC = new Material(b.MaterialLPPreC);
        MaterialLPValidC = new Material(b.MaterialLPValidC);
        MaterialLPInvalidC = new Material(b.MaterialLPInvalidC);

        MaterialSprinklerPre = new Material(b.MaterialSprinklerPre);
        MaterialSprinklerValid = new Material(b.MaterialSprinklerValid);
        MaterialSprinklerInvalid = new Material(b.MaterialSprinklerInvalid);

        MaterialMPControlBannerValid = new Material(b.MaterialMPControlBannerValid);
        MaterialMPControlBannerValidAttack = new Material(b.MaterialMPControlBannerValidAttack);
        MaterialMPControlBannerValidDefend = new Material(b.MaterialMPControlBannerValidDefend);
        MaterialMPControlCircleValid = new Material(b.MaterialMPControlCircleValid);
    }

    /// <summary>
    /// The C variants receive the same colours as their plain counterparts. All four MP control
    /// materials share ColorMPControlValid, so attack and defend banners are not told apart by
    /// colour here.
    /// </summary>
    public void SetColors(AIPlayerMaterialContainer a)
    {
        MaterialLPPre.SetColor("_Color", a.MCs.ColorLPPre);
        MaterialLPValid.SetColor("_Color", a.MCs.ColorLPValid);
        MaterialLPInvalid.SetColor("_Color", a.MCs.ColorLPInvalid);
        MaterialLPPreC.SetColor("_Color", a.MCs.ColorLPPre);
        MaterialLPValidC.SetColor("_Color", a.MCs.ColorLPValid);
        MaterialLPInvalidC.SetColor("_Color", a.MCs.ColorLPInvalid);

        MaterialSprinklerPre.SetColor("_Color", a.MCs.ColorSprinklerPre);
        MaterialSprinklerValid.SetColor("_Color", a.MCs.ColorSprinklerValid);
        MaterialSprinklerInvalid.SetColor("_Color", a.MCs.ColorSprinklerInvalid);

        MaterialMPControlBannerValid.SetColor("_Color", a.MCs.ColorMPControlValid);
        MaterialMPControlBannerValidAttack.SetColor("_Color", a.MCs.ColorMPControlValid);
        MaterialMPControlBannerValidDefend.SetColor("_Color", a.MCs.ColorMPControlValid);
        MaterialMPControlCircleValid.SetColor("_Color", a.MCs.ColorMPControlValid);
    }
}
