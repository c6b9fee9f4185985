/*
 * Saves a list of face expression entries, starting empty. Each entry ties an SEID and a float
 * priority to a face set.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class SaveStatusExpessionController
{
	[Serializable]
	public class SaveStatusFaceExpessionInfo
	{
		public int SEID;
		public float Priority;
		public NpcCustomizationManager.FACESET FaceSet;
	}

	public List<SaveStatusExpessionController.SaveStatusFaceExpessionInfo> SaveStatusFaceExpessionInfos = new List<SaveStatusExpessionController.SaveStatusFaceExpessionInfo>();
}
