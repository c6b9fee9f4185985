/*
 * Shared UI helpers: a title/value text pair that skips repeated values, generic helpers that
 * clone a panel under a parent and register it in a list or dictionary, item icon painting,
 * enabled/disabled colouring for borders, texts and marks, a scroll-view resize and a double-click
 * detector.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public static class UITools
{
    [Serializable]
    public class UITextUnit
    {
        [SerializeField] private TextMeshProUGUI textTitle;
        [SerializeField] private TextMeshProUGUI textValue;

        /// <summary>
        /// The last number written, so SetValue can return early on an unchanged value.
        /// </summary>
        int lastValue;

        public void Init(string title, int value = 0)
        {
            if (textTitle != null)
            {
                this.textTitle.text = title;
            }

            if (textValue != null)
            {
                this.textValue.text = value + string.Empty;
            }

            lastValue = value;
        }
        public void SetValue(int value)
        {
            if (lastValue == value)
            {
                return;
            }

            lastValue = value;

            if (textValue != null)
            {
                this.textValue.text = value + string.Empty;
            }

        }

        public void SetText(string text)
        {
            // Writes free text without updating lastValue, so a later SetValue with the cached
            // number returns early and this text stays.
            this.textValue.text = text;
        }
    }

    public static T CreateAndLinkPanelPrefab<T>(GameObject prefab, Transform parent, List<T> ts) where T : MonoBehaviour
    {
        // SetParent with false keeps the prefab's local position, rotation and scale under the new
        // parent rather than its world placement; GetComponent searches only the clone's root, so
        // T must sit there.
        GameObject gameObject = GameObject.Instantiate(prefab);

        gameObject.transform.SetParent(parent, false);

        T t = gameObject.GetComponent<T>();

        // A null list only skips registration; the component is still returned.
        if (ts != null)
        {
            ts.Add(t);
        }

        return t;
    }
    public static void DestroyAndUnlinkPanel<T>(T t, List<T> ts) where T : MonoBehaviour
    {
        // The entry is removed from the list first, and Destroy then removes the object at the end
        // of the frame.
        ts.Remove(t);

        GameObject.Destroy(t.gameObject);
    }

    public static T CreateAndLinkPanelPrefabToDict<T, I>(T t, I i, Transform parent, Dictionary<I, T> dict) where T : MonoBehaviour
    {
        // The object carrying t serves as the template. Dictionary.Add throws on an existing key,
        // and at that point the clone has already been created and parented.
        GameObject gameObject = GameObject.Instantiate(t.gameObject);

        gameObject.transform.SetParent(parent, false);

        T result = gameObject.GetComponent<T>();

        dict.Add(i, result);

        return result;
    }


    public static void CreateItemImage(Item item, ref Image i0, ref Image i1)
    {
        // No item resets both tints to white and leaves sprites and enabled flags as they were.
        if (item == null)
        {
            i0.color = Color.white;
            i1.color = Color.white;

            return;
        }
        if (item is ItemBuildComponent)
        {
            ItemBuildComponent buildComponent = (ItemBuildComponent)item;

            // Build components with at least one material show material icons, with the second
            // only for exactly two materials, both tinted by BuildWallManager; UsedMaterials 1
            // shows i0 alone. Every other item shows its own sprite.
            if (buildComponent.PSIBuildMaterial.UsedMaterials >= 1)
            {
                i0.sprite = buildComponent.PSIBuildMaterial.SpriteIconMat0;
                i1.sprite = buildComponent.PSIBuildMaterial.SpriteIconMat1;
                i1.enabled = buildComponent.PSIBuildMaterial.UsedMaterials == 2;

                i0.color = BuildWallManager.GetMaterialColorOfItemBuildComponent0(buildComponent);
                i1.color = BuildWallManager.GetMaterialColorOfItemBuildComponent1(buildComponent);
            }
            else
            {
                i0.sprite = buildComponent.PSIItem.ItemSprite;
                i1.enabled = false;
                i0.color = BuildWallManager.GetMaterialColorOfItemBuildComponent0(buildComponent);
                i1.color = Color.white;
            }
        }
        else
        {
            i0.sprite = item.PSIItem.ItemSprite;
            i1.enabled = false;
            i0.color = Color.white;
            i1.color = Color.white;
        }
    }
    public static void CreateItemImage(Item item, ref Image i0)
    {
        // A null item leaves the image untouched.
        if (item == null)
        {
            return;
        }

        i0.sprite = item.PSIItem.ItemSprite;
    }

    public static void SetImagePanelBorderBXEnabled(Image image, bool isEnabled)
    {
        // Each of these setters ignores null and picks between an enabled and a disabled colour
        // constant.
        if (image == null)
        {
            return;
        }
        image.color = isEnabled ? MainManager.Constants.COLOR_PANEL_DEFAULT_40 : MainManager.Constants.COLOR_MAINMENU_BUTTON_DISABLED;
    }
    public static void SetTextBorderBXEnabled(TextMeshProUGUI text, bool isEnabled)
    {
        if (text == null)
        {
            return;
        }
        text.color = isEnabled ? MainManager.Constants.COLOR_TEXT_GENERAL : MainManager.Constants.COLOR_TEXT_GENERAL_DISABLED;
    }
    public static void SetButtonImageBorderBXEnabled(Image image, bool isEnabled)
    {
        if (image == null)
        {
            return;
        }
        image.color = isEnabled ? MainManager.Constants.COLOR_ICON_WHITE_ENABLED : MainManager.Constants.COLOR_ICON_WHITE_DISABLED;
    }

    public static void SetCheckMarkBorderBXEnabled(Image imageMark, bool isEnabled)
    {
        if (imageMark == null)
        {
            return;
        }
        imageMark.color = isEnabled ? MainManager.Constants.COLOR_CHECKMARK_NORMAL : MainManager.Constants.COLOR_CHECKMARK_DISABLED;
    }


}

[Serializable]
public class UIScrollViewExtender
{
    [SerializeField] private RectTransform rectTransformSlots;
    [SerializeField] private RectTransform rectTransformContent;

    public void Resize(GameObject gameObject)
    {
        // Layout groups on inactive objects are not calculated, so the object is switched on for
        // the rebuild and afterwards restored to its previous state; the content then takes the
        // slots' height and keeps its width.
        bool wasActive = gameObject.activeSelf;
        gameObject.SetActive(true);
        LayoutRebuilder.ForceRebuildLayoutImmediate(this.rectTransformSlots);
        rectTransformContent.sizeDelta = new Vector2(rectTransformContent.sizeDelta.x, rectTransformSlots.sizeDelta.y);
        gameObject.SetActive(wasActive);
    }
}
[Serializable]
public class UIDoubleClickListener
{
    /// <summary>
    /// The start of the current click window, initially 0, so a first call with a time above 0.285
    /// resets.
    /// </summary>
    private float firstClickDetected = 0;
    private int clicks = 0;

    private float defaultDetectTime = 0.285f;

    /// <summary>
    /// Static, so all listeners share the last clicked object.
    /// </summary>
    private static object lastReferencedObject = null;

    public bool Click(float time, object referencedObject)
    {
        // first click or time passed - reset
        if (firstClickDetected + defaultDetectTime < time)
        {
            clicks = 0;
            firstClickDetected = time;
            UIDoubleClickListener.lastReferencedObject = referencedObject;
        }
        // other object has been clicked - reset
        if (UIDoubleClickListener.lastReferencedObject != referencedObject)
        {
            return false;
        }
        // With the 0.285 s window, clicks on one object at 10.0 and 10.2 return false, then true,
        // and a third inside the window returns true again. A click at 10.4 resets and returns
        // false, and a click on another object inside the window returns false without counting.
        clicks++;
        return (clicks >= 2);
    }
}
