/*
 * Moves, and optionally rotates, a transform between two local poses after a delay. Trigger marks
 * a pending move and calls SetMin on ntTimerOffset. UpdateT advances that timer and, once Check
 * passes, switches ntTimerMove on with SetOnOff(true). ntTimerMove's current value then blends the
 * position and, when IsRotate is set, the rotation. Save and Load cover both timers.
 */
using UnityEngine;
using System;

[Serializable]
public partial class TransformShiftController : MonoBehaviour
{
    [SerializeField]
    public Transform TransformShift;

    [SerializeField]
    public bool IsRotate;

    // Local position and Euler rotation of TransformShift at the start and end of the move.
    [SerializeField]
    public Vector3 ShiftPisitionStart;

    [SerializeField]
    public Vector3 ShiftPisitionEnd;

    [SerializeField]
    public Vector3 ShiftRotationStart;

    [SerializeField]
    public Vector3 ShiftRotationEnd;

    private bool isTriggered;

    [SerializeField]
    public NTTimerUpDown ntTimerMove = new NTTimerUpDown(0.1f, 0.1f, NTTimerUpDown.MODE.UPDOWN1);

    [SerializeField]
    public NTTimerCoolDown ntTimerOffset = new NTTimerCoolDown(0L);

    public void Load(SaveTransformShiftController save)
    {
        ntTimerMove.Load(save.NTTimerMove);
        ntTimerOffset.Load(save.NTTimerOffset);
    }

    public SaveTransformShiftController Save()
    {
        return new SaveTransformShiftController()
        {
            NTTimerMove = ntTimerMove.Save(),
            NTTimerOffset = ntTimerOffset.Save()
        };
    }

    public void ResetT()
    {
        // Drops a pending trigger; the timers keep their state.
        isTriggered = false;
    }

    public void UpdateT()
    {
        ntTimerOffset.Update();
        if (isTriggered && ntTimerOffset.Check())
        {
            isTriggered = false;
            ntTimerMove.SetOnOff(true);
        }

        ntTimerMove.Update(false);

        // Both timers have already advanced when TransformShift is null, so timing goes on without
        // a target.
        if (TransformShift == null) return;

        TransformShift.transform.localPosition = Vector3.Lerp(ShiftPisitionStart, ShiftPisitionEnd, ntTimerMove.GetCurrentValue());
        if (IsRotate)
        {
            // Rotation blends as quaternions, not per Euler angle as in TransformRotateController.
            TransformShift.transform.localRotation = Quaternion.Lerp(Quaternion.Euler(ShiftRotationStart), Quaternion.Euler(ShiftRotationEnd), ntTimerMove.GetCurrentValue());
        }
    }

    public void Trigger()
    {
        isTriggered = true;
        ntTimerOffset.SetMin();
    }
}
