/*
 * Drives one row of a skill list. ReInitFromNpcSkill fills the icon, title, level, bar and talent
 * stars from a skill, marks the row disabled when needed, and records whether the npc belongs to
 * the main owner. Every frame, Update recolors the bar and background; the row is highlighted when
 * its skill is the one shown by the in-game skill info panel or the new-game skill info panel. In
 * game (IS_MAINMENU false), a click opens the in-game info panel. In the main menu, hovering
 * drives the new-game info panel through a cooldown timer and a static flag shared by all rows.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UINpcSkillValuePanelScript : MonoBehaviour, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler
{
	[SerializeField] private RectTransform rectTransformThis;
    [SerializeField] private Image imagePanel;
	[SerializeField] private Image imageSkill;
    [SerializeField] private TextMeshProUGUI textTitle;
    [SerializeField] private TextMeshProUGUI textValue;
    [SerializeField] private Image imageBar;
    [SerializeField] private Image imageStar;
	[SerializeField] private Image imageStar2;	
	[SerializeField] private Image imageStarCheckMark;
	[SerializeField] private Image imageStarCheckMark2;
	/// <summary>
	/// Selects the alternate idle background color, COLOR_PANEL_DEFAULT_15, instead of the general
	/// background.
	/// </summary>
	[SerializeField]private bool is2;
	/// <summary>
	/// Switches between in-game click behavior and main-menu hover behavior. When set, it also
	/// makes CheckDisabled drive the up, down and talent buttons.
	/// </summary>
	[SerializeField] private bool IS_MAINMENU;
	[SerializeField] private UIMainSelectButtonPanelScript uiButtonUp;
	[SerializeField] private UIMainSelectButtonPanelScript uiButtonDown;
	[SerializeField] private UIButtonNormal uiButtonTalent;

    public bool IsEnabled = true;
    public bool IsEnabledMainPlayer = false;
    private bool isPointerIn = false;

	private Npc npc;
	private NpcAttributeController.NpcSkill npcSkill;
    /// <summary>
    /// While the pointer stays on a main-menu row, this timer is advanced each frame. Once Check
    /// passes, the new-game skill info panel is opened for this row.
    /// </summary>
    SyncTimerCoolDown syncTimerMainMenu = new SyncTimerCoolDown(0.33f);

    /// <summary>
    /// Static, so it is shared by every row. It is set when a row is left after its info had
    /// opened, so the next row entered shows its info immediately. Any row's UpdateMainMenuTimer
    /// clears it.
    /// </summary>
    static bool isMainClosedThisFrame = false;

    /// <summary>
    /// isDisabledByInitInfo forces the row disabled regardless of traits.
    /// </summary>
    public void ReInitFromNpcSkill(Npc npc, NpcAttributeController.NpcSkill npcSkill, bool isDisabledByInitInfo = false)
	{
		this.npc = npc;
		this.npcSkill = npcSkill;

		imageSkill.sprite = npcSkill.NpcSkillInfo.SpriteValid;
		textTitle.text = npcSkill.Title;
		// Shows the level derived from Value, not the Level field, while the bar uses Level.
		textValue.text = NpcAttributeManager.GetSkillLevelFromValue(npcSkill.Value) + string.Empty;
		imageBar.fillAmount = NpcAttributeManager.GetSkillLevel01(npcSkill.Level);

        if(imageStar != null)
        {
            imageStar.enabled = (npcSkill.TalentLevel == 1);
        }

		if (imageStar2 != null)
		{
			imageStar2.enabled = (npcSkill.TalentLevel == 2);
		}

		if (imageStarCheckMark != null)
		{
			imageStarCheckMark.enabled = (npcSkill.TalentLevel == 1);
		}

		if (imageStarCheckMark2 != null)
		{
			imageStarCheckMark2.enabled = (npcSkill.TalentLevel == 2);
		}

		// If the in-game info panel is showing this very skill, it is refreshed at the normal NPC
		// menu position so it matches the new data.
		if (MainManager.UIManager.UINpcSkillInfoPanelScript.npcSkill == npcSkill)
		{
			MainManager.UIManager.UINpcSkillInfoPanelScript.ReInit(UIManager.POSITION_NPCMENU_NORMAL, npc, npcSkill);
		}

		// The row is disabled if the npc's traits disable this skill type, or if the caller asks
		// for it.
		CheckDisabled(NpcTraitManager.CheckIfSkillTypeIsDisabled(this.npc, this.npcSkill.SkillType) || isDisabledByInitInfo);

		// With a null npc, IsEnabledMainPlayer keeps its previous value.
		if (npc != null)
		{
			this.IsEnabledMainPlayer = npc.NTIdentity.IsMainOwner();
		}

        UpdateSelected();
	}

	/// <summary>
	/// Sets IsEnabled and the text and icon colors. In the main menu it also enables or disables
	/// the up, down and talent buttons to match.
	/// </summary>
	public void CheckDisabled(bool isDisabled)
	{
		this.IsEnabled = !isDisabled;
		if (this.IsEnabled)
        {
            textTitle.color = MainManager.Constants.COLOR_TEXT_GENERAL;
            textValue.color = MainManager.Constants.COLOR_TEXT_GENERAL;
			imageSkill.color = MainManager.Constants.COLOR_SKILLIMAGE_ENABLED;
        }
        else
        {
            textTitle.color = MainManager.Constants.COLOR_TEXT_GENERAL_DISABLED;
            textValue.color = MainManager.Constants.COLOR_TEXT_GENERAL_DISABLED;
			imageSkill.color = MainManager.Constants.COLOR_SKILLIMAGE_DISABLED;
        }

		if (IS_MAINMENU)
		{
			this.uiButtonUp.SetEnabled(this.IsEnabled);
			this.uiButtonDown.SetEnabled(this.IsEnabled);
			this.uiButtonTalent.IsEnabled = IsEnabled;
			this.uiButtonTalent.UpdateSelected();
		}
	}

	private void Update()
    {
        UpdateSelected();
        UpdateMainMenuTimer();
    }

    private void UpdateMainMenuTimer()
    {
        // Each row resets the shared flag every frame, so it only survives until the next row
        // Update runs.
        isMainClosedThisFrame = false;
        if (IS_MAINMENU)
        {
            if (isPointerIn)
            {
                syncTimerMainMenu.UpdateAsync();
                if (syncTimerMainMenu.Check())
                {
                    MainManager.UIManager.UIMainPanelScript.UINewGamePanelScript.UINewGameColonistsPanelScript.UINewGameColonistEditPanelScript.UINewGameSkillInfoPanelScript.ReInit(npcSkill, rectTransformThis.anchoredPosition.y);
                }
            }
        }
    }

    /// <summary>
    /// The bar is gray when disabled, owner-colored for the main owner or the main menu, and
    /// other-player-colored otherwise. The background goes disabled, then hovered, then idle, and
    /// is then overridden by the two info-panel matches. The new-game match is checked last, so it
    /// wins when both apply.
    /// </summary>
    private void UpdateSelected()
    {
		if (!this.IsEnabled)
		{
			imageBar.color = MainManager.Constants.COLOR_SKILL_BAR_DISABLED;
		}
        else if (this.IsEnabledMainPlayer || IS_MAINMENU)
        {
            imageBar.color = MainManager.Constants.COLOR_SKILL_BAR_ENABLED;
        }
        else
        {
            imageBar.color = MainManager.Constants.COLOR_SKILL_BAR_ENABLED_OTHERPLAYER;
        }

		if (!IsEnabled)
        {
            imagePanel.color = MainManager.Constants.COLOR_BACKGROUND_GENERAL;
        }
        else if (this.isPointerIn)
        {
            imagePanel.color = MainManager.Constants.COLOR_PANEL_DEFAULT_40;
        }
        else
        {
            imagePanel.color = is2 ? MainManager.Constants.COLOR_PANEL_DEFAULT_15 : MainManager.Constants.COLOR_BACKGROUND_GENERAL;
        }

		if (MainManager.UIManager.UINpcSkillInfoPanelScript.npcSkill == this.npcSkill)
        {
            imagePanel.color = MainManager.Constants.COLOR_PANEL_DEFAULT_60;
        }

		if (MainManager.UIManager.UIMainPanelScript.UINewGamePanelScript.UINewGameColonistsPanelScript.UINewGameColonistEditPanelScript.UINewGameSkillInfoPanelScript.NpcSkill == this.npcSkill)
        {
            imagePanel.color = MainManager.Constants.COLOR_PANEL_DEFAULT_40;
        }
    }

    public virtual void OnPointerClick(PointerEventData eventData)
    {
		// Clicks are ignored on disabled rows and when the raycast hit a child rather than the row
		// itself.
		if (!this.IsEnabled)
		{
			return;
		}

        if (eventData.pointerCurrentRaycast.gameObject != gameObject)
        {
            return;
        }

        // Only in game does a click open the info panel, close the creature overview and play the
        // sound. Main-menu rows return here because hovering handles them.
        if (!IS_MAINMENU)
		{
			MainManager.UIManager.UINpcSkillInfoPanelScript.ReInit(UIManager.POSITION_NPCMENU_NORMAL, npc, npcSkill);
			MainManager.UIManager.UINpcActionPanelScript.UICreatureATOverviewPanelScript.SetNull();
        }
		else
		{
			return;
		}
	
        UpdateSelected();
		AudioKeys.Play("aui_ui_click00");
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        // Entering a child element of the row is ignored, so isPointerIn tracks only the row
        // object.
        if (eventData.pointerCurrentRaycast.gameObject != gameObject)
        {
            return;
        }
        isPointerIn = true;
        UpdateSelected();

        if (IS_MAINMENU)
        {            
            // Coming straight from a row whose info had opened: open at once and max the timer so
            // it counts as already passed. Otherwise reset the timer so the info appears after the
            // delay.
            if (isMainClosedThisFrame)
            {
                MainManager.UIManager.UIMainPanelScript.UINewGamePanelScript.UINewGameColonistsPanelScript.UINewGameColonistEditPanelScript.UINewGameSkillInfoPanelScript.ReInit(npcSkill, rectTransformThis.anchoredPosition.y);
                syncTimerMainMenu.SetMax();
                isMainClosedThisFrame = false;
            }
            else
            {
                syncTimerMainMenu.SetMin();
            }
        }
    }

    /// <summary>
    /// Unlike enter, exit does not check the raycast target.
    /// </summary>
    public void OnPointerExit(PointerEventData eventData)
    {
        isPointerIn = false;
        UpdateSelected();

        if (IS_MAINMENU)
        {
            // Checked before the reset: if the info had opened, the shared flag lets the next row
            // skip the delay. The new-game info panel is then closed in all cases.
            if (syncTimerMainMenu.Check())
            {
                isMainClosedThisFrame = true;
            }
            syncTimerMainMenu.SetMin();
         
            MainManager.UIManager.UIMainPanelScript.UINewGamePanelScript.UINewGameColonistsPanelScript.UINewGameColonistEditPanelScript.UINewGameSkillInfoPanelScript.SetNull();
        }
    }
}
