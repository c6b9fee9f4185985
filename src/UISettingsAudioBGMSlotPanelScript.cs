/*
 * Holds the parts of one background-music row in the audio settings list: Key names the row's
 * track, and SetSounImageOn shows or hides its sound icon.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
public class UISettingsAudioBGMSlotPanelScript : MonoBehaviour
{
    [SerializeField] public Image imagePanel;
    [SerializeField] public TextMeshProUGUI TextTitle;
    [SerializeField] public Image imageSound;
    public string Key;
    [SerializeField] public Sprite spriteSoundOn;
    [SerializeField] public Sprite spriteSoundOff;
    public void SetSounImageOn(bool value)
    {
        imageSound.enabled = value;
    }
}
