/*
 * A Unity UI slot for one science field that shows its title, current and maximum points, a fill
 * bar, lock and finished marks, and a row of point badges, one per science type. Init builds one
 * badge per entry of ItemDataBase.DataBaseSP. ReInit binds a ScienceFieldProgressInfo, shows only
 * the badges whose type appears in its point update infos, and picks one of four visual states.
 * ResetBorderColor compares the bound info with the science manager's current and selected fields
 * to color the border. A click selects the bound field by ID, refreshes the description panel and
 * plays a sound.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;

public class UITopScienceFieldSlotPanelScript : MonoBehaviour, IPointerClickHandler
{
    [SerializeField]
    public Color ColorGreenNormal;

    [SerializeField]
    public Color ColorGreenSelected;

    /// <summary>
    /// ResetBorderColor applies the two border colors: Research for the field being researched,
    /// Normal for a field that is only selected.
    /// </summary>
    [SerializeField]
    public Color ColorBorderSelectedNormal;

    [SerializeField]
    public Color ColorBorderSelectedResearch;

    [SerializeField]
    public Color ColorImageBackUnDiscovered;
    [SerializeField]
    public Color ColorImageBackNormal;
    [SerializeField]
    public Color ColorImageBackResearched;

    [SerializeField]
    private Image imagePanel;

    [SerializeField]
    private Image imageSelected;

    /// <summary>
    /// Its fillAmount holds the progress factor and is set to zero when the field is demo-locked or
    /// hidden as unknown.
    /// </summary>
    [SerializeField]
    private Image imageLoad;

    [SerializeField]
    private Image imageScienceField;

    [SerializeField]
    private Image imageBack;

    [SerializeField]
    private Image imageMarkFinished;

    [SerializeField]
    private Image imageMarkLocked;

    /// <summary>
    /// Enabled when the field is locked by version or by demo.
    /// </summary>
    [SerializeField]
    private Image imageIsLockedByVersion;

    [SerializeField]
    private TextMeshProUGUI textTitle;

    [SerializeField]
    private TextMeshProUGUI textPoints;

    /// <summary>
    /// Init instantiates this prefab under the parent below, once for each science point type.
    /// </summary>
    [SerializeField]
    private GameObject prefabScienceTypePointInfo;

    [SerializeField]
    private Transform parentScienceTypePointInfo;

    /// <summary>
    /// Replaces the field icon in explorer mode for a disabled field whose IsOnlyOneEnabled check
    /// fails.
    /// </summary>
    [SerializeField]
    private Sprite spriteScienceUnknown;

    [SerializeField]
    private TextMeshProUGUI textID;

    /// <summary>
    /// ReInit recolors these outlines for each state, and Awake sets their hair line size.
    /// </summary>
    [SerializeField]
    private List<Image> imagesOutLines = new List<Image>();

    /// <summary>
    /// Awake gives these the enabled arrow color once and never changes it again.
    /// </summary>
    [SerializeField]
    private List<Image> imagesOutLinesLoad = new List<Image>();

    public ScienceFieldProgressInfo ScienceFieldProgressInfo;

    /// <summary>
    /// Badges created by Init; ReInit finds them only through this list and matches them by
    /// ScienceType.
    /// </summary>
    [SerializeField]
    private List<UITopSciencePointPanelScript> uiTopSciencePointPanelScript = new List<UITopSciencePointPanelScript>();

    [SerializeField]
    public UIDoubleClickListener UIDoubleClickListener = new UIDoubleClickListener();

    /// <summary>
    /// Run this before ReInit, because ReInit only shows or hides badges that already exist.
    /// </summary>
    public void Init()
    {
        foreach (var entry in ItemDataBase.DataBaseSP)
        {
            // The badge list is passed to the helper, because ReInit finds the badges through that
            // list.
            var uiTopSciencePointPanelScript = UITools.CreateAndLinkPanelPrefab<UITopSciencePointPanelScript>(this.prefabScienceTypePointInfo, this.parentScienceTypePointInfo, this.uiTopSciencePointPanelScript);
            uiTopSciencePointPanelScript.gameObject.SetActive(true);
            uiTopSciencePointPanelScript.Init(entry.Value);
        }
    }

    void Awake()
    {
        foreach (var image in this.imagesOutLines)
        {
            MainManager.UIManager.ResetHairLine(image.rectTransform, MainManager.UIManager.HairLineSize);
        }
        foreach (var image in this.imagesOutLinesLoad)
        {
            image.color = MainManager.Constants.COLOR_SCIENCE_ARROW_ENABLED;
            MainManager.UIManager.ResetHairLine(image.rectTransform, MainManager.UIManager.HairLineSize);
        }
    }


    public void ResetID()
    {
        // The bracketed ID shows only when the debug event ID setting is on.
        this.textID.enabled = DebugSettings.IS_SHOW_EVENTIDS;
    }

    public void ReInit(ScienceFieldProgressInfo scienceFieldProgressInfo)
    {
        ResetID();

        this.textTitle.text = scienceFieldProgressInfo.ItemSF.Title;
        // For example, 12 of 40 points shows as "12/40".
        this.textPoints.text = scienceFieldProgressInfo.GetCurrentPoints() + "/" + scienceFieldProgressInfo.GetMaxPoints();

        this.textID.text = "[" + scienceFieldProgressInfo.ItemSF.ID.ToString() + "]";

        this.imageLoad.fillAmount = scienceFieldProgressInfo.GetProgressFactor();

        this.imageIsLockedByVersion.enabled = scienceFieldProgressInfo.ItemSF.IsLockedByVersion || scienceFieldProgressInfo.ItemSF.IsLockedByDemo();

        // Stored before the state branches, because they read the sprites through this field.
        this.ScienceFieldProgressInfo = scienceFieldProgressInfo;

        // Hide every badge first so that badges from a field bound earlier do not stay visible.
        foreach (var item in this.uiTopSciencePointPanelScript)
        {
            item.gameObject.SetActive(false);
        }

        // Each update info turns on every badge with the same ScienceType. A badge is marked valid
        // only when the field is enabled and locked neither by version nor by demo.
        foreach (var scienceTypePoint in scienceFieldProgressInfo.SciencePointUpdateInfos)
        {
            foreach (var uiTopSciencePointPanelScript in this.uiTopSciencePointPanelScript)
            {
                if (scienceTypePoint.ScienceType == uiTopSciencePointPanelScript.ScienceType)
                {
                    uiTopSciencePointPanelScript.gameObject.SetActive(true);
                    uiTopSciencePointPanelScript.SetValid(scienceFieldProgressInfo.IsEnabled() && !scienceFieldProgressInfo.ItemSF.IsLockedByVersion && !scienceFieldProgressInfo.ItemSF.IsLockedByDemo());
                }
            }
        }

        // Clear both marks so that only the chosen branch turns one back on.
        this.imageMarkFinished.enabled = false;
        this.imageMarkLocked.enabled = false;
        // A demo lock is checked first and overrides everything else: the slot goes grey, its
        // badges are hidden, the points text is cleared and the fill is set to zero.
        if (scienceFieldProgressInfo.ItemSF.IsLockedByDemo())
        {
            this.textTitle.color = Color.grey;
            this.textPoints.color = Color.grey;
            this.imageScienceField.sprite = this.ScienceFieldProgressInfo.ItemSF.SpriteInvalid;
            this.imageScienceField.color = new Color(0.5f, 0.5f, 0.5f, 1.0f);
            foreach (var outline in this.imagesOutLines)
            {
                outline.color = MainManager.Constants.COLOR_SCIENCE_ARROW_NOT_AVIABLE;
            }
            this.imageMarkLocked.enabled = true;
            this.imagePanel.color = MainManager.Constants.COLOR_SCIENCE_PANELBACK_DISABLED;

            foreach (var item in this.uiTopSciencePointPanelScript)
            {
                item.gameObject.SetActive(false);
            }
            this.textPoints.text = string.Empty;
            this.imageLoad.fillAmount = 0.0f;
        }
        else if (scienceFieldProgressInfo.IsFinished() && !scienceFieldProgressInfo.ItemSF.IsLockedByVersion && !scienceFieldProgressInfo.ItemSF.IsLockedByDemo())
        {
            // Finished and unlocked: white text, the valid sprite, outlines in the enabled arrow
            // color and the finished mark.
            this.textTitle.color = Color.white;
            this.textPoints.color = Color.white;
            this.imageScienceField.sprite = this.ScienceFieldProgressInfo.ItemSF.SpriteValid;
            foreach (var outline in this.imagesOutLines)
            {
                outline.color = MainManager.Constants.COLOR_SCIENCE_ARROW_ENABLED;
            }
            this.imageMarkFinished.enabled = true;
            this.imagePanel.color = MainManager.Constants.COLOR_SCIENCE_PANELBACK_ENABLED;
        }
        else if(scienceFieldProgressInfo.IsEnabled() && !scienceFieldProgressInfo.ItemSF.IsLockedByVersion && !scienceFieldProgressInfo.ItemSF.IsLockedByDemo())
        {
            // Enabled but not finished: same as finished, except the outlines use the disabled
            // arrow color and no mark is shown.
            this.textTitle.color = Color.white;
            this.textPoints.color = Color.white;
            this.imageScienceField.sprite = this.ScienceFieldProgressInfo.ItemSF.SpriteValid;
            foreach (var outline in this.imagesOutLines)
            {
                outline.color = MainManager.Constants.COLOR_SCIENCE_ARROW_DISABLED;
            }
            this.imagePanel.color = MainManager.Constants.COLOR_SCIENCE_PANELBACK_ENABLED;
        }
        else if (!scienceFieldProgressInfo.IsEnabled() || scienceFieldProgressInfo.ItemSF.IsLockedByVersion || scienceFieldProgressInfo.ItemSF.IsLockedByDemo())
        {
            // Disabled or locked by version: grey text, the invalid sprite, the locked mark and
            // the disabled panel background.
            this.textTitle.color = Color.grey;
            this.textPoints.color = Color.grey;
            this.imageScienceField.sprite = this.ScienceFieldProgressInfo.ItemSF.SpriteInvalid;
            foreach (var outline in this.imagesOutLines)
            {
                outline.color = MainManager.Constants.COLOR_SCIENCE_ARROW_NOT_AVIABLE;
            }
            this.imageMarkLocked.enabled = true;
            this.imagePanel.color = MainManager.Constants.COLOR_SCIENCE_PANELBACK_DISABLED;

            // Only in explorer mode outside demo mode can a locked field be hidden further.
            if (Settings.EXPLORER_MODE == Settings.EXPLORERMODE.ON && !Settings.IS_DEMOMODE)
            {
                // When this check fails, the field's identity is masked: unknown icon, localized
                // unknown title, no badges and no progress.
                if (!scienceFieldProgressInfo.IsOnlyOneEnabled())
                {

                    foreach (var item in this.uiTopSciencePointPanelScript)
                    {
                        item.gameObject.SetActive(false);
                    }
                    this.imageScienceField.sprite = spriteScienceUnknown;
                    this.textTitle.text = LanguageManager.GetEntry("ui_technology_unknown");
                    this.textPoints.text = string.Empty;
                    this.imageLoad.fillAmount = 0.0f;
                }
            }
        }
    }

    /// <summary>
    /// The research color wins when the bound info is both the current and the selected field. If
    /// it is neither, the border is hidden.
    /// </summary>
    public void ResetBorderColor()
    {
        if (MainManager.ScienceManager.GetCurrentScienceFieldProgressInfoMain() == this.ScienceFieldProgressInfo)
        {
            this.imageSelected.enabled = true;
            this.imageSelected.color = this.ColorBorderSelectedResearch;
        }
        else if (MainManager.ScienceManager.GetCurrentScienceFieldProgressInfoSelectedMain() == this.ScienceFieldProgressInfo)
        {
            this.imageSelected.enabled = true;
            this.imageSelected.color = this.ColorBorderSelectedNormal;
        }
        else
        {
            this.imageSelected.enabled = false;
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // Selection goes by the field's ID, so ScienceFieldProgressInfo must already be bound by
        // ReInit.
        MainManager.ScienceManager.SetNewScienceFieldProgressInfoSelected(this.ScienceFieldProgressInfo.ItemSF.ID);
        MainManager.UIManager.UITopMainPanelScript.UITopSciencePanelScript.SetDescriptionPanel();
        AudioKeys.Play("aui_ingame_select_technology");
    }

    /// <summary>
    /// Enabled fields brighten the normal button color by 0.05 in each RGB channel, and disabled
    /// fields darken it by 0.07. Alpha stays the same; for example, a grey of 0.3 becomes 0.35 or
    /// 0.23.
    /// </summary>
    private Color GetColor()
    {
        return this.ScienceFieldProgressInfo.IsEnabled() ? MainManager.Constants.COLOR_MAINMENU_BUTTON_NORMAL + new Color(0.05f, 0.05f, 0.05f, 0.0f) : MainManager.Constants.COLOR_MAINMENU_BUTTON_NORMAL - new Color(0.07f, 0.07f, 0.07f, 0.0f);
    }
}
