/*
 * Serializable root of the saved animal AI state: one group respawn record plus one collection per
 * animal controller kind (herd, nest, defend, quest, attack, pet, cage, carrion, group). Every
 * collection starts empty rather than null, so a freshly built manager can be serialized or
 * iterated without null checks.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class SaveAIAnimalManager
{
    public SaveAIAnimalGroupRespawnController SaveAIAnimalGroupRespawnController = new SaveAIAnimalGroupRespawnController();
    /// <summary>
    /// Herds are stored as a fixed-size array, unlike the lists below; a new instance holds a
    /// zero-length array, so adding herds means replacing the whole array.
    /// </summary>
    public SaveAIControllerAnimalHerd[] SaveAIAnimalHerdControllers = new SaveAIControllerAnimalHerd[0];
    public List<SaveAIControllerAnimalNest> SaveAIAnimalNestController = new List<SaveAIControllerAnimalNest>();
    public List<SaveAIControllerAnimalDefend> SaveAIAnimalDefendController = new List<SaveAIControllerAnimalDefend>();
    public List<SaveAIControllerAnimalQuest> SaveAIAnimalQuestController = new List<SaveAIControllerAnimalQuest>();
    public List<SaveAIControllerAnimalAttack> SaveAIAnimalAttackController = new List<SaveAIControllerAnimalAttack>();
    public List<SaveAIControllerAnimalPet> SaveAIAnimalPetController = new List<SaveAIControllerAnimalPet>();
    public List<SaveAIControllerAnimalCage> SaveAIAnimalCageController = new List<SaveAIControllerAnimalCage>();
    public List<SaveAIControllerAnimalCarrion> SaveAIAnimalCarrionController = new List<SaveAIControllerAnimalCarrion>();
    public List<SaveAIControllerAnimalGroup> SaveAIAnimalGroupController = new List<SaveAIControllerAnimalGroup>();
}
