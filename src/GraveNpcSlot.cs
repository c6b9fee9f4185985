/*
 * An item slot holding a linked npc, its grave and its index.
 */
using UnityEngine;

[System.Serializable]
public class GraveNpcSlot :  ItemSlot {
	
	public Npc ReferencedNpc;
	public BuildComponentGrave BuildComponent;
	public int Index;

	public GraveNpcSlot ()
	{

	}
	
}
