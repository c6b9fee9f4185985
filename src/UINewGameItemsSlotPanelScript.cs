/*
 * Displays one start item unit (sprite, title, count and its new-game value) and turns count edits
 * into calls on the items panel, which updates NpcMainManager by this slot's index. Both edit
 * paths clamp the count to 1–1000 before passing it on, and the shown value is recomputed right
 * after.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UINewGameItemsSlotPanelScript : MonoBehaviour
{
    [SerializeField] Image imageItem = null;
    [SerializeField] TextMeshProUGUI textTitle = null;
    [SerializeField] TextMeshProUGUI textNewGameValue = null;
    [SerializeField] TMP_InputField inputFieldCount = null;

    public ItemUnitResource ItemUnit;

    public void ReInit(ItemUnitResource itemUnit)
    {
        this.ItemUnit = itemUnit;

        imageItem.sprite = itemUnit.Item.PSIItem.ItemSprite;
        this.textTitle.text = itemUnit.Item.PSIItem.Title;
        inputFieldCount.text = itemUnit.Count.ToString();

        SetNewGameValue();
    }

    public void InputFieldActionOnChangeCount()
    {
        int value = this.ItemUnit.Count;
        string s = inputFieldCount.text;
        // Spaces are stripped before parsing, so "1 000" reads as 1000. Text that still fails to
        // parse is reset to the current count.
        s = System.Text.RegularExpressions.Regex.Replace(s, @" ", string.Empty);
        bool parsed = int.TryParse(s, out value);
        if (!parsed)
        {
            inputFieldCount.text = this.ItemUnit.Count.ToString();
            return;
        }
        value = Mathf.Clamp(value, 1, 1000);

        MainManager.UIManager.UIMainPanelScript.UINewGamePanelScript.UINewGameItemsPanelScript.SetCountOfItemUnit(this, value);
        SetNewGameValue();
        AudioKeys.Play(AudioKeys.AUKEY_UIMAINACTIONMENU_INPUTFIELD00);
    }

    /// <summary>
    /// Steps of ±1 and ±10 are remapped: Left Ctrl makes them ±5 and ±20, and Left Shift makes them
    /// ±10 and ±40. With both keys held, Shift sees the value Ctrl already mapped, which its own
    /// table does not match.
    /// </summary>
    public void ButtonActionChangeCount(int value)
    {
        const int MAX_COUNT = 1000;
        if (MainInputManager.IS_LCTRL_PRESSED_ALWAYS)
        {
            if(value == -1)
            {
                value = -5;
            } else if(value == -10)
            {
                value = -20;
            } else if (value == 1)
            {
                value = 5;
            } else if (value == 10)
            {
                value = 20;
            }
        }

        if (MainInputManager.IS_LSHIFT_PRESSED_ALWAYS)
        {
            if (value == -1)
            {
                value = -10;
            }
            else if (value == -10)
            {
                value = -40;
            }
            else if (value == 1)
            {
                value = 10;
            }
            else if (value == 10)
            {
                value = 40;
            }

            // For a non-negative step, value is lowered one at a time until value × ValueNewGame
            // added to START_ITEMS_CURRENT_VALUE stays within START_ITEMS_MAX_VALUE. Example:
            // ValueNewGame 2, current 90, max 100 and step 10; steps 10 down to 6 give 110 down to
            // 102 and fail, then 5 gives 100 and the loop stops at 5.
            for(int i = 0; i < MAX_COUNT && value >= 0; value--, i++)
            {
                float valueChange = value * this.ItemUnit.Item.PSIResource.ValueNewGame;
                if(NpcMainManager.START_ITEMS_CURRENT_VALUE + valueChange <= NpcMainManager.START_ITEMS_MAX_VALUE)
                {
                    break;
                }
            }
        }

        int count = this.ItemUnit.Count;
        count = Mathf.Clamp(count + value, 1, 1000);

        MainManager.UIManager.UIMainPanelScript.UINewGamePanelScript.UINewGameItemsPanelScript.SetCountOfItemUnit(this, count);
        SetNewGameValue();
        AudioKeys.Play(AudioKeys.AUKEY_UIMAINMENU_CLICK);
    }

    void SetNewGameValue()
    {
        // The int cast truncates the product, so 3 units at 1.5 show 4.
        int newGameValue = (int)(this.ItemUnit.Count * this.ItemUnit.Item.PSIResource.ValueNewGame);
        this.textNewGameValue.text = newGameValue.ToString();
    }

    public void ButtonEditItem()
    {
        MainManager.UIManager.UIMainPanelScript.UINewGamePanelScript.UINewGameItemsPanelScript.ButtonActionEditItem(this);
        AudioKeys.Play(AudioKeys.AUKEY_UIMAINMENU_CLICK);
    }

    public void ButtonActionDelete()
    {
        MainManager.UIManager.UIMainPanelScript.UINewGamePanelScript.UINewGameItemsPanelScript.DeleteStartItem(this);
        AudioKeys.Play(AudioKeys.AUKEY_UIMAINMENU_CLICK);
    }
}
