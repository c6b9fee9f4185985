using UnityEngine;

/// <summary>
/// For save manager list. Stores save info to list
/// </summary>
public class  SaveFileInfo
{
    /// <summary>
    /// The save head
    /// </summary>
    public SaveHead SaveHead;

    /// <summary>
    /// The save sprite save
    /// </summary>
    public Sprite SpriteSave;

    /// <summary>
    /// The is cloud sync
    /// </summary>
    public bool IsCloudSync;

    /// <summary>
    /// Get name without prefix
    /// </summary>
    /// <returns></returns>
    public string GetNameWithoutPrefix2()
    {
        // remove world name
        return SaveAndLoadManager.RemoveWorldPreFix2(SaveHead.Name, SaveHead.WorldName);
    }
}
