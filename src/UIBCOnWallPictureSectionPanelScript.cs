/*
 * Shows one titled section of picture entries for a given picture type and section, then resizes
 * itself to fit them. ReInit filters the items into a static buffer shared by all instances, and
 * CreateList reads that buffer straight afterwards, so the two must run back to back. Entry rows
 * are pooled in uiBuildSlots. lastCount keeps the previous row count, so rows are hidden and shown
 * again only when that count changes. A section with no matching items hides itself.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIBCOnWallPictureSectionPanelScript : MonoBehaviour
{
    [SerializeField]
    private TextMeshProUGUI textTitle;

    [SerializeField]
    private GameObject prefabBuildSlot;

    [SerializeField]
    private RectTransform parentBuildSlots;

    [SerializeField]
    private RectTransform rectTransformAll;

    [SerializeField]
    private List<UIBCOnWallPictureEntryPanelScript> uiBuildSlots = new List<UIBCOnWallPictureEntryPanelScript>();

    /// <summary>
    /// Holds the item count from the previous CreateList call and is compared against the new
    /// count.
    /// </summary>
    private int lastCount;

    [SerializeField]
    private float offSetToNext = 24f;

    /// <summary>
    /// Static, so every section instance shares it. It is cleared at the start of each ReInit and
    /// is valid only until the next ReInit on any instance.
    /// </summary>
    private static List<PictureInfo> itemsToAdd = new List<PictureInfo>();

    public void ReInit(BuildComponentOnWall buildComponent, List<PictureInfo> items, BuildPictureManager.PICTURE_TYPE pictureType, BuildPictureManager.PICTURE_SECTION sectionType, string name)
    {
        itemsToAdd.Clear();
        base.gameObject.SetActive(value: true);
        textTitle.text = name;
        foreach (PictureInfo item in items)
        {
            // An item is kept only if both its picture type and its section match.
            if (item.PictureType == pictureType)
            {
                if (item.PictureSection != sectionType)
                {
                    continue;
                }
                itemsToAdd.Add(item);
            }
        }
        CreateList(buildComponent);
    }

    private void CreateList(BuildComponentOnWall buildComponent)
    {
        // With 4 items last time and 4 now, isNewLast is false: rows keep their active state and
        // only their content is refreshed.
        bool isNewLast = lastCount != itemsToAdd.Count;
        lastCount = itemsToAdd.Count;
        // An empty section hides the whole panel. Since lastCount is now 0, the next non-empty
        // call counts as a change.
        if (lastCount == 0)
        {
            base.gameObject.SetActive(value: false);
            return;
        }
        if (isNewLast)
        {
            foreach (UIBCOnWallPictureEntryPanelScript uiBuildSlot in uiBuildSlots)
            {
                uiBuildSlot.gameObject.SetActive(value: false);
            }
        }
        for (int i = 0; i < itemsToAdd.Count; i++)
        {
            UIBCOnWallPictureEntryPanelScript uIBCOnWallPictureEntryPanelScript = (i < uiBuildSlots.Count) ? uiBuildSlots[i] : UITools.CreateAndLinkPanelPrefab(prefabBuildSlot, parentBuildSlots, uiBuildSlots);
            if (isNewLast)
            {
                uIBCOnWallPictureEntryPanelScript.gameObject.SetActive(value: true);
            }
            // isEnabled is true only when the item needs an achievement that is not yet met. It is
            // passed as the third ReInit argument.
            bool isEnabled = itemsToAdd[i].IsAchivementRequired && !AIAchievementManager.IsAchievementMet(itemsToAdd[i].AchievementKey);
            // The second argument is true for the entry whose key equals the component's current
            // picture key.
            uIBCOnWallPictureEntryPanelScript.ReInit(itemsToAdd[i], itemsToAdd[i].Key == buildComponent.PictureController.PictureKey, isEnabled);
            // Entries are interactive only when the local player is the main owner.
            uIBCOnWallPictureEntryPanelScript.SetEnabled(buildComponent.NTIdentity.IsMainOwner());
        }
        LayoutRebuilder.ForceRebuildLayoutImmediate(parentBuildSlots);
        // The panel height is the slot container height plus offSetToNext, for example 200 + 24 =
        // 224. The rebuild above must run first so the container height is current.
        rectTransformAll.sizeDelta = new Vector2(rectTransformAll.sizeDelta.x, parentBuildSlots.sizeDelta.y + offSetToNext);
    }

    public void SetNull()
    {
        base.gameObject.SetActive(value: false);
    }
}
