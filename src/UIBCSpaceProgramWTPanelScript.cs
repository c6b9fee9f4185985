/*
 * Holds a build component and its refuel info for a sub-panel. ReInit activates the GameObject,
 * stores both, then calls ReInitSlots; Init and SetNull deactivate the GameObject.
 */
using UnityEngine;

public class UIBCSpaceProgramWTPanelScript : MonoBehaviour
{
    public BuildComponentSpaceProgram BuildComponent = default;
    public BuildComponentSpaceProgram.SPRefuelInfo SPInfo = default;

    public void Init()
    {
        SetNull();
    }

    public void ReInit(BuildComponentSpaceProgram buildComponent, BuildComponentSpaceProgram.SPRefuelInfo spInfo)
    {
        gameObject.SetActive(true);
        BuildComponent = buildComponent;
        SPInfo = spInfo;
        ReInit();
    }

    private void ReInit()
    {
        ReInitSlots();
    }

    private void ReInitSlots()
    {

    }

    public void SetNull()
    {
        gameObject.SetActive(false);
    }
}
