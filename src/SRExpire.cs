/*
 * Relationship entry with its own value and an end timestamp, reporting expiry and time left.
 */
using UnityEngine;
using UnityEngine.Networking;

public class SRExpire : SRBase
{
    public long TimeStampStart = -1;
    public long TimeStampEnd;

    /// <summary>
    /// GetValue returns this instead of the item's value. Init leaves it at its default of 0.
    /// </summary>
    public int RSValue;

    public SRExpire()
    {
    }

    public void Init(ItemSRExpire itemSR) //instant use item
    {
        this.InitBase(itemSR);
    }

    public void Load(SaveSRExpire save)
    {
        this.LoadBase(save);
        this.RSValue = save.RSValue;
        this.TimeStampStart = save.TimeStampStart;
        // The saved field TimeStampRecover holds the end stamp.
        this.TimeStampEnd = save.TimeStampRecover;
    }

    public SaveSRExpire Save()
    {
        SaveSRExpire save = new SaveSRExpire();
        save.RSValue = this.RSValue;
        save.TimeStampStart = this.TimeStampStart;
        save.TimeStampRecover = this.TimeStampEnd;

        this.SaveBase(save);

        return save;
    }


    public override int GetValue()
    {
        return RSValue;
    }

    public bool IsExpired(long timeStamp)
    {
        return NTTimeManager.NTTimeGame >= TimeStampEnd;
    }

    public override float GetTimeExpire(long timeStamp)
    {
        // Remaining time is clamped at 0 and divided by 1000. An end of 95000 at stamp 20000 gives
        // 75, and any stamp past the end gives 0.
        long timer = TimeStampEnd - timeStamp;
        if (timer < 0)
        {
            timer = 0;
        }
        
        return timer / 1000f;
    }
}
