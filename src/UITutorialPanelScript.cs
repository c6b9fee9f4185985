/*
 * Runs a tutorial panel with two views: an overview of section buttons and a paged view of one
 * tutorial section. Init must run first. It hides the prefab templates, fills the static sprite
 * dictionary, builds one button per TutorialManager section, then prepares the overview and hides
 * the panel. Page titles and bodies come from language entries keyed by section key and page
 * index. Body text is split at %image% markers into text and image components. Next and Prev move
 * through pages and can cross into neighbouring sections. Arrows are placed from 1920x1080
 * reference coordinates.
 */
using TMPro;
using System;
using System.Linq;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

/// <summary>=========================================================
/// 
/// - File:         UITutorialPanelScript.cs
/// 
/// - Funktion:		
///     Showing the tutorial, and real time hints
/// 
/// ========================================================= </summary>
public class UITutorialPanelScript : MonoBehaviour {
    #region PUBLIC ENUM

    public enum MODE {
        OVERVIEW_MENU,
        TUTORIAL_MENU,
    }

    #endregion

    #region PUBLIC VARIABLES

    #region Serializefields

    [SerializeField] public UIShiftHider uiShiftHider = null;

    [SerializeField] private TextMeshProUGUI textTitle = null;

    [SerializeField] private GameObject prefabTextComponent = null;
    [SerializeField] private GameObject prefabImageComponent = null;
    [SerializeField] private RectTransform rectTransformPanel = null;
    [SerializeField] private UITutorialPageSwitchPanelScript uiTutorialPageSwitchPanelScript = null;
    

    [SerializeField] private CanvasGroup canvasGroupMain = null;
    [SerializeField] private CanvasGroup canvasGroupButtonMain = null;
    [SerializeField] private CanvasGroup canvasGroupPagePanel = null;

    [SerializeField] private UIMainSelectButtonPanelScript uiButtonPrev = null;
    [SerializeField] private UIMainSelectButtonPanelScript uiButtonNext = null;

    [SerializeField] private GameObject prefabTutorialMainButton = null;
    [SerializeField] private Transform parentTutorialMainButtons = null;

    [SerializeField] private GameObject goTutorial = null;

    [SerializeField] private Image imageNextHighlight = null;

    [SerializeField] private GameObject prefabTutorialArrow = null;
    [SerializeField] private Transform parentTutorialArrow = null;
    
	/// <summary>
	/// When set, for example in the inspector, the next Update rebuilds the current page once and
	/// clears the flag.
	/// </summary>
	[SerializeField] private bool updateTexts = false;

	#endregion

    // page data
    public int CurrentPageIndex = 0;

    // all base UI tools for child of panel
    private List<UIShowComponentBase> uiComponents = new List<UIShowComponentBase>();
    /// <summary>
    /// Width passed to every image component's ReInitX when a page is built.
    /// </summary>
    public float LengthX = 570;

    // tutorial images data
    [SerializeField] private List<TutorialImage> tutoarialImagesLoad = new List<TutorialImage>();

    // ui main buttons
    private List<UITutorialMainButton> uiMainButtons = new List<UITutorialMainButton>();

    // curr mode
    public MODE Mode = MODE.TUTORIAL_MENU;

    // flicker timer 
    [SerializeField] public SyncTimerUpDown syncTimerHighLightNext = new SyncTimerUpDown(.5f, .5f, SyncTimerUpDown.MODE.AUTOSWITCH);

    // ui tutorial arrows
    [SerializeField] private List<UITutorialArrowPanelScript> uiTutorialArrows = new List<UITutorialArrowPanelScript>();

    #endregion

    #region PRIVATE VARIABLES

    // ui tutorial hints
    private static List<UITutorialHintPanelScript> uiTutorialHintPanels = new List<UITutorialHintPanelScript>();

    // start string for image parsing
    private static string imageStart = "ti_";

    // current tutorial images files
    private static Dictionary<string, TutorialImage> tutorialImages = new Dictionary<string, TutorialImage>();

    #endregion

    #region PUBLIC FUNCTIONS

    // init
    public void Init() {
        // The templates are deactivated so only the clones, which are activated one by one,
        // appear.
        prefabTutorialMainButton.gameObject.SetActive(false);
        prefabTextComponent.gameObject.SetActive(false);
        prefabImageComponent.gameObject.SetActive(false);

        // Entries are added to a static dictionary with Add, so a sprite name already present, for
        // example from a second Init, throws ArgumentException.
        LoadTutorialImages();

        uiTutorialPageSwitchPanelScript.Init();

        // Acts only on the hint panels the static list already holds from an earlier ReInitHints
        // or ReloadRLF call.
        ReInitTutorialHints();

        foreach (TutorialManager.TutorialSection item in TutorialManager.TutorialSections) {
            // uiMainButtons is passed in here, and ReInitMainButtons later walks that list.
            UITutorialMainButton element = UITools.CreateAndLinkPanelPrefab<UITutorialMainButton>(prefabTutorialMainButton, parentTutorialMainButtons, uiMainButtons);
            element.gameObject.SetActive(true);
            element.ReInit(item, ButtonActionMainButton);
        }

        prefabTutorialArrow.gameObject.SetActive(false);

        // init
        ReInitMain();
        // ReInitMain activates the panel through SetActive, so SetNull afterwards leaves it in
        // overview state but hidden.
        SetNull();
    }

