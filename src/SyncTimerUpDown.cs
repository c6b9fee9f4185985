/*
 * A 0 to 1 value moved up by UpSpeed or down by DownSpeed depending on IsUp, and clamped on each
 * update. Mode decides what happens at the ends. AUTOSWITCH bounces between 0 and 1, UPDOWN1 turns
 * down at 1 and then rests at 0, and NULL never changes direction by itself.
 */
using UnityEngine;

[System.Serializable]
public class SyncTimerUpDown
{
	public enum MODE
	{
		NULL,
		AUTOSWITCH,
		UPDOWN1,
	}

	[SerializeField]
	public float UpSpeed;
    [SerializeField]
    public float DownSpeed;

    public MODE Mode = MODE.AUTOSWITCH;

    public bool IsUp;
   

	public SyncTimerUpDown(float upSpeed, float downSpeed, MODE mode = MODE.AUTOSWITCH)
    {
        UpSpeed = upSpeed;
        DownSpeed = downSpeed;
        Mode = mode;

        SetMin();
    }    

    public float CurrentTime { get; private set; } 

    public void ReInit(float upSpeed, float downSpeed)
    {
        UpSpeed = upSpeed;
        DownSpeed = downSpeed;
        SetMin();
    }

    public void UpdateAsync()
    {
        CurrentTime += Time.deltaTime * (IsUp ? UpSpeed : -DownSpeed);
        CurrentTime = Mathf.Clamp01(CurrentTime);

        if (Mode == MODE.AUTOSWITCH)
        {
            // Exact float compares work here because Clamp01 returns exactly 0 or 1 at the bounds.
            if (CurrentTime == 1) IsUp = false;
            if (CurrentTime == 0) IsUp = true;
        }

        if (Mode == MODE.UPDOWN1)
        {
            // IsUp is never set back to true in this mode, so a new rise needs the caller to set
            // it.
            if (CurrentTime == 1) IsUp = false;
        }
    }

    public void Update()
    {
        CurrentTime += NTTimeManager.DELTA * (IsUp ? UpSpeed : -DownSpeed);
        CurrentTime = Mathf.Clamp01(CurrentTime);

        if (Mode == MODE.AUTOSWITCH)
        {
            if (CurrentTime == 1) IsUp = false;
            if (CurrentTime == 0) IsUp = true;
        }

        if (Mode == MODE.UPDOWN1)
        {
            if (CurrentTime == 1) IsUp = false;
        }
    }

    public float Value01()
    {
        return CurrentTime;
    }

    public void SetMax()
    {
        CurrentTime = 1;
    }

    public void SetMin()
    {
        CurrentTime = 0;
    }

    public bool IsMax()
    {
        return CurrentTime == 1;
    }

    public void SetTimeValue(float value)
    {
        CurrentTime = value;
    }
}
