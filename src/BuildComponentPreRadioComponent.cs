/*
 * Holds no state of its own: Init and Load do nothing, and saving returns a new
 * SaveBuildComponentPreRadioComponent with no fields set by this class.
 */
using UnityEngine;

public class BuildComponentPreRadioComponent : BuildComponentPreConsumer
{
    public BuildComponentPreRadioComponent()
    {
        
    }

    public void InitBuildComponentPreRadioComponent()
    {
    }

    public void LoadBuildComponentPreRadioComponent(SaveBuildComponentPreRadioComponent save)
    {
    }

    public SaveBuildComponentPreRadioComponent SaveBuildComponentPreRadioComponent()
    {
        var backup = new SaveBuildComponentPreRadioComponent();
        return backup;
    }
}
