/*
 * Base record for animator snapshots. It keeps layer weights, parameter values and current states,
 * each in its own array of nested records.
 */
using System;

[Serializable]
public class SaveAnimationController
{
	[Serializable]
	public class SaveLayer
	{
		public int Index;
		public float Weight;
	}

	/// <summary>
	/// Records a state's layer, three hashes, name and normalized time.
	/// </summary>
	[Serializable]
	public class SaveState
	{
		public int Layer;
		public int Hash;
		public int Hash1;
		public int Hash2;
		public string Name;
		public float NormalizedTime;
	}

	[Serializable]
	public class SaveParameter
	{
		public string Name;
		public byte Type;
		public bool ValueBool;
		public float ValueFloat;
		public int ValueInt;
	}

	/// <summary>
	/// The arrays here do not use SaveLayerWeighter; SaveNpcAnimationController holds one as a
	/// field.
	/// </summary>
	[Serializable]
	public class SaveLayerWeighter
	{
		public int Layer;
		public float CurrentTransition;
		public bool IsUp;
		public float Speed;
	}

	/// <summary>
	/// All three arrays start empty, not null, so a record with no animator data can be looped over
	/// without a null check.
	/// </summary>
	public SaveAnimationController.SaveLayer[] SaveLayers = new SaveAnimationController.SaveLayer[0];
	public SaveAnimationController.SaveParameter[] SaveParameters = new SaveAnimationController.SaveParameter[0];
	public SaveAnimationController.SaveState[] SaveStates = new SaveAnimationController.SaveState[0];
}
