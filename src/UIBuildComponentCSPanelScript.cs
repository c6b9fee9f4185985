/*
 * Shows or hides the two move buttons on a build component's panel. The move button appears only
 * when BuildMoveManager accepts the component as movable and the local player is its main owner.
 * The cancel button appears only when BuildMoveManager holds move info for the component and the
 * same owner check passes.
 */
using UnityEngine;

public class UIBuildComponentCSPanelScript : MonoBehaviour
{
    [SerializeField]
    public UIMainSelectButtonPanelScript UIButtonMoveBuildComponent;
    [SerializeField]
    public UIMainSelectButtonPanelScript UIButtonMoveBuildComponentCancel;

    public void ReInitFromBuildComponent(BuildComponent b)
    {
        if (BuildMoveManager.IsBuildComponentValidMove(b) && b.NTIdentity.IsMainOwner())
        {
            if (!UIButtonMoveBuildComponent.gameObject.activeSelf)
            {
                UIButtonMoveBuildComponent.gameObject.SetActive(true);
            }
        }
        else
        {
            if (UIButtonMoveBuildComponent.gameObject.activeSelf)
            {
                UIButtonMoveBuildComponent.gameObject.SetActive(false);
                // Each button is toggled only when its active state has to change, and
                // ResetPointerIn runs only when a visible button is being hidden.
                UIButtonMoveBuildComponent.ResetPointerIn();
            }
        }

        BuildMoveManager.BuildMoveInfo buildMoveInfo = BuildMoveManager.GetBuildMoveInfo(b);

        if (buildMoveInfo != null && b.NTIdentity.IsMainOwner())
        {
            if (!UIButtonMoveBuildComponentCancel.gameObject.activeSelf)
            {
                UIButtonMoveBuildComponentCancel.gameObject.SetActive(true);
            }
        }
        else
        {
            if (UIButtonMoveBuildComponentCancel.gameObject.activeSelf)
            {
                UIButtonMoveBuildComponentCancel.gameObject.SetActive(false);
                UIButtonMoveBuildComponentCancel.ResetPointerIn();
            }
        }
    }
}
