/*
 * A value between 0 and 1 that rises at upSpeed per second after Activate, then on reaching 1
 * turns to fall at downSpeed per second until it reaches 0; with upSpeed 2 the rise takes half a
 * second.
 */
using System;
using UnityEngine;

[Serializable]
public class TimerZeroOne {

    [SerializeField]
    public float upSpeed = 1f;

    [SerializeField]
    public float downSpeed = 1f;

    public float CurrentTime { get; private set; }
    public bool HoldEnd;
    private bool direction;

    #region Constructor

    public TimerZeroOne() {
    }

    public TimerZeroOne(float upSpeed, float downSpeed) {
        Init(upSpeed, downSpeed);
    }

    public void Init(float upSpeed, float downSpeed) {
        this.upSpeed = upSpeed;
        this.downSpeed = downSpeed;
    }

    /// <summary>
    /// Unlike the two-argument Init, this keeps the speeds and only resets the state.
    /// </summary>
    public void Init() {
        ResetZeroOneTimer();
    }

    #endregion

    #region Methods

    public void Activate() {
        direction = true;
    }

    public void Update() {
        if (direction) {
            CurrentTime += upSpeed * Time.deltaTime;
            if (CurrentTime > 1f) {
                CurrentTime = 1f;
                direction = false;
            }
        } else if (!HoldEnd) {
            CurrentTime -= downSpeed * Time.deltaTime;
            if (CurrentTime < 0f) {
                CurrentTime = 0f;
            }
        }
    }

    public void ResetZeroOneTimer() {
        CurrentTime = 0f;
        direction = false;
        HoldEnd = false;
    }

    public bool IsZero() {
        return CurrentTime == 0f;
    }

    public bool IsOne() {
        return CurrentTime == 1f;
    }

    /// <summary>
    /// Neither setter changes direction, so a rise in progress continues from the new value.
    /// </summary>
    public void SetZero() {
        CurrentTime = 0;
    }

    public void SetOne() {
        CurrentTime = 1;
    }

    #endregion


}
