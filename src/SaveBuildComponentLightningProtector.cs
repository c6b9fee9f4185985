/*
 * Serializable lightning protector state: validity flag and a power system want-bool.
 */
using System;

[Serializable]
public class SaveBuildComponentLightningProtector : SaveBuildComponent
{
	public bool IsValid;

	public SaveWantBool SaveWantBoolPowerSystem = new SaveWantBool();
}
