/*
 * Keeps an npc clothing slot as a wanted item plus three wanted colors, all created with the slot
 * so none starts null.
 */
using System;

[Serializable]
public class SaveNpcClothSlot
{
	public SaveWantItem SaveWantItem = new SaveWantItem();

	public SaveWantColor32 SaveWantColorR = new SaveWantColor32();

	public SaveWantColor32 SaveWantColorG = new SaveWantColor32();

	public SaveWantColor32 SaveWantColorB = new SaveWantColor32();
}
