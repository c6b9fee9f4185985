/*
 * Shows one nest slot's creature production: the item icon and title, a units count, and a
 * progress bar with a percent and the remaining time. ReInit stores the slot, sets the icon,
 * title, bar colour and count, and then draws the progress. UpdateSlot redraws only the progress
 * part, so the count text changes only when ReInit runs again.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UIBCNestUnitSlotPanelScript : MonoBehaviour
{
    [SerializeField]
    private Image imageItem;
    [SerializeField]
    private TextMeshProUGUI textItem;
    [SerializeField]
    private Image imageBar;
    [SerializeField]
    private TextMeshProUGUI textPercent;
    [SerializeField]
    private TextMeshProUGUI textTime;
    [SerializeField]
    private TextMeshProUGUI textCount;
    [SerializeField]
    private Image imageCheckMark;

    public BuildComponentNest.NestUnitSlot NestUnitSlot;

    /// <summary>
    /// Binds the slot. The sprite, title, bar colour and count text are written only here, so a
    /// changed creature count shows only after another ReInit.
    /// </summary>
    public void ReInit(BuildComponentNest.NestUnitSlot nestUnitSlot)
    {
        this.NestUnitSlot = nestUnitSlot;

        this.imageItem.sprite = nestUnitSlot.ItemCreatureToSpawn.PSIItem.ItemSprite;

        this.textItem.text = nestUnitSlot.ItemCreatureToSpawn.PSIItem.Title;

        this.imageBar.color = MainManager.Constants.COLOR_SCIENCE_OFF;

        this.textCount.text = nestUnitSlot.CurrentCreaturesCount.ToString() + "/" + this.NestUnitSlot.MaxUnits.ToString();

        this.UpdatePanel();
    }

    public void UpdateSlot ()
    {
        this.UpdatePanel();
    }

    /// <summary>
    /// Picks one of three states, checked in order: not reproducing (empty bar, a dash for time, no
    /// check mark), finished (full bar, check mark, no texts), or live progress. It does nothing
    /// until ReInit has stored a slot.
    /// </summary>
    private void UpdatePanel()
    {
        if (this.NestUnitSlot == null)
            return;

        if (this.NestUnitSlot.IsNotReproducing)
        {
            this.imageBar.fillAmount = 0;
            this.textPercent.text = string.Empty;
            this.textTime.text = "-";
            this.imageCheckMark.enabled = false;
        }
        else if(this.NestUnitSlot.IsFinished)
        {
            this.imageBar.fillAmount = 1;
            this.textPercent.text = string.Empty;
            this.textTime.text = string.Empty;
            this.imageCheckMark.enabled = true;
        }
        else
        {
            this.imageBar.fillAmount = this.NestUnitSlot.NTTimerExpireNext.GetValue01();
            // The 0–1 timer value is scaled and truncated, not rounded, so 0.997 shows as 99% and
            // 100% appears only at exactly 1.
            this.textPercent.text = ((int)(this.NestUnitSlot.NTTimerExpireNext.GetValue01() * 100)).ToString() + "%";
            this.textTime.text = NTTimeManager.ConvertToCoolMappedValue(this.NestUnitSlot.NTTimerExpireNext.GetTimeLeftFloat());
            this.imageCheckMark.enabled = false;
        }
    }
}
