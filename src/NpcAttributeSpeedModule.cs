/*
 * Pairs a speed span controller with an evaluator to drive one job's work speed. AddAttChange
 * accumulates attribute changes into a private Value that starts at 1. SetAttChange commits that
 * value as a timestamped sync entry and resets it to 1. UpdateController lets the span controller
 * check for a reset on each tick. UpdateProgressServer and UpdateProgressClient evaluate the
 * current speed and feed it to an NTProgressController, first re-initialising an unused evaluator
 * from the progress start time. Save and Load cover both sub-controllers but not the pending
 * Value.
 */
using UnityEngine;

public class NpcAttributeSpeedModule
{
	public void Load(SaveNpcAttributeSpeedModule save)
	{
		this.NpcAttributeSpeedSpanController.Load(save.SaveNpcAttributeSpeedSpanController);
		this.NpcAttributeSpeedSpanEvaluateController.Load(save.SaveNpcAttributeSpeedSpanEvaluateController);
	}

	public SaveNpcAttributeSpeedModule Save()
	{
		return new SaveNpcAttributeSpeedModule
		{
			SaveNpcAttributeSpeedSpanController = this.NpcAttributeSpeedSpanController.Save(),
			SaveNpcAttributeSpeedSpanEvaluateController = this.NpcAttributeSpeedSpanEvaluateController.Save()
		};
	}

	public void UpdateController(long timeStamp)
	{
		this.NpcAttributeSpeedSpanController.CheckReset(timeStamp);
	}

	public bool UpdateProgressServer(NTProgressController n, long timeStamp)
	{
		if (!this.NpcAttributeSpeedSpanEvaluateController.IsUsed)
		{
			this.NpcAttributeSpeedSpanEvaluateController.ReInit(n.TimeStampStart);
		}
		n.UpdateServer(timeStamp, this.EvaluateValue(timeStamp));
		return n.IsFinished();
	}

	public void UpdateProgressClient(NTProgressController n, long timeStamp)
	{
		// The client advances progress only while a worker is connected, whereas the server path
		// always advances it and reports whether it has finished.
		if (!n.IsWorkerConnected)
		{
			return;
		}
		if (!this.NpcAttributeSpeedSpanEvaluateController.IsUsed)
		{
			this.NpcAttributeSpeedSpanEvaluateController.ReInit(n.TimeStampStart);
		}
		n.UpdateClient(timeStamp, this.EvaluateValue(timeStamp));
	}

	private float EvaluateValue(long timeStamp)
	{
		this.NpcAttributeSpeedSpanEvaluateController.CheckReset(this.NpcAttributeSpeedSpanController, NTTimeManager.NTTimeGame);
		float result = this.NpcAttributeSpeedSpanEvaluateController.EvaluateSpeed(this.NpcAttributeSpeedSpanController, NTTimeManager.NTTimeGame);
		return result;
	}

	public void AddSpeedSyncEntry(long timeStamp, float multiplier)
	{
		this.NpcAttributeSpeedSpanController.AddSpeedSyncEntry(timeStamp, multiplier);
	}

	public void AddAttChange(float value)
	{
		this.Value += value;
	}

	public void SetAttChange(long timeStamp)
	{
		this.NpcAttributeSpeedSpanController.AddSpeedSyncEntry(timeStamp, this.Value);
		this.Value = 1f;
	}

	public void Clear()
	{
		this.NpcAttributeSpeedSpanEvaluateController.Clear();
	}

	public NpcAttributeSpeedSpanController NpcAttributeSpeedSpanController = new NpcAttributeSpeedSpanController();

	public NpcAttributeSpeedSpanEvaluateController NpcAttributeSpeedSpanEvaluateController = new NpcAttributeSpeedSpanEvaluateController();

	private float Value = 1f;
}
