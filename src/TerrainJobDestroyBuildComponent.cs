/*
 * Marks a placed build component for demolition. Init sets a progress controller to the
 * component's destroy time, works out which kind of component it is, records that kind in Type,
 * and adds a highlight in the owner's demolition colour. Destroy reads Type to remove the same
 * highlight through the matching call. Save and Load store identity, reference ID, Type, the
 * component's ID and progress, and Load runs Init before restoring progress.
 */
using UnityEngine;

/// <summary>
/// Underneath resides all the Collections.
/// MainWork is done by the TerrainJobManager
/// All logic will be present in the TerrainJobs themselves.
/// </summary>

public class TerrainJobDestroyBuildComponent : TerrainJobBase
{
    /// <summary>
    /// Written by Init and read by Destroy; it must match the component's real class, because
    /// Destroy casts the component to the subtype that Type names.
    /// </summary>
    public TYPE Type;

    public BuildComponent BuildComponent;

    /// <summary>
    /// Counts demolition progress, sized by Init to the component's DestroyTime.
    /// </summary>
    public NTProgressController NTProgressController = new NTProgressController();

    /// <summary>
    /// DEFAULTT marks components that pass CheckIsFoundation without being a
    /// BuildComponentFoundation, and DEFAULT marks every other unmatched component.
    /// </summary>
    public enum TYPE
    {
        DEFAULT, DEFAULTT, PC, ROOF, FLOOR, WALL, DOORFRAME, WINDOWFRAME, DOOR, WINDOW, BATTLEMENT
    }

