/*
 * Stores one AI dialog entry: target player ID, three remember flags, a key and an event ID.
 */
using System;

[Serializable]
public class SaveAIDialogController
{
	public int AIPlayerIDTarget;

	public bool IsRem;

	public bool IsRemName;

	public bool IsRemColony;

	/// <summary>
	/// A new instance holds the four-letter string "null" here, not a null reference.
	/// </summary>
	public string Key = "null";

	/// <summary>
	/// Defaults to -1 rather than 0.
	/// </summary>
	public int EventID = -1;
}
