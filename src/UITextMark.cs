/*
 * A label with a colored background. Setting the text or enabling the object rebuilds the layout
 * at once, so the rect fits the new text in the same frame.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UITextMark : MonoBehaviour
{
    [SerializeField]
    private RectTransform rectTransform;

    [SerializeField]
    private Image imageBackGround;

    [SerializeField]
    private TextMeshProUGUI text;

    public void SetColorBack(Color color)
    {
        this.imageBackGround.color = color;
    }

    public void SetColorText(Color color)
    {
        this.text.color = color;
    }

    public void SetText(string msg)
    {
        this.text.text = msg;

        LayoutRebuilder.ForceRebuildLayoutImmediate(this.rectTransform);
    }

    private void OnEnable()
    {
        LayoutRebuilder.ForceRebuildLayoutImmediate(this.rectTransform);
    }
}
