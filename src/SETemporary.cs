/**
 * Temporary SEs can be healed by single events or will
 * be healed after a specific amount of time
 **/
public class SETemporary : SEBase {
    public int State = 0;
    public float CurrentDamage;

    public SETemporary() : base() { }

    public void Load(SaveSEPermanent save) {
        LoadBase(save);

        State = save.State;
        CurrentDamage = save.CurrentDamage;
    }

    public SaveSEPermanent Save() {
        SaveSEPermanent save = new SaveSEPermanent {
            State = State,
            CurrentDamage = CurrentDamage
        };
        SaveBase(save);
        return save;
    }

    public override string GetName() {
        return this.Item.Title + LanguageManager.GetEntryAndReplaceValues(
            PCT.DEF_VALUE_S, StatusManager.CreateSEStrengthStateMessage(State));
    }
}
