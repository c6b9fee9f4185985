/*
 * Saves the BCI item slots of a build component as a list that starts empty.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class SaveBCI
{
    public List<SaveItemUnitResource> SaveItemSlots = new List<SaveItemUnitResource>();
}