    // on reinit hints
    public void ReInitHints() {
        // Refills the static list from every hint panel under the UI manager's transform before
        // re-initialising each one.
        Tools.GetAllComponentsOfType<UITutorialHintPanelScript>(MainManager.UIManager.transform, uiTutorialHintPanels);

        foreach (UITutorialHintPanelScript item in uiTutorialHintPanels) {
            item.ReInit();
        }
    }

    // reload rlf
    public void ReloadRLF() {
        // Same refresh as ReInitHints, plus a page rebuild so localized text updates. ReInitPage
        // reads CurrentTutorialSection, so a section must already be current.
        Tools.GetAllComponentsOfType<UITutorialHintPanelScript>(MainManager.UIManager.transform, uiTutorialHintPanels);

        foreach(UITutorialHintPanelScript item in uiTutorialHintPanels) {
            item.ReInit();
        }

        //ReInit 
        ReInitPage();
    }

    // reinit main buttons
    public void ReInitMainButtons() {
        foreach (UITutorialMainButton item in uiMainButtons) {
            item.ReInitStuff();
        }
    }

    // button action for reinit
    private void ButtonActionMainButton(TutorialManager.TutorialSection t) {
        TutorialManager.SetCurrentTutorialSection(t);
        AudioKeys.PlayWithOutRandom("aui_ui_click00");
    }

    // reinit tutorial hints
    public void ReInitTutorialHints() {
        foreach (UITutorialHintPanelScript item in uiTutorialHintPanels) {
            // Each hint is switched on before ReInit and switched off again if TutorialManager
            // already holds its key. Only hints with an unrecorded key stay visible.
            item.gameObject.SetActive(true);
            item.ReInit();

            if (TutorialManager.ContainsHintKey(item.MyKey)) {
                item.gameObject.SetActive(false);
            }
        }
    }

    // reinit main
    public void ReInitMain() {
        // Overview state: the main group is visible and takes clicks, while the page and button
        // groups are transparent and let clicks through.
        SetActive();
        goTutorial.gameObject.SetActive(false);
        canvasGroupPagePanel.alpha = 0;
        canvasGroupButtonMain.alpha = 0;
        canvasGroupMain.alpha = 1;
        canvasGroupPagePanel.blocksRaycasts = false;
        canvasGroupButtonMain.blocksRaycasts = false;
        canvasGroupMain.blocksRaycasts = true;

        textTitle.text = LanguageManager.GetEntry("tutorial_overview_title");
        // SetActive already called ResetArrowsVisible while goTutorial could still be active. This
        // second call, after goTutorial is switched off, hides the arrows.
        ResetArrowsVisible();
    }

    // reinit tutorial
    public void ReInitTutorialSection(int currentPageIndex = 0) {
        // Mirror of ReInitMain for the page view. The index is not clamped and should lie in
        // 0..Pages-1 for the Prev and Next rules to hold.
        SetActive();
        goTutorial.gameObject.SetActive(true);
        canvasGroupPagePanel.alpha = 1;
        canvasGroupButtonMain.alpha = 1;
        canvasGroupMain.alpha = 0;
        canvasGroupPagePanel.blocksRaycasts = true;
        canvasGroupButtonMain.blocksRaycasts = true;
        canvasGroupMain.blocksRaycasts = false;
        CurrentPageIndex = currentPageIndex;
        // The page switcher gets the page count and index before ReInitPage selects the entry.
        uiTutorialPageSwitchPanelScript.ReInit(TutorialManager.CurrentTutorialSection.Pages, CurrentPageIndex);

        ReInitPage();
        ReInitMainButtons();
        ResetArrowsVisible();
    }

