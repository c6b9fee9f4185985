/// <summary>
/// Describes one dialog answer: a key, a colour type, its text, and lists of condition and action
/// keys kept as plain strings.
/// </summary>
public class AIDialogAnswer {
    public string KeyThis;

    public AIDialogManager.ANSWER_COLOR_TYPE ColorType;

    public AIDialogText AIDialogText = new AIDialogText();

    public System.Collections.Generic.List<string> AIDialogConditions = new System.Collections.Generic.List<string>();

    public System.Collections.Generic.List<string> AIDialogActions = new System.Collections.Generic.List<string>();

    public int AddCount;

    public AIDialogAnswer() {
    }

    /// <summary>
    /// The text is copied through AIDialogText.Copy, and both key lists are rebuilt as new lists,
    /// so adding or removing keys on the copy leaves this answer unchanged.
    /// </summary>
    public AIDialogAnswer Copy() {
        var local0 = new AIDialogAnswer() {
            KeyThis = KeyThis,
            ColorType = ColorType,
            AIDialogText = this.AIDialogText.Copy(),
            AIDialogConditions = new System.Collections.Generic.List<string>(AIDialogConditions),
            AIDialogActions = new System.Collections.Generic.List<string>(AIDialogActions)
        };

        return local0;
    }
}
