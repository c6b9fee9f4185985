/*
 * Serializable fill flag and a list of item units, created empty.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class SaveBCIB
{
	public bool IsFull;

	public List<SaveItemUnitResource> SaveItemUnits = new List<SaveItemUnitResource>();
}
