/*
 * Base of SaveNpc and SaveAnimal. UITopPanelIndex starts at -1, and the other id starts at 0.
 */
using System;

[Serializable]
public class SaveCreature
{
	public int UITopPanelIndex = -1;
	public int AIControllerIDAfterDied;
}
