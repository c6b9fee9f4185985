/*
 * Saved relation data held as four separate lists: special and expiring entries for each of the
 * two record families, FR and FRC.
 */
using System.Collections.Generic;

[System.Serializable]
public class SaveAIFactionRelationController
{
    public List<SaveFRSpecial> SaveFRsSpecial = new List<SaveFRSpecial>();
    public List<SaveFRExpire> SaveFRsExpire = new List<SaveFRExpire>();
    public List<SaveFRCSpecial> SaveFRCsSpecial = new List<SaveFRCSpecial>();
    public List<SaveFRCExpire> SaveFRCsExpire = new List<SaveFRCExpire>();
}
