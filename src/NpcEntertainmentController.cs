/*
 * Wraps a cooldown timer for NPC entertainment that starts at 60*1000. Update advances it, and the
 * other methods pass its finished state and 0..1 value straight through. Save and Load persist
 * only the timer.
 */
using UnityEngine;

public class NpcEntertainmentController
{
	public Npc Npc;
	public NTTimerCoolDown NTTimerEntertainment = new NTTimerCoolDown(60*1000);
	public BuildComponent BuildComponentCheckLastUsed;

	public void Init(Npc npc) 
	{
		this.Npc = npc;
	} 
	
	public void Load(SaveNpcEntertainmentController save)
	{
		NTTimerEntertainment.Load(save.NTTimerEntertainment);
	} 
	
	public SaveNpcEntertainmentController Save()
	{
		SaveNpcEntertainmentController save = new SaveNpcEntertainmentController();
		save.NTTimerEntertainment = NTTimerEntertainment.Save();
		return save;
	}

	public void Update()
	{
		NTTimerEntertainment.Update();
	}
	/// <summary>
	/// Multiplies by 1000 and truncates, so 2.5 becomes 2500, on the same scale as the default.
	/// </summary>
	public void Reinit(float value)
	{
		NTTimerEntertainment.ReInit((long)(value * 1000));
	}
	public bool IsFinished()
	{
		return NTTimerEntertainment.IsFinished();
	}
	public float GetEntertainmentFactor01()
	{
		return NTTimerEntertainment.GetValue01();
	}
}
