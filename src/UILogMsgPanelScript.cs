/*
 * Shows one log or chat line: it sets the title and message, then fits its own height to the
 * message.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UILogMsgPanelScript : MonoBehaviour
{
    [SerializeField]
    private RectTransform rectTransform;
    [SerializeField]
    public TextMeshProUGUI textTitle;
    [SerializeField]
    public TextMeshProUGUI textMsg;

    /// <summary>
    /// The message layout is rebuilt first so its height is current before the panel copies it; the
    /// panel's width is kept.
    /// </summary>
    public void SetText(string title, string msg)
    {
        textTitle.text = title;
        textMsg.text = msg;
        LayoutRebuilder.ForceRebuildLayoutImmediate(textMsg.rectTransform);
        rectTransform.sizeDelta = new Vector2(rectTransform.sizeDelta.x, textMsg.rectTransform.sizeDelta.y);
    }
}
