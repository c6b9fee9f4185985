/// <summary>
/// Holds one dialog action's settings: a type, an integer value that defaults to -1, flags for
/// closing or opening menus, and two string keys. Copy makes an independent instance with the same
/// values.
/// </summary>
public class AIDialogAction {
    public AIDialogManager.ACTION_TYPE ActionType;

    public int ActionValue = -1;

    public bool IsCloseMenu;

    public bool IsOpenSkillMenuTarget;

    public bool IsWFSA;

    public bool IsOpenTradeMenu;

    public bool IsOpenQuestMenu;

    public string KeyThis;

    public string KeyField;

    public AIDialogAction() {
    }

    /// <summary>
    /// Every field is a value type or a string, so assigning each one gives a copy that no later
    /// change to this instance can affect.
    /// </summary>
    public AIDialogAction Copy() {
        return new AIDialogAction() {
            ActionType = ActionType,
            ActionValue = ActionValue,
            IsCloseMenu = IsCloseMenu,
            IsOpenSkillMenuTarget = IsOpenSkillMenuTarget,
            IsOpenTradeMenu = IsOpenTradeMenu,
            IsOpenQuestMenu = IsOpenQuestMenu,
            IsWFSA = IsWFSA,
            KeyThis = KeyThis,
            KeyField = KeyField
        };
    }
}