    // reinit arrows
    public void ReInitTutorialArrrows(TutorialManager.TutorialSection t, int pageIndex) {
        // erstmal alle aus
        foreach (UITutorialArrowPanelScript item in uiTutorialArrows) {
            // Arrows are pooled. All are hidden first, the first N are reused for the page, and
            // the others stay inactive.
            item.gameObject.SetActive(false);
        }

        // jetzt die arrows finden
        foreach (TutorialManager.TutorialSection.TutorialPageInfo item in t.TutorialPageInfos) {
            // my page?
            if (item.PageIndex == pageIndex) {
                // create and set arrows
                for (int i = 0; i < item.TutorialSectionArrows.Count; i++) {
                    // Reuses the pooled arrow at i, or instantiates a new one from the prefab when
                    // the pool is shorter.
                    UITutorialArrowPanelScript element = i < uiTutorialArrows.Count ? uiTutorialArrows[i] :
                        UITools.CreateAndLinkPanelPrefab<UITutorialArrowPanelScript>(prefabTutorialArrow, parentTutorialArrow, uiTutorialArrows);
                    element.gameObject.SetActive(true);

                    Vector2 pos = item.TutorialSectionArrows[i].Position;

                    // Right-bound arrows keep their distance from the right edge on wider screens.
                    // For example, width 2560 and x 1800 gives 2560 - (1920 - 1800) = 2440.
                    if (item.TutorialSectionArrows[i].IsBoundRight) {
                        if (UIIconsOverviewPanel.ICON_RECT.rect.width > 1920) {
                            pos.x = UIIconsOverviewPanel.ICON_RECT.rect.width - (1920 - pos.x);
                        }
                    }

                    // Top-bound arrows keep their distance from the top on taller screens. For
                    // example, height 1440 and y 1000 gives 1440 - 80 = 1360.
                    if (item.TutorialSectionArrows[i].IsBoundTop) {
                        if (UIIconsOverviewPanel.ICON_RECT.rect.height > 1080) {
                            pos.y = UIIconsOverviewPanel.ICON_RECT.rect.height - (1080 - pos.y);
                        }
                    }

                    element.RectTransform.anchoredPosition = pos;
                    element.RectTransform.localRotation = Quaternion.Euler(0, 0, item.TutorialSectionArrows[i].Rotation);
                    element.TextMiddle.text = item.TutorialSectionArrows[i].Text;
                    // The label is counter-rotated so it stays upright. Rotation 90 gives the
                    // label -90, a net 0.
                    element.TextMiddle.rectTransform.localRotation = Quaternion.Euler(0, 0, -item.TutorialSectionArrows[i].Rotation);

                    element.ResetTimer();
                    element.SetTimerEnabled(item.TutorialSectionArrows[i].IsMovementOn);
                }

                // Only the first page info whose PageIndex matches is used.
                break;
            }
        }
    }

    #endregion

    #region INTERN FUNCTIONS

    // reinit page
    private void ReInitPage() {
        uiTutorialPageSwitchPanelScript.SetSelectedAtIndex(CurrentPageIndex);
        // Section key "intro" on page 2 reads the entries "intro_title2" and "intro_desc2".
        textTitle.text = LanguageManager.GetEntry(TutorialManager.CurrentTutorialSection.Key + "_title" + CurrentPageIndex);

        string rlfText = LanguageManager.ReplaceColors(LanguageManager.GetEntry(TutorialManager.CurrentTutorialSection.Key + "_desc" + CurrentPageIndex), true, MainManager.Constants.COLOR_KEY_TEXT);
        BuildPage(rlfText);

        // Prev is off on the first page and Next on the last. Below, each is re-enabled when the
        // section allows moving into the neighbouring section.
        uiButtonPrev.SetEnabled(CurrentPageIndex != 0);
        uiButtonNext.SetEnabled(CurrentPageIndex != TutorialManager.CurrentTutorialSection.Pages - 1);

        if (TutorialManager.CurrentTutorialSection.IsAllowPrevSection && CurrentPageIndex == 0) {
            uiButtonPrev.SetEnabled(true);
        }

        if (TutorialManager.CurrentTutorialSection.IsAllowNextSection && CurrentPageIndex == TutorialManager.CurrentTutorialSection.Pages - 1) {
            uiButtonNext.SetEnabled(true);
        }

        ReInitTutorialArrrows(TutorialManager.CurrentTutorialSection, CurrentPageIndex);
    }

    // build tutorial page
    private void BuildPage(string msg) {
        // clear it
        ClearPage();

        // create components
        var messageParts = Regex.Split(msg, "%image%(.*?)%image%");
        // Regex.Split keeps captured groups, so "A%image%ti_x%image%B" yields "A", "ti_x", "B".
        // Parts starting with "ti_" become images. All other parts become text, including empty
        // strings and captured names without that prefix.
        foreach (var item in messageParts) {
            if (item.StartsWith(imageStart)) {
                // The image component is created and activated before the lookup, so an unknown
                // "ti_" name leaves an empty image component on the page.
                UIShowImageComponent image = (UIShowImageComponent)UITools.CreateAndLinkPanelPrefab<UIShowComponentBase>(prefabImageComponent, rectTransformPanel, uiComponents);
                image.gameObject.SetActive(true);
                if (tutorialImages.ContainsKey(item) == false) {
                    continue;
                }

                image.ReInitX(tutorialImages[item].Sprite, LengthX);
            }
            else {
                UIShowTextComponent text = (UIShowTextComponent)UITools.CreateAndLinkPanelPrefab<UIShowComponentBase>(prefabTextComponent, rectTransformPanel, uiComponents);
                text.gameObject.SetActive(true);
                text.ReInit(item);
            }
        }

        // Forces layout now so the new components have their sizes in this frame.
        LayoutRebuilder.ForceRebuildLayoutImmediate(rectTransformPanel);
    }

