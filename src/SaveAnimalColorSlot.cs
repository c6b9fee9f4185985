/*
 * Keeps an animal's color slot as three wanted-color channels, each created with the slot so none
 * starts null.
 */
using System;

[Serializable]
public class SaveAnimalColorSlot
{
	public bool IsInit;

	public SaveWantColor32 SaveWantColorR = new SaveWantColor32();

	public SaveWantColor32 SaveWantColorG = new SaveWantColor32();

	public SaveWantColor32 SaveWantColorB = new SaveWantColor32();
}
