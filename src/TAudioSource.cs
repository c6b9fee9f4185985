/*
 * Wraps a Unity AudioSource with pool state: ReInitAndPlay sets IsInUse, and ForceStop or
 * UpdateTAudioSource clears it once playback ends. IsFinished, its inverse, is how AudioManager
 * finds free slots.
 */
using UnityEngine;

public class TAudioSource : MonoBehaviour
{
	[SerializeField]
	public AudioSource AudioSource;
	public int ID;
	public bool IsInUse;
	public bool IsReactingToSpeed;
	public TAudioClip TAudioClip;
	public PSIAudioInfo PSIAudioInfo;
	public bool IsMusic;
	public bool IsStopped;
	public float TimeLastUpdated;

	public void Clear()
	{
	}
	public void UpdateTAudioSource()
	{
		if (!this.IsInUse)
		{
			return;
		}
		this.IsInUse = !this.CheckFinished();
	}
	private bool CheckFinished()
	{
		bool result;
		if (this.IsReactingToSpeed)
		{
			// A speed-reacting source that is paused while the game is stopped is not finished, so
			// it keeps its slot.
			result = (!this.AudioSource.isPlaying && NTTimeManager.CurrentSpeedMode != NTTimeManager.SPEEDMODE.STOP);
		}
		else
		{
			result = !this.AudioSource.isPlaying;
		}
		return result;
	}
	public void ReInitAndPlay()
	{
		this.Play();
		this.IsInUse = true;
		this.IsStopped = false;
	}
	public void Play()
	{
		this.AudioSource.Play();
	}
	public void Pause()
	{
		this.AudioSource.Pause();
	}
	public void Stop()
	{
		// Stop keeps IsInUse, so the slot is freed only by a later update.
		this.AudioSource.Stop();
		this.IsStopped = true;
	}
	public void ForceStop()
	{
		this.AudioSource.Stop();
		this.IsStopped = true;
		this.IsInUse = false;
	}
	public bool IsFinished()
	{
		return !this.IsInUse;
	}
}
