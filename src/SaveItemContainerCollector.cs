/*
 * Records a collection request: remove count, item ID, ignore-forbid flag and container IDs.
 */
using System;

[Serializable]
public class SaveItemContainerCollector
{
	public int RemoveCount;

	public int SaveItemID;

	public bool IsIgnoreForbid;

	/// <summary>
	/// Has no initializer, so it starts null rather than as an empty array.
	/// </summary>
	public int[] SaveItemContainersIDs;
}
