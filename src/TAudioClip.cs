/*
 * Pairs a Unity AudioClip with the key AudioManager registers it under.
 */
using UnityEngine;

public class TAudioClip
{
	public AudioClip AudioClip;
	public string Key;
}
