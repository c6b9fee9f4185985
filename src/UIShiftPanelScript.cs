/*
 * Slides a rect between an out and an in position. Each Update of the panel moves UIShiftInfo's
 * progress CurrentTime toward 1 while IsShiftIn is set, or toward 0 otherwise, and places the rect
 * at the interpolated point. SetShiftOut jumps straight to the out position.
 */
using System;
using UnityEngine;

public class UIShiftPanelScript : MonoBehaviour
{
    [SerializeField]
    public UIShiftInfo UIShiftInfo;

    protected virtual void Update()
    {
        this.UIShiftInfo.UpdateUIShiftInfo(Time.deltaTime);
    }
}

[Serializable]
public partial class UIShiftInfo
{
    public Vector2 PositionShiftIn;
    public Vector2 PositionShiftOut;
    public Vector2 CurrentShiftPosition;

    public RectTransform RectTransformShift;

    public bool IsShiftIn;

    public float CurrentTime;

    public float ShiftSpeed = 10;

    public void UpdateUIShiftInfo(float deltaTime)
    {
        if (IsShiftIn)
        {
            // Stops writing the rect once the target is reached.
            if (CurrentShiftPosition == this.PositionShiftIn)
            {
                return;
            }

            // With ShiftSpeed 10 a full slide takes 0.1 seconds.
            CurrentTime = Mathf.Clamp01(CurrentTime + Time.deltaTime * ShiftSpeed);
        }
        else
        {
            if (CurrentShiftPosition == this.PositionShiftOut)
            {
                return;
            }

            CurrentTime = Mathf.Clamp01(CurrentTime - Time.deltaTime * ShiftSpeed);
        }

        // UIShiftSliderPanelScript reads CurrentShiftPosition, so it is stored as well as written
        // to the rect.
        CurrentShiftPosition = Vector2.Lerp(this.PositionShiftOut, this.PositionShiftIn, CurrentTime);


        RectTransformShift.anchoredPosition = CurrentShiftPosition;
    }

    public void SetShiftOut()
    {
        this.CurrentTime = 0;

        CurrentShiftPosition = Vector2.Lerp(this.PositionShiftOut, this.PositionShiftIn, CurrentTime);


        RectTransformShift.anchoredPosition = CurrentShiftPosition;
    }
}
