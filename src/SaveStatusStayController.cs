using System;

/// <summary>
/// The stay type and the bed slot used for it.
/// </summary>
[Serializable]
public class SaveStatusStayController
{
	public StatusStayController.STAY_TYPE StayType;
	public SaveBedNpcSlot SaveBedNpcSlot = new SaveBedNpcSlot();
}
