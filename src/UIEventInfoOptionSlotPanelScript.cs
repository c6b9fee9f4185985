/*
 * Drives one selectable option line in the event dialog. ReInit sets the text and the option type,
 * sizes the panel to the text height and sets up an optional highlight bar. Pointer enter, exit
 * and click events track hover and recolor the three panel images and the text according to hover
 * and enabled state. A click forwards Type to the event info panel, and Update pulses the
 * highlight's alpha while it is shown.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.EventSystems;

//
// Класс для UI ивента взаимодействия
//
public class UIEventInfoOptionSlotPanelScript : MonoBehaviour, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler {

    [SerializeField]
    private Image imagePanel;
    [SerializeField]
    private Image imagePanelR;
    [SerializeField]
    private Image imagePanelL;
    
    [SerializeField]
    private TextMeshProUGUI textMsg;
    [SerializeField]
    public RectTransform rectTransformText;
    [SerializeField]
    private RectTransform rectTransformPanel;
    [SerializeField]
    private RectTransform rectTransformPanelR;
    [SerializeField]
    private RectTransform rectTransformPanelL;
    
    [SerializeField]
    private Image imageButtonMainHL;

    /// <summary>
    /// Option id sent to the event info panel on click.
    /// </summary>
    public byte Type;
    /// <summary>
    /// Panel height computed in ReInit from the text height.
    /// </summary>
    public float SIZEY;
    
    private bool IsHighLight;
    private bool isPointerIn;
    /// <summary>
    /// Slots start enabled, and only SetEnabled changes this.
    /// </summary>
    private bool IsEnabled = true;

    //
    // ПУБЛИЧЕКИЕ МЕТОДЫ
    //

    // Метод реинициализирует данные слота варианта
    public void ReInit(string msg, byte type, bool isHighLight){

        textMsg.text = msg;
        Type = type;

        // Forces a layout rebuild so sizeDelta reflects the new text before it is read.
        LayoutRebuilder.ForceRebuildLayoutImmediate(rectTransformText);
        // Adds fixed padding to the text height. For example, a text height of 40 gives 51.56.
        SIZEY = rectTransformText.sizeDelta.y + 11.56f;
        rectTransformPanel.sizeDelta = new Vector2(rectTransformPanel.sizeDelta.x, SIZEY);

        IsHighLight = isHighLight;

        LayoutRebuilder.ForceRebuildLayoutImmediate(rectTransformPanel);
        LayoutRebuilder.ForceRebuildLayoutImmediate(rectTransformPanelR);
        LayoutRebuilder.ForceRebuildLayoutImmediate(rectTransformPanelL);

        // highlight
        if (imageButtonMainHL != null){
            // The highlight is twice the panel height plus 20, so a SIZEY of 51.56 gives 123.12.
            imageButtonMainHL.rectTransform.sizeDelta = new Vector2(imageButtonMainHL.rectTransform.sizeDelta.x, SIZEY * 2 + 20);
            imageButtonMainHL.enabled = isHighLight;
        }
    }

    //
    // ПРИВАТНЫЕ МЕТОДЫ
    //
    
    // Метод обновляет цвет панели и текста в зависимости от выбрана ли эта панель
    private void UpdateSelected(){

        // The disabled colors win whether or not the pointer is over the slot. Hover only changes
        // the panel shade, from 40 to 50, when the slot is enabled.
        if (isPointerIn){
            if (IsEnabled){
                imagePanel.color = MainManager.Constants.COLOR_PANEL_DEFAULT_50;
                imagePanelR.color = MainManager.Constants.COLOR_PANEL_DEFAULT_50;
                imagePanelL.color = MainManager.Constants.COLOR_PANEL_DEFAULT_50;
                textMsg.color = MainManager.Constants.COLOR_TEXT_GENERAL;
            }else{
                imagePanel.color = MainManager.Constants.COLOR_MAINMENU_BUTTON_DISABLED;
                imagePanelR.color = MainManager.Constants.COLOR_MAINMENU_BUTTON_DISABLED;
                imagePanelL.color = MainManager.Constants.COLOR_MAINMENU_BUTTON_DISABLED;
                textMsg.color = MainManager.Constants.COLOR_TEXT_GENERAL_DISABLED;
            }
        }
        else{
            if (IsEnabled){
                imagePanel.color = MainManager.Constants.COLOR_PANEL_DEFAULT_40;
                imagePanelR.color = MainManager.Constants.COLOR_PANEL_DEFAULT_40;
                imagePanelL.color = MainManager.Constants.COLOR_PANEL_DEFAULT_40;
                textMsg.color = MainManager.Constants.COLOR_TEXT_GENERAL;
            }else{
                imagePanel.color = MainManager.Constants.COLOR_MAINMENU_BUTTON_DISABLED;
                imagePanelR.color = MainManager.Constants.COLOR_MAINMENU_BUTTON_DISABLED;
                imagePanelL.color = MainManager.Constants.COLOR_MAINMENU_BUTTON_DISABLED;
                textMsg.color = MainManager.Constants.COLOR_TEXT_GENERAL_DISABLED;
            }
        }
    }
    // Реализация интерфейса Клик
    public virtual void OnPointerClick(PointerEventData eventData){

        if (!IsEnabled)
            return;

        // Forwards this slot's Type, then recolors the slot so it matches the current hover state.
        MainManager.UIManager.UIEventPanelScript.UIEventInfoPanelScript.ButtonActionOptionSlot(Type);
        UpdateSelected();
    }
    // Реализация интерфейса вход
    public void OnPointerEnter(PointerEventData eventData){

        isPointerIn = true;

        UpdateSelected();
    }
    // Реализация интерфейса выход
    public void OnPointerExit(PointerEventData eventData){

        isPointerIn = false;

        UpdateSelected();
    }

    private void Update() {
        // hl
        if (imageButtonMainHL == null || !imageButtonMainHL.enabled)
            return;

        Color colorHL = imageButtonMainHL.color;
        // Alpha is 0.55 plus 0.45 times the shared tutorial timer. A timer value of 0 gives 0.55
        // and 1 gives 1.0, so every highlighted slot pulses in step.
        colorHL.a = 0.55f + 0.45f * MainManager.UIManager.UITutorialPanelScript.syncTimerHighLightNext.CurrentTime;
        imageButtonMainHL.color = colorHL;
    }

    public void SetEnabled(bool isEnabled)
    {
        IsEnabled = isEnabled;
        if (imageButtonMainHL != null)
            imageButtonMainHL.enabled = IsHighLight && IsEnabled;
        UpdateSelected();
    }
}
