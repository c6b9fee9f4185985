/*
 * Serializable scanner consumer state: a speed want-int, left null on creation, and a nested scan
 * record holding radii, timings, a value and an active flag.
 */
using System;

[Serializable]
public class SaveBuildComponentResourceScanner : SaveBuildComponentConsumer
{
	public SaveWantInt SaveWantIntSpeed;

	public SaveBuildComponentResourceScanner.SaveResourceScanControllerX SaveResourceScanController = new SaveBuildComponentResourceScanner.SaveResourceScanControllerX();

	[Serializable]
	public class SaveResourceScanControllerX
	{
		public int MaxRadius;

		public int CurrentRadius;

		public float TimeRequiredGeneral;

		public float TimeRequiredCurrent;

		public long TimeStampStart;

		public float Value;

		public bool IsActive;
	}
}
