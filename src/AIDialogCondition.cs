/// <summary>
/// Pairs a key with a condition type and a boolean value.
/// </summary>
public class AIDialogCondition {
    public AIDialogCondition() {
    }

    public string KeyThis;

    public AIDialogManager.ANSWER_CONDITION_TYPE ConditionType;

    public bool BValue;
}
