/*
 * Holds no state of its own: Init and Load are empty, and saving returns a new
 * SaveBuildComponentPreSpaceProgram with nothing set here.
 */
using UnityEngine;

public class BuildComponentPreSpaceProgram : BuildComponentPre
{

    public BuildComponentPreSpaceProgram()
    {
        
    }

    public void InitBuildComponentPreSpaceProgram()
    {
    }

    public void LoadBuildComponentPreSpaceProgram(SaveBuildComponentPreSpaceProgram save)
    { 
    }

    public SaveBuildComponentPreSpaceProgram SaveBuildComponentPreSpaceProgram()
    {
        var dss = new SaveBuildComponentPreSpaceProgram();
    
        return dss;
    }

}
