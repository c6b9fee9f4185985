/*
 * Top-bar toggle button whose Mode selects one of four view options: power-system highlighting,
 * the construction helper, NPC assignment or tree transparency. A click calls the matching manager
 * to change that state. ReInit then reads the stored flag or setting back and shows the on or off
 * sprite, so the icon reflects the real state rather than counting clicks. In power-system mode it
 * also shows or hides a lock image.
 */
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// UITopActionsViewChangePanelScript
/// </summary>
public class UITopActionsViewChangePanelScript : MonoBehaviour, IPointerDownHandler, IPointerEnterHandler, IPointerExitHandler
{
    public enum MODE
    {
        POWERSYSTEM = 0,
        BUILDHELPER = 1,
        NPCASSIGN = 2,
        TREE_TRANSPARENT = 3,
    }

    [SerializeField]
    private Image imageIcon;
    [SerializeField]
    private Image imageLocked;
    [SerializeField]
    private TextMeshProUGUI text;
    [SerializeField]
    private UnityEngine.Sprite spriteOn;
    [SerializeField]
    private UnityEngine.Sprite spriteOff;

    /// <summary>
    /// Set per instance. Each branch in OnPointerDown and ReInit keys off this value, and a value
    /// outside the four does nothing.
    /// </summary>
    public MODE Mode;

    protected bool isPointerIn = false;

    public void OnPointerDown(PointerEventData eventData)
    {
        if (Mode == MODE.POWERSYSTEM)
        {
            // The handlers only ask the managers to change state; they do not set the icon
            // themselves.
            MainManager.BuildingManager.BuildPowerManager.ResetHighLightedFrom();
        }
        else if (Mode == MODE.BUILDHELPER)
        {
            MainManager.BuildingManager.BuildConstructionManager.ResetHighLighted();
        }
        else if (Mode == MODE.NPCASSIGN)
        {
            MainManager.BuildingManager.BuildConstructionManager.ResetNpcAssign();
        }
        else if (Mode == MODE.TREE_TRANSPARENT)
        {
            MainManager.TerrainManager.TerrainTreeTransparentManager.SetModeOnOff();
        }
        // Runs after the manager call, so the sprite shows the state that call produced.
        ReInit();
        // The same sound plays for every mouse button, unlike the layer panel.
        AudioKeys.Play("aui_ui_click00");
    }

    public void ReInit()
    {
        if (Mode == MODE.POWERSYSTEM)
        {
            // The power-system icon follows the static highlight flag on BuildPowerManager, not a
            // setting.
            if (BuildPowerManager.IS_BUILDPOWER_SYSTEM_HIGHLIGHTED)
            {
                imageIcon.sprite = spriteOn;
            }
            else
            {
                imageIcon.sprite = spriteOff;
            }

            // The lock shows only when the setting is WHEN_IN_POWER_MODE and the power manager's
            // isHighLightPowerCable is true; otherwise it is hidden.
            if (Settings.POWERSYSTEM_MODE == Settings.POWERSYSTEMMODE.WHEN_IN_POWER_MODE)
            {
                if (MainManager.BuildingManager.BuildPowerManager.isHighLightPowerCable)
                {
                    imageLocked.enabled = true;
                }
                else
                {
                    imageLocked.enabled = false;
                }
            }
            else
            {
                imageLocked.enabled = false;
            }
        }
        else if (Mode == MODE.BUILDHELPER)
        {
            // The remaining modes only swap the sprite and leave imageLocked untouched.
            if (Settings.IS_SHOW_CONSTRUCTIONSYSTEM)
            {
                imageIcon.sprite = spriteOn;
            }
            else
            {
                imageIcon.sprite = spriteOff;
            }
        }
        else if (Mode == MODE.NPCASSIGN)
        {
            if (Settings.NPCASSIGN_MODE == Settings.NPCASSIGNMODE.ASSIGN_ON)
            {
                imageIcon.sprite = spriteOn;
            }
            else
            {
                imageIcon.sprite = spriteOff;
            }
        }
        else if (Mode == MODE.TREE_TRANSPARENT)
        {
            if (Settings.TREE_TRANSPARENTMODE == Settings.TREE_TRANSPARENT_MODE.ON)
            {
                imageIcon.sprite = spriteOn;
            }
            else
            {
                imageIcon.sprite = spriteOff;
            }
        }
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        isPointerIn = true;
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        isPointerIn = false;
    }
}
