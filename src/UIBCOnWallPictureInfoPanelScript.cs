/*
 * Works as the hover tooltip for a wall picture: its image, title, lock icon and a list of
 * achievement goal rows. It shows and hides through CanvasGroup alpha rather than by deactivating
 * the object, so Update keeps running. ReInit shows the panel and fills it, and SetNull hides it.
 * While active, UpdateRequirements rebuilds the goal rows every frame so progress stays current,
 * and it sizes the panel to the row list plus a fixed margin.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIBCOnWallPictureInfoPanelScript : MonoBehaviour
{
    [SerializeField] private CanvasGroup CanvasGroup;
    private bool IsActive;
    [SerializeField] private Image imagePicture;
    [SerializeField] private TextMeshProUGUI textPictureTitle;
    [SerializeField] private Image imageLocked;
    [SerializeField] private GameObject prefabAchivementGoalInfo;
    [SerializeField] private RectTransform parentAchivementGoalInfos;
    [SerializeField] private RectTransform rectTransformFullPanel;
    [SerializeField] private List<UIAchivementGoalInfoPanelScript> uiInfos = new List<UIAchivementGoalInfoPanelScript>();
    /// <summary>
    /// Extra height added below the goal list; yAddNoAch is used instead when the picture has no
    /// achievement goal.
    /// </summary>
    [SerializeField] private float yAdd = 70;
    [SerializeField] private float yAddNoAch = 70;

    public PictureInfo PictureInfo;

    public void ReInit(PictureInfo pictureInfo, bool isLocked)
    {
        this.PictureInfo = pictureInfo;
        // A null picture returns before touching alpha, so the panel keeps its current visibility
        // and contents.
        if(this.PictureInfo == null)
        {
            return;
        }
        CanvasGroup.alpha = 1f;
        IsActive = true;
        InitBase(isLocked);
        UpdateRequirements();
        SetLocked(isLocked);
    }

    private void InitBase(bool isLocked)
    {
        this.imagePicture.sprite = (isLocked ? this.PictureInfo.SpriteIconLocked : this.PictureInfo.SpriteIcon);
        this.textPictureTitle.text = this.PictureInfo.Title;
    }


    private void UpdateRequirements()
    {
        foreach (UIAchivementGoalInfoPanelScript uiInfo in this.uiInfos)
        {
            uiInfo.gameObject.SetActive(false);
        }

        // The goal is looked up by the picture's achievement key; with no goal, every row stays
        // hidden.
        AchievementGoal achivementGoal = AIAchievementManager.GetAchivementGoal(this.PictureInfo.AchievementKey);
        if (achivementGoal != null)
        {
            for (int i = 0; i < achivementGoal.AchievementGoalInfos.Count; i++)
            {
                // Rows are pooled: index i reuses an existing row, and past the end a new one is
                // created from the prefab with the list passed in.
                UIAchivementGoalInfoPanelScript uiInfoGoal = (i < this.uiInfos.Count ? this.uiInfos[i] : UITools.CreateAndLinkPanelPrefab<UIAchivementGoalInfoPanelScript>(this.prefabAchivementGoalInfo, this.parentAchivementGoalInfos, this.uiInfos));
                uiInfoGoal.gameObject.SetActive(true);
                uiInfoGoal.ReInit(NTSettings.MAIN_OWNER_ID, achivementGoal.AchievementGoalInfos[i], achivementGoal.IsMet);
            }
        }

        // The list is rebuilt before its sizeDelta is read, so the height includes the rows
        // enabled just above. For example, a list 120 high with yAdd 70 gives a panel 190 high.
        LayoutRebuilder.ForceRebuildLayoutImmediate(this.parentAchivementGoalInfos);
        this.rectTransformFullPanel.sizeDelta = new Vector2(this.rectTransformFullPanel.sizeDelta.x, this.parentAchivementGoalInfos.sizeDelta.y + (achivementGoal == null ? yAddNoAch : yAdd));
        LayoutRebuilder.ForceRebuildLayoutImmediate(this.rectTransformFullPanel);
    }

    private void SetLocked(bool isLocked)
    {
        // Locking greys the title and shows the lock icon; goal rows get the general text colour
        // in both cases.
        if (isLocked)
        {
            this.textPictureTitle.color = MainManager.Constants.COLOR_TEXT_GENERAL_DISABLED;
            imageLocked.enabled = true;
            foreach(UIAchivementGoalInfoPanelScript info in uiInfos)
            {
                info.SetColor(MainManager.Constants.COLOR_TEXT_GENERAL);
            }
         
        }
        else
        {
            this.textPictureTitle.color = MainManager.Constants.COLOR_TEXT_GENERAL;
            imageLocked.enabled = false;
            foreach (UIAchivementGoalInfoPanelScript info in uiInfos)
            {
                info.SetColor(MainManager.Constants.COLOR_TEXT_GENERAL);
            }
        }
    }

    /// <summary>
    /// Refreshes only while a picture is set and the panel is shown.
    /// </summary>
    private void Update()
    {
        if(this.PictureInfo == null)
        {
            return;
        }
        if(!IsActive)
        {
            return;
        }
        this.UpdateRequirements();
    }

    /// <summary>
    /// PictureInfo is kept, but clearing IsActive stops Update from rebuilding rows while the panel
    /// is invisible.
    /// </summary>
    public void SetNull()
    {
        CanvasGroup.alpha = 0f;
        IsActive = false;
    }
}
