/*
 * Stores a hair slot as a wanted ID and a wanted hair color, both created with it.
 */
using System;

[Serializable]
public class SaveHairLookSlot
{
	public SaveWantInt SaveWantIntID = new SaveWantInt();

	public SaveWantColor32 SaveWantColorHair = new SaveWantColor32();
}
