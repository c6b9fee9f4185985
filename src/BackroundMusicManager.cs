/*
 * Plays background music as tracks that take turns with silent gaps, crossfading between two audio
 * sources. Once a scene is loaded, UpdateValues first runs UpdateTrack, which decides when to
 * change and calls SwitchTrack to load the next track onto the idle source. It then runs
 * UpdateScheduler, which sets both volumes from the TRACKLINE state and settles that state when
 * the fade timer runs out. Each MusicAudioInfo multiplies its track's own volume, the crossfade
 * weight and the global music volume. DestroyAll puts everything back to a silent TRACK0 start.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BackroundMusicManager : MonoBehaviour
{
    /// <summary>
    /// Two resting states and two fading states; TO_TRACK1 fades source 0 out and source 1 in, and
    /// TO_TRACK0 does the reverse.
    /// </summary>
    public enum TRACKLINE
    {
        TRACK0,
        TO_TRACK1,
        TRACK1,
        TO_TRACK0,
    }

    [SerializeField]
    public MusicAudioInfo BGMAudioTrackMusic0;
    [SerializeField]
    public MusicAudioInfo BGMAudioTrackMusic1;

    private TBgmInfo TBgmInfoCurrent;
    public TRACKLINE TrackLine;

    /// <summary>
    /// Range passed to TRandom.Range for the length of a silent gap between tracks.
    /// </summary>
    public Vector2 TimeNoMusic = new Vector2(10, 20);
    /// <summary>
    /// Counts down to the next switch; its first expiry picks a track, since wasNoMusic begins
    /// false.
    /// </summary>
    public SyncTimerCoolDown SyncTimerNextTrack = new SyncTimerCoolDown(.1f);
    /// <summary>
    /// When set, the next expiry fades to silence instead of to a new track, so music and silence
    /// take turns.
    /// </summary>
    private bool wasNoMusic = false;
    /// <summary>
    /// Fade timer, re-armed with the fade length by each SwitchTrack and read by UpdateScheduler.
    /// </summary>
    private SyncTimerCoolDown syncTimerCDTwitchTrack = new SyncTimerCoolDown(5);


    public void Init()
    {
    }

    public void Load(SaveBackgroundAudioManager save)
    {

    }

    public SaveBackgroundAudioManager Save()
    {
        SaveBackgroundAudioManager save = new SaveBackgroundAudioManager();

        return save;
    }

    public void SetNewWeather(Weather weatherPrev, Weather weatherNext)
    {
        
    }

    public void StartOnGameStarts()
    {

    }

    public void UpdateAmbientAudioManager(float time, float factor)
    {
        UpdateValues(time, factor);
    }


    public void UpdateValues(float time, float factor)
    {
        // Nothing changes before a scene is loaded, so the timers and volumes stay where they are.
        if (!NTSettings.IS_SCENE_LOADED)
        {
            return;
        }
        UpdateTrack();
        UpdateScheduler();
    }

    private void UpdateTrack()
    {
        SyncTimerNextTrack.UpdateAsync();
        if (SyncTimerNextTrack.CheckWithReset())
        {
            // Silence is a switch to null: the idle source is cleared and faded in while the
            // playing one fades out.
            if (wasNoMusic)
            {
                SwitchTrack(null, 5);
                SyncTimerNextTrack.ReInit(TRandom.Range(TimeNoMusic));
                wasNoMusic = false;
            }
            else
            {
                TBgmInfo t = GetTBgmInfo();
                SwitchTrack(t, 5);
                // The timer is re-armed with the clip length minus 7, e.g. 173 for a 180-second
                // clip, so the fade away starts ahead of the clip's end.
                SyncTimerNextTrack.ReInit(t.TAudioClip.AudioClip.length - 7);
                wasNoMusic = true;
            }
        }
    }

    /// <summary>
    /// An index of -1, or one GetTBgmInfoByIndex cannot find, plays a random track; the flag is set
    /// so a silent gap follows this track.
    /// </summary>
    public void SwitchTrackByCommand(int index = -1)
    {
        TBgmInfo t = index == -1 ? GetTBgmInfo() : GetTBgmInfoByIndex(index);
        SwitchTrack(t, 5);
        SyncTimerNextTrack.ReInit(t.TAudioClip.AudioClip.length - 7);
        wasNoMusic = true;
    }

    private void SwitchTrack(TBgmInfo t, float time)
    {
        
        // The fade timer restarts even when a fade is already running.
        syncTimerCDTwitchTrack.ReInit(time);
        // The new track always goes onto the source that is fading in or silent; calling this
        // mid-fade toward track 1 replaces track 1's clip and restarts that fade.
        if (TrackLine == TRACKLINE.TRACK0 || TrackLine == TRACKLINE.TO_TRACK1)
        {
            BGMAudioTrackMusic1.ReInit(t);
            BGMAudioTrackMusic1.Play();
            TrackLine = TRACKLINE.TO_TRACK1;
            // The settings panel is told of the new track, which is null for a silent gap.
            MainManager.UIManager.UITopMainPanelScript.UITopSettingsPanelScript.UISettingsAudioPanelScript.SetBGMRunning(t);
        }
        else if(TrackLine == TRACKLINE.TRACK1 || TrackLine == TRACKLINE.TO_TRACK0)
        {
            BGMAudioTrackMusic0.ReInit(t);
            BGMAudioTrackMusic0.Play();
            TrackLine = TRACKLINE.TO_TRACK0;
            MainManager.UIManager.UITopMainPanelScript.UITopSettingsPanelScript.UISettingsAudioPanelScript.SetBGMRunning(t);
        }
    }
    private void UpdateScheduler()
    {
        if (!NTSettings.IS_SCENE_LOADED)
        {
            return;
        }
        // Resting states pin the volumes to 1 and 0 on each call, while fading states set
        // complementary volumes that always sum to 1. At a timer value of 0.3 during TO_TRACK1,
        // source 0 is at 0.7 and source 1 at 0.3.
        if (TrackLine == TRACKLINE.TRACK0)
        {
            BGMAudioTrackMusic0.SetVolume(1);
            BGMAudioTrackMusic1.SetVolume(0);
        }
        else if(TrackLine == TRACKLINE.TO_TRACK1)
        {
            syncTimerCDTwitchTrack.UpdateAsync();
            BGMAudioTrackMusic0.SetVolume(1- syncTimerCDTwitchTrack.GetValue01());
            BGMAudioTrackMusic1.SetVolume(syncTimerCDTwitchTrack.GetValue01());
            // Once the fade timer reports done, the state settles and the timer is reset for the
            // next fade.
            if (syncTimerCDTwitchTrack.CheckWithReset())
            {
                TrackLine = TRACKLINE.TRACK1;
            }
        }
        else if(TrackLine == TRACKLINE.TRACK1)
        {
            BGMAudioTrackMusic0.SetVolume(0);
            BGMAudioTrackMusic1.SetVolume(1);
        }
        else if (TrackLine == TRACKLINE.TO_TRACK0)
        {
            syncTimerCDTwitchTrack.UpdateAsync();
            BGMAudioTrackMusic0.SetVolume(syncTimerCDTwitchTrack.GetValue01());
            BGMAudioTrackMusic1.SetVolume(1- syncTimerCDTwitchTrack.GetValue01());
            if (syncTimerCDTwitchTrack.CheckWithReset())
            {
                TrackLine = TRACKLINE.TRACK0;
            }
        }
    }

    private TBgmInfo GetTBgmInfo()
    {
        // Values are copied out of AudioManager.TBgmInfos into a list so one can be picked with
        // TRandom.GetRandomValueOfList.
        List<TBgmInfo> allValues = new List<TBgmInfo>();
        foreach (KeyValuePair<string, TBgmInfo> kvp in AudioManager.TBgmInfos)
        {
            allValues.Add(kvp.Value);
        }
        return TRandom.GetRandomValueOfList(allValues);
    }

    /// <summary>
    /// Walks the collection's enumeration order to the index'th entry; a negative or too large
    /// index leaves t null and falls back to a random track.
    /// </summary>
    private TBgmInfo GetTBgmInfoByIndex(int index)
    {
        TBgmInfo t = null;
        int count = 0;
        foreach (KeyValuePair<string, TBgmInfo> kvp in AudioManager.TBgmInfos)
        {
            if(count == index)
            {
                t = kvp.Value;
                break;
            }
            count++;
        }
        if(t == null)
        {
            return GetTBgmInfo();
        }

        return t;
    }

    public void SetAllSpeeds(float speed)
    {

    }

    public void DestroyAll()
    {
        // Both sources are cleared, paused and muted, and the state returns to TRACK0, so the next
        // track loads onto source 1.
        syncTimerCDTwitchTrack.SetMin();
        TrackLine = TRACKLINE.TRACK0;
        BGMAudioTrackMusic0.ReInit(null);
        BGMAudioTrackMusic0.Pause();
        BGMAudioTrackMusic0.SetVolume(0);
        BGMAudioTrackMusic1.ReInit(null);
        BGMAudioTrackMusic1.Pause();
        BGMAudioTrackMusic1.SetVolume(0);

        // The next-track timer is re-armed with the same 0.1 it starts with, and wasNoMusic is
        // cleared so its expiry picks a track rather than a silent gap.
        SyncTimerNextTrack.ReInit(.1f);
        SyncTimerNextTrack.SetMin();
        wasNoMusic = false;
    }

    /// <summary>
    /// Recomputes both source volumes from the current music setting without touching the fade
    /// state; it reaches the instance through MainManager.WeatherManager.
    /// </summary>
    public static void ResetFromAudioManager()
    {
        MainManager.WeatherManager.BackroundMusicManager.BGMAudioTrackMusic0.ResetVolume();
        MainManager.WeatherManager.BackroundMusicManager.BGMAudioTrackMusic1.ResetVolume();
    }
}

/// <summary>
/// Wraps one AudioSource, whose output volume is the track's own Volume times the crossfade weight
/// OutSideVolume times the global music volume.
/// </summary>
[System.Serializable]
public class MusicAudioInfo
{
    [SerializeField]
    private AudioSource AudioSource;
    public TBgmInfo CurrentTBGM;
    private float Volume;
    private float OutSideVolume = 1;

    /// <summary>
    /// The source is muted on load, and its volume only returns with the next SetVolume or
    /// ResetVolume, which UpdateScheduler calls. A null track clears the clip and zeros the track
    /// volume.
    /// </summary>
    public void ReInit(TBgmInfo t)
    {
        CurrentTBGM = t;
        if(t == null)
        {
            AudioSource.clip = null;
            AudioSource.volume = 0;
            Volume = 0;
        }
        else
        {
            AudioSource.clip = CurrentTBGM.TAudioClip.AudioClip;
            AudioSource.volume = 0;
            Volume = CurrentTBGM.Volume;
        }

    }

    public void Pause()
    {
        AudioSource.Pause();
    }

    public void Play()
    {
        AudioSource.Play();
    }

    public bool IsPlaying()
    {
        return AudioSource.isPlaying;
    }

    /// <summary>
    /// True whenever the source is not playing, which includes a paused source.
    /// </summary>
    public bool IsFinished()
    {
        return !AudioSource.isPlaying;
    }

    public void SetVolume(float value)
    {
        OutSideVolume = value;
        ResetVolume();
    }

    public void ResetVolume()
    {
        // Example: a track volume of 0.8, a crossfade weight of 0.5 and a music volume of 0.6 give
        // 0.24.
        AudioSource.volume = Volume * OutSideVolume * AudioManager.GetMusicInGameVolume();
    }
}
