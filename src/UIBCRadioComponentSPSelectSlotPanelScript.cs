/*
 * Shows one radio message type as a pickable slot, with its sprite, its title, a used mark and a
 * cooldown lock. ReInit stores the message and the flags the caller passes, then draws the slot at
 * once. After that, Unity calls Update every frame, which asks AIRadioMessageManager for this
 * message's cooldown for the radio panel's owner and switches between the locked look and the
 * normal look. Clicks do nothing while the slot is used, disabled or locked. A left click hands
 * the message to the select panel's ButtonActionSlot.
 */
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UIBCRadioComponentSPSelectSlotPanelScript : MonoBehaviour, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler
{
    [SerializeField] private Image imageItem;
    [SerializeField] private Image imagePanel;
    [SerializeField] private TextMeshProUGUI textTitle;
    [SerializeField] private TextMeshProUGUI textInfo;
    [SerializeField] private Image imageMark;
    [SerializeField] private Image imageLock;

    private AIRadioMessageInfo aiRadioMessageInfo;

    private bool isAlreadyUsed;
    private bool isEnabled = true;
    private bool isLocked;
    private bool isPointerIn;

    public void ReInit(AIRadioMessageInfo aiRadioMessageInfo, bool isAlreadyUsed, bool isEnabled)
    {
        this.aiRadioMessageInfo = aiRadioMessageInfo;

        this.isAlreadyUsed = isAlreadyUsed;
        this.isEnabled = isEnabled;

        imageItem.sprite = aiRadioMessageInfo.Sprite;
        textTitle.text = aiRadioMessageInfo.Title;

        // The used mark depends only on the caller's flag. The cooldown lock is shown separately
        // through imageLock in Update.
        imageMark.enabled = isAlreadyUsed;

        // Update is called here by hand so isLocked is set before UpdateSelected reads it. Without
        // it, a slot that was just reused would be coloured with the lock state of its previous
        // message.
        Update();
        UpdateSelected();
    }

    private void Update()
    {
        if (aiRadioMessageInfo == null)
        {
            return;
        }

        float cooldownTime = AIRadioMessageManager.GetCoolDownTime(aiRadioMessageInfo,
            UIBCRadioComponentPanelScript.GetOwnerID());

        // A cooldown of exactly -1 means the message is free. Any other value, 0 included, locks
        // the slot and shows that value as time.
        isLocked = cooldownTime != -1;
        if (isLocked)
        {
            imageLock.enabled = true;
            textInfo.text = NTTimeManager.ConvertToCoolMappedValue(cooldownTime);

            textInfo.color = MainManager.Constants.COLOR_TEXT_GENERAL_DISABLED;
            textTitle.color = MainManager.Constants.COLOR_TEXT_GENERAL_DISABLED;

            // This runs every frame, so it overrides the sprite set in ReInit for as long as the
            // cooldown lasts.
            imageItem.sprite = aiRadioMessageInfo.SpriteInvalid;
        }
        else
        {
            imageLock.enabled = false;
            textInfo.text = string.Empty;

            textInfo.color = MainManager.Constants.COLOR_TEXT_GENERAL;
            textTitle.color = MainManager.Constants.COLOR_TEXT_GENERAL;

            imageItem.sprite = aiRadioMessageInfo.Sprite;
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (isAlreadyUsed || !isEnabled || isLocked)
        {
            return;
        }
        if (eventData.button == PointerEventData.InputButton.Left)
        {
            MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildComponentPanelScript.UIBCRadioComponentPanelScript.UIBCRadioComponentSPPanelScript.UIBCRadioComponentSPSelectPanelScript.ButtonActionSlot(aiRadioMessageInfo);
            AudioKeys.Play(AudioKeys.AUKEY_UIMAINACTIONMENU_CLICK);
        }
        else if (eventData.button == PointerEventData.InputButton.Right)
        {
            AudioKeys.Play(AudioKeys.AUKEY_UIMAINACTIONMENU_CLICK_DEEP);
        }
    }

    /// <summary>
    /// The checks run in order. Locked and disabled slots both get the darkest panel, and a used
    /// slot gets the normal panel with no hover highlight. Only a free, enabled slot lights up
    /// under the pointer. The panel colour follows a lock change only at the next ReInit or pointer
    /// enter or exit, since Update does not call this method.
    /// </summary>
    private void UpdateSelected()
    {
        if (isLocked)
        {
            imagePanel.color = MainManager.Constants.COLOR_PANEL_DEFAULT_20;
            return;
        }

        if (!isEnabled)
        {
            imagePanel.color = MainManager.Constants.COLOR_PANEL_DEFAULT_20;
            return;
        }

        if (isAlreadyUsed)
        {
            imagePanel.color = MainManager.Constants.COLOR_PANEL_DEFAULT_40;
            return;
        }

        if (isPointerIn)
        {
            // Unity adds colours component by component, so the highlight factor brightens the
            // base panel colour.
            imagePanel.color = MainManager.Constants.COLOR_PANEL_DEFAULT_40 + MainManager.Constants.COLOR_MAINMENU_BUTTON_HIGHLIGHTFAC;
        }
        else
        {
            imagePanel.color = MainManager.Constants.COLOR_PANEL_DEFAULT_40;
        }
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        isPointerIn = true;
        UpdateSelected();
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        isPointerIn = false;
        UpdateSelected();
    }
}
