/*
 * One message line in the reactor info list, with a warning or OK icon. The panel height is fitted
 * to the text, and the warning icon pulses with a timer that all lines share.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIBCReactorComponentInfoSlotPanelScript : MonoBehaviour
{
    [SerializeField] private Image imageWarning;
    [SerializeField] private Image imageOkay;
    [SerializeField] private TextMeshProUGUI textMsg;

    [SerializeField] private RectTransform rectTransformText;
    [SerializeField] private RectTransform rectTransformPanel;

    [SerializeField] private float minSizeY = 30;

    public void ReInit(string msg, bool isWarning, bool isOkay)
    {
        imageWarning.enabled = isWarning;
        imageOkay.enabled = isOkay;
        textMsg.text = msg;

        // Rebuilding the layout now makes the text rect's height match the new message before it
        // is read. The panel height is then the larger of that height and minSizeY, so text 18
        // high gives 30 and text 45 high gives 45.
        LayoutRebuilder.ForceRebuildLayoutImmediate(rectTransformText);
        rectTransformPanel.sizeDelta = new Vector2(rectTransformPanel.sizeDelta.x, rectTransformText.sizeDelta.y < minSizeY ? minSizeY : rectTransformText.sizeDelta.y);    

        if (isWarning)
        {
            textMsg.color = MainManager.Constants.COLOR_TEXT_GENERAL_INVALID;
        }
        else
        {
            textMsg.color = MainManager.Constants.COLOR_TEXT_GENERAL;
        }



        Color color = imageWarning.color;
        // The alpha is 0.5 plus half of CurrentTime, so a timer value of 0 gives 0.5 and 1 gives
        // 1.0. It is set here as well so the first frame is already right, and every line reads
        // the same WARNINGTIMER, so all warnings pulse together.
        color.a = 0.5f + (UIBCMMainPanelScript.WARNINGTIMER.CurrentTime * 0.5f);
        imageWarning.color = color;
    }

    private void Update()
    {
        Color color = imageWarning.color;
        color.a = 0.5f + (UIBCMMainPanelScript.WARNINGTIMER.CurrentTime * 0.5f);
        imageWarning.color = color;
    }
}
