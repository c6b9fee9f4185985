/*
 * Shows a fading marker at a position. ReInit places it slightly above the surface and makes it
 * fully opaque. While active, Update advances two timers: the up-down timer makes its alpha pulse,
 * and the cooldown timer hides the marker when it expires. Update also turns the middle piece to
 * face the camera's yaw.
 */
using UnityEngine;

public class VisualizerLogInfoTarget : MonoBehaviour
{
    public bool isActive = false;

    [SerializeField]
    private SyncTimerCoolDown ntTimerCD = new SyncTimerCoolDown(7.0f);
    [SerializeField]
    private SyncTimerUpDown ntTimerUpDown = new SyncTimerUpDown(1.0f, 1.0f, SyncTimerUpDown.MODE.AUTOSWITCH);

    [SerializeField]
    public Transform TransformPathTargetMidddle;

    [SerializeField]
    private MeshRenderer meshRenderCirlce;
    [SerializeField]
    private MeshRenderer meshRenderMiddle;

    void Awake()
    {
        // Zero alpha hides the marker until the first ReInit.
        SetColor(new Color(1, 1, 1, 0));
    }

    public void ReInit(Vector3 position)
    {
        isActive = true;
        ntTimerCD.SetMin();

        ntTimerUpDown.SetMax();

        SetColor(new Color(1, 1, 1, 1));

        // Lifted 0.01 above the given position so it does not sit flush with the surface below.
        transform.position = position + new Vector3(0, 0.01f, 0);
    }

    // Update is called once per frame
    void Update()
    {
        if (!isActive) { return; }

        ntTimerCD.UpdateAsync();
        ntTimerUpDown.UpdateAsync();

        // Maps CurrentTime 0 to alpha 0.3 and 1 to alpha 1.0. For example, 0.5 gives 0.65.
        SetColor(new Color(1, 1, 1, 0.3f + ntTimerUpDown.CurrentTime * 0.7f));

        // Once the cooldown reports completion, the marker turns invisible and Update does nothing
        // until the next ReInit.
        if (ntTimerCD.CheckWithReset())
        {
            isActive = false;
            SetColor(new Color(1, 1, 1, 0));
        }

        // Looks back along the camera's forward axis and keeps only yaw, so the middle piece stays
        // upright while turning with the view.
        Vector3 euler = Quaternion.LookRotation(-MainManager.MainCamera.transform.forward, Vector3.up).eulerAngles;
        euler.x = 0;
        euler.z = 0;

        TransformPathTargetMidddle.rotation = Quaternion.Euler(euler);
    }

    private void SetColor(Color color)
    {
        meshRenderCirlce.material.SetColor("_Color", color);
        meshRenderMiddle.material.SetColor("_Color", color);
    }
}
