/*
 * Shows a pop-up with the details of one AI player radio message: icon, title, full price, wait
 * time, faction banner and one image per selected option, sized to fit. Visibility goes through
 * uiShiftHider, and IS_ACTIVE gates both Update and ReInitWhenActive. The shown message is kept in
 * aiInfo so the panel can refresh itself, count down the arrival time each frame and send a delete
 * request. A finished call shows a countdown and the mark image and hides the wait time, price and
 * delete button. A pending call shows the pending text and the outstanding image and shows those
 * three items.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIBCRadioComponentSPInfoPanelScript : MonoBehaviour
{
    [SerializeField]
    private UIShiftHider uiShiftHider;

    [SerializeField]
    private Image imageItem;

    [SerializeField]
    private TextMeshProUGUI textTitle;

    [SerializeField]
    private Image imageOutstanding;

    [SerializeField]
    private Image imageMark;

    [SerializeField]
    private TextMeshProUGUI textInfo;

    [SerializeField]
    private TextMeshProUGUI textFullPirce;

    [SerializeField]
    private TextMeshProUGUI textTimeValue;

    [SerializeField]
    private UIMainSelectButtonPanelScript uiSelectButtonDelete;

    [SerializeField]
    private GameObject prefabDetailSlot;

    [SerializeField]
    private RectTransform parentDetailSlot;

    [SerializeField]
    private Transform goDetails;

    [SerializeField]
    private Transform goWaitTime;

    [SerializeField]
    private Transform goFullPrice;

    [SerializeField]
    private RectTransform rectTransformSlots;

    [SerializeField]
    private RectTransform rectTransformPanel;

    [SerializeField]
    private Sprite spriteTraderUnknown;

    [SerializeField]
    public UIFactionBannerPanelScript UIFactionBannerPanelScript;

    [SerializeField]
    public TextMeshProUGUI TextFactionTitle;

    /// <summary>
    /// Null until the first ReInit. Only ReInit makes the panel active, so Update, which checks
    /// IS_ACTIVE but not null, always sees a message here.
    /// </summary>
    private AIRadioMessageManager.AIPlayerRadioMessageInfo aiInfo;

    [SerializeField]
    private List<Image> imagesDetails = new List<Image>();

    /// <summary>
    /// Extra height added on top of the detail slots when sizing the panel.
    /// </summary>
    [SerializeField]
    private float yAdd = 80f;

    public void Init()
    {
        prefabDetailSlot.gameObject.SetActive(value: false);
        // The panel starts hidden after Init.
        SetNull();
    }

    public void ReInit(AIRadioMessageManager.AIPlayerRadioMessageInfo aiInfo, int aiPlayerID, bool isEnabled)
    {
        uiShiftHider.SetActive(isActive: true);
        this.aiInfo = aiInfo;
        imageItem.sprite = aiInfo.AIRadioMessageInfo.Sprite;
        textTitle.text = aiInfo.AIRadioMessageInfo.Title;
        // Delete is enabled only when the message belongs to the main owner and isEnabled is true.
        // Callers pass the negation of AIRadioMessageManager.IsWFSA().
        uiSelectButtonDelete.SetEnabled(aiPlayerID == NTSettings.MAIN_OWNER_ID && isEnabled);
        textFullPirce.text = AITradeManager.ConvertToCurrencyString(aiInfo.FullPrice);
        textTimeValue.text = NTTimeManager.ConvertToCoolMappedValue(aiInfo.Time);
        // Both status images are switched off first, and then exactly one is switched back on
        // below.
        imageOutstanding.enabled = false;
        imageMark.enabled = false;
        if (aiInfo.IsCallDone)
        {
            textInfo.text = NTTimeManager.ConvertToCoolMappedValue(aiInfo.NTTimerArrive.GetTimeLeftFloat());
            imageMark.enabled = true;
            goWaitTime.gameObject.SetActive(value: false);
            uiSelectButtonDelete.gameObject.SetActive(value: false);
            goFullPrice.gameObject.SetActive(value: false);
        }
        else
        {
            textInfo.text = LanguageManager.GetEntry("ui_ingame_bc_menu_radiocomponent_sp_infomenu_callpending");
            imageOutstanding.enabled = true;
            goWaitTime.gameObject.SetActive(value: true);
            uiSelectButtonDelete.gameObject.SetActive(value: true);
            goFullPrice.gameObject.SetActive(value: true);
        }
        // The faction controller is read from the message and is used for the banner and the
        // faction title.
        AIFactionController aIFactionController = aiInfo.GetAIFactionController();
        UIFactionBannerPanelScript.ReInit(aIFactionController, NTSettings.MAIN_OWNER_ID);
        TextFactionTitle.text = aIFactionController.GetName();
        ReInitDetails();
        // The slots are rebuilt first so their sizeDelta is current. The panel height is then set,
        // for example 160 + 80 = 240, and the panel is rebuilt with that height.
        LayoutRebuilder.ForceRebuildLayoutImmediate(rectTransformSlots);
        rectTransformPanel.sizeDelta = new Vector2(rectTransformPanel.sizeDelta.x, rectTransformSlots.sizeDelta.y + yAdd);
        LayoutRebuilder.ForceRebuildLayoutImmediate(rectTransformPanel);
    }

    private void ReInitDetails()
    {
        foreach (Image imagesDetail in imagesDetails)
        {
            imagesDetail.gameObject.SetActive(value: false);
        }
        // One image is shown for each selected option slot of the message.
        int count = aiInfo.SlotsSelected.Count;
        for (int i = 0; i < count; i++)
        {
            // Reuses the pooled image at this index, or creates one from the prefab and adds it to
            // imagesDetails.
            Image image = (i < imagesDetails.Count) ? imagesDetails[i] : UITools.CreateAndLinkPanelPrefab(prefabDetailSlot, parentDetailSlot, imagesDetails);
            image.gameObject.SetActive(value: true);
            if (i < aiInfo.SlotsSelected.Count)
            {
                // The sprite comes from the option controller at the message's FactionIndex, using
                // the option index stored in the selected slot.
                image.sprite = aiInfo.AIRadioMessageInfo.AIRadioMessageOptionControllers[aiInfo.FactionIndex].AIRadioMessageOptions[aiInfo.SlotsSelected[i]].Sprite;
            }
            else
            {
                image.sprite = spriteTraderUnknown;
            }
        }
    }

    public void ReInitWhenActive(int aiPlayerID, bool isEnabled)
    {
        // Refreshes only while the panel is open and holds a message. If the message is destroyed,
        // the panel hides instead.
        if (uiShiftHider.IS_ACTIVE && aiInfo != null)
        {
            if (aiInfo.IsDestroyed)
            {
                SetNull();
            }
            else
            {
                ReInit(aiInfo, aiPlayerID, isEnabled);
            }
        }
    }

    public void Update()
    {
        if (!uiShiftHider.IS_ACTIVE)
        {
            return;
        }
        // Only a finished call has a ticking countdown; the pending text stays fixed.
        if (aiInfo.IsCallDone)
        {
            textInfo.text = NTTimeManager.ConvertToCoolMappedValue(aiInfo.NTTimerArrive.GetTimeLeftFloat());
        }
    }

    public void SetNull()
    {
        uiShiftHider.SetActive(isActive: false);
    }

    public void ButtonActionDelete()
    {
        // Sends the delete request and hides the panel locally straight away, without waiting for
        // any reply.
        AIRadioMessageManager.NT_SendAIPlayerRadioMessageInfoDeleteClient(aiInfo);
        SetNull();
        AudioKeys.Play("aui_ui_click00");
    }

    public void ButtonActionClose()
    {
        SetNull();
        AudioKeys.Play("aui_ui_click00");
    }
}
