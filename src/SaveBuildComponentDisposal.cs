/*
 * Serializable disposal consumer state: an active flag, a list of slots that each hold an item
 * unit and decay state, and a list of per-item info records.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class SaveBuildComponentDisposal : SaveBuildComponentConsumer
{
	public bool IsActive;

	public List<SaveBuildComponentDisposal.SaveDisposalSlot> DisposalSlots = new List<SaveBuildComponentDisposal.SaveDisposalSlot>();

	public List<SaveBuildComponentDisposal.SaveDisposalItemInfo> DisposalItemInfos = new List<SaveBuildComponentDisposal.SaveDisposalItemInfo>();

	[Serializable]
	public class SaveDisposalSlot
	{
		public bool IsActive;

		public SaveItemUnitResource ItemUnitResource = new SaveItemUnitResource();

		public SaveItemDecayController ItemDecayController = new SaveItemDecayController();
	}

	/// <summary>
	/// Per-item record: item ID, validity flag and one float value.
	/// </summary>
	[Serializable]
	public class SaveDisposalItemInfo
	{
		public int Item;

		public bool IsValid;

		public float UnderSecondValue;
	}
}
