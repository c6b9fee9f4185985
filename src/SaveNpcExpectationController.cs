/*
 * Lists saved entries, each tying a TYPE and an expectation ID to an ID; the list starts empty.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class SaveNpcExpectationController
{
	[Serializable]
	public class SaveSMIDSave
	{
		public NpcExpectationController.TYPE TYPE;

		public int ExpectationID;

		public int ID;
	}

	public List<SaveSMIDSave> SaveSMIDSaves = new List<SaveSMIDSave>();
}
