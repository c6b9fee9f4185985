/*
 * Drives a transform's local rotation from a timer, in one of two modes picked by Mode on each
 * UpdateT. UP_DOWN advances SyncTimerUpDown on every call and blends the start and end angles by
 * its current time; Trigger sets its IsUp flag. CONSTANT advances ntTimerRotate only while
 * isActiveConstant is set, at speedWhenFF times normal while NTTimeManager is in FAST mode. Save
 * and Load carry the rotation, ntTimerRotate and the active flag.
 */
using UnityEngine;
using System;

[Serializable]
public partial class TransformRotateController : MonoBehaviour
{
    public enum MODE { UP_DOWN, CONSTANT }
    [SerializeField]
    public MODE Mode;

    [SerializeField]
    public Transform TransformRotate;

    [SerializeField]
    NTTimerLoop ntTimerRotate;

    [SerializeField]
    bool isActiveConstant;

    [SerializeField]
    [Header("UP_DOWN")]
    public SyncTimerUpDown SyncTimerUpDown = new SyncTimerUpDown(0.1f, 0.1f, global::SyncTimerUpDown.MODE.UPDOWN1);

    /// <summary>
    /// Timer speed multiplier for CONSTANT mode while in FAST speed mode; at other times the timer
    /// runs at 1.
    /// </summary>
    [SerializeField]
    float speedWhenFF = 1f;

    // Euler angles of TransformRotate at the start and end of a turn; the timer's 0-to-1 value blends between them.
    [SerializeField]
    public Vector3 RotatePisitionStart;

    [SerializeField]
    public Vector3 RotatePisitionEnd;

    public void Load(SaveTransformRotateController save)
    {
        // Sets the rotation directly, so the saved pose shows before the next update.
        TransformRotate.localRotation = save.LocalRotation;
        ntTimerRotate.Load(save.NTTimerRotate);
        isActiveConstant = save.IsActiveConstant;
    }

    public SaveTransformRotateController Save()
    {
        return new SaveTransformRotateController()
        {
            LocalRotation = TransformRotate.localRotation,
            NTTimerRotate = ntTimerRotate.Save(),
            IsActiveConstant = isActiveConstant
        };
    }

    public void UpdateT()
    {
        if (Mode == MODE.UP_DOWN)
        {
            UpdateUpDown();
        }
        else if (Mode == MODE.CONSTANT)
        {
            UpdateConstant();
        }
    }

    private void UpdateUpDown()
    {
        SyncTimerUpDown.Update();
        // Lerping Euler vectors before converting moves each angle linearly, so going from 0 to
        // 360 on Y sweeps a full turn.
        TransformRotate.transform.localRotation = Quaternion.Euler(Vector3.Lerp(RotatePisitionStart, RotatePisitionEnd, SyncTimerUpDown.CurrentTime));
    }

    private void UpdateConstant()
    {
        if (isActiveConstant)
        {
            ntTimerRotate.Update(NTTimeManager.CurrentSpeedMode == NTTimeManager.SPEEDMODE.FAST ? speedWhenFF : 1f, false);
            TransformRotate.transform.localRotation = Quaternion.Euler(Vector3.Lerp(RotatePisitionStart, RotatePisitionEnd, ntTimerRotate.CurrentTime));
        }
    }

    public void SetActiveConstant(bool isActive)
    {
        isActiveConstant = isActive;
    }

    public void Trigger()
    {
        SyncTimerUpDown.IsUp = true;
    }
}
