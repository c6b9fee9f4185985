/*
 * Holds a creature's fire state: an ignite value checked against a limit, an active flag that
 * starts and stops the burn particle effect, and two cooldown timers. One timer measures the burn
 * length and the other spaces out burn-effect ticks, and both are only updated while the fire is
 * active. A second class stores whether extinguishing is set and which terrain block it targets.
 * On Init and Load the fire controller re-reads its limit, damage and burn length from the
 * creature item.
 */
using UnityEngine;
using System;

[Serializable]
public class StatusFireDetectionContoller
{
    public bool IsExinguishFire;

    public TerrainBlock TerrainBlockExtinguishArea;
    /// <summary>
    /// Not saved, so it restarts from its default after loading.
    /// </summary>
    public NTTimerCoolDown NTTimerCheckDetection = new NTTimerCoolDown(500);

    public StatusFireDetectionContoller() { }

    public void Load(SaveStatusFireDetectionController save)
    {
        IsExinguishFire = save.IsExinguishFire;
        // The block is saved as an identity ID and resolved back to an object here.
        TerrainBlockExtinguishArea = NTIdentityManager.GetObjectAs<TerrainBlock>(save.TerrainBlockExtinguishArea);
    }

    public SaveStatusFireDetectionController Save()
    {
        SaveStatusFireDetectionController save = new SaveStatusFireDetectionController();
        save.IsExinguishFire = IsExinguishFire;
        save.TerrainBlockExtinguishArea = NTIdentityManager.GetTerrainBlockNTID(TerrainBlockExtinguishArea);
        return save;
    }

}

[Serializable]
public class StatusFireController
{
    [SerializeField]
    public TParticleSystem TParticleSystemBurn;   

    public bool IsActive;
    public float IngniteValue;
    public float BurnTime;
    [SerializeField]
    public float IngniteLimit = 15;
    [SerializeField]
    public NTTimerCoolDown NTTimerBurn = new NTTimerCoolDown(10000);
    [SerializeField]
    public NTTimerCoolDown NTTimerAddSEBurn = new NTTimerCoolDown(1000);

    [SerializeField]
    public float FireDamageSEBurn = 5;


    public StatusFireController() { }

    public void Init(ItemCreature item)
    {      
        SetUpFromItem(item);
        TParticleSystemBurn.Init();        
    }    

    public void Load(SaveStatusFireController save, ItemCreature item)
    {        
        // Item settings are applied first, then the saved particle and timer states are loaded
        // over them.
        SetUpFromItem(item);
        TParticleSystemBurn.Init();
        TParticleSystemBurn.Load(save.SaveTParticleSystemBurn);

        IsActive = save.IsActive;
        IngniteValue = save.IngniteValue;

        NTTimerBurn.Load(save.SaveNTTimerBurn);
        NTTimerAddSEBurn.Load(save.SaveNTTimerAddSEBurn);
    }

    void SetUpFromItem(ItemCreature item)
    {
        // A null item keeps the current limit, damage and burn timer, which are the field defaults
        // on a new instance.
        if(item == null)
        {
            return;
        }
        // Burn time is in seconds on the item and milliseconds on the timer: 7.5 becomes 7500.
        NTTimerBurn.ReInit((long)(item.PSICreatureFireInfo.BurnTime * 1000));
        IngniteLimit = item.PSICreatureFireInfo.IngniteLimit;
        FireDamageSEBurn = item.PSICreatureFireInfo.FireDamageSEBurn;        
    }    

    public SaveStatusFireController Save()
    {
        SaveStatusFireController save = new SaveStatusFireController();
        save.SaveTParticleSystemBurn = TParticleSystemBurn.Save(false);
        save.IsActive = IsActive;
        save.IngniteValue = IngniteValue;
        save.SaveNTTimerBurn = NTTimerBurn.Save();
        save.SaveNTTimerAddSEBurn = NTTimerAddSEBurn.Save();
        
        return save;
    }

    public void AddIngniteValue(float ingniteValue, long timeStamp)
    {
        IngniteValue = ingniteValue;
    }

    public void SetActive(bool isActive, long timeStamp, float burnTime)
    {
        IsActive = isActive;
        if (IsActive == true)
        {
            TParticleSystemBurn.Play();
            // The burnTime passed here replaces the item's burn length for this burn.
            NTTimerBurn.ReInit((long)(burnTime * 1000));
            NTTimerBurn.SetMin();
            NTTimerAddSEBurn.SetMin();
        }
        else
        {
            TParticleSystemBurn.Stop();
            // Clearing the ignite value makes CheckIngnited false until a new value is set.
            IngniteValue = 0;
        }
    }
        
    public void Update()
    {
        if(IsActive == false)
        {
            return;
        }        
        NTTimerBurn.Update();
        NTTimerAddSEBurn.Update();
    }

    public bool CheckIngnited()
    {
        // Independent of IsActive, so it can report true both before and during a burn.
        bool ingniteCheck = IngniteValue >= IngniteLimit;        
        return ingniteCheck;
    }

    public bool CheckIngnitedFinished()
    {
        if(IsActive == false)
        {
            return false;
        }
        return NTTimerBurn.Check();
    }
    public bool CheckAddSEBurn()
    {
        if (IsActive == false)
        {
            return false;
        }
        // NTTimerAddSEBurn keeps its 1000 default, because SetUpFromItem does not change it.
        return NTTimerAddSEBurn.CheckWithReset();
    }

    public void SetAllSpeeds(float speed)
    {        
        TParticleSystemBurn.SetSimulationSpeed(speed);
    }

    public float GetBurnValue()
    {
        if(IsActive == true)
        {
            return 0;
        }
        return 0;
    }
}
