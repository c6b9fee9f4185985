/*
 * A keyed sound-effect entry whose PSIAudioInfo holds the candidate clips and the playback
 * settings.
 */
using UnityEngine;

public class TSfxInfo
{
	public PSIAudioInfo PSIAudioInfo = new PSIAudioInfo();
	public string Key;
}
