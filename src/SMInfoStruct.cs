/// <summary>
/// Pooled group of SM entries with cached mood and expiry totals, which Clear resets for reuse. The
/// totals are only stored here, not computed from SMs. GetName reads the first entry, so IsNull
/// must be false before calling it.
/// </summary>
public class SMInfoStruct : TPoolMember
{
    public System.Collections.Generic.List<SMBase> SMs = new System.Collections.Generic.List<SMBase>();
    public ItemSM ItemSM;
    public int TotalMoodEffect;
    public float MaxTimeExpire;

    public string GetName() {
        return SMs[0].GetName();
    }

    public int GetTotalMood()
    {
        return TotalMoodEffect;
    }

    public float GetMaxTimeExpire()
    {
        return MaxTimeExpire;
    }

    public override void Clear()
    {
        ItemSM = null;
        SMs.Clear();
        TotalMoodEffect = 0;
        MaxTimeExpire = 0;
    }

    public bool IsNull()
    {
        return SMs.Count == 0;
    }
}
