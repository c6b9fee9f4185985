/*
 * Shows the wall picture chosen for one on-wall build component, then lists every picture section
 * so the player can pick a new one. Init runs once to hide the section template. ReInit runs each
 * time the panel opens for a component: ReInitCurrent fills the icon and title of the current
 * picture, then ReInitFields builds the section list. Section panels are pooled in uiSectionSlots.
 * All of them are hidden first, then each is reused by index or created from the prefab when the
 * pool is too short. Each section gets the same full picture list and filters it itself.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIBCOnWallPicturePanelScript : MonoBehaviour
{
    [SerializeField]
    private Image imageCurrent;

    [SerializeField]
    private TextMeshProUGUI textCurrentTitle;

    [SerializeField]
    private TextMeshProUGUI textInfoHost;

    [SerializeField]
    private GameObject prefabBuildSection;

    [SerializeField]
    private RectTransform parentBuildSections;

    [SerializeField]
    private RectTransform rectTransformContent;

    [SerializeField]
    public UIBCOnWallPictureInfoPanelScript UIBCOnWallPictureInfoPanelScript;

    [SerializeField]
    private List<UIBCOnWallPictureSectionPanelScript> uiSectionSlots = new List<UIBCOnWallPictureSectionPanelScript>();

    public void Init()
    {
        // Keeps the template object out of the visible section list.
        prefabBuildSection.gameObject.SetActive(false);
    }

    public void ReInit(BuildComponentOnWall buildComponent)
    {
        ReInitCurrent(buildComponent);
        ReInitFields(buildComponent);
    }

    private void ReInitCurrent(BuildComponentOnWall buildComponent)
    {
        PictureInfo pictureInfoByKey = BuildPictureManager.GetPictureInfoByKey(buildComponent.PictureController.PictureKey, buildComponent.PictureController.PictureType);
        imageCurrent.sprite = pictureInfoByKey.SpriteIcon;
        textCurrentTitle.text = pictureInfoByKey.Title;
    }

    private void ReInitFields(BuildComponentOnWall buildComponent)
    {
        List<PictureInfo> pictureInfosListSL = BuildPictureManager.GetPictureInfosListSL();
        foreach (UIBCOnWallPictureSectionPanelScript uiSectionSlot in uiSectionSlots)
        {
            uiSectionSlot.gameObject.SetActive(value: false);
        }
        // Each index is cast straight to PICTURE_SECTION, so this relies on the enum values
        // running from 0 up to Length minus 1.
        for (int i = 0; i < Enum.GetValues(typeof(BuildPictureManager.PICTURE_SECTION)).Length; i++)
        {
            BuildPictureManager.PICTURE_SECTION sectionType = (BuildPictureManager.PICTURE_SECTION)i;
            // With 3 pooled panels and 5 sections, indices 0 to 2 reuse existing panels and
            // indices 3 and 4 each create a new one, which is added to uiSectionSlots.
            UIBCOnWallPictureSectionPanelScript uIBCOnWallPictureSectionPanelScript = (i < uiSectionSlots.Count) ? uiSectionSlots[i] : UITools.CreateAndLinkPanelPrefab(prefabBuildSection, parentBuildSections, uiSectionSlots);
            uIBCOnWallPictureSectionPanelScript.gameObject.SetActive(value: true);
            uIBCOnWallPictureSectionPanelScript.ReInit(buildComponent, pictureInfosListSL, buildComponent.PictureController.PictureType, sectionType, BuildPictureManager.GetPictureSectionName(sectionType));
        }
        // The host info text shows only when the local player is not the main owner of the
        // component.
        textInfoHost.enabled = !buildComponent.NTIdentity.IsMainOwner();
        // Forces the layout to rebuild now, so the content size matches the sections just switched
        // on.
        LayoutRebuilder.ForceRebuildLayoutImmediate(rectTransformContent);
    }
}
