/*
 * Holds one flag, IsForbid, and copies it to and from its save object; it has no other logic.
 */
using System.Xml.Serialization;
using UnityEngine;

public class BCMForbidController
{
    public bool IsForbid;

    #region Load and Save

    public void Load(SaveBCMForbidController save)
    {
        IsForbid = save.IsForbid;
    }

    public SaveBCMForbidController Save()
    {
        SaveBCMForbidController output = new SaveBCMForbidController();
        output.IsForbid = IsForbid;
        return output;
    }

    #endregion Load and Save
}
