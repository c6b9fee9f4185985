/*
 * Holds one active trust action: its type and an expiry timer. Save and Load convert both to and
 * from a save record, and AnimalAttributeController keeps a list of these for each animal.
 */
using UnityEngine;

public class AnimalAttributeCommandInfo
{
    public AITameManager.TRUST_ACTION_TYPE TrustActionType;
    public NTTimerExpire NTTimerEnds = new NTTimerExpire();

    public AnimalAttributeCommandInfo()
    {
    }

    public void Load(SaveAnimalAttributeCommandInfo save)
    {
        this.NTTimerEnds.Load(save.NTTimerEnds);
        this.TrustActionType = save.TrustActionType;
    }

    public SaveAnimalAttributeCommandInfo Save()
    {
        SaveAnimalAttributeCommandInfo save = new SaveAnimalAttributeCommandInfo();
        save.NTTimerEnds = this.NTTimerEnds.Save();
        save.TrustActionType = this.TrustActionType;
        return save;
    }
}