    public override void Init()
    {
        // Runs on every Init, including during Load, which then overwrites this state with the
        // saved progress.
        NTProgressController
            .ReInit(BuildComponent.ItemBuildComponent.PSIBuildInfo.DestroyTime);

        // Each build component needs special setup here...
        //not worth to convert this to enum

        if (BuildComponent as BuildComponentPowerCable)
        {
            // The checks run in order and the first match wins, so a component matching two
            // branches takes the earlier one.
            Type = TYPE.PC;
            MainManager.TerrainManager.TerrainBlockVisManager
             .AddTerrainBlockVisualizePC(((BuildComponentPowerCable)BuildComponent)
             .BuildPowerCableInfoSingle, AIPlayerManager.GetGeneralMaterials(NTIdentity.OwnerID)
             .MCs.ColorTerrainJobDestroyBC);
        }
        else if (BuildComponent as BuildComponentRoof)
        {
            Type = TYPE.ROOF;
            MainManager.TerrainManager.TerrainBlockVisManager.AddTerrainBlockVisualizeRoof(
           ((BuildComponentRoof)BuildComponent).BuildConstructionInfoSingle,
           AIPlayerManager.GetGeneralMaterials(NTIdentity.OwnerID).MCs.ColorTerrainJobDestroyBC);
        }
        else if (BuildComponent as BuildComponentFoundation)
        {
            Type = TYPE.FLOOR;
            MainManager.TerrainManager.TerrainBlockVisManager
            .AddTerrainBlockVisualizeFloor(((BuildComponentFoundation)BuildComponent)
            .BuildConstructionInfoSingle, AIPlayerManager.GetGeneralMaterials(NTIdentity.OwnerID)
            .MCs.ColorTerrainJobDestroyBC);
        }
        else if (BuildComponent as BuildComponentWall)
        {
            Type = TYPE.WALL;
            MainManager.TerrainManager.TerrainBlockVisManager
                .AddTerrainBlockVisualizeWall(((BuildComponentWall)BuildComponent)
                .BuildWallInfoSingle, AIPlayerManager.GetGeneralMaterials(NTIdentity.OwnerID)
                .MCs.ColorTerrainJobDestroyBC);
        }
        else if (BuildComponent as BuildComponentDoorFrame)
        {
            Type = TYPE.DOORFRAME;
            MainManager.TerrainManager.TerrainBlockVisManager
                .AddTerrainBlockVisualizeDoorFrame(((BuildComponentDoorFrame)BuildComponent)
                .BuildWallInfoSingle, AIPlayerManager.GetGeneralMaterials(NTIdentity.OwnerID)
                .MCs.ColorTerrainJobDestroyBC);
        }
        else if (BuildComponent as BuildComponentWindowFrame)
        {
            Type = TYPE.WINDOWFRAME;
            MainManager.TerrainManager.TerrainBlockVisManager
                .AddTerrainBlockVisualizeWindowFrame(((BuildComponentWindowFrame)BuildComponent)
                .BuildWallInfoSingle, AIPlayerManager.GetGeneralMaterials(NTIdentity.OwnerID)
                .MCs.ColorTerrainJobDestroyBC);
        }
        else if (BuildComponent as BuildComponentDoor)
        {
            Type = TYPE.DOOR;
            // Doors have no stored info object: a construction-inner info is built from the DOOR
            // type, the component's terrain block and its rotation.
            MainManager.TerrainManager.TerrainBlockVisManager
            .AddTerrainBlockVisualizeConstructionInner(
            BuildConstructionInnerInfoSingle.CreateInfo(BuildConstructionInnerInfoSingle.TYPE.DOOR,
            BuildComponent.TerrainBlock, BuildComponent.RotationType),
            AIPlayerManager.GetGeneralMaterials(NTIdentity.OwnerID).MCs.ColorTerrainJobDestroyBC);
        }
        else if (BuildComponent as BuildComponentWindow)
        {
            Type = TYPE.WINDOW;
            MainManager.TerrainManager.TerrainBlockVisManager
            .AddTerrainBlockVisualizeConstructionInner(
            BuildConstructionInnerInfoSingle.CreateInfo(BuildConstructionInnerInfoSingle.TYPE.WINDOW,
            BuildComponent.TerrainBlock, BuildComponent.RotationType),
            AIPlayerManager.GetGeneralMaterials(NTIdentity.OwnerID).MCs.ColorTerrainJobDestroyBC);
        }
        else if (BuildComponent as BuildComponentBattlement)
        {
            Type = TYPE.BATTLEMENT;
            MainManager.TerrainManager.TerrainBlockVisManager
                .AddTerrainBlockVisualizeBattlement(((BuildComponentBattlement)BuildComponent)
                .BuildBattlementInfoSingle, AIPlayerManager.GetGeneralMaterials(NTIdentity.OwnerID)
                .MCs.ColorTerrainJobDestroyBC);
        }
        else if (BuildComponent.CheckIsFoundation())
        {
            // Only reached by foundations that are not BuildComponentFoundation, since those
            // already took the FLOOR branch; the per-block highlight uses the DESTROYBCT mine
            // type.
            Type = TYPE.DEFAULTT;
            MainManager.TerrainManager.TerrainBlockVisManager
                .AddTerrainBlockViszualizer(BuildComponent.TerrainBlockBuildResultInfo
                .TerrainBlocksAffected, AIPlayerManager.GetGeneralMaterials(NTIdentity.OwnerID)
                .MCs.ColorTerrainJobDestroyBC, TerrainMineManager.TYPE.DESTROYBCT);
        }
        else
        {
            // Fallback for any other component: its affected terrain blocks are highlighted under
            // the DESTROYBC mine type.
            Type = TYPE.DEFAULT;
            MainManager.TerrainManager.TerrainBlockVisManager
                .AddTerrainBlockViszualizer(BuildComponent.TerrainBlockBuildResultInfo
                .TerrainBlocksAffected, AIPlayerManager.GetGeneralMaterials(NTIdentity.OwnerID)
                .MCs.ColorTerrainJobDestroyBC, TerrainMineManager.TYPE.DESTROYBC);
        }
    }

