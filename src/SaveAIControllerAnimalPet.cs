/*
 * Serializable pet controller state: owning AI player, animal ID and pet state.
 */
using System;
using System.Runtime.CompilerServices;

[Serializable]
public class SaveAIControllerAnimalPet : SaveAIController
{
    public int AIPlayerThisID;
    public int AnimalID;
    public AIControllerAnimalPet.STATE State;
}
