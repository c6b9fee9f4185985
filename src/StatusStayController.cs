/*
 * Records where and how a creature is staying: a stay type with a position and rotation, where
 * NULL means no stay. ReInit replaces all three together, and Load and Save carry the same three
 * fields.
 */
using UnityEngine;
public partial class StatusStayController
{
    public enum STAY_TYPE
    {
        NULL,
        SLEEP_ON_BLOCK,
        SLEEP_IN_BED,
        REST_IN_BED,
        IMMOBILIZED_IN_BED,
        SPACESHIP,
        LAYAROUND_IN_BED        
    }

    public CreatureStatusController StatusController;    
    /// <summary>
    /// Not included in Save or Load, unlike the stay fields.
    /// </summary>
    public TerrainBlock TerrainBlockAfterBedDestroyed;
    public STAY_TYPE StayType;   
    public Vector3 StayPosition;
    public Quaternion StayRotation;

    public StatusStayController() { }

    public void Init(CreatureStatusController statusController)
    {
        StatusController = statusController;       
    }

    public void Load(SaveStatusStayController save)
    {        
        StayType = save.StayType;    
        StayPosition = save.StayPosition;
        StayRotation = save.StayRotation;
    }

    public SaveStatusStayController Save()
    {
        SaveStatusStayController save = new SaveStatusStayController();
        save.StayType = StayType;
        save.StayPosition = StayPosition;
        save.StayRotation = StayRotation;
        return save;
    }

    public void ReInit(STAY_TYPE stayType, Vector3 stayPosition, Quaternion stayRotation)
    {
        StayType = stayType;
        StayPosition = stayPosition;
        StayRotation = stayRotation;
    }    

    public bool IsActive()
    {
        // Any type other than NULL counts as active, including SPACESHIP.
        return (StayType != STAY_TYPE.NULL);
    }
}
