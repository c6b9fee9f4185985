/*
 * A 0 to 1 value that rises at UpSpeed times NTTimeManager.DELTA after Hold was called, and falls
 * at DownSpeed otherwise.
 */
using UnityEngine;

// 0 - 1
// Hold pressed: factor goes up | after release: factor goes down

[System.Serializable]
public class SyncTimerHold
{
    [SerializeField]
    public float UpSpeed;
    [SerializeField]
    public float DownSpeed;

    public bool IsHold; 

    public SyncTimerHold(float upSpeed, float downSpeed)
    {
        UpSpeed = upSpeed;
        DownSpeed = downSpeed;

        SetMin();
    }

    public float CurrentTime { get; private set; }

    public void ReInit(float upSpeed, float downSpeed)
    {
        UpSpeed = upSpeed;
        DownSpeed = downSpeed;
        SetMin();
    }

    public void Update()
    {
        CurrentTime += NTTimeManager.DELTA * (IsHold ? UpSpeed : -DownSpeed);
        // IsHold is cleared on every Update, so Hold must be called before each Update to keep
        // rising; with UpSpeed 2 and DELTA 0.1 it gains 0.2 per call.
        IsHold = false;
        CurrentTime = Mathf.Clamp01(CurrentTime);
    }

    public void Hold()
    {
        IsHold = true;
    }

    public void SetMax()
    {
        CurrentTime = 1;
    }

    public void SetMin()
    {
        CurrentTime = 0;
    }
}
