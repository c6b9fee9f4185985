/*
 * Same back-reference as the hit listener, but to a BuildComponentStatusControllerPre, set through
 * Init.
 */
using UnityEngine;

public class StatusControllerPreHitListener : MonoBehaviour
{
    public BuildComponentStatusControllerPre StatusControllerPre;

    public void Init(BuildComponentStatusControllerPre statusControllerPre)
    {
        StatusControllerPre = statusControllerPre;
    }
}
