/*
 * Builds the background sections of the science view from an ItemSPA, and closes the science panel
 * when the bare background is clicked. Init hides the template, destroys earlier sections, sizes
 * the content to the item's Dimension and then creates one section per ItemSPASection. Layouts are
 * forced so the new sizes apply in the same frame. uiSections is the record that DestroyAll uses
 * to remove earlier sections.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UITopScienceBackGroundListener : MonoBehaviour, IPointerClickHandler
{
    #region Serialized

    [SerializeField]
    public Transform ContentUIScienceFieldConnectors;

    [SerializeField]
    public Transform ContentUIScienceFieldSlots;

    [SerializeField]
    RectTransform RectTransformContentScienceFields;

    [SerializeField]
    GameObject prefabSection;

    [SerializeField]
    RectTransform parentSections;

    [SerializeField]
    public ScrollRect ScrollRect;

    [SerializeField]
    public RectMask2D Mask;

    #endregion

    #region Non serialized

    /// <summary>
    /// This method never adds to the list itself. It holds only the sections that
    /// CreateAndLinkPanelPrefab records in it.
    /// </summary>
    List<UITopScienceBackGroundSectionPanelScript> uiSections = new List<UITopScienceBackGroundSectionPanelScript>();

    #endregion

    #region IPointerClickHandler Methods

    public void OnPointerClick(PointerEventData eventData)
    {
        // Only a raycast that hits this object itself closes the panel. Clicks that land on child
        // elements are ignored here.
        if ( eventData.pointerCurrentRaycast.gameObject == this.gameObject )
        MainManager.UIManager.UITopMainPanelScript.UITopSciencePanelScript.ButtonActionClose();
    }

    #endregion

    #region Public

    public void Init( ItemSPA item)
    {
        // The template is kept inactive so it never appears as a section of its own. Each copy is
        // activated individually.
        this.prefabSection.gameObject.SetActive( false );
        DestroyAll();

        this.RectTransformContentScienceFields.sizeDelta = item.Dimension;

        foreach ( ItemSPASection isection in item.ItemSPASections)
        {
            UITopScienceBackGroundSectionPanelScript uiSection = UITools.CreateAndLinkPanelPrefab<UITopScienceBackGroundSectionPanelScript>( this.prefabSection, this.parentSections, uiSections );
            uiSection.gameObject.SetActive( true );
            uiSection.RectTransform.sizeDelta = isection.Dimension;
            uiSection.TextTitle.text = LanguageManager.GetEntry( isection.Title );
            uiSection.ImageBack.color = isection.ColorEnabled;

            // Each section is rebuilt before the parent, so the parent's layout uses the updated
            // child sizes.
            LayoutRebuilder.ForceRebuildLayoutImmediate( uiSection.RectTransform );
        }

        LayoutRebuilder.ForceRebuildLayoutImmediate( this.parentSections );
    }

    public void DestroyAll()
    {
        // DestroyImmediate is used so the old sections are gone before Init creates new ones in
        // the same frame. Clear then drops the destroyed references.
        foreach ( UITopScienceBackGroundSectionPanelScript ui in this.uiSections)
            DestroyImmediate( ui.gameObject );

        this.uiSections.Clear();
    }

    #endregion
}
