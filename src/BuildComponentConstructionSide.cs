using UnityEngine;

/// <summary>
/// Base of the pieces set at the side of a construction tile; holds the side piece's tile info.
/// </summary>
public class BuildComponentConstructionSide : BuildComponent
{
    public BuildConstructionInfoSingle BuildConstructionInfoSide;
}
