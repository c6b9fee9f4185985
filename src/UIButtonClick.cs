/*
 * Handles an icon button that fires a serialized UnityEvent on pointer down, turns its border,
 * image and mark images white on hover and dims them again on exit. SetEnabled switches between
 * the dim colors and a disabled look that greys the border and sets a grayscale flag on per-button
 * material copies made by OwnMaterial. Each image reference is optional and is checked for null
 * before use. Because the component runs in edit mode, ticking Start in the inspector flips the
 * enabled state once through Update.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.EventSystems;

[ExecuteInEditMode]
public class UIButtonClick : MonoBehaviour, IPointerDownHandler, IPointerEnterHandler, IPointerExitHandler
{
    public static Color COLOR_DISABLED_BORDER = new Color(125.0f / 255.0f, 125.0f / 255.0f, 125.0f / 255.0f, 1.0f);
    public static Color COLOR_NHIGHLIGHT_BORDER = new Color(190.0f / 255.0f, 190.0f / 255.0f, 190.0f / 255.0f, 1.0f);
    public static Color COLOR_NHIGHLIGHT_IMAGE = new Color(220.0f / 255.0f, 220.0f / 255.0f, 220.0f / 255.0f, 1.0f);


    [SerializeField]
    Image imageBorder;
    [SerializeField]
    Image imageImage;
    [SerializeField]
    Image imageMark;

    Material imageImageMaterial;
    Material imageMarkMaterial;

    public bool Start;

    [System.Serializable]
    public class MyOwnEvent : UnityEvent { }

    [SerializeField]
    private MyOwnEvent myOwnEvent = new MyOwnEvent();

    public bool IsEnabled = true;

    /// <summary>
    /// Acts on press rather than release, and ignores input while disabled.
    /// </summary>
    public void OnPointerDown(PointerEventData eventData)
    {
        if (!IsEnabled)
        {
            return;
        }

        MyOwnEventTriggered();
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        if (!IsEnabled)
        {
            return;
        }

        if(imageBorder != null)
        {
            imageBorder.color = Color.white;
        }

        if (imageImage != null)
        {
            imageImage.color = Color.white;
        }

        if (imageMark != null)
        {
            imageMark.color = Color.white;
        }
    }

    /// <summary>
    /// Restores the non-highlighted colors, the same ones SetEnabled(true) applies.
    /// </summary>
    public void OnPointerExit(PointerEventData eventData)
    {
        if (!IsEnabled)
        {
            return;
        }

        if (imageBorder != null)
        {
            imageBorder.color = COLOR_NHIGHLIGHT_BORDER;
        }

        if (imageImage != null)
        {
            imageImage.color = COLOR_NHIGHLIGHT_IMAGE;
        }

        if (imageMark != null)
        {
            imageMark.color = COLOR_NHIGHLIGHT_IMAGE;
        }
    }

    /// <summary>
    /// Enabling restores the non-highlight tints and clears the grayscale flag; disabling greys
    /// only the border color and leaves the image and mark tints as they were.
    /// </summary>
    public void SetEnabled(bool isEnabled)
    {
        IsEnabled = isEnabled;
        
        if (isEnabled)
        {
            if (imageBorder != null)
            {
                imageBorder.color = COLOR_NHIGHLIGHT_BORDER;
            }

            if (imageImage != null)
            {
                imageImage.color = COLOR_NHIGHLIGHT_IMAGE;
            }

            if (imageImage != null)
            {
                // Writes to this button's own copy of the material, so other images are unaffected.
                OwnMaterial(imageImage, ref imageImageMaterial).SetInt("_IsGrayScale", 0);
            }

            if (imageMark != null)
            {
                imageMark.color = COLOR_NHIGHLIGHT_IMAGE;
            }

            if (imageMark != null)
            {
                OwnMaterial(imageMark, ref imageMarkMaterial).SetInt("_IsGrayScale", 0);
            }
        }
        else
        {
            if (imageBorder != null)
            {
                imageBorder.color = COLOR_DISABLED_BORDER;
            }

            if (imageImage != null)
            {
                OwnMaterial(imageImage, ref imageImageMaterial).SetInt("_IsGrayScale",1);
            }

            if (imageMark != null)
            {
                OwnMaterial(imageMark, ref imageMarkMaterial).SetInt("_IsGrayScale",1);
            }
        }
    }

    /// <summary>
    /// Copies the image's current material on first use, or again when the image has since been
    /// given a different material; otherwise it returns the cached copy, so repeated toggles do not
    /// allocate.
    /// </summary>
    private static Material OwnMaterial(Image image, ref Material own)
    {
        if (own == null || image.material != own)
        {
            own = new Material(image.material);
            image.material = own;
        }
        return own;
    }

    public MyOwnEvent onMyOwnEvent
    {
        get
        {
            return myOwnEvent;
        }
        set
        {
            myOwnEvent = value;
        }
    }
    public void MyOwnEventTriggered()
    {
        onMyOwnEvent.Invoke();
    }

    void Update()
    {
        if(!Start)
        {
            return;
        }

        // Cleared before SetEnabled so the toggle happens once for each time Start is set, not
        // every frame.
        Start = false;

        SetEnabled(!IsEnabled);
    }
}
