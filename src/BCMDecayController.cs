/// <summary>
/// Decay timer that counts only once activated.
/// </summary>
public class BCMDecayController
{
    public bool IsActive;

    public NTTimerExpire NTTimerDecay = new NTTimerExpire();

    public void Load(SaveBCMDecayController save)
    {
        this.IsActive = save.IsActive;
        this.NTTimerDecay.Load(save.NTTimerDecay);
    }

    public SaveBCMDecayController Save()
    {
        return new SaveBCMDecayController
        {
            IsActive = this.IsActive,
            NTTimerDecay = this.NTTimerDecay.Save()
        };
    }

    public void Init(float value, long timeStamp)
    {
        this.IsActive = true;
        // The value is in seconds; the timer takes milliseconds.
        this.NTTimerDecay.ReInit(timeStamp, (long)(value * 1000f));
    }

    public bool IsFinished()
    {
        // An inactive timer never counts as finished, even if its timer data is expired.
        return this.IsActive && this.NTTimerDecay.IsFinished();
    }
}