    // clear the page
    private void ClearPage() {
        foreach (UIShowComponentBase item in uiComponents) {
            // DestroyImmediate removes the old components before new ones are added under the same
            // parent in the same frame.
            DestroyImmediate(item.gameObject);
        }

        uiComponents.Clear();
    }

    #endregion

    #region BUTTON ACTIONS

    // button action from btn setting active
    public void ButtonActionNext() {
        // Reaching Pages makes the next entry of TutorialSections current. That requires a
        // following entry, or the indexer throws ArgumentOutOfRangeException.
        CurrentPageIndex++;
        if (CurrentPageIndex == TutorialManager.CurrentTutorialSection.Pages) {
            // switch to next one
            TutorialManager.SetCurrentTutorialSection(TutorialManager.TutorialSections[TutorialManager.TutorialSections.IndexOf(TutorialManager.CurrentTutorialSection) + 1]);
        }

        ReInitPage();
        AudioKeys.PlayWithOutRandom("aui_ui_click00");
    }

    // button action from btn setting active
    public void ButtonActionPrev() {
        // At -1 the preceding section becomes current, with true as the second argument. The
        // current section must not be the first, or the indexer throws.
        CurrentPageIndex--;
        if (CurrentPageIndex == -1) {
            // switch to previous one
            TutorialManager.SetCurrentTutorialSection(TutorialManager.TutorialSections[TutorialManager.TutorialSections.IndexOf(TutorialManager.CurrentTutorialSection) - 1], true);    
        }

        ReInitPage();
        AudioKeys.PlayWithOutRandom("aui_ui_click00");
    }

    // button action for closing
    public void ButtonActionClose() {
        // Hides this panel before closing all top panels and clearing their left-side active
        // state.
        SetNull();
        MainManager.UIManager.UITopMainPanelScript.ButtonActionCloseAll();
        MainManager.UIManager.UITopMainPanelScript.SetAllActiveFalseLeft();
        AudioKeys.PlayWithOutRandom("aui_ui_click00");
    }

    // button action for main
    public void ButtonActionMain() {
        ReInitMain();
        AudioKeys.PlayWithOutRandom("aui_ui_click00");
    }

    #endregion

    // reset 
    public void ResetArrowsVisible() {
        // The arrow container is shown only while the shift hider is active and the page view
        // object is active.
        if (!uiShiftHider.IS_ACTIVE || !goTutorial.gameObject.activeSelf) {
            parentTutorialArrow.gameObject.SetActive(false);
            return;
        }

        parentTutorialArrow.gameObject.SetActive(true);
    }

    // set active
    public void SetActive() {
        // Showing the panel also refreshes the section buttons and the arrow visibility.
        uiShiftHider.SetActive(true);
        ReInitMainButtons();
        ResetArrowsVisible();
    }

    // set null
    public void SetNull() {
        // Hiding the panel also hides the arrows, since ResetArrowsVisible sees the shift hider
        // inactive.
        uiShiftHider.SetActive(false);
        ResetArrowsVisible();
    }

    // load imageys
    private void LoadTutorialImages() {
        foreach (TutorialImage item in tutoarialImagesLoad) {
            // Keyed by the sprite's name, not by Key. BuildPage treats only parts starting with
            // "ti_" as images, so sprite names need that prefix to appear.
            tutorialImages.Add(item.Sprite.name, item);
        }
    }

    private void Update() {
        syncTimerHighLightNext.UpdateAsync();

        Color c = imageNextHighlight.color;
        // Alpha follows the timer. CurrentTime 0 gives 0.55, and 1 gives 1.0.
        c.a = .55f + .45f *syncTimerHighLightNext.CurrentTime;
        imageNextHighlight.color = c;

        // The pulsing highlight shows only while the Next button is enabled.
        imageNextHighlight.enabled = uiButtonNext.IsEnabled;

        if (!updateTexts) {
            return;
        }
        updateTexts = false;
        ReInitPage();
    }
}

#region HELPER CLASSES

/// <summary>
/// Serialized pair set in the inspector. Only Sprite is read here, and lookups use its name.
/// </summary>
[Serializable]
public class TutorialImage {
    [SerializeField] public string Key;
    [SerializeField] public Sprite Sprite;
}

#endregion
