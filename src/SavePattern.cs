/*
 * Saved pattern with a name, a save time, a cloud-sync flag and NPC, animal and item lists.
 */
using UnityEngine;

[System.Serializable]
public class SavePattern
{
    public string Name;
    public long SaveTime;
    public bool IsCloudSync;
    /// <summary>
    /// The arrays start empty, not null, so a new pattern serializes with empty lists.
    /// </summary>
    public SaveNpcInitInfo[] SaveNpcInitInfos = new SaveNpcInitInfo[0];
    public SaveAnimalInitInfo[] SaveAnimalInitInfos = new SaveAnimalInitInfo[0];
    public SaveItemUnitResource[] SaveItemUnits = new SaveItemUnitResource[0];
}
