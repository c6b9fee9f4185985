/*
 * Keeps the list of AI player IDs a faction is hostile to, with add and remove helpers that keep
 * each added ID once, and saves and loads it.
 */
using System.Collections.Generic;
using UnityEngine;

public class AICFactionController
{
	public List<int> AIPlayerIDsHostileTo = new List<int>();

	public AICFactionController()
	{
	}

	public void Load(SaveAICFactionController save)
	{
		// Saved IDs are remapped through NTSettings.GetLoadMappedOwnerID and appended to any IDs
		// already held.
		foreach (int i in save.AIPlayerIDsHostileTo)
			AIPlayerIDsHostileTo.Add(NTSettings.GetLoadMappedOwnerID(i));
	}

	public SaveAICFactionController Save()
	{
		// The save record gets this same list, not a copy.
		var data = new SaveAICFactionController()
		{
			AIPlayerIDsHostileTo = AIPlayerIDsHostileTo,
		};
		return data;
	}

	public void TryAddHostileIDs(List<int> ids)
	{
		foreach (int i in ids)
			TryAddHostileID(i);
	}

	public void TryAddHostileID(int id)
	{
		if (!AIPlayerIDsHostileTo.Contains(id))
			AIPlayerIDsHostileTo.Add(id);
	}

	public void TryRemoveHostileIDs(List<int> ids)
	{
		foreach (int i in ids)
			TryRemoveHostileID(i);
	}

	public void TryRemoveHostileID(int id)
	{
		AIPlayerIDsHostileTo.Remove(id);
	}

	public bool IsHostileTo(int aiPlayerID)
	{
		return AIPlayerIDsHostileTo.Contains(aiPlayerID);
	}
}
