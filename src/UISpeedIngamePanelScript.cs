/*
 * Drives the in-game speed indicator. Every frame it paints a sign and a progress bar from
 * NTTimeManager's wanted and current speed modes, fades the whole panel with two sync timers,
 * fills a notify bar, and shows a text banner while a speed interrupt is active. Besides the main
 * player's marker it keeps a pool of three extra slots, which Init creates once. ReInitFromLoad
 * and ReInitSpeedPanels then show and fill one slot per other client, and both walk the same
 * NTClients dictionary so that the n-th non-main client maps to uiSlots[n]. TriggerNotify later
 * finds slots by the OwnerID that ReInitSpeedPanels stored.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UISpeedIngamePanelScript : MonoBehaviour
{

    /// <summary>
    /// The three sprites without N are handed to the slot markers, while the N variants are used
    /// only for the large sign in UpdatePanel.
    /// </summary>
    [SerializeField] private Sprite spriteStop;
    [SerializeField] private Sprite spritePlay;
    [SerializeField] private Sprite spriteFast;
    [SerializeField] private Sprite spriteStopN;
    [SerializeField] private Sprite spritePlayN;
    [SerializeField] private Sprite spriteFastN;

    [SerializeField] private CanvasGroup canvasGroupThis;

    [SerializeField] private UISpeedIngameSlotPanelScript uiSlotMainPlayer;

    [SerializeField] private GameObject prefabPlayerSpeedSlot;
    [SerializeField] private Transform parentPlayerSpeedSlots;

    [SerializeField] private Image imageBar;
    [SerializeField] private Image imageSign;

    [SerializeField] private TextMeshProUGUI textInfo;

    [SerializeField] private Image imageBarNotify;

    [SerializeField] private CanvasGroup canvasGroupInfoMsg;
    [SerializeField] private RectTransform rectTransformInfoGroup;
    [SerializeField] private TextMeshProUGUI textInfoMsg;

    [SerializeField] private Image imageFastModeBlocked;

    /// <summary>
    /// Fades the whole panel: UpdateAlpha sets its hold flag from the cooldown below, and GetFade01
    /// becomes canvasGroupThis.alpha.
    /// </summary>
    [SerializeField] private SyncTimerFadePanel syncTimerFadePanelHint = new SyncTimerFadePanel(0.2f, 0.2f);
    /// <summary>
    /// Cooldown after the last speed activity: it is set to its minimum while anything happens and
    /// advanced once things are idle, and its Check result decides whether the fade keeps holding.
    /// </summary>
    [SerializeField] private SyncTimerCoolDown syncTimerCDHintAfter = new SyncTimerCoolDown(2.0f);

    private bool isPanelActive = false;

    /// <summary>
    /// Slots for non-main clients in creation order; an index here is the client's position among
    /// the non-main entries of NTClients.
    /// </summary>
    private List<UISpeedIngameSlotPanelScript> uiSlots = new List<UISpeedIngameSlotPanelScript>();


    public void Init()
    {
        // The template is hidden first because Instantiate copies its active state, so it stays
        // out of view and every clone starts inactive until its own SetActive below.
        prefabPlayerSpeedSlot.gameObject.SetActive(false);

        // Creates three slots (i = 1, 2, 3), and only the first is shown until ReInitFromLoad
        // decides from the client count.
        for (int i = 1; i < 4; i++)
        {
            UISpeedIngameSlotPanelScript uiSlot = UITools.CreateAndLinkPanelPrefab<UISpeedIngameSlotPanelScript>(prefabPlayerSpeedSlot, parentPlayerSpeedSlots, this.uiSlots);

            uiSlot.gameObject.SetActive(i <= 1);
        }
        canvasGroupInfoMsg.alpha = 0.0f;
        imageFastModeBlocked.enabled = false;
    }
    public void ReInitFromLoad()
    {
        // In single player no markers are shown at all, not even the main player's.
        if (NTSettings.IsSinglePlayer())
        {
            uiSlotMainPlayer.gameObject.SetActive(false);
            foreach (UISpeedIngameSlotPanelScript uiSlot in this.uiSlots)
            {
                uiSlot.gameObject.SetActive(false);
            }
        }
        else
        {
            uiSlotMainPlayer.gameObject.SetActive(true);

            // orderY counts only non-main clients, so clients {main, 2, 5} show slots 0 and 1, and
            // slot 2 keeps its current active state.
            int orderY = 0;
            foreach (KeyValuePair<int, NTClient> pair in MainManager.NetworkMainManager.NetworkMainClient.NTClientPool.NTClients)
            {
                if (pair.Value.ID == NTSettings.MAIN_OWNER_ID)
                {
                    continue;
                }

                this.uiSlots[orderY].gameObject.SetActive(true);
                orderY++;
            }
        }


        // Runs in both modes, so hidden slots still get an owner, sprite and colour; the three
        // updates after it repaint the panel at once instead of waiting for the next Update.
        ReInitSpeedPanels();

        UpdatePanel();
        UpdateAlpha();
        UpdateNotify();
    }
    public void ReInitSpeedPanels()
    {
        int index = 0;
        // Same enumeration as in ReInitFromLoad, so index lands on the slots that were just shown.
        foreach (KeyValuePair<int, NTClient> pair in MainManager.NetworkMainManager.NetworkMainClient.NTClientPool.NTClients)
        {
            if (pair.Value.ID == NTSettings.MAIN_OWNER_ID)
            {
                uiSlotMainPlayer.OwnerID = pair.Value.ID;
                // The marker sprite follows the mode this client last asked for, and the colour
                // comes from that owner's general materials.
                uiSlotMainPlayer.ReInit(pair.Value.SpeedModeWanted, spriteStop, spritePlay, spriteFast);

                uiSlotMainPlayer.SetColor(AIPlayerManager.GetGeneralMaterials(pair.Value.ID).MCs.ColorSpeedPanel);
            }
            else
            {
                this.uiSlots[index].OwnerID = pair.Value.ID;
                this.uiSlots[index].ReInit(pair.Value.SpeedModeWanted, spriteStop, spritePlay, spriteFast);

                this.uiSlots[index].SetColor(AIPlayerManager.GetGeneralMaterials(pair.Value.ID).MCs.ColorSpeedPanel);
                index++;
            }
        }
    }
    public void ReInitSpeedPanelsForceExit()
    {
        // The main marker is always reset to red and stop; the pooled slots are reset only while
        // IsForceStopModeExit is set.
        uiSlotMainPlayer.SetColor(MainManager.Constants.COLOR_SPEEDPANEL_NORMAL_RED);
        uiSlotMainPlayer.ForceExitAction();
        uiSlotMainPlayer.ReInit(NTTimeManager.SPEEDMODE.STOP, spriteStop, spritePlay, spriteFast);

        if (NTTimeManager.IsForceStopModeExit)
        {
            foreach (UISpeedIngameSlotPanelScript uiSlot in this.uiSlots)
            {
                uiSlot.SetColor(MainManager.Constants.COLOR_SPEEDPANEL_NORMAL_RED);
                uiSlot.ForceExitAction();
                uiSlot.ReInit(NTTimeManager.SPEEDMODE.STOP, spriteStop, spritePlay, spriteFast);
            }
        }
        UpdatePanel();
        UpdateAlpha();
        UpdateNotify();

        // Written after UpdatePanel, which put GetBarValue into the bar, so the bar ends full for
        // this frame; the next Update rewrites it.
        imageBar.fillAmount = 1.0f;
    }

    public void TriggerNotify(int ownerID)
    {
        // The main marker is matched by the main owner ID, and any pooled slot holding the same
        // OwnerID is triggered as well, hidden ones included.
        if (ownerID == NTSettings.MAIN_OWNER_ID)
        {
            uiSlotMainPlayer.TriggerAction();
        }

        foreach (UISpeedIngameSlotPanelScript uiSlot in uiSlots)
        {
            if (uiSlot.OwnerID == ownerID)
            {
                uiSlot.TriggerAction();
            }
        }
    }

    /// <summary>
    /// The panel is repainted from NTTimeManager and the interrupt controller every frame, so its
    /// look follows those managers rather than local state.
    /// </summary>
    private void Update()
    {
        UpdatePanel();
        UpdateAlpha();
        UpdateNotify();
        UpdateInterrupt();
    }
    private void UpdateInterrupt()
    {
        // With no active interrupt the banner and the fast-mode-blocked icon are hidden, and the
        // old text stays in place.
        if (!NTSpeedInterruptManager.NTSpeedInterruptController.IsActive())
        {
            canvasGroupInfoMsg.alpha = 0.0f;
            imageFastModeBlocked.enabled = false;
            return;
        }
        // Only one entry is shown, the one GetMostImportantEntry returns; its shown cooldown gives
        // the seconds left, formatted through ConvertToCoolMappedValue.
        NTSpeedInterruptController.NTSpeedChangeInterruptEntry interrupt = NTSpeedInterruptManager.NTSpeedInterruptController.GetMostImportantEntry();
        canvasGroupInfoMsg.alpha = 1.0f;
        imageFastModeBlocked.enabled = true;
        float timeLeft = interrupt.nTTimerCoolDownShown.GetTimeLeftFloat();
        // Meltdown and launch drop the countdown once IsShownFinished is true; any type not listed
        // here keeps the previous text.
        if (interrupt.Type == NTSpeedInterruptController.TYPE.TEST)
        {
            textInfoMsg.text = "test (" + NTTimeManager.ConvertToCoolMappedValue(timeLeft) + ")";

        }
        else if (interrupt.Type == NTSpeedInterruptController.TYPE.MELTDOWN)
        {
            if (interrupt.IsShownFinished())
            {
                textInfoMsg.text = LanguageManager.GetEntry("ui_speed_interrupt_msg_meltdown_now");
            }
            else
            {
                textInfoMsg.text = LanguageManager.GetEntry("ui_speed_interrupt_msg_meltdown") + " (" + NTTimeManager.ConvertToCoolMappedValue(timeLeft) + ")";

            }
        }
        else if (interrupt.Type == NTSpeedInterruptController.TYPE.SPACE_PROGRAM_LAUNCH)
        {
            if (interrupt.IsShownFinished())
            {
                textInfoMsg.text = LanguageManager.GetEntry("ui_speed_interrupt_msg_spaceship_launch_now");
            }
            else
            {
                textInfoMsg.text = LanguageManager.GetEntry("ui_speed_interrupt_msg_spaceship_launch") + " (" + NTTimeManager.ConvertToCoolMappedValue(timeLeft) + ")";

            }
        }
        // The layout is rebuilt now so that the text's fresh width, not last frame's, is copied to
        // the info group, whose height stays unchanged.
        LayoutRebuilder.ForceRebuildLayoutImmediate(this.textInfoMsg.rectTransform);
        this.rectTransformInfoGroup.sizeDelta = new Vector2(this.textInfoMsg.rectTransform.sizeDelta.x, this.rectTransformInfoGroup.sizeDelta.y);
    }
    private void UpdateNotify()
    {
        // The bar shows the notify timer's progress and is hidden once that timer's Check passes.
        imageBarNotify.fillAmount = NTTimeManager.syncTimerNotify.GetValue01();
        imageBarNotify.enabled = !NTTimeManager.syncTimerNotify.Check();
    }
    public void UpdatePanel()
    {
        // A mode outside the three leaves the sign's sprite unchanged.
        if (NTTimeManager.WantSpeedMode == NTTimeManager.SPEEDMODE.STOP)
        {
            imageSign.sprite = spriteStopN;
        }
        else if (NTTimeManager.WantSpeedMode == NTTimeManager.SPEEDMODE.PLAY)
        {
            imageSign.sprite = spritePlayN;
        }
        else if (NTTimeManager.WantSpeedMode == NTTimeManager.SPEEDMODE.FAST)
        {
            imageSign.sprite = spriteFastN;
        }

        // Red takes precedence during an emergency stop or a forced stop exit, and only then is
        // textInfo shown. Otherwise both are green, and the sign turns grey while the current mode
        // still differs from the wanted one, e.g. FAST wanted while time still runs at PLAY.
        if (NTTimeManager.IsInEmergencyStop || NTTimeManager.IsForceStopModeExit)
        {

            imageSign.color = MainManager.Constants.COLOR_SPEEDPANEL_NORMAL_RED;
            imageBar.color = MainManager.Constants.COLOR_SPEEDPANEL_NORMAL_RED;
            textInfo.enabled = true;

        }
        else
        {
            imageSign.color = MainManager.Constants.COLOR_SPEEDPANEL_NORMAL_GREEN;
            imageBar.color = MainManager.Constants.COLOR_SPEEDPANEL_NORMAL_GREEN;
            textInfo.enabled = false;
            if (NTTimeManager.CurrentSpeedMode != NTTimeManager.WantSpeedMode)
            {
                imageSign.color = MainManager.Constants.COLOR_SPEEDPANEL_NORMAL_GREY;
            }
        }

        imageBar.fillAmount = NTTimeManager.GetBarValue();
    }

    private void UpdateAlpha()
    {
        // During a forced stop exit the panel is fully opaque and neither fade timer is advanced.
        if (NTTimeManager.IsForceStopModeExit)
        {
            canvasGroupThis.alpha = 1.0f;
            return;

        }
        // The panel counts as busy while NTTimeManager reports it active or any speed interrupt
        // runs.
        bool isInAction = NTTimeManager.IsPanelActive() || NTSpeedInterruptManager.NTSpeedInterruptController.IsActive();

        if (isInAction)
        {
            syncTimerCDHintAfter.SetMin();
        }

        // When idle the cooldown advances and the fade holds until the cooldown's Check passes;
        // when busy the fade simply holds. In both cases the fade timer advances every frame and
        // its value becomes the alpha.
        if (!isInAction)
        {
            syncTimerCDHintAfter.UpdateAsync();
            syncTimerFadePanelHint.IsHold = !syncTimerCDHintAfter.Check();
        }
        else
        {
            syncTimerFadePanelHint.IsHold = true;
        }
        syncTimerFadePanelHint.UpdateAsync();

        canvasGroupThis.alpha = syncTimerFadePanelHint.GetFade01();
    }

    public void TriggerPanel()
    {
        // Setting the cooldown to its minimum makes an outside trigger count like fresh activity,
        // and the panel is repainted at once.
        syncTimerCDHintAfter.SetMin();

        UpdatePanel();
        UpdateAlpha();
    }
}
