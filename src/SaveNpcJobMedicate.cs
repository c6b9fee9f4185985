/*
 * Save record for medication. It stores the progress state, the medicate and job types, the item
 * collector, the medicine item ID and the status controller identity ID.
 */
using System;

[Serializable]
public class SaveNpcJobMedicate : SaveNpcJob
{
    public NpcJobMedicate.PROGESSSTATE ProgressState;
    public NpcJobMedicate.MEDICATE_TYPE MedicateType;
    public NpcJobMedicate.JOB_TYPE JobType;
    public SaveItemContainerCollector SaveItemContainerCollector;
    public int ItemMedicineID;
    public int NTIdentidyIDStatusControllerMedicate;
}
