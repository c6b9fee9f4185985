/*
 * Extends the creature attribute controller with a construction speed module, combat and charisma
 * multipliers that start at 1, and a list of active trust-action commands. Save and Load write and
 * restore all of these. Load also rebuilds the trust-action signs on the health panel and asks
 * managers to re-apply combat values and finish attribute setup. Each update ticks the base
 * modules and the construction module on game time.
 */
using UnityEngine;
using System.Collections.Generic;

public class AnimalAttributeController : CreatureAttributeController
{
    public Animal Animal;

    public NpcAttributeSpeedModule NpcAttributeSpeedModuleConstruction = new NpcAttributeSpeedModule();

    public List<AnimalAttributeCommandInfo> AnimalAttributeCommandInfos = new List<AnimalAttributeCommandInfo>();

    public float AttributeMeleeWeaponSpeed = 1;
    public float AttributeRangeWeaponSpeed = 1;
    public float AttributeRangeWeaponAccuracy = 1;
    public float AttributeCharismModifier = 1;
    public float AttributeMeleeWeaponDefence = 1;
    public float AttributeRangeWeaponDefence = 1;

    public void Init(Animal animal)
    {
        // The base is initialized before Animal is set; Load reads Animal later, so Init must run
        // first.
        this.InitBase(animal);

        this.Animal = animal;
    }

    public SaveAnimalAttributeController Save()
    {
        SaveAnimalAttributeController save = new SaveAnimalAttributeController();

        save.SaveNpcAttributeSpeedModuleRunSpeed = this.NpcAttributeSpeedModuleRunSpeed.Save();
        save.SaveNpcAttributeSpeedConsume = this.NpcAttributeSpeedConsume.Save();
        save.SaveNpcAttributeSpeedModuleConstruction = this.NpcAttributeSpeedModuleConstruction.Save();
        save.AttributeMeleeWeaponSpeed = this.AttributeMeleeWeaponSpeed;
        save.AttributeRangeWeaponSpeed = this.AttributeRangeWeaponSpeed;
        save.AttributeRangeWeaponAccuracy = this.AttributeRangeWeaponAccuracy;
        save.AttributeCharismModifier = this.AttributeCharismModifier;
        save.AttributeMeleeWeaponDefence = this.AttributeMeleeWeaponDefence;
        save.AttributeRangeWeaponDefence = this.AttributeRangeWeaponDefence;

        foreach (AnimalAttributeCommandInfo animalAttributeCommandInfo in this.AnimalAttributeCommandInfos)
        {
            save.AnimalAttributeCommandInfos.Add(animalAttributeCommandInfo.Save());
        }

        return save;
    }

    public void Load(SaveAnimalAttributeController save)
    {
        this.NpcAttributeSpeedModuleRunSpeed.Load(save.SaveNpcAttributeSpeedModuleRunSpeed);
        this.NpcAttributeSpeedConsume.Load(save.SaveNpcAttributeSpeedConsume);
        this.NpcAttributeSpeedModuleConstruction.Load(save.SaveNpcAttributeSpeedModuleConstruction);
        this.AttributeMeleeWeaponSpeed = save.AttributeMeleeWeaponSpeed;
        this.AttributeRangeWeaponSpeed = save.AttributeRangeWeaponSpeed;
        this.AttributeRangeWeaponAccuracy = save.AttributeRangeWeaponAccuracy;
        this.AttributeCharismModifier = save.AttributeCharismModifier;
        this.AttributeMeleeWeaponDefence = save.AttributeMeleeWeaponDefence;
        this.AttributeRangeWeaponDefence = save.AttributeRangeWeaponDefence;
        // Loaded entries are appended to the existing list, so Load expects a freshly initialized
        // controller.
        foreach (SaveAnimalAttributeCommandInfo saveAnimalAttributeCommandInfo in save.AnimalAttributeCommandInfos)
        {
            AnimalAttributeCommandInfo animalAttributeCommandInfo = new AnimalAttributeCommandInfo();
            animalAttributeCommandInfo.Load(saveAnimalAttributeCommandInfo);
            this.AnimalAttributeCommandInfos.Add(animalAttributeCommandInfo);
            //UI
            NpcTrustAction npcTrustAction = AITameManager.GetNpcTrustActionByTrustActionType(this.Animal, animalAttributeCommandInfo.TrustActionType, this.Animal.NTIdentity.OwnerID);
            // A sign is created only when the manager finds a matching trust action for the owner
            // and the animal has a health panel.
            if (npcTrustAction != null && this.Animal.UIIconHealthPanelScript != null)
            {
                this.Animal.UIIconHealthPanelScript.TryCreateTrustActionSign(this.Animal, npcTrustAction, true);
            }
        }
        // Runs once after all commands are restored, so the managers see the complete command
        // list.
        AITameManager.TryAddAnimalAnimalCombatValues(this.Animal, this.Animal.NTIdentity.OwnerID, NTTimeManager.NTTimeGame);
        NpcAttributeManager.IntiFinishAnimal(this.Animal);
    }

    public override void UpdateAttributeController()
    {
        base.UpdateAttributeController();
        this.NpcAttributeSpeedModuleConstruction.UpdateController(NTTimeManager.NTTimeGame);
    }

    /// <summary>
    /// Linear search by type. When several entries share a type, the getter below returns the first
    /// of them.
    /// </summary>
    public bool ContainsAnimalAttrbuteCommandInfo(AITameManager.TRUST_ACTION_TYPE trustActionType)
    {
        foreach (AnimalAttributeCommandInfo animalAttributeCommandInfo in this.AnimalAttributeCommandInfos)
        {
            if (animalAttributeCommandInfo.TrustActionType == trustActionType)
            {
                return true;
            }
        }
        return false;
    }

    public AnimalAttributeCommandInfo GetAnimalAttributeCommandInfoByType(AITameManager.TRUST_ACTION_TYPE trustActionType)
    {
        foreach (AnimalAttributeCommandInfo animalAttributeCommandInfo in this.AnimalAttributeCommandInfos)
        {
            if (animalAttributeCommandInfo.TrustActionType == trustActionType)
            {
                return animalAttributeCommandInfo;
            }
        }
        return null;
    }
}
