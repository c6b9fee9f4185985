/*
 * On start, restyles the Image on the same object with the UI manager's current line colour and
 * hairline size. The two flags let either step be skipped, and ResetColor can be called again
 * later; without an Image nothing changes.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIImageColorTool : MonoBehaviour
{
    [SerializeField]
    public bool isResetColor = true;

    [SerializeField]
    public bool isResetLine = true;

    void Start()
    {
        ResetColor();
    }

    public void ResetColor()
    {
        Image image = GetComponent<Image>();
        if (image != null)
        {
            if (isResetColor)
            {
                image.color = MainManager.UIManager.CurrentLinesColor;
            }
            if (isResetLine)
            {
                MainManager.UIManager.ResetHairLine(image.rectTransform, MainManager.UIManager.HairLineSize);
            }
        }
    }
}
