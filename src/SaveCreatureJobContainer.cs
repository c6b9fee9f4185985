/*
 * Holds one saved job slot per job kind and picks out the active one. GetSaveNpcJob scans the
 * slots in a fixed priority order and returns the first whose IsNull flag is false. It therefore
 * returns a single record even when several slots are filled.
 */
using System;

[Serializable]
public class SaveCreatureJobContainer
{
    public SaveCreatureJobOffState SaveCreatureJobOffState;
    /// <summary>
    /// Typed as a creature job despite its NPC-style name; GetSaveNpcJob checks it second.
    /// </summary>
    public SaveCreatureJobGoToTerrainBlock SaveNpcJobGoToTerrainBlock;
    public SaveNpcJobMakeScience SaveNpcJobMakeScience;
    public SaveNpcJobEquip SaveNpcJobEquip;
    public SaveNpcJobTransportItemToZone SaveNpcJobTransportItemToZone;
    public SaveNpcJobTransportFuelToBuildComponent SaveNpcJobTransportFuelToBuildComponent;
    public SaveNpcJobTransportItemToBuildComponent SaveNpcJobTransportItemToBuildComponent;
    public SaveNpcJobCraft SaveNpcJobCraft;
    public SaveNpcJobMedicate SaveNpcJobMedicate;
    public SaveNpcJobTransportItemFromBuildComponent SaveNpcJobTransportItemFromBuildComponent;
    public SaveNpcJobTerrainPlantPrepare SaveNpcJobTerrainPlantPrepare;
    public SaveNpcJobTerrainPlantHarvest SaveNpcJobTerrainPlantHarvest;
    public SaveNpcJobTransportItemToBuildComponentPre SaveNpcJobTransportItemToBuildComponentPre;
    public SaveNpcJobBuildClearItems SaveNpcJobBuildClearItems;
    public SaveNpcJobBuildBuildComponentPre SaveNpcJobBuildBuildComponentPre;
    public SaveNpcJobUseArtillery SaveNpcJobUseArtillery;
    public SaveNpcJobCombatRange SaveNpcJobCombatRange;
    public SaveNpcJobCombatMelee SaveNpcJobCombatMelee;
    public SaveNpcJobBurning SaveNpcJobBurning;
    public SaveCreatureJobStay SaveCreatureJobStay;
    public SaveCreatureJobConsume SaveCreatureJobConsume;
    public SaveCreatureJobInteract SaveCreatureJobInteract;

    /// <summary>
    /// Checks the slots in declaration order: core, resource management, base, terrain, build,
    /// combat, then unique. It returns the first slot with IsNull false. Example: if both
    /// SaveCreatureJobOffState and SaveNpcJobCraft have IsNull false, the off-state record wins
    /// because it is tested first. Every field is dereferenced without a null check, so each slot
    /// must hold an instance before this is called, even if it is marked empty.
    /// </summary>
    public SaveJobBase GetSaveNpcJob()
    {
        //core
        if (!SaveCreatureJobOffState.IsNull) { return SaveCreatureJobOffState; }
        if (!SaveNpcJobGoToTerrainBlock.IsNull) { return SaveNpcJobGoToTerrainBlock; }
        if (!SaveNpcJobMakeScience.IsNull) { return SaveNpcJobMakeScience; }
        if (!SaveNpcJobEquip.IsNull) { return SaveNpcJobEquip; }
        //resource management
        if (!SaveNpcJobTransportItemToZone.IsNull) { return SaveNpcJobTransportItemToZone; }
        if (!SaveNpcJobTransportFuelToBuildComponent.IsNull) { return SaveNpcJobTransportFuelToBuildComponent; }
        if (!SaveNpcJobTransportItemToBuildComponent.IsNull) { return SaveNpcJobTransportItemToBuildComponent; }
        //base
        if (!SaveNpcJobCraft.IsNull) { return SaveNpcJobCraft; }
        if (!SaveNpcJobMedicate.IsNull) { return SaveNpcJobMedicate; }
        if (!SaveNpcJobTransportItemFromBuildComponent.IsNull) { return SaveNpcJobTransportItemFromBuildComponent; }
        //terrain
        if (!SaveNpcJobTerrainPlantPrepare.IsNull) { return SaveNpcJobTerrainPlantPrepare; }
        if (!SaveNpcJobTerrainPlantHarvest.IsNull) { return SaveNpcJobTerrainPlantHarvest; }
        //build
        if (!SaveNpcJobTransportItemToBuildComponentPre.IsNull) { return SaveNpcJobTransportItemToBuildComponentPre; }
        if (!SaveNpcJobBuildClearItems.IsNull) { return SaveNpcJobBuildClearItems; }
        if (!SaveNpcJobBuildBuildComponentPre.IsNull) { return SaveNpcJobBuildBuildComponentPre; }
        //combat
        if (!SaveNpcJobUseArtillery.IsNull) { return SaveNpcJobUseArtillery; }
        if (!SaveNpcJobCombatRange.IsNull) { return SaveNpcJobCombatRange; }
        if (!SaveNpcJobCombatMelee.IsNull) { return SaveNpcJobCombatMelee; }
        if (!SaveNpcJobBurning.IsNull) { return SaveNpcJobBurning; }
        //unique
        if (!SaveCreatureJobStay.IsNull) { return SaveCreatureJobStay; }
        if (!SaveCreatureJobConsume.IsNull) { return SaveCreatureJobConsume; }
        if (!SaveCreatureJobInteract.IsNull) { return SaveCreatureJobInteract; }
        // Reached only when all slots report IsNull true, so callers must handle a null result.
        return null;
    }
}
