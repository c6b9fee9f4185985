/*
 * Saved medical state: an init flag and a list of per-player medical info.
 */
using System.Collections.Generic;

[System.Serializable]
public class SaveAIMedicalManager
{
    public bool IsInit;
    public List<SaveAIPlayerMedicalInfo> AIPlayerMedicalInfos = new List<SaveAIPlayerMedicalInfo>();
}
