/// <summary>
/// Common base for every status effect. It keeps the ID, Type byte and ItemSE definition, and
/// persists them with TimeStampAdd through LoadBase and SaveBase. It also supplies neutral defaults
/// that subclasses override where needed: no recovery, nothing to medicate, no immobilization, and
/// a name equal to the item title.
/// </summary>
public abstract class SEBase {
    public int ID;
    public ItemSE Item;
    public byte Type;
    public CreatureStatusController StatusController;

    /// <summary>
    /// Stays long.MaxValue until assigned or loaded. StatusController is not part of the save and
    /// is not restored by LoadBase.
    /// </summary>
    public long TimeStampAdd = long.MaxValue;

    protected SEBase() { }

    public void LoadBase(SaveSEBase save) {
        ID = save.ID;
        // Only the item ID is saved, so Item is looked up again on load. SaveBase reads Item.ID,
        // so Item must be set before saving.
        this.Item = ItemDataBase.GetItemSEByID(save.ItemID);
        TimeStampAdd = save.TimeStampAdd;
        Type = save.Type;
    }

    public void SaveBase(SaveSEBase save) {
        save.ID = ID;
        save.ItemID = this.Item.ID;
        save.TimeStampAdd = TimeStampAdd;
        save.Type = Type;
    }

    public virtual void Clear() { }

    public virtual float GetRecoverTime(long timeStamp) {
        return 0f;
    }

    public virtual bool IsRecover() {
        return false;
    }

    public virtual bool IsRecoverFinished(long timeStamp) {
        return false;
    }

    public virtual string GetName() {
        return this.Item.Title;
    }

    public virtual float GetRequiredMedicateValue(long timeStamp) {
        return 0f;
    }

    public virtual float GetRequiredMedicatePoisoningValue(long timeStamp) {
        return 0f;
    }

    public virtual void Medicate(ref float medicateValue, ref float removedValue, long timeStamp) { }

    public virtual void MedicatePoisoning(ref float medicateValue, long timeStamp) { }

    public virtual void UpdateHealingFactor(float healingFactor, ref float removedValue, long timeStamp) { }

    public virtual bool IsImmobilized(long timeStamp) {
        return false;
    }

    public virtual float GetImmobilizedTime(long timeStamp) {
        return 0f;
    }
}
