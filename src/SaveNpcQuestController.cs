/*
 * Keeps quest state: a key defaulting to the literal string "null", an expire timer and a list of
 * quest options.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class SaveNpcQuestController
{
	public string QuestKey = "null";

    public SaveNTTimerExpire NTTimerQuestAppect = new SaveNTTimerExpire();

    public List<SaveNpcQuestOption> SaveNpcQuestOptions = new List<SaveNpcQuestOption>();
}
