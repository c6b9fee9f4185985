/// <summary>
/// Keeps the pieces used to build dialog text: replace types, integer values, and three lists of
/// string keys. Copy builds fresh lists so a copy can be edited on its own.
/// </summary>
public class AIDialogText {
    public System.Collections.Generic.List<AIDialogManager.TEXT_REPLACE_TYPE> TRTs = new System.Collections.Generic.List<AIDialogManager.TEXT_REPLACE_TYPE>();

    public System.Collections.Generic.List<int> ActionValues = new System.Collections.Generic.List<int>();

    public System.Collections.Generic.List<string> KeysText = new System.Collections.Generic.List<string>();

    public System.Collections.Generic.List<string> KeysTextRem = new System.Collections.Generic.List<string>();

    public System.Collections.Generic.List<string> KeysTextRemName = new System.Collections.Generic.List<string>();

    public AIDialogText() {
    }

    /// <summary>
    /// Each list is passed to the List constructor, which copies its elements into a new list.
    /// Enum, int and string elements hold no shared mutable state, so editing any list on the copy
    /// leaves the source untouched.
    /// </summary>
    public AIDialogText Copy() {
        return new AIDialogText() {
            TRTs = new System.Collections.Generic.List<AIDialogManager.TEXT_REPLACE_TYPE>(TRTs),
            ActionValues = new System.Collections.Generic.List<int>(ActionValues),
            KeysText = new System.Collections.Generic.List<string>(KeysText),
            KeysTextRem = new System.Collections.Generic.List<string>(KeysTextRem),
            KeysTextRemName = new System.Collections.Generic.List<string>(KeysTextRemName)
        };
    }
}
