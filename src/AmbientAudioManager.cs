/*
 * Holds three ambient sound channels (wind, forest by day, forest by night) and silences them on
 * Init and DestroyAll. AmbientAudioInfo wraps one AudioSource. Its final volume is the product of
 * three values: the serialized per-channel Volume, the outside factor passed to SetVolume, and the
 * global ambient level from AudioManager.GetAmbientVolume. That product is only recomputed when
 * SetVolume or ResetVolume runs, so the source volume does not follow later changes to the global
 * level until ResetVolume is called again.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public class AmbientAudioManager : MonoBehaviour
{
    public static float FOREST_NEARNESS = 1.0f;

    [SerializeField]
    public AmbientAudioInfo AmbientAudioInfoWind;
    [SerializeField]
    public AmbientAudioInfo AmbientAudioInfoForestDay;
    [SerializeField]
    public AmbientAudioInfo AmbientAudioInfoForestNight;

    public void Init(Weather weatherPrev, Weather weatherNext)
    {
        // Clips are assigned first. The SetVolume calls below then recompute each source from an
        // outside factor of zero, so every channel ends silent whatever its serialized Volume is.
        AmbientAudioInfoWind.Init();
        AmbientAudioInfoForestDay.Init();
        AmbientAudioInfoForestNight.Init();

        AmbientAudioInfoWind.SetVolume(0.0f);
        AmbientAudioInfoForestDay.SetVolume(0.0f);
        AmbientAudioInfoForestNight.SetVolume(0.0f);
    }


    public void SetNewWeather(Weather weatherPrev, Weather weatherNext)
    {

    }

    public void Load(Weather weatherPrev, Weather weatherNext)
    {
        
    }

    public void UpdateAmbientAudioManager(float time, float factor)
    {
        UpdateValues(time, factor);
    }
    public void UpdateValues(float time, float factor)
    {
        
    }
    public void SetAllSpeeds(float speed)
    {
        
    }

    public void DestroyAll()
    {
        AmbientAudioInfoWind.SetVolume(0.0f);
        AmbientAudioInfoForestDay.SetVolume(0.0f);
        AmbientAudioInfoForestNight.SetVolume(0.0f);
    }

    public static void ResetFromAudioManager()
    {
    }


    public static void LateUpdateFromPlayer(Player player)
    {
    }
}





[Serializable]
public class AmbientAudioInfo
{
    [SerializeField]
    private AudioSource AudioSource;
    [SerializeField]
    public AudioClip AudioClip;

    [SerializeField]
    public float Volume = 0.65f;

    /// <summary>
    /// Factor last passed to SetVolume. It starts at 1, so a ResetVolume before any SetVolume gives
    /// Volume times the global ambient level.
    /// </summary>
    private float OutSideVolume = 1.0f;

    public void Init()
    {
        // The source gets the serialized clip but stays at volume zero until SetVolume or
        // ResetVolume computes a real level.
        AudioSource.clip = AudioClip;
        AudioSource.volume = 0.0f;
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

    public void SetVolume(float value)
    {
        OutSideVolume = value;

        ResetVolume();
    }

    public void ResetVolume()
    {
        // Example: Volume 0.65, outside factor 1 and ambient level 0.5 give 0.65 * 1 * 0.5 =
        // 0.325. An outside factor of 0 mutes the channel whatever the other two are.
        AudioSource.volume = Volume * OutSideVolume * AudioManager.GetAmbientVolume();
    }
}