    public override void Destroy()
    {
        base.Destroy();
        // Each branch mirrors the branch Init chose, passing the same info object or the same
        // block list and mine type, so the highlight that was added is the one removed.
        if (Type == TYPE.PC)
        {
            MainManager.TerrainManager.TerrainBlockVisManager
                .RemoveTerrainBlockVisualizePC(((BuildComponentPowerCable)BuildComponent)
                .BuildPowerCableInfoSingle);
        }
        else if (Type == TYPE.ROOF)
        {
            MainManager.TerrainManager.TerrainBlockVisManager.RemoveTerrainBlockVisualizeRoof(
            ((BuildComponentRoof)BuildComponent).BuildConstructionInfoSingle);
        }
        else if (Type == TYPE.FLOOR)
        {
            MainManager.TerrainManager.TerrainBlockVisManager
                .RemoveTerrainBlockVisualizeFloor(((BuildComponentFoundation)BuildComponent)
                .BuildConstructionInfoSingle);
        }
        else if (Type == TYPE.WALL)
        {
            MainManager.TerrainManager.TerrainBlockVisManager
                .RemoveTerrainBlockVisualizeWall(((BuildComponentWall)BuildComponent)
                .BuildWallInfoSingle);
        }
        else if (Type == TYPE.DOORFRAME)
        {
            MainManager.TerrainManager.TerrainBlockVisManager
                .RemoveTerrainBlockVisualizeDoorFrame(((BuildComponentDoorFrame)BuildComponent)
                .BuildWallInfoSingle);
        }
        else if (Type == TYPE.WINDOWFRAME)
        {
            MainManager.TerrainManager.TerrainBlockVisManager
                .RemoveTerrainBlockVisualizeWindowFrame(((BuildComponentWindowFrame)BuildComponent)
                .BuildWallInfoSingle);
        }
        else if (Type == TYPE.DOOR)
        {
            // As in Init, the info is rebuilt from DOOR, the terrain block and the rotation rather
            // than taken from a stored instance.
            MainManager.TerrainManager.TerrainBlockVisManager.RemoveTerrainBlockVisualizeConstructionInner(
            BuildConstructionInnerInfoSingle.CreateInfo(BuildConstructionInnerInfoSingle.TYPE.DOOR,
            BuildComponent.TerrainBlock, BuildComponent.RotationType));
        }
        else if (Type == TYPE.WINDOW)
        {
            MainManager.TerrainManager.TerrainBlockVisManager.RemoveTerrainBlockVisualizeConstructionInner(
            BuildConstructionInnerInfoSingle.CreateInfo(BuildConstructionInnerInfoSingle.TYPE.WINDOW,
            BuildComponent.TerrainBlock, BuildComponent.RotationType));
        }
        else if (Type == TYPE.BATTLEMENT)
        {
            MainManager.TerrainManager.TerrainBlockVisManager
                .RemoveTerrainBlockVisualizeBattlement(((BuildComponentBattlement)BuildComponent)
                .BuildBattlementInfoSingle);
        }
        else if (Type == TYPE.DEFAULTT)
        {
            // DEFAULTT must be checked before the final else, which removes under DESTROYBC and
            // would not match the DESTROYBCT highlight.
            MainManager.TerrainManager.TerrainBlockVisManager
                .RemoveTerrainBlockViszualizer(BuildComponent.TerrainBlockBuildResultInfo
                .TerrainBlocksAffected, TerrainMineManager.TYPE.DESTROYBCT);
        }
        else
        {
            // DEFAULT and any other unmatched value land here.
            MainManager.TerrainManager.TerrainBlockVisManager
                .RemoveTerrainBlockViszualizer(BuildComponent.TerrainBlockBuildResultInfo
                .TerrainBlocksAffected, TerrainMineManager.TYPE.DESTROYBC);
        }
    }

    #region SAVE LOAD

    public void Load(SaveTerrainJobDestroyBuildComponent save)
    {
        NTIdentity = NTIdentityManager.LoadNTIdentiy(save.SaveNTIdentity, this);
        NTRefID = save.NTRefID;

        // Init assigns Type again from the component's class, so the saved value is replaced on
        // load.
        Type = save.Type;

        // The component must resolve here, because Init reads its build info and its subtype.
        BuildComponent = NTIdentityManager.GetObjectAs<BuildComponent>(save.NTIDBuildComponent);

        Init();
        // Restored after Init, because Init calls ReInit on the controller and would otherwise
        // replace the saved progress.
        NTProgressController.Load(save.SaveNTProgressController);
    }

    public SaveTerrainJobDestroyBuildComponent Save()
    {
        SaveTerrainJobDestroyBuildComponent save = new SaveTerrainJobDestroyBuildComponent();
        save.SaveNTIdentity = NTIdentityManager.ConvertToSaveNTIdentity(NTIdentity);
        save.Type = Type;

        save.NTRefID = NTRefID;

        // Stores only the component's ID, which Load resolves through NTIdentityManager.
        save.NTIDBuildComponent = BuildComponent.NTIdentity.ID;
        save.SaveNTProgressController = NTProgressController.Save();

        return save;
    }

    #endregion SAVE LOAD
}
