/*
 * Keeps the set of build components an AI controller targets, with a maximum and current
 * destruction value, and moves that state to and from a save record. Load turns saved identity IDs
 * back into components. Save writes IDs only for components that BMF.IsBCDestroyed reports as
 * standing, so destroyed targets are gone after a reload.
 */
using System.Collections.Generic;
using UnityEngine;

public class AICAttackTargetsController
{
	public float DestructionValueMax;
	public float DestructionValueCurrent;

	public HashSet<BuildComponent> BuildComponents = new HashSet<BuildComponent>();

	public NTTimerCoolDown NTTimerRecheck = new NTTimerCoolDown(20000);

	public AICAttackTargetsController()
	{
	}

	public void Load(SaveAICAttackTargetsController save)
	{
		DestructionValueMax = save.DestructionValueMax;
		DestructionValueCurrent = save.DestructionValueCurrent;
		foreach (int i in save.BuildComponentIDs)
		{
			BuildComponents.Add(NTIdentityManager.GetObjectAs<BuildComponent>(i));
		}
	}

	public SaveAICAttackTargetsController Save()
	{
		var data = new SaveAICAttackTargetsController()
		{
			DestructionValueMax = DestructionValueMax,
			DestructionValueCurrent = DestructionValueCurrent,
		};
		foreach (BuildComponent c in BuildComponents)
		{
			if (!BMF.IsBCDestroyed(c))
			{
				data.BuildComponentIDs.Add(c.NTIdentity.ID);
			}
		}
		return data;
	}

	public void Clear()
	{
		BuildComponents.Clear();
	}

	public void AddBuildComponent(BuildComponent b)
	{
		BuildComponents.Add(b);
	}

	public void emove(BuildComponent b)
	{
		BuildComponents.Remove(b);
	}

	public List<BuildComponent> GetBuildComponentList()
	{
		// A copy, so callers can iterate it while the set itself is changed.
		var l = new List<BuildComponent>(BuildComponents);
		return l;
	}

	/// <summary>
	/// True when every tracked component is destroyed, and also when the set is empty.
	/// </summary>
	public bool IsAllDestroyed()
	{
		foreach (BuildComponent b in BuildComponents)
		{
			if (!BMF.IsBCDestroyed(b))
			{
				return false;
			}
		}

		return true;
	}
}
