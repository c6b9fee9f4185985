/*
 * Binds the audio settings sliders to the stored volumes and lists the background-music tracks,
 * each row with a sound icon. Stored volumes are multiplied by 100 to give slider values. Each
 * slider action divides by 100, applies the volume, marks the settings for saving and plays a
 * click. The track list starts with a "none" row, followed by the tracks in the order AudioManager
 * returns them.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
public class UISettingsAudioPanelScript : MonoBehaviour
{
    [SerializeField] public UISlider SliderAudioMaster;
    [SerializeField] public TextMeshProUGUI TextAudioMaster;
    [SerializeField] public UISlider SliderAudioMusicMainMenu;
    [SerializeField] public TextMeshProUGUI TextAudioMusicMainMenu;
    [SerializeField] public UISlider SliderAudioEffects;
    [SerializeField] public TextMeshProUGUI TextAudioEffects;
    [SerializeField] public UISlider SliderAudioAmbient;
    [SerializeField] public TextMeshProUGUI TextAudioAmbient;
    [SerializeField] public UISlider SliderAudioMusicIngame;
    [SerializeField] public TextMeshProUGUI TextAudioMusicIngame;
    [SerializeField] private GameObject prefabBGMSlot;
    [SerializeField] private RectTransform parentBGMSlots;
    [SerializeField] private List<UISettingsAudioBGMSlotPanelScript> uiBGMSlots = new List<UISettingsAudioBGMSlotPanelScript>();
    public void Init()
    {
        // Example: a stored 0.75 puts the slider and its label at 75; labels truncate, so 0.456
        // shows 45.
        SliderAudioMaster.Slider.value = Settings.AUDIO_MASTER * 100;
        TextAudioMaster.text = "" + (int)SliderAudioMaster.Slider.value;
        SliderAudioMusicMainMenu.Slider.value = Settings.AUDIO_MUSIC * 100;
        TextAudioMusicMainMenu.text = "" + (int)SliderAudioMusicMainMenu.Slider.value;
        SliderAudioEffects.Slider.value = Settings.AUDIO_EFFECTS * 100;
        TextAudioEffects.text = "" + (int)SliderAudioEffects.Slider.value;
        SliderAudioAmbient.Slider.value = Settings.AUDIO_AMBIENT * 100;
        TextAudioAmbient.text = "" + (int)SliderAudioAmbient.Slider.value;
        SliderAudioMusicIngame.Slider.value = Settings.AUDIO_MUSIC_INGAME * 100;
        TextAudioMusicIngame.text = "" + (int)SliderAudioMusicIngame.Slider.value;
        AudioManager.ResetAllVolumes();
        // The rows must exist before the two calls below, which set the icon on every row.
        InitBGMSlots();
        TryUpdateFromIngameSoundVolume();
        SetAllBGMRunningFalse();
    }
    private void InitBGMSlots()
    {
        prefabBGMSlot.gameObject.SetActive(false);
        // The first row carries the key "none", which SetBGMRunning highlights when given null.
        UISettingsAudioBGMSlotPanelScript none = UITools.CreateAndLinkPanelPrefab(prefabBGMSlot, parentBGMSlots, uiBGMSlots);
        none.gameObject.SetActive(true);
        none.Key = "none";
        none.TextTitle.text = "None";
        List<TBgmInfo> l = AudioManager.GetTBgmInfosIndexSorted();
        foreach (TBgmInfo t in l)
        {
            UISettingsAudioBGMSlotPanelScript u = UITools.CreateAndLinkPanelPrefab(prefabBGMSlot, parentBGMSlots, uiBGMSlots);
            u.gameObject.SetActive(true);
            u.Key = t.Key;
            u.TextTitle.text = t.Title;
        }
    }
    public void SetAllBGMRunningFalse()
    {
        foreach (UISettingsAudioBGMSlotPanelScript s in uiBGMSlots)
        {
            s.SetSounImageOn(false);
        }
    }
    /// <summary>
    /// Shows the icon only on the row whose key matches t, or only on the "none" row when t is
    /// null, and hides every other row.
    /// </summary>
    public void SetBGMRunning(TBgmInfo t)
    {
        foreach (UISettingsAudioBGMSlotPanelScript s in uiBGMSlots)
        {
            if (t == null)
            {
                if (s.Key == "none")
                {
                    s.SetSounImageOn(true);
                }
                else
                {
                    s.SetSounImageOn(false);
                }
            }
            else
            {
                if (s.Key == t.Key)
                {
                    s.SetSounImageOn(true);
                }
                else
                {
                    s.SetSounImageOn(false);
                }
            }
        }
    }
    /// <summary>
    /// Starts true, so the first TryUpdateFromIngameSoundVolume changes sprites only when the
    /// in-game music volume is zero; a non-zero volume leaves the prefab's sprite.
    /// </summary>
    bool isBGMOn = true;
    public void TryUpdateFromIngameSoundVolume()
    {
        // Acts only when the on/off state flips, so the sprites are not reassigned on every call.
        bool value = (Settings.AUDIO_MUSIC_INGAME != 0);
        if (isBGMOn == value) { return; }
        isBGMOn = value;
        UpdateAllBGMSoundIcons(isBGMOn);
    }
    public void UpdateAllBGMSoundIcons(bool value)
    {
        foreach (UISettingsAudioBGMSlotPanelScript s in uiBGMSlots)
        {
            // Swaps the sprite only; whether the icon is shown at all is set separately by
            // SetSounImageOn.
            s.imageSound.sprite = value ? s.spriteSoundOn : s.spriteSoundOff;
        }
    }
    public void SliderActionAudioMaster()
    {
        // Converts the 0–100 slider value back to the stored scale, so 60 becomes 0.6.
        AudioManager.SetVolumeMaster(SliderAudioMaster.Slider.value / 100f);
        TextAudioMaster.text = "" + (int)SliderAudioMaster.Slider.value;
        SaveAndLoadManager.SetSaveInitToDo();
        AudioKeys.Play("aui_ui_slider00");
    }
    public void SliderActionAudioMusic()
    {
        AudioManager.SetVolumeMusic(SliderAudioMusicMainMenu.Slider.value / 100f);
        TextAudioMusicMainMenu.text = "" + (int)SliderAudioMusicMainMenu.Slider.value;
        SaveAndLoadManager.SetSaveInitToDo();
        AudioKeys.Play("aui_ui_slider00");
    }
    public void SliderActionAudioEffects()
    {
        AudioManager.SetVolumeEffects(SliderAudioEffects.Slider.value / 100f);
        TextAudioEffects.text = "" + (int)SliderAudioEffects.Slider.value;
        SaveAndLoadManager.SetSaveInitToDo();
        AudioKeys.Play("aui_ui_slider00");
    }
    public void SliderActionAudioAmnbient()
    {
        AudioManager.SetVolumeAmbient(SliderAudioAmbient.Slider.value / 100f);
        TextAudioAmbient.text = "" + (int)SliderAudioAmbient.Slider.value;
        SaveAndLoadManager.SetSaveInitToDo();
        AudioKeys.Play("aui_ui_slider00");
    }
    public void SliderActionAudioMusicInGame()
    {
        AudioManager.SetVolumeMusicInGame(SliderAudioMusicIngame.Slider.value / 100f);
        TextAudioMusicIngame.text = "" + (int)SliderAudioMusicIngame.Slider.value;
        SaveAndLoadManager.SetSaveInitToDo();
        AudioKeys.Play("aui_ui_slider00");
    }
}
