/*
 * One quest option, storing only an AIQuestControllerID integer.
 */
using System;

[Serializable]
public class SaveNpcQuestOption
{
	public int AIQuestControllerID;
}
