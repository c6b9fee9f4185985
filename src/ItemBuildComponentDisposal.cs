/*
 * Adds a disposal data block to the building component.
 */
using System;

[Serializable]
public class ItemBuildComponentDisposal : ItemBuildComponent
{
    public PSIBuildComponentDisposal PSIBuildComponentDisposal = new PSIBuildComponentDisposal();
}
