/*
 * Shows one plain text segment and rebuilds its layout immediately so its height fits the new
 * message.
 */
using TMPro;

using UnityEngine;

public class UIShowTextComponent : UIShowComponentBase
{
    [SerializeField]
    private RectTransform rectTransform;
    [SerializeField]
    private TextMeshProUGUI textMsg;

    public void ReInit(string msg)
    {
        textMsg.text = msg;
        UnityEngine.UI.LayoutRebuilder.ForceRebuildLayoutImmediate(rectTransform);
    }
}
