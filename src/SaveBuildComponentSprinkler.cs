/*
 * Serializable sprinkler state: a fertilizer load controller and a nested record with a byte
 * state, start timestamp, rotation, day time, rounds and its own load controller.
 */
using System;

[Serializable]
public class SaveBuildComponentSprinkler : SaveBuildComponent
{
	public SaveNTLoadController NTLoadControllerFertilizer = new SaveNTLoadController();

	public SaveBuildComponentSprinkler.SaveSprinklerControllerI SaveSprinklerController = new SaveBuildComponentSprinkler.SaveSprinklerControllerI();

	[Serializable]
	public class SaveSprinklerControllerI
	{
		public byte State;

		public long TimeStampStart;

		public float CurrentYRotation;

		public int SprinkleDayTime;

		/// <summary>
		/// Starts at 3 on a new instance.
		/// </summary>
		public int Rounds = 3;

		public SaveNTLoadController NTLoadControllerSprinkler = new SaveNTLoadController();
	}
}
