/*
 * Shows a quest's difficulty as a row of tinted images whose count follows the difficulty, or a
 * single unknown marker when difficulty is -1. The panel resizes its own width to match.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UIQuestDifficultyPanelScript : MonoBehaviour
{
    #region PUBLIC VARIABLES

    [SerializeField] List<Image> images;

    [SerializeField] RectTransform rectTransformThis;

    [SerializeField] Image imageDifficultyUnknown;

    [SerializeField] float ySizeStart = 30;
    [SerializeField] float ySizeAdd = 15;

    #endregion

    public void ReInit(int difficuty, Color color)
    {
        // Every image is tinted and hidden first, so only the first difficulty + 1 images end up
        // visible.
        foreach (var e in this.images)
        {
            e.color = color;
            e.enabled = false;
        }

        if(difficuty == -1)
        {
            if(!this.imageDifficultyUnknown.gameObject.activeSelf)
            {
                this.imageDifficultyUnknown.gameObject.SetActive(true);
            }

            // The unknown case uses only the base width.
            this.rectTransformThis.sizeDelta = new Vector2(this.ySizeStart, this.rectTransformThis.sizeDelta.y);
            LayoutRebuilder.ForceRebuildLayoutImmediate(this.rectTransformThis);

            return;
        }
        else
        {
            if (this.imageDifficultyUnknown.gameObject.activeSelf)
            {
                this.imageDifficultyUnknown.gameObject.SetActive(false);
            }
        }

        // Difficulty d shows d + 1 images, so d must stay below the number of images in the list.
        // For example, d = 2 shows three images and, with the default sizes, sets the width to 30
        // + 15 * 2 = 60.
        for (int i = 0; i < difficuty + 1; i++)
        {
            images[i].enabled = true;
        }

        this.rectTransformThis.sizeDelta = new Vector2(this.ySizeStart + this.ySizeAdd * difficuty, this.rectTransformThis.sizeDelta.y);
        LayoutRebuilder.ForceRebuildLayoutImmediate(this.rectTransformThis);
    }
}
