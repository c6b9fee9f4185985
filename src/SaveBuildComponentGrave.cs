/*
 * Saves grave state; the progress controller and creature name start null.
 */
using System;

[Serializable]
public class SaveBuildComponentGrave : SaveBuildComponent
{
    public int NTIdentityIDGraveSlot;
    public SaveNTProgressController SaveNTProgressController;
    public bool IsCreatureBurried;
    public string NameBurriedCreature;
}
