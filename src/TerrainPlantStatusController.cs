/*
 * Tracks health and fire state for a terrain plant. Init reads the maximum health from the plant's
 * item data and fills current health to it. The nested StatusPlantFireController holds whether
 * burning is active and how far ignition has progressed, measured against a limit read from the
 * same item. Save and Load round-trip both pieces, with the fire data nested inside the plant's
 * save object. Load relies on Init having run first, because it falls back to MaxHealth and reads
 * the item through TerrainPlant.
 */
using UnityEngine;

public class TerrainPlantStatusController : StatusController
{
    public TerrainPlant TerrainPlant;

    public StatusPlantFireController StatusPlantFireController = new StatusPlantFireController();

    public void Init(TerrainPlant terrainPlant, long timeStamp)
    {
        base.Init(terrainPlant, timeStamp);
        TerrainPlant = terrainPlant;
        MaxHealth = terrainPlant.ItemTerrainPlant.PSITerrainPlantStatusInfo.MaxHealth;
        CurrentHealth = MaxHealth;
    }

    // load save states

    public void Load(SaveTerrainPlantStatusController save, float currentHealth)
    {
        // A saved health of zero or below is treated as unset, so a saved 0 loads as MaxHealth.
        CurrentHealth = (currentHealth <= 0) ? MaxHealth : currentHealth;
        // Inside this call, SetUpFromItem refreshes IngniteLimit from the item before the saved
        // flag and value are applied.
        StatusPlantFireController.Load(save.SaveStatusPlantFireController, TerrainPlant.ItemTerrainPlant);
        Load(save);
    }

    public SaveTerrainPlantStatusController Save()
    {
        SaveTerrainPlantStatusController save = new SaveTerrainPlantStatusController();
        save.SaveStatusPlantFireController = StatusPlantFireController.Save();
        Save(save);
        return save;
    }

    //
    // matrix aiming
    //

    public override Vector3 GetAimMiddlePosition()
    {
        return TF.GetTerrainBlockGlobalTopMiddlePosition(TerrainPlant.TerrainBlock) + new Vector3(0f, 1f, 0f); ;
    }

    public void SetRecovered()
    {
        CurrentHealth = MaxHealth;
    }
}


[System.Serializable]
public class StatusPlantFireController
{
    public bool IsActive = false;
    public float IngniteValue = 0f;

    [SerializeField]
    public float IngniteLimit = 15f;

    public void Init(ItemTerrainPlant item)
    {
        SetUpFromItem(item);
    }

    public void Load(SaveStatusPlantFireController save, ItemTerrainPlant item)
    {
        SetUpFromItem(item);
        IsActive = save.IsActive;
        IngniteValue = save.IngniteValue;
    }

    public SaveStatusPlantFireController Save()
    {
        SaveStatusPlantFireController save = new SaveStatusPlantFireController()
        {
            IsActive = IsActive,
            IngniteValue = IngniteValue
        };
        return save;
    }

    private void SetUpFromItem(ItemTerrainPlant item)
    {
        if (item == null)
            return;

        // A null item keeps the previous limit, which starts at 15.
        IngniteLimit = item.PSITerrainPlantFireInfo.IngniteLimit;
    }

    public void AddIngniteValue(float ingniteValue, long timeStamp)
    {
        IngniteValue = ingniteValue;
    }

    public void SetActive(bool isActive, long timeStamp)
    {
        IsActive = isActive;
        if (IsActive)
        {

        }
        else
        {
            // Deactivating clears ignition progress, so later checks start from zero.
            IngniteValue = 0f;
        }
    }

    public void Update()
    {
        if (IsActive == false)
        {
            return;
        }
    }

    public bool CheckIngnited()
    {
        // Ignition is reached once the value meets or passes the limit; for example, 15 against
        // the default limit of 15 returns true.
        bool result = (IngniteValue >= IngniteLimit);
        return result;
    }

    public bool CheckIngnitedFinished()
    {
        if (IsActive == false)
        {
            return false;
        }
        return true;
    }

    public void SetAllSpeeds(float speed)
    {

    }
}
