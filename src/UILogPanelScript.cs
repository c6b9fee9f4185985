/*
 * Drives the console and chat panel: two rings of 50 messages, each shown by 50 pooled rows, a
 * mode that picks the visible view, and one input field whose submit goes either to the command
 * system or to network chat. Init must run first; until then AddLog and AddChatMsg drop their
 * input. New messages always enter their ring, but rows are only rewritten while that view is
 * visible, and switching to a view rewrites it in full. A blinking call sign marks chat that
 * arrived while the chat view was not shown.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.Text.RegularExpressions;


public class UILogPanelScript : MonoBehaviour
{
    [SerializeField]
    UIShiftHider uiShiftHider;
    [SerializeField]
    UIMainSelectButtonPanelScript uiSelectButtonConsole;
    [SerializeField]
    UIMainSelectButtonPanelScript uiSelectButtonChat;
    [SerializeField]
    UIMainSelectButtonPanelScript uiSelectButtonOpenView;

    [SerializeField]
    RectTransform rectTransformMask;

    [SerializeField]
    TMP_InputField inputFieldMsg;

    [SerializeField]
    ScrollRect scrollRectConsole;
    [SerializeField]
    ScrollRect scrollRectChat;

    [SerializeField]
    RectTransform rectTransformConsole;
    [SerializeField]
    RectTransform rectTransformChat;

    [SerializeField]
    Image imageCallSign;

    [SerializeField]
    GameObject imageOpenViewFalse;
    [SerializeField]
    GameObject imageOpenViewTrue;

    /// <summary>
    /// Mask heights for the collapsed and expanded view, toggled by ButtonActionOpenView.
    /// </summary>
    [SerializeField]
    float YSmall = 220;
    [SerializeField]
    float YLarge = 804;

    /// <summary>
    /// Set by Init; until then AddLog and AddChatMsg drop their input.
    /// </summary>
    bool isInit;

    bool isViewOpen;

    [SerializeField]
    private GameObject prefabUILogMsgPanel;
    [SerializeField]
    private Transform contentUILogMsgPanels;
    [SerializeField]
    private Transform contentUILogChatMsgPanels;

    [SerializeField]
    private UIButtonCheckMark uiButtonCheckMarkDebugMsgs;
    [SerializeField]
    private UIButtonCheckMark uiButtonCheckMarkLogMsgs;
    [SerializeField]
    private Gradient gradientCallSign;

    /// <summary>
    /// NULL means neither view is shown.
    /// </summary>
    public enum MODE { NULL, CONSOLE, CHAT }
    public MODE Mode;

    /// <summary>
    /// Size of both rings and both row pools; the rebuild methods write one row per ring entry, so
    /// a ring must never be longer than its pool.
    /// </summary>
    private const int MSGCOUNT = 50;
    List<UILogMsgPanelScript> UILogMsgPanelScripts = new List<UILogMsgPanelScript>();
    List<UILogMsgPanelScript> UILogChatMsgPanelScripts = new List<UILogMsgPanelScript>();

    
    /// <summary>
    /// A 0.45 second cycle whose current time picks the call sign colour from the gradient.
    /// </summary>
    SyncTimerOneLoop syncTimerOLBlink = new SyncTimerOneLoop(0.45f);
    bool isFocused = false;

    private struct LogMsg
    {
        public string Title;
        public string Msg;
    }

    /// <summary>
    /// Init fills each ring with blanks, and every add removes the oldest entry first, so each ring
    /// holds MSGCOUNT entries with the newest last.
    /// </summary>
    LinkedList<LogMsg> logMsgs = new LinkedList<LogMsg>();
    LinkedList<LogMsg> chatMsgs = new LinkedList<LogMsg>();

    /// <summary>
    /// The down arrow puts this back into the input; it holds a placeholder until a command is
    /// sent.
    /// </summary>
    string lastCMD = "-";

    /// <summary>
    /// Creates 50 console and 50 chat rows and blanks them. It also seeds both rings with 50 empty
    /// messages so each later add can drop the oldest without emptying the list.
    /// </summary>
    public void Init()
    {
        Log.Init();
        for (int i = 0; i < MSGCOUNT; i++)
        {
            var panelConsole = UITools.CreateAndLinkPanelPrefab<UILogMsgPanelScript>(prefabUILogMsgPanel, contentUILogMsgPanels, UILogMsgPanelScripts);
            var panelChat = UITools.CreateAndLinkPanelPrefab<UILogMsgPanelScript>(prefabUILogMsgPanel, contentUILogChatMsgPanels, UILogChatMsgPanelScripts);
            panelConsole.gameObject.SetActive(true);
            panelChat.gameObject.SetActive(true);
            panelConsole.textTitle.text = string.Empty;
            panelConsole.textMsg.text = string.Empty;
            panelChat.textTitle.text = string.Empty;
            panelChat.textMsg.text = string.Empty;
            panelChat.textTitle.fontStyle = FontStyles.Bold;
            logMsgs.AddFirst(new LogMsg { Title = string.Empty, Msg = string.Empty });
            chatMsgs.AddFirst(new LogMsg { Title = string.Empty, Msg = string.Empty });
        }
        // A position of 0 places both views at their bottom, where the newest rows sit.
        scrollRectConsole.verticalNormalizedPosition = 00;
        scrollRectChat.verticalNormalizedPosition = 00;

        isInit = true;
        gameObject.SetActive(false);
        gameObject.SetActive(true);
        imageCallSign.enabled = false;

        // Both checkbox marks start from the current Log flags.
        uiButtonCheckMarkDebugMsgs.SetActionDown(ButtonActionDebugMsg);
        uiButtonCheckMarkDebugMsgs.SetOn(Log.IS_GENERATE_DEBUGS);
        uiButtonCheckMarkLogMsgs.SetActionDown(ButtonActionLogMsg);
        uiButtonCheckMarkLogMsgs.SetOn(Log.IS_GENERATE_LOGS);
    }

    /// <summary>
    /// The timer advances every frame, but the gradient is sampled only while the call sign is
    /// shown.
    /// </summary>
    protected void Update()
    {
        syncTimerOLBlink.UpdateAsync();
        if (imageCallSign.enabled)
        {
            Color c = imageCallSign.color;
            c = gradientCallSign.Evaluate(syncTimerOLBlink.CurrentTime);
            imageCallSign.color = c;
        }

        // While focused, the down arrow restores the last sent command into the input.
        if (isFocused && Input.GetKeyDown(KeyCode.DownArrow))
        {
            inputFieldMsg.text = lastCMD;
        }
    }

    /// <summary>
    /// Focusing shows the input field before activating it; unfocusing deactivates it but leaves it
    /// visible.
    /// </summary>
    public void SetFocused(bool focused)
    {
        isFocused = focused;
        if (focused)
        {
            inputFieldMsg.gameObject.SetActive(true);
            inputFieldMsg.ActivateInputField();
        }
        else
        {
            inputFieldMsg.DeactivateInputField();
        }
    }

    /// <summary>
    /// The rows are rewritten only while the console view is shown; otherwise ButtonActionConsole
    /// rebuilds them when that view is opened.
    /// </summary>
    public void AddLog(string title, string msg)
    {
        if (isInit)
        {
            AddLogString(title, msg);
            if (uiShiftHider.IS_ACTIVE && Mode == MODE.CONSOLE)
            {
                RecreateLogMsgs();
            }
        }
    }

    /// <summary>
    /// Drops the oldest entry so the ring keeps its length: with 50 entries the first is removed
    /// and the new message becomes the 50th.
    /// </summary>
    void AddLogString(string title, string msg)
    {
        logMsgs.RemoveFirst();
        logMsgs.AddLast(new LogMsg{ Title = title, Msg = msg });
        
    }

    /// <summary>
    /// Row i shows ring entry i, so the oldest message is in row 0 and the newest in the last row.
    /// </summary>
    void RecreateLogMsgs()
    {
        int i = 0;
        foreach (var logMsg in logMsgs)
        {
            UILogMsgPanelScripts[i].SetText(logMsg.Title, logMsg.Msg);
            i++;
        }
        LayoutRebuilder.ForceRebuildLayoutImmediate(rectTransformConsole);
    }

    #region CHAT

    /// <summary>
    /// Lights the call sign when chat is not the current view; ButtonActionChat hides it again.
    /// </summary>
    public void AddChatMsg(string name, string msg)
    {
        if (isInit)
        {
            AddChatString(name, msg);
            if (Mode != MODE.CHAT)
            {
                imageCallSign.enabled = true;
            }
            if (uiShiftHider.IS_ACTIVE && Mode == MODE.CHAT)
            {
                RecreateChatgMsgs();
            }
        }
    }

    void AddChatString(string title, string msg)
    {
        chatMsgs.RemoveFirst();
        chatMsgs.AddLast(new LogMsg { Title = title, Msg = msg });
    }

    void RecreateChatgMsgs()
    {
        int i = 0;
        foreach (var chatMsg in chatMsgs)
        {
            UILogChatMsgPanelScripts[i].SetText(chatMsg.Title, chatMsg.Msg);
            i++;
        }
        LayoutRebuilder.ForceRebuildLayoutImmediate(rectTransformChat);
    }

    /// <summary>
    /// Called by the input field; only the handler for the current mode runs, so in NULL mode
    /// nothing happens.
    /// </summary>
    public void InputFieldActionMsg()
    {
        if (Mode == MODE.CONSOLE)
        {
            MakePlayerCommand();
        }
        if (Mode == MODE.CHAT)
        {
            MakeChatMsg();
        }
    }

    /// <summary>
    /// The field is cleared before the submit check, so the text is lost if editing ends any other
    /// way. Runs of whitespace collapse to one space and the ends are trimmed, so "  hi   there "
    /// is sent as "hi there". An empty result is not sent; otherwise focus returns for the next
    /// message.
    /// </summary>
    public void MakeChatMsg()
    {
        string msg = inputFieldMsg.text;
        inputFieldMsg.text = string.Empty;
        if (!Input.GetButtonDown("Submit"))
        {
            return;
        }
        AudioKeys.PlayWithOutRandom("aui_ui_inputfield00");
        msg = Regex.Replace(msg, @"\s+", " ");
        msg = msg.Trim();
        if (msg == string.Empty)
        {
            return;
        }
        MainManager.NetworkMainManager.NetworkMainClient.SendChatMsg(msg);
        SetFocused(true);
    }
    #endregion

    /// <summary>
    /// Uses the same cleaning as chat, but an empty command unfocuses the input instead. A
    /// non-empty command becomes lastCMD, is logged under PLCMD and is then applied.
    /// </summary>
    public void MakePlayerCommand()
    {
        string cmd = inputFieldMsg.text;
        inputFieldMsg.text = string.Empty;
        if (!Input.GetButtonDown("Submit"))
        {
            return;
        }
        AudioKeys.PlayWithOutRandom("aui_ui_inputfield00");
        cmd = Regex.Replace(cmd, @"\s+", " ");
        cmd = cmd.Trim();
        if (cmd == string.Empty)
        {
            SetFocused(false);
            return;
        }
        lastCMD = cmd;
        Log.Writeln(Log.PLCMD, cmd);
        MainCommandManager.TryApplyCommand(cmd);
        SetFocused(true);
    }

    #region BUTTON_ACTIONS
    /// <summary>
    /// Toggles the console: choosing it while it is shown switches to NULL mode and hides the
    /// panel. Otherwise it brings the console view to the front and rebuilds its rows, which AddLog
    /// skipped while the view was hidden.
    /// </summary>
    public void ButtonActionConsole()
    {
        SetAllUISelectButtonsSelectedFalse();
        if (Mode != MODE.CONSOLE)
        {
            Mode = MODE.CONSOLE;
            uiSelectButtonConsole.SetSelected(true);
            uiShiftHider.SetActive(true);
            scrollRectConsole.transform.SetAsLastSibling();
            RecreateLogMsgs();
        }
        else
        {
            Mode = MODE.NULL;
            uiShiftHider.SetActive(false);
        }
        AudioKeys.PlayWithOutRandom("aui_ui_click00");
    }

    /// <summary>
    /// Works like ButtonActionConsole for chat, and the call sign is cleared in both branches.
    /// </summary>
    public void ButtonActionChat()
    {
        SetAllUISelectButtonsSelectedFalse();
        if (Mode != MODE.CHAT)
        {
            Mode = MODE.CHAT;
            uiSelectButtonChat.SetSelected(true);
            uiShiftHider.SetActive(true);
            scrollRectChat.transform.SetAsLastSibling();
            RecreateChatgMsgs();
        }
        else
        {
            Mode = MODE.NULL;
            uiShiftHider.SetActive(false);
        }
        imageCallSign.enabled = false;
        AudioKeys.PlayWithOutRandom("aui_ui_click00");
    }

    public void ButtonActionClose()
    {
        Mode = MODE.NULL;
        SetAllUISelectButtonsSelectedFalse();
        uiShiftHider.SetActive(false);
        AudioKeys.PlayWithOutRandom("aui_ui_click00");
    }

    /// <summary>
    /// Toggles the mask between YSmall and YLarge height and swaps the two indicator images to
    /// match.
    /// </summary>
    public void ButtonActionOpenView()
    {
        if (isViewOpen)
        {
            rectTransformMask.sizeDelta = new Vector2(rectTransformMask.sizeDelta.x, YSmall);
            uiSelectButtonOpenView.SetSelected(false);
            imageOpenViewFalse.SetActive(true);
            imageOpenViewTrue.SetActive(false);
            isViewOpen = false;
            
        }
        else
        {
            rectTransformMask.sizeDelta = new Vector2(rectTransformMask.sizeDelta.x, YLarge);
            uiSelectButtonOpenView.SetSelected(true);
            imageOpenViewFalse.SetActive(false);
            imageOpenViewTrue.SetActive(true);
            isViewOpen = true;
        }
        AudioKeys.PlayWithOutRandom("aui_ui_click00");
    }

    public void SetAllUISelectButtonsSelectedFalse()
    {
        uiSelectButtonConsole.SetSelected(false);
        uiSelectButtonChat.SetSelected(false);
    }

    /// <summary>
    /// Flips the Log flag and sets the checkbox to the new value.
    /// </summary>
    public void ButtonActionLogMsg(UIButtonCheckMark u)
    {
        Log.IS_GENERATE_LOGS = !Log.IS_GENERATE_LOGS;
        u.SetOn(Log.IS_GENERATE_LOGS);
        AudioKeys.PlayWithOutRandom("aui_ui_checkbox00");
    }
    public void ButtonActionDebugMsg(UIButtonCheckMark u)
    {
        Log.IS_GENERATE_DEBUGS = !Log.IS_GENERATE_DEBUGS;
        u.SetOn(Log.IS_GENERATE_DEBUGS);
        AudioKeys.PlayWithOutRandom("aui_ui_checkbox00");
    }
    #endregion
    /// <summary>
    /// Reports the input field's own focus, which can differ from the isFocused flag set by
    /// SetFocused.
    /// </summary>
    public bool IsFocused()
    {
        return inputFieldMsg.isFocused;
    }
}
