/*
 * Holds no state of its own: Init and Load do nothing, and saving returns a new
 * SaveBuildComponentPreResourceBurner with no fields set here.
 */
using UnityEngine;

public class BuildComponentPreResourceBurner : BuildComponentPre
{
    public BuildComponentPreResourceBurner()
    {
        
    }

    public void InitBuildComponentPreResourceBurner()
    {

    }

    public void LoadBuildComponentPreResourceBurner(SaveBuildComponentPreResourceBurner save)
    {

    }

    public SaveBuildComponentPreResourceBurner SaveBuildComponentPreResourceBurner()
    {
        var bf = new SaveBuildComponentPreResourceBurner();
        return bf;
    }
}
