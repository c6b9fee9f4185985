/*
 * Marks a tree for cutting with a floating UI icon placed 0.7 units above the tree's transform.
 * The icon's sprite depends on whether the main owner holds the job. ResetTransparency shows or
 * hides the icon by the tree block's cave layer, and Destroy returns it to the overview panel.
 * Load resolves the tree from its saved ID and then calls Init, so the icon is recreated after
 * loading.
 */
using UnityEngine;

/// <summary>
/// Underneath resides all the Collections.
/// MainWork is done by the TerrainJobManager
/// All logic will be present in the TerrainJobs themselves.
/// </summary>

public class TerrainJobCutTree : TerrainJobBase
{
    /// <summary>
    /// Must be set before Init, which reads its transform for the icon position.
    /// </summary>
    public TerrainTree TerrainTree;
    public UIIconTerrainJobPanelScript UIIconTerrainJobPanelScript;

    public override void Init()
    {
        UIIconTerrainJobPanelScript = MainManager.UIManager.UIIconsOverviewPanel.CreateUIIconTerrainJobPanel();
        UIIconTerrainJobPanelScript.ImageIcon.sprite = NTIdentity.IsMainOwner() ?
            MainManager.UIManager.UIIconsOverviewPanel.SpriteTerrainJobCutTree :
            MainManager.UIManager.UIIconsOverviewPanel.SpriteTerrainJobCutTreeOtherPlayer;
        UIIconTerrainJobPanelScript.LinkedPosition = TerrainTree.transform.position + Vector3.up * 0.7f;
    }

    public override void Destroy()
    {
        base.Destroy();

        MainManager.UIManager.UIIconsOverviewPanel.DestroyUIIconTerrainJobPanel(UIIconTerrainJobPanelScript);
    }

    public override void ResetTransparency()
    {
        if (TerrainTree != null)
        {
            // Visible only while the tree's block layer is at or below the current cave
            // transparent layer, for example 1 against 2.
            bool isVisible = TerrainTree.TerrainBlock.CaveTransparentLayer
                <= TransparentLayerManager.CAVE_TRANSPARENT_LAYER;
            SetVisible(isVisible);
        }
    }

    public override void SetVisible(bool isVisible)
    {
        // Guards calls made before Init has created the icon.
        if(UIIconTerrainJobPanelScript != null)
            UIIconTerrainJobPanelScript.IsVisibleFromJob = isVisible;
    }

    #region SAVE LOAD

    public void Load(SaveTerrainJobCutTree save)
    {
        NTIdentity = NTIdentityManager.LoadNTIdentiy(save.SaveNTIdentity, this);
        NTRefID = save.NTRefID;

        // The tree must resolve here because the Init call that follows dereferences it.
        TerrainTree = NTIdentityManager.GetObjectAs<TerrainTree>(save.NTIDTree);

        Init();
    }

    public SaveTerrainJobCutTree Save()
    {
        SaveTerrainJobCutTree save = new SaveTerrainJobCutTree();
        save.SaveNTIdentity = NTIdentityManager.ConvertToSaveNTIdentity(NTIdentity);

        save.NTRefID = NTRefID;

        save.NTIDTree = TerrainTree.NTIdentity.ID;

        return save;
    }

    #endregion SAVE LOAD
}
