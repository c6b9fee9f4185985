/*
 * Serializable pre-build foundation record adding one foundation flag.
 */
using System;

[Serializable]
public class SaveBuildComponentPreFoundation : SaveBuildComponentPre
{
	public bool IsFoundation;
}
