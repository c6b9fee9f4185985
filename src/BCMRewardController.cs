/*
 * Keeps a list of reward item units for a BCM and whether a panel should show them. Init copies
 * the given list and shows the panel only when the list is non-empty. Save converts each unit to
 * its save form and marks the save as initialized.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml.Serialization;

public class BCMRewardController
{
    public BCM BCM; // injected
    public bool IsShowPanel;
    public List<ItemUnitResource> ItemUnits = new List<ItemUnitResource>();

    #region Init

    public void Init(BCM bcm, List<ItemUnitResource> itemUnits)
    {
        this.BCM = bcm;
        this.ItemUnits = new List<ItemUnitResource>(itemUnits);
        this.IsShowPanel = this.ItemUnits.Count != 0;
    }

    #endregion Init
    #region Helper

    public float GetValue01()
    {
        return 0.5f;
    }

    public int GetPossibleAwardsCount()
    {
        return 1;
    }

    #endregion Helper
    #region Load and Save

    public void Load(BCM bcm, SaveBCMRewardController save)
    {
        this.BCM = bcm;
        IsShowPanel = save.IsShowPanel;
        // Entries are added to the list already held, which is empty on a new instance.
        foreach (SaveItemUnitResource saveItemUnit in save.ItemUnits)
        {
            this.ItemUnits.Add (SaveItemUnitResource.ConvertTo(saveItemUnit));
        }
    }

    public SaveBCMRewardController Save()
    {
        SaveBCMRewardController output = new SaveBCMRewardController();
        output.IsInit = true;
        output.IsShowPanel = IsShowPanel;
        foreach (ItemUnitResource itemUnit in ItemUnits)
        {
            output.ItemUnits.Add(SaveItemUnitResource.ConvertFrom(itemUnit));
        }
        return output;
    }

    #endregion Load and Save
}
