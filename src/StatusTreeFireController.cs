/*
 * Tracks a tree's fire state with three parts: an ignite value that is checked against a limit, an
 * active flag, and a burn timer that runs only while the fire is active. Init or Load first takes
 * the burn time and the limit from the tree item. Load then applies the saved flag, ignite value
 * and timer state on top, and Save writes those same three back. SetActive restarts the timer when
 * the fire is lit and zeroes the ignite value when it is put out.
 */
using System;
using UnityEngine;

[Serializable]
public class StatusTreeFireController
{
    #region FIELDS
    public bool         IsActive;
    public float        IngniteValue;
    public float        BurnTime;
    [SerializeField]
    public float        IngniteLimit                        =15f;
    [SerializeField]
    public NTTimerCoolDown NTTimerBurn                      = new NTTimerCoolDown(10000);
    #endregion

    #region COMPONENTS
    TerrainTree         terrainTree;
    #endregion

    #region CTOR

    public void Init(TerrainTree terrainTree, ItemTerrainTree item)
    {
        this.terrainTree = terrainTree;
        SetUpFromItem(item);
    }
    #endregion

    #region SAVE LOAD
    public void Load(SaveStatusTreeFireController save, ItemTerrainTree item)
    {
        // SetUpFromItem runs first because it calls ReInit on the timer; the saved timer state
        // loaded afterwards then overrides that fresh value.
        SetUpFromItem(item);

        IsActive                                    = save.IsActive;
        IngniteValue                                = save.IngniteValue;
        // Must be set before
        NTTimerBurn.Load(save.SaveNTTimerBurn);
    }

    void SetUpFromItem(ItemTerrainTree item)
    {
        // With a null item, the current limit and timer length stay as they are.
        if (item == null) { return; }
        NTTimerBurn.ReInit((long)(item.PSITerrainTreeFireInfo.BurnTime.x * 1000));
        IngniteLimit = item.PSITerrainTreeFireInfo.IngniteLimit;
    }

    public SaveStatusTreeFireController Save()
    {
        SaveStatusTreeFireController save = new SaveStatusTreeFireController()
        {
            IsActive = IsActive,
            IngniteValue = IngniteValue,
            SaveNTTimerBurn = NTTimerBurn.Save()
        };
        return save;
    }
    #endregion

    #region ADD
    /// <summary>
    /// When we ignite the tree meet the ingnite limit and we will burn 
    /// </summary>
    public void AddIngniteValue(float ingniteValue, long timeStamp)
    {
        IngniteValue = ingniteValue;
    }

    public void SetActive(bool isActive, float burnTime, long timeStamp)
    {
        IsActive = isActive;

        // Start Burning
        if (IsActive)
        {
            NTTimerBurn.ReInit((long)(burnTime * 1000));
            NTTimerBurn.SetMin();
        }
        else
        {
            // Putting the fire out resets the ignite value, so CheckIngnited reports false until a
            // new value reaches the limit.
            IngniteValue = 0;
        }
    }
    #endregion

    #region UPDATE
    public void Update()
    {
        if (IsActive == false) { return; }

        // Burn decay
        NTTimerBurn.Update();
    }
    #endregion

    #region CHECKER
    public bool CheckIngnited()
    {
        // Reaching the limit exactly counts: with the default limit of 15, an ignite value of 15
        // ignites the tree.
        bool result = IngniteValue >= IngniteLimit;
        return result;
    }

    public bool CheckIngnitedFinished()
    {
        // An inactive fire never reports finished, whatever the timer holds.
        if(!IsActive) { return false; }
        return NTTimerBurn.Check();
    }
    #endregion

    #region GETTER / SETTER

    public void SetAllSpeeds(float speed)
    {
    }

    public float GetBurnValue()
    {
        if (IsActive == false) { return 0; }

        return 0;
    }
    #endregion
}
