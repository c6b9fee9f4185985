/*
 * Advances a phase from 0 toward 1 at Speed times the delta, taken from NTTimeManager.DELTA or
 * from real frame time.
 */
using UnityEngine;

[System.Serializable]
public class SyncTimerOneLoop
{
    [SerializeField]
    public float Speed = 1;

    public float CurrentTime { get; private set; }

    public SyncTimerOneLoop(float speed)
    {
        Speed = speed;
        this.CurrentTime = 0;
    }

    public void Update()
    {
        CurrentTime += NTTimeManager.DELTA * Speed;
        // Wraps for looping, so 1.25 becomes 0.25; exactly 1 is kept, since the test is strictly
        // greater.
        if (CurrentTime > 1) CurrentTime %= 1;
    }

    public void UpdateAsync()
    {
        CurrentTime += Time.deltaTime * Speed;
        if (CurrentTime > 1) CurrentTime %= 1;
    }

    public void UpdateAsyncWithEnd()
    {
        CurrentTime += Time.deltaTime * Speed;
        // The WithEnd variants stop at 1 instead of wrapping.
        if (CurrentTime > 1) CurrentTime = 1;
    }

    public void UpdateWithEnd()
    {
        CurrentTime += NTTimeManager.DELTA * Speed;
        if (CurrentTime > 1) CurrentTime = 1;
    }

    public void SetTimeValue(float value)
    {
        CurrentTime = value;
    }
}
