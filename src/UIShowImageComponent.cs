/*
 * Shows a sprite scaled to a fixed width, keeping the texture's aspect ratio.
 */
using UnityEngine;
using UnityEngine.UI;
public class UIShowImageComponent : UIShowComponentBase
{
    [SerializeField]
    private RectTransform rectTransform;
    [SerializeField]
    private Image image;

    public void ReInitX(Sprite sprite, float maxLength)
    {
        image.sprite = sprite;
        // A 200x100 texture with maxLength 50 gives a scale of 0.25 and a size of 50x25.
        float scaleFactor = maxLength / sprite.texture.width;
        rectTransform.sizeDelta = new Vector2(maxLength, sprite.texture.height * scaleFactor);
    }
}
