/*
 * Lets a hover trigger show or hide a panel by setting its canvas group alpha. The panel starts
 * hidden at alpha 0.
 */
using UnityEngine;

public class UIHoverPanel : MonoBehaviour
{
    [SerializeField]
    protected CanvasGroup CanvasGroup;

    public UIHoverPanel()
    {
    }

    private void Awake()
    {
        this.SetVisible(0f);
    }

    public void SetVisible(float factor)
    {
        this.CanvasGroup.alpha = factor;
    }
}
