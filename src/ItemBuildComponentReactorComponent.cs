/*
 * Adds a reactor component data block to the building component.
 */
using System;

[Serializable]
public class ItemBuildComponentReactorComponent : ItemBuildComponent
{
    public PSIBuildComponentReactorComponent PSIBuildComponentReactorComponent = new PSIBuildComponentReactorComponent();
}
