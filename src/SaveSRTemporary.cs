/*
 * Temporary SR that adds only an RSValue to the base.
 */
using System;

[Serializable]
public class SaveSRTemporary : SaveSRBase
{
	public int RSValue;
}
