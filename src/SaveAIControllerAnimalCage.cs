using System;
using System.Runtime.CompilerServices;

/// <summary>
/// Saved cage, linking one caged animal to its owning AI player.
/// </summary>
[Serializable]
public class SaveAIControllerAnimalCage : SaveAIController
{
    public int AIPlayerThisID;
    public int AnimalID;
    public AIControllerAnimalCage.TYPE Type;
    public AIControllerAnimalCage.STATE State;
}
