/*
 * One dialog node: its text, the answer keys offered there, and an action type whose ActionString
 * names a barter answer template.
 */
using System.Collections.Generic;


public class AIDialogField
{
    public string KeyThis;
    public bool IsTriggerTutorialCharismBarter;
    public bool IsTriggerTutorialCharismBarterRandom;
    public AIDialogManager.FIELD_ACTION_TYPE ActionType;
    public int ActionValue;
    public string ActionString;
    public AIDialogText AIDialogText = new AIDialogText();
    public List<string> AIDialogAnswers = new List<string>();
}
