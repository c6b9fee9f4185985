/*
 * Lists remember entries, each an ID with three flags named in parallel with the dialog
 * controller's IsRem, IsRemName and IsRemColony.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class SaveNpcRememberController
{
	[Serializable]
	public class SaveNpcRememberInfo
	{
		public int ID;

		public bool IsRemember;

		public bool IsRememberName;

		public bool IsRememberColony;
	}

	public List<SaveNpcRememberInfo> SaveNpcRememberInfos = new List<SaveNpcRememberInfo>();
}
