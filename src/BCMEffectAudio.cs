/*
 * Plays the first clip of its PSIAudioInfo on a registered audio source while the effect is in
 * use, and stops it otherwise. Init must run before playback: it converts the info's keys, hands
 * the info to the source and registers the source with AudioManager, and DestroyAll unregisters
 * it. In SAVE state the playback position is saved, and on Load the clip resumes from that time.
 */
using System;
using System.Xml.Serialization;
using UnityEngine;

public class BCMEffectAudio : BCMEffectBase
{
    [SerializeField]
    public TYPE Type;
    public enum TYPE
    {
        SINGLE,
        LOOP
    }

    /// <summary>
    /// NULL means only the in-use flag is saved. SAVE means the source's current time is also
    /// saved, and playback resumes there on Load.
    /// </summary>
    [SerializeField]
    public SL_SATTE SLState;
    public enum SL_SATTE
    {
        NULL,
        SAVE
    }

    [SerializeField]
    public PSIAudioInfo PSIAudioInfo;
    [SerializeField]
    public TAudioSource TAudioSource;
    [SerializeField]
    public Vector2 pitches;
    [SerializeField]
    public Vector2 volumes;


    public BCMEffectAudio() : base()
    {
        this.PSIAudioInfo = new PSIAudioInfo();
        this.pitches = new Vector2(1.185f, 1.250f);
        this.volumes = new Vector2(0.75f, 0.85f);
    }

    #region Init
    public override void Init(BCM bcm)
    {
        base.Init(bcm);
        this.PSIAudioInfo.ConvertKeys();
        this.TAudioSource.PSIAudioInfo = this.PSIAudioInfo;
        AudioManager.RegisterTAudioSource(TAudioSource);
    }

    #endregion Init
    #region Load and Save

    public void Load(SaveBCMEffectAudio save)
    {
        this.SLState = save.SLState;
        if (save.IsInUse && this.SLState == SL_SATTE.SAVE)
        {
            AudioManager.PlayTAudioClipOnTAudioSource(
                this.TAudioSource,
                PSIAudioInfo.TAudioClips[0], this.PSIAudioInfo, this.transform.position, save.TimeAudio);
        }
    }

    public SaveBCMEffectAudio Save()
    {
        SaveBCMEffectAudio save = new SaveBCMEffectAudio()
        {
            SLState = this.SLState,
            IsInUse = this.IsInUse
        };
        if (this.IsInUse && this.SLState == SL_SATTE.SAVE)
        {
            save.TimeAudio = this.TAudioSource.AudioSource.time;
        }
        return save;
    }
    #endregion Load and Save
    #region Update

    /// <summary>
    /// Each call with true starts the first clip from time 0.
    /// </summary>
    public override void SetInUse(bool isInUse)
    {
        base.SetInUse(isInUse);
        if (IsInUse)
        {
            AudioManager.PlayTAudioClipOnTAudioSource(
                this.TAudioSource,
                PSIAudioInfo.TAudioClips[0], PSIAudioInfo, this.transform.position, 0f);
        }
        else
        {
            this.TAudioSource.Stop();
        }
    }

    /// <summary>
    /// A speed of exactly 1 applies the x components of pitches and volumes, and any speed above 1
    /// applies the y components; the defaults are 1.185/0.75 and 1.25/0.85. Speeds below 1 leave
    /// the source unchanged. The volume is written to both the info and the source.
    /// </summary>
    public override void SetSpeed(float speed)
    {
        base.SetSpeed(speed);
        if (speed == 1f)
        {
            TAudioSource.PSIAudioInfo.Volume = this.volumes.x;
            TAudioSource.AudioSource.pitch = this.pitches.x;
            TAudioSource.AudioSource.volume = this.volumes.x;
        }
        else if (speed > 1f)
        {
            TAudioSource.PSIAudioInfo.Volume = this.volumes.y;
            TAudioSource.AudioSource.pitch = this.pitches.y;
            TAudioSource.AudioSource.volume = this.volumes.y;
        }
    }

    #endregion Update
    #region Destroy

    public override void DestroyAll()
    {
        base.DestroyAll();
        AudioManager.UnRegisterTAudioSource(TAudioSource);
    }

    #endregion Destroy
}
