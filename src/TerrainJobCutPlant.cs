/*
 * Marks a plant for cutting with a floating UI icon. Init creates the icon, picks the owner's
 * sprite or the other-player sprite, and anchors it 0.35 units above the top middle of the plant's
 * terrain block. ResetTransparency hides the icon by cave layer, and Destroy removes it. Load
 * restores identity, reference ID and plant, then calls Init to rebuild the icon.
 */
using UnityEngine;

/// <summary>
/// Underneath resides all the Collections.
/// MainWork is done by the TerrainJobManager
/// All logic will be present in the TerrainJobs themselves.
/// </summary>

public class TerrainJobCutPlant : TerrainJobBase
{
    /// <summary>
    /// Must be assigned before Init, which reads its terrain block to place the icon.
    /// </summary>
    public TerrainPlant TerrainPlant;
    public UIIconTerrainJobPanelScript UIIconTerrainJobPanelScript;

    public override void Init()
    {
        UIIconTerrainJobPanelScript = MainManager.UIManager.UIIconsOverviewPanel.CreateUIIconTerrainJobPanel();
        UIIconTerrainJobPanelScript.ImageIcon.sprite = NTIdentity.IsMainOwner() ?
            MainManager.UIManager.UIIconsOverviewPanel.SpriteTerrainJobCutPlant :
            MainManager.UIManager.UIIconsOverviewPanel.SpriteTerrainJobCutPlantOtherPlayer;

        UIIconTerrainJobPanelScript.LinkedPosition =
            TF.GetTerrainBlockGlobalTopMiddlePosition(TerrainPlant.TerrainBlock) + Vector3.up * 0.35f;
    }

    public override void Destroy()
    {
        // IsDestroyed is set before the icon is handed back to the overview panel.
        base.Destroy();

        MainManager.UIManager.UIIconsOverviewPanel.DestroyUIIconTerrainJobPanel(UIIconTerrainJobPanelScript);
    }

    public override void ResetTransparency()
    {
        if (TerrainPlant != null)
        {
            // Shown only when the block's cave layer is at or below the current transparent layer:
            // layer 2 against 3 shows the icon, while layer 4 hides it.
            bool isVisible = TerrainPlant.TerrainBlock.CaveTransparentLayer
                <= TransparentLayerManager.CAVE_TRANSPARENT_LAYER;
            SetVisible(isVisible);
        }
    }

    public override void SetVisible(bool isVisible)
    {
        // The icon exists only after Init, so calls before then do nothing.
        if(UIIconTerrainJobPanelScript != null)
            UIIconTerrainJobPanelScript.IsVisibleFromJob = isVisible;
    }

    #region SAVE LOAD

    public void Load(SaveTerrainJobCutPlant save)
    {
        NTIdentity = NTIdentityManager.LoadNTIdentiy(save.SaveNTIdentity, this);
        NTRefID = save.NTRefID;

        // The plant's ID is stored in the field named NTIDTree, and it must resolve before Init
        // reads the plant.
        TerrainPlant = NTIdentityManager.GetObjectAs<TerrainPlant>(save.NTIDTree);

        Init();
    }

    public SaveTerrainJobCutPlant Save()
    {
        SaveTerrainJobCutPlant save = new SaveTerrainJobCutPlant();
        save.SaveNTIdentity = NTIdentityManager.ConvertToSaveNTIdentity(NTIdentity);

        save.NTRefID = NTRefID;

        save.NTIDTree = TerrainPlant.NTIdentity.ID;

        return save;
    }

    #endregion SAVE LOAD
}
