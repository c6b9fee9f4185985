/*
 * Pairs a removal count with a list of item containers.
 */
using System.Collections.Generic;

public class ItemContainerDestroyStruct
{
	public int RemoveCount;

	public List<ItemContainer> ItemContainers = new List<ItemContainer>();
}
