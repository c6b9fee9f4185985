/*
 * Serializable animal cage event: cage type plus linked controller and animal IDs.
 */
using System;
using System.Runtime.CompilerServices;

[Serializable]
public class SaveAIEventAnimalCage : SaveAIEvent
{
    public AIControllerAnimalCage.TYPE Type;
    public int SaveAIControllerID;
    public int SaveAnimalID;
}
