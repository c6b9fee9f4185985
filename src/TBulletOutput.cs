using UnityEngine;

/// <summary>
/// Muzzle of a weapon: where a shot leaves (TransformOutput) and the point behind it from which the
/// hit test starts (TransformOutputPreCheck), so that a target touching the muzzle is still hit.
/// </summary>
public class TBulletOutput : MonoBehaviour
{
    [SerializeField]
    public Transform TransformOutput;

    [SerializeField]
    public Transform TransformOutputPreCheck;
}
