/*
 * Holds no state of its own: Init and Load are empty, and saving returns a fresh
 * SaveBuildComponentPreReactorComponent with no fields set here.
 */
using UnityEngine;

public class BuildComponentPreReactorComponent : BuildComponentPre
{

    public BuildComponentPreReactorComponent()
    {
        
    }

    public void InitBuildComponentPreReactorComponent()
    {

    }

    public void LoadBuildComponentPreReactorComponent(SaveBuildComponentPreReactorComponent save)
    {

    }
    public SaveBuildComponentPreReactorComponent SaveBuildComponentPreReactorComponent()
    {
        var savec = new SaveBuildComponentPreReactorComponent();
         return savec;
    }
}
