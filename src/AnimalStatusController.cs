/*
 * Binds the shared creature status logic to an animal. It refreshes the animal's health UI when
 * health changes, and answers terrain and jump queries through the animal's move and static
 * position controllers. Saving and loading go through the base class, with the tame state restored
 * in a separate LoadAfter step.
 */
using UnityEngine;

public class AnimalStatusController : CreatureStatusController
{
    public Animal Animal { get; private set; }

    /// <summary>
    /// Starts at -1 so the first update pushes health to the UI, unless health is exactly -1.
    /// </summary>
    private float lastHealthUICheck = -1;
    public override void Init(object referencedObject, long timeStamp)
    {
        base.Init(referencedObject,timeStamp);
        Animal = (Animal)referencedObject;
   
    }

    public override void UpdateStatusController()
    {
        base.UpdateStatusController();
        // The UI is touched only when health differs from the last value shown, not on every
        // update.
        if (lastHealthUICheck != CurrentHealth)
        { 
            lastHealthUICheck = CurrentHealth;
            if (Animal.UIIconHealthPanelScript != null)
            {
                Animal.UIIconHealthPanelScript.SetHealth(GetHealthValue01());
            }

            if (Animal.UITopPetSectionMainPanelScript != null)
            {

                Animal.UITopPetSectionMainPanelScript.RecheckHealthOPT();
            }
        }
    }



    public override TerrainBlock GetTerrainBlockOfStatusController()
    {
        return Animal.AnimalMoveController.GetCurrentTerrainBlock();
    }

    public void LoadBefore(SaveAnimalStatusController save)
    {

        base.LoadBefore(save);
    }

    public void Load(SaveAnimalStatusController save)
    {

        base.Load(save);
    }

    /// <summary>
    /// Only the tame state is restored in this phase; the base fields are handled by LoadBefore and
    /// Load.
    /// </summary>
    public void LoadAfter(SaveAnimalStatusController save)
    {
        StatusTameController.LoadAfter(save.SaveStatusTameController);
    }

    public SaveAnimalStatusController Save()
    {
        SaveAnimalStatusController save = new SaveAnimalStatusController();
        Save(save);
        return save;
    }

    public override bool IsInActiveJump()
    {
        return Animal.CreatureStaticPositionController.IsInActiveJump();
    }

    public override bool IsInJump()
    {
        return Animal.CreatureStaticPositionController.IsInJump();
    }
}
