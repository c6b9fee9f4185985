/*
 * Header for the selected science field: title, icon, overall progress, one point panel per
 * required type with its counts, and a cancel button. Init creates a hidden point panel for each
 * DataBaseSP entry. ReInit hides them all, then shows only the types listed in the current field's
 * update infos. Cancel only sends a request to ScienceManager, so the view changes only when
 * ReInit runs again.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UITopScienceCurrentPanelScript : MonoBehaviour
{
    [SerializeField]
    private Image imageScienceFieldBack;

    [SerializeField]
    private Image imageScienceField;

    [SerializeField]
    private UILanguageText textTitle;

    [SerializeField]
    private TextMeshProUGUI textProgress;

    [SerializeField]
    private Image imageProgress;

    [SerializeField]
    private UIMainSelectButtonPanelScript UISelectButtonCancel;

    [SerializeField]
    private GameObject prefabScienceTypePointInfo;

    [SerializeField]
    private Transform parentScienceTypePointInfo;

    /// <summary>
    /// Serialized, so Init also destroys any entries that arrive already set in this list.
    /// </summary>
    [SerializeField]
    private List<UITopSciencePointPanelScript> uiTopSciencePointPanelScript = new List<UITopSciencePointPanelScript>();

    public void Init()
    {
        foreach ( UITopSciencePointPanelScript uitopsp in uiTopSciencePointPanelScript )
                DestroyImmediate( uitopsp.gameObject );

        uiTopSciencePointPanelScript.Clear();

        foreach ( KeyValuePair<int, ItemSP> ki in ItemDataBase.DataBaseSP )
        {
            UITopSciencePointPanelScript uiTopSciencePointPanelScript = UITools.CreateAndLinkPanelPrefab<UITopSciencePointPanelScript>( this.prefabScienceTypePointInfo, this.parentScienceTypePointInfo, this.uiTopSciencePointPanelScript);
            uiTopSciencePointPanelScript.gameObject.SetActive( false );
            uiTopSciencePointPanelScript.Init( ki.Value );
        }
    }

    public void ReInit()
    {
        ScienceFieldProgressInfo scienceFieldProgressInfo = MainManager.ScienceManager.GetCurrentScienceFieldProgressInfoMain();

        foreach ( UITopSciencePointPanelScript uitopsp in uiTopSciencePointPanelScript )
        {
            uitopsp.gameObject.SetActive( false );
        }

        // With no field selected, the header shows a placeholder title, "-" for progress, an empty
        // bar and a disabled cancel button.
        if ( scienceFieldProgressInfo == null )
        {
            this.imageScienceField.enabled = false;
            this.textTitle.SetKey( "ui_technology_no_technology_selected_title");
            this.textProgress.text = "-";
            this.imageProgress.fillAmount = 0f;
            this.UISelectButtonCancel.SetEnabled( false );
            this.imageScienceFieldBack.color = MainManager.Constants.COLOR_MAINMENU_BUTTON_NORMAL;

            return;
        }

        this.imageScienceFieldBack.color = MainManager.Constants.COLOR_MAINMENU_BUTTON_NORMAL;

        this.textTitle.SetText( scienceFieldProgressInfo.ItemSF.Title );

        this.imageScienceField.enabled = true;
        this.imageScienceField.sprite = scienceFieldProgressInfo.ItemSF.SpriteValid;
        // The label uses Mathf.Round, so 0.456 shows as 46%. The bar uses the unrounded factor.
        this.textProgress.text = Mathf.Round( scienceFieldProgressInfo.GetProgressFactor() * 100f) + "%";
        this.imageProgress.fillAmount = scienceFieldProgressInfo.GetProgressFactor();

        foreach ( ScienceFieldProgressInfo.SciencePointUpdateInfo scif in scienceFieldProgressInfo.SciencePointUpdateInfos )
        {
            foreach ( UITopSciencePointPanelScript uitopsp in uiTopSciencePointPanelScript )
            {
                // A point panel shows only when its type matches an update info, and its text
                // reads current/max required points.
                if ( scif.ScienceType == uitopsp.ScienceType )
                {
                    uitopsp.gameObject.SetActive( true );

                    uitopsp.SetText( scif.CurrentRequiredPoints + "/" + scif.MaxRequiredPoints );
                }
            }
        }

        // While IsWFSV is set, the cancel button is disabled and relabeled instead of being
        // hidden.
        if ( MainManager.ScienceManager.IsWFSV )
        {
            this.UISelectButtonCancel.SetEnabled( false );
            this.UISelectButtonCancel.SetKey("ui_is_wfsv_title");
        }
        else
        { 
            this.UISelectButtonCancel.SetEnabled( true );
            this.UISelectButtonCancel.SetKey( "ui_technology_cancel_title" );
        }
    }

    #region Button Actions

    public void ButtonActionCancel()
    {
        // -1 is sent as the new field id. The click sound plays whatever the request's outcome.
        MainManager.ScienceManager.NTSendNewScienceFieldProgressInfoClient( -1 );
        AudioKeys.Play( "aui_ui_click00" );
    }

    #endregion


}
