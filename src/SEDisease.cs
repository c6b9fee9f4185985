/// <summary>
/// Disease effect that persists only its integer State besides the base fields; TimeStampStart,
/// TimeStampEnd and Value are neither loaded nor saved here. Its name appends the strength message
/// for State to the item title.
/// </summary>
public class SEDisease : SEBase {
    public int State;

    public long TimeStampStart;
    public long TimeStampEnd;

    public float Value;

    public SEDisease() : base() { }

    public void Load(SaveSEDisease save) {
        LoadBase(save);

        State = save.State;
    }

    public SaveSEDisease Save() {
        SaveSEDisease save = new SaveSEDisease {
            State = State
        };

        SaveBase(save);
        return save;
    }

    public override string GetName() {
        return this.Item.Title + LanguageManager.GetEntryAndReplaceValues(
            PCT.DEF_VALUE_S, StatusManager.CreateSEStrengthStateMessage(State));
    }
}
