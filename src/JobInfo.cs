using System;
using UnityEngine;


//: Infovalues of a job.
public class JobInfo {
    public Type TypeJob;                                    //: Type of the job (for adding to a creature).
    public NpcJobManager.NPCJOB_ICONTYPE NpcJobIconType;    //: Icontype to display in the creature's statusmonitor.
    public bool IsCustom;                                   //: IsCustom determines which icons have to be set.
    /// <summary>
    /// Only takes effect when IsCustom is true.
    /// </summary>
    public Sprite SpriteValid;                               //: Overwrites the creature's default icon if IsCustom is set.
    public Sprite SpriteInvalid;                             //: Same like SpriteValid and IsCustom.

    /// <summary>
    /// Returns a custom copy of job info.
    /// </summary>
    /// <param name="sValid"></param>
    /// <param name="sInvalid"></param>
    /// <returns>Job info copy,</returns>
    public JobInfo GetCustomCopy(Sprite sValid, Sprite sInvalid) {
        return new JobInfo() {
            TypeJob = TypeJob,
            NpcJobIconType = NpcJobIconType,
            IsCustom = true,
            SpriteValid = sValid,
            SpriteInvalid = sInvalid
        };
    }

}
