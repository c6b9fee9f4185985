/*
 * One dialog tree: its start field plus string-keyed tables of fields, answers, actions and
 * conditions, which the dialog objects reference by key rather than directly.
 */
using System.Collections.Generic;

public class AIDialogContainer
{
    public string KeyThis;
    public AIDialogField AIDialogFieldStart;
    public Dictionary<string, AIDialogField> AIDialogFields = new Dictionary<string, AIDialogField>();
    public Dictionary<string, AIDialogAnswer> AIDialogAnswers = new Dictionary<string, AIDialogAnswer>();
    public Dictionary<string, AIDialogAction> AIDialogActions = new Dictionary<string, AIDialogAction>();
    public Dictionary<string, AIDialogCondition> AIDialogConditions = new Dictionary<string, AIDialogCondition>();
}
