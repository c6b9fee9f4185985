/*
 * Marks a path target. SetUp places the marker, tints its three renderers and turns the arrow axis
 * to a yaw in degrees. Each frame Update turns the middle piece about the vertical axis to face
 * along the camera-to-marker line. SetActive and SetNull show and hide the GameObject, guarded by
 * isActive.
 */
using UnityEngine;

public class VisualizerPathTarget : MonoBehaviour
{

    [SerializeField]
    public Transform TransformPathTargetMidddle;
    [SerializeField]
    public Transform TransformRotationAxies;

    [SerializeField]
    private MeshRenderer meshRenderCirlce;
    [SerializeField]
    private MeshRenderer meshRenderMiddle;
    [SerializeField]
    private MeshRenderer meshRenderArrow;

    private bool isActive;

    public void Init(bool isActive)
    {
        // Only sets the flag and does not touch the GameObject. The value must match the object's
        // real active state, or the first SetActive or SetNull call is skipped.
        this.isActive = isActive;
    }

    public void SetUp(Vector3 position, float rotation, Color color)
    {
        transform.position = position;

        meshRenderCirlce.material.SetColor("_Color", color);
        meshRenderMiddle.material.SetColor("_Color", color);
        meshRenderArrow.material.SetColor("_Color", color);

        // Yaw in degrees about world up. Pitch and roll are always zero.
        TransformRotationAxies.rotation = Quaternion.Euler(0, rotation, 0);
    }

    public void SetNull()
    {
        if (!isActive) { return; }

        isActive = false;

        gameObject.SetActive(false);
    }
    public void SetActive()
    {
        if (isActive) { return; }

        isActive = true;
        gameObject.SetActive(true);
    }

    public void Destroy()
    {

    }
    public void Update()
    {
        // Forward points from the camera to the middle piece, and zeroing x and z keeps it
        // upright.
        Vector3 euler = Quaternion.LookRotation(TransformPathTargetMidddle.transform.position - MainManager.MainCamera.transform.position, Vector3.up).eulerAngles;
        euler.x = 0;
        euler.z = 0;
     
        TransformPathTargetMidddle.rotation = Quaternion.Euler(euler);
    }
}
