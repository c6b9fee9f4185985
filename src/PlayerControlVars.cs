/*
 * Serializable movement state for a player, namely velocity and X and Y rotation, kept on a
 * component together with a pending-interact-request flag.
 */
using UnityEngine;

[System.Serializable]
public class PlayerControlInfo
{
    public Vector3 Velocity = Vector3.zero;

    public float CurrentXRotation = 0;
    public float CurrentYRotation = 0;

}

public class PlayerControlVars : MonoBehaviour
{
    [SerializeField]
    public PlayerControlInfo PlayerControlInfo;
    public bool IsWaitingForInteractRequest = false;
}
