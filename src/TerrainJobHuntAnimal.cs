/*
 * Tags an animal for hunting with a UI icon that follows the moving animal. Init creates the icon,
 * picks the sprite by ownership and places it 0.4 units above the animal. LateUpdate keeps the
 * icon's position and visibility in step with the animal. Load only restores identity and
 * references, so LoadAfter must run afterwards to resolve the animal and create the icon.
 */
using UnityEngine;

/// <summary>
/// Underneath resides all the Collections.
/// MainWork is done by the TerrainJobManager
/// All logic will be present in the TerrainJobs themselves.
/// </summary>

public class TerrainJobHuntAnimal : TerrainJobBase
{
    /// <summary>
    /// Must be resolved before Init or LateUpdate, which both read its transform.
    /// </summary>
    public Animal Animal;
    public UIIconTerrainJobPanelScript UIIconTerrainJobPanelScript;

    public override void Init()
    {
        UIIconTerrainJobPanelScript = MainManager.UIManager.UIIconsOverviewPanel.CreateUIIconTerrainJobPanel();
        UIIconTerrainJobPanelScript.ImageIcon.sprite = NTIdentity.IsMainOwner() ?
            MainManager.UIManager.UIIconsOverviewPanel.SpriteTerrainJobHuntAnimal :
            MainManager.UIManager.UIIconsOverviewPanel.SpriteTerrainJobHuntAnimalOtherPlayer;
        UIIconTerrainJobPanelScript.LinkedPosition = Animal.transform.position + Vector3.up * 0.4f;
    }

    /// <summary>
    /// We need to position the UIIconTerrainJobPanelScript to the animal position(moving entity)
    /// </summary>
    public void LateUpdate()
    {
        // TerrainJobBase has no Unity base class, so this method runs only when other code calls
        // it; it has no null check and needs Init to have run first.
        UIIconTerrainJobPanelScript.LinkedPosition = Animal.transform.position + Vector3.up * 0.4f;
        // Visibility follows the animal's own currentVisibility each call, so a SetVisible value
        // lasts only until the next LateUpdate.
        UIIconTerrainJobPanelScript.IsVisibleFromJob = Animal.currentVisibility;
    }

    public override void Destroy()
    {
        base.Destroy();

        MainManager.UIManager.UIIconsOverviewPanel.DestroyUIIconTerrainJobPanel(UIIconTerrainJobPanelScript);
    }

    public override void SetVisible(bool isVisible)
    {
        if(UIIconTerrainJobPanelScript != null)
            UIIconTerrainJobPanelScript.IsVisibleFromJob = isVisible;
    }

    #region SAVE LOAD

    public void Load(SaveTerrainJobHuntAnimal save)
    {
        NTIdentity = NTIdentityManager.LoadNTIdentiy(save.SaveNTIdentity, this);
        NTRefID = save.NTRefID;

        // LoadAfter later looks the animal up again by NTRefID and replaces this reference.
        Animal = NTIdentityManager.GetObjectAs<Animal>(save.NTIDAnimal);
    }

    public bool LoadAfter()
    {
        // Returns false without calling Init when no animal matches NTRefID, so no icon is created
        // for that job.
        Animal = NTIdentityManager.GetObjectAs<Animal>(NTRefID);
        if (Animal == null) return false;
        Init();
        return Animal != null;
    }

    public SaveTerrainJobHuntAnimal Save()
    {
        SaveTerrainJobHuntAnimal save = new SaveTerrainJobHuntAnimal();
        save.SaveNTIdentity = NTIdentityManager.ConvertToSaveNTIdentity(NTIdentity);

        save.NTRefID = NTRefID;

        // Saves the animal's own ID alongside NTRefID.
        save.NTIDAnimal = Animal.NTIdentity.ID;

        return save;
    }

    #endregion SAVE LOAD
}
