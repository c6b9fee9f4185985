/*
 * Serializable resource burner state: job ID counter, progress, auto-switch flag, job list and
 * current job ID.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class SaveBuildComponentResourceBurner : SaveBuildComponent
{
	public int SaveJobIDCounter;

	public SaveNTProgressController SaveNTProgressController = new SaveNTProgressController();

	public bool IsAutoSwitch = true;

	public List<SaveBuildComponentResourceBurnJob> SaveBuildComponentResourceBurnJob = new List<SaveBuildComponentResourceBurnJob>();

	/// <summary>
	/// Starts at -1 on a new instance; IsAutoSwitch above starts true.
	/// </summary>
	public int SaveCurrentBuildComponentResourceBurnJobID = -1;
}
