/*
 * Mark image that switches among on, off and mixed sprites.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIButtonWithMark : MonoBehaviour
{
    [SerializeField]
    public Sprite SpriteOn;

    [SerializeField]
    public Sprite SpriteOff;

    [SerializeField]
    public Sprite SpriteMixed;

    [SerializeField]
    public Image ImageMark;

    /// <summary>
    /// Only toggles visibility and keeps the current sprite.
    /// </summary>
    public void SetOnOffOnlySprite(bool isOn)
    {
        ImageMark.enabled = isOn;
    }

    public void SetOnOff(bool isOn)
    {
        ImageMark.sprite = isOn ? this.SpriteOn : this.SpriteOff;
        // A null sprite hides the mark instead of drawing an empty image.
        ImageMark.enabled = ImageMark.sprite != null;
    }

    public void SetMixed()
    {
        ImageMark.sprite = this.SpriteMixed;
        ImageMark.enabled = ImageMark.sprite != null;
    }


}
