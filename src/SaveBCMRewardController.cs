/*
 * Saves reward items and two flags; the item list starts empty.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class SaveBCMRewardController
{
    public List<SaveItemUnitResource> ItemUnits = new List<SaveItemUnitResource>();
    public bool IsInit;
    public bool IsShowPanel;
}
