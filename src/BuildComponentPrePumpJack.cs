/*
 * Adds nothing of its own; its behaviour comes from BuildComponentPreDeepDrilling.
 */
using UnityEngine;

public class BuildComponentPrePumpJack : BuildComponentPreDeepDrilling
{

    public BuildComponentPrePumpJack()
    {
        
    }

 

}
