/*
 * One row per science point type. Init binds the type's icon and title once. ReInit fetches the
 * current field and this type's point progress from ScienceManager and shows progress, chance of
 * failure, speed modifier and required points. While the info panel has set IsActive, Update calls
 * ReInit every frame, so the row stays current while it is shown.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UITopScienceCurrentInfoSlotPanelScript : MonoBehaviour
{
    #region Serialized

    [SerializeField]
    private Image imageScienceType;

    [SerializeField]
    private Image imageScienceBack;

    [SerializeField]
    private TextMeshProUGUI textTitle;

    [SerializeField]
    private TextMeshProUGUI textProgressNext;

    [SerializeField]
    private Image imageFlllProgressNext;

    [SerializeField]
    private GameObject goValues;

    [SerializeField]
    private TextMeshProUGUI textProgressSpeedModifier;

    [SerializeField]
    private TextMeshProUGUI textProgressChanceOfFail;

    [SerializeField]
    private TextMeshProUGUI textPoints;

    #endregion

    #region NonSerialized

    public ItemSP ScienceType;
    public bool IsActive = false;

    #endregion

    #region Public

    public void Init( ItemSP scienceType)
    {
        this.ScienceType = scienceType;

        this.imageScienceType.sprite = scienceType.SpriteValid;
        this.textTitle.text = scienceType.Title;
    }

    public void ReInit()
    {
        ScienceFieldProgressInfo scienceFieldProgressInfo = MainManager.ScienceManager.GetCurrentScienceFieldProgressInfoMain();
        SciencePointProgressInfo sciencePointProgressInfo = MainManager.ScienceManager.GetCurrentSciencePointProgressInfoMain(this.ScienceType);

        // If the field, the point progress or this type's update info is missing, the method
        // returns and the texts keep their previous values.
        if ( scienceFieldProgressInfo == null )
            return;

        ScienceFieldProgressInfo.SciencePointUpdateInfo sciePointUpdateInfo = scienceFieldProgressInfo.TryGetSciencePointUpdateInfo( this.ScienceType );

        if ( sciencePointProgressInfo == null )
            return;

        if ( sciePointUpdateInfo == null )
            return;

        // A type the field no longer needs is shown as finished: a full bar, 100%, and the
        // finished title in both value texts.
        if ( !scienceFieldProgressInfo.NeedsPointOfType( ScienceType ) )
        { 
            this.goValues.SetActive( false );
            this.textProgressNext.text = "100%";
            this.textProgressSpeedModifier.text = LanguageManager.GetEntry("ui_technology_finished_title");
            this.textProgressChanceOfFail.text = LanguageManager.GetEntry("ui_technology_finished_title");

            this.imageFlllProgressNext.fillAmount = 1f;
        }
        else
        {
            this.goValues.SetActive( true);

            // Progress and chance of failure are truncated by the int cast, so 0.999 shows as 99%.
            // The speed modifier is rounded instead, so 1.256 shows as 126%.
            this.textProgressNext.text = (int)(sciencePointProgressInfo.GetCurrentProgressValue01()*100f) + "%";
            this.textProgressChanceOfFail.text = (int)(sciencePointProgressInfo.GetCOFValue()*100f) + "%";
            float modvalue =  sciencePointProgressInfo.GetSpeedModifier();
            this.textProgressSpeedModifier.text = ( Mathf.RoundToInt( 100f * modvalue ) ) + "%" ; ;

            this.imageFlllProgressNext.fillAmount = sciencePointProgressInfo.GetCurrentProgressValue01();
        }

        // The point counts are written in both branches, finished types included.
        this.textPoints.text = sciePointUpdateInfo.CurrentRequiredPoints + "/" + sciePointUpdateInfo.MaxRequiredPoints;
    }

    #endregion

    #region Private

    private void Update()
    {
        if ( !IsActive )
            return;

        ReInit();

    }

    #endregion
}
