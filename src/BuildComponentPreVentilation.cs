/*
 * Only supplies its type; its wall-slot power connector behaviour comes from
 * BuildComponentPreWallSlotComponent.
 */
using UnityEngine;

public class BuildComponentPreVentilation : BuildComponentPreWallSlotComponent
{

    public BuildComponentPreVentilation()
    {
        
    }

}
