/*
 * Serializable pump jack state adding an NTTimerOneLoop timer to its deep-drilling base.
 */
using System;

[Serializable]
public class SaveBuildComponentPumpJack : SaveBuildComponentDeepDrilling
{
	public SaveNTTimerOneLoop NTTimerOneLoop = new SaveNTTimerOneLoop();
}
