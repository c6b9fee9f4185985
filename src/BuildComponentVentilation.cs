/*
 * Wall-slot ventilation component whose init and load have empty bodies and whose save returns a
 * new, unfilled record, so nothing about it persists across saves.
 */
using UnityEngine;

public class BuildComponentVentilation : BuildComponentWallSlotComponent
{
    #region Private Variables Runtime

    [SerializeField]
    public Transform TransformGear00;
    private float gearRotation;

    #endregion Private Variables Runtime

    #region Public Methods

    public void InitBuildComponentVentilation()
    {

    }

    public void Load(SaveBuildComponentVentilation save)
    {

    }

    public SaveBuildComponentVentilation Save()
    {
        SaveBuildComponentVentilation save = new SaveBuildComponentVentilation();


        return save;
    }

    #endregion Public Methods
}
