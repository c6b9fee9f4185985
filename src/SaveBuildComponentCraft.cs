/*
 * Saves crafting state on top of consumer fuel data. The progress controller and job array start
 * null, the current job ID starts at -1, and both flags start true.
 */
using System;

[Serializable]
public class SaveBuildComponentCraft : SaveBuildComponentConsumer
{
    public SaveNTProgressController SaveNTProgressController;
    public int SaveJobIDCounter;
    public SaveBuildComponentCraftJob[] SaveBuildComponentCraftJobs;
    public bool IsBeforeCheck = true;
    public bool IsAutoSwitch = true;
    public int SaveCurrentBuildComponentCraftJobID = -1;
}
