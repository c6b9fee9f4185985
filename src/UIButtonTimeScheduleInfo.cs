/*
 * Tooltip that shows the hovered hour range; ReInit activates it and SetNull hides it.
 */
using UnityEngine;
using TMPro;

public class UIButtonTimeScheduleInfo : MonoBehaviour
{
    [SerializeField]
    TextMeshProUGUI textStatus;

    public void ReInit(int index, int value)
    {
        if (!gameObject.activeSelf)
        {
            gameObject.SetActive(true);
        }
        SetIndex(index, value);
    }

    public void SetIndex(int index, int value)
    {
       
        // Index 5 gives "5 - 6h".
        textStatus.text = index + " - " + (index + 1) + "h";
    }

    public void SetNull()
    {
        gameObject.SetActive(false);
    }

    public void SetPosition()
    {

    }

    public void SetText(int index)
    {

    }
}
