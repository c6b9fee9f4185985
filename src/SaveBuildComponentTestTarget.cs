/*
 * Serializable test target whose two strings start as the text "null", not a null reference.
 */
using System;

[Serializable]
public class SaveBuildComponentTestTarget : SaveBuildComponent
{
	public string MaterialType = "null";

	public string Type = "null";
}
