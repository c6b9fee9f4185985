/*
 * Serializable radio state: signal validity and antenna working flags.
 */
using System;

[Serializable]
public class SaveBuildComponentRadioComponent : SaveBuildComponent
{
	public bool IsSignalValid;

	public bool IsAntennaWorking;
}
