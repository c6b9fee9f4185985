/*
 * Serializable pairing of a build component's pre-ID and ID with a validity flag.
 */
using System;

[Serializable]
public class SaveAICBuildComponentInfo
{
    public int BuildComponentPreID;
    public int BuildComponentID;
    public bool IsValid;
}
