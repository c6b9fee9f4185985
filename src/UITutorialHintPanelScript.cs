/*
 * Tutorial hint box that shows localized text, grows its height to fit that text, and hides itself
 * once it is closed through TutorialManager.
 */
using TMPro;

using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UITutorialHintPanelScript : MonoBehaviour
{
    [SerializeField]
    private RectTransform rectTransformThis;
    [SerializeField]
    private RectTransform rectTransformText;

    [SerializeField]
    private TextMeshProUGUI textMsg;

    [SerializeField]
    private string tutorialHintKey;

    [SerializeField]
    public string MyKey = "SetMyKey";

    [SerializeField]
    private float yAdd = 20;

    public void TryTriggerPanel(bool isTrigger)
    {
        if (isTrigger)
        {

            // Opens only when TutorialManager does not already hold this hint's key; a false
            // trigger always hides the panel.
            if (!TutorialManager.ContainsHintKey(MyKey))
            {
                gameObject.SetActive(true);
            }
        }
        else
        {
            gameObject.SetActive(false);
        }
    }

    void Awake()
    {
    }

    /// <summary>
    /// The text is refreshed on enable and on start, but only once the scene is loaded.
    /// </summary>
    void OnEnable()
    {
        if (NTSettings.IS_SCENE_LOADED)
        {
            ReInit();
        }
    }

    void Start()
    {
        if (NTSettings.IS_SCENE_LOADED)
        {
            ReInit();
        }
    }

    public void ReInit()
    {

        textMsg.text = LanguageManager.ReplaceColors(LanguageManager.GetEntry(tutorialHintKey)
            , true
            , new Color[] { MainManager.Constants.COLOR_KEY_TEXT }
            );

        // The text is laid out first so its sizeDelta.y is current. The panel height then becomes
        // the text height plus yAdd; for example, 80 plus 20 gives 100.
        UnityEngine.UI.LayoutRebuilder.ForceRebuildLayoutImmediate(rectTransformText);

        rectTransformThis.sizeDelta = new Vector2(rectTransformThis.sizeDelta.x, rectTransformText.sizeDelta.y + yAdd);

        UnityEngine.UI.LayoutRebuilder.ForceRebuildLayoutImmediate(rectTransformThis);
    }

    public void ButtonActionClose()
    {
        TutorialManager.CloseTutorialHint(this);

        gameObject.SetActive(false);
        AudioKeys.Play("aui_ui_click00");
    }
}
