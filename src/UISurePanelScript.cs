/*
 * Shows a yes/no confirmation box. ReInit stores the two callbacks, fills the message by
 * substituting objectMsg into the localized text, places and sizes the box, and shows it through
 * the shift hider. Each button runs its callback when one is set and then hides the panel; the
 * exit button acts like no.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UISurePanelScript : MonoBehaviour
{
    [SerializeField]
    private UIShiftHider uiShiftHider;

    [SerializeField]
    private RectTransform rectTransform;
    [SerializeField]
    private RectTransform rectTransformTextMsg;
    [SerializeField]
    private TextMeshProUGUI textMsg;
    [SerializeField]
    private UIMainSelectButtonPanelScript uiButtonSelectYes;
    [SerializeField]
    private UIMainSelectButtonPanelScript uiButtonSelectNo;

    [SerializeField]
    private float yAdd = 10.0f;

    public System.Action ActionYes;
    public System.Action ActionNo;

    private bool isActive;

    /// <summary>
    /// positionAndHeight packs the anchored position into x and y and the height into z: (100, -50,
    /// 200) places the box at (100, -50) with a height of 200.
    /// </summary>
    public void ReInit(object linkedObject, System.Action actionYes, System.Action actionNo, Vector3 positionAndHeight, string msg, string objectMsg)
    {
        ActionYes = actionYes;
        ActionNo = actionNo;
        textMsg.text = LanguageManager.GetEntryAndReplaceValues(msg, new string[] { objectMsg });
        rectTransform.anchoredPosition = positionAndHeight;
        rectTransform.sizeDelta = new Vector2(rectTransform.sizeDelta.x, positionAndHeight.z);
        uiShiftHider.SetPosIn(positionAndHeight);

        SetActive(true);

        // The layout rebuild runs after activation so that it sees the new message text.
        LayoutRebuilder.ForceRebuildLayoutImmediate(rectTransform);

        uiButtonSelectNo.SetSelectedRed(true);
        uiButtonSelectYes.SetSelected(true);
        

        isActive = true;

        ReSize();
    }

    private void ReSize()
    {
        LayoutRebuilder.ForceRebuildLayoutImmediate(rectTransformTextMsg);
        float height = rectTransformTextMsg.sizeDelta.y;
        height += yAdd;
    }


    /// <summary>
    /// The callback runs before the panel is hidden.
    /// </summary>
    public void ButtonActionYes()
    {
        if(ActionYes != null)
        {
            ActionYes();
        }

        SetNull();
        AudioKeys.Play("aui_ui_click00");
    }

    public void ButtonActionNo()
    {
        if (ActionNo != null)
        {
            ActionNo();
        }

        SetNull();
        AudioKeys.Play("aui_ui_click00");
    }

    public void ButtonActionExit()
    {
        if (ActionNo != null)
        {
            ActionNo();
        }

        SetNull();
        AudioKeys.Play("aui_ui_click00");
    }

    public void SetNull()
    {
        SetActive(false);
        isActive = false;
    }
        
    public void SetActive(bool isActive)
    {
        uiShiftHider.SetActive(isActive);
    }
}
