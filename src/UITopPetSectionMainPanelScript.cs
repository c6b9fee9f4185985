/*
 * Binds one Animal to three row panels (general, combat and tools) in the top pet list and
 * refreshes their visuals from the animal's state. The three-panel ReInit must run first, because
 * ReInit(Animal) writes into all three panels. ReInit(Animal) then points each panel's click
 * callbacks at this instance's handlers and runs RecheckAllOPT, which reads the animal's status
 * and combat controllers. The move buttons are derived from the row's sibling position among the
 * general panel's siblings. Nothing about that position is stored here.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UITopPetSectionMainPanelScript : MonoBehaviour
{
    #region Public

    public UITopPetSectionGeneralPanelScript UITopPetSectionGeneralPanelScript;
    public UITopPetSectionCombatPanelScript UITopPetSectionCombatPanelScript;
    public UITopPetSectionToolsPanelScript UITopPetSectionToolsPanelScript;

    public Animal Animal;

    #endregion

    #region API

    /// <summary>
    /// Only stores the panel references. Every other method dereferences these fields, so this call
    /// has to come before ReInit(Animal) or any Recheck call.
    /// </summary>
    public void ReInit(UITopPetSectionGeneralPanelScript uiTopPetSectionGeneralPanelScript, UITopPetSectionCombatPanelScript uiTopPetSectionCombatPanelScript, UITopPetSectionToolsPanelScript uiTopPetSectionToolsPanelScript)
    {
        this.UITopPetSectionGeneralPanelScript = uiTopPetSectionGeneralPanelScript;
        this.UITopPetSectionCombatPanelScript = uiTopPetSectionCombatPanelScript;
        this.UITopPetSectionToolsPanelScript = uiTopPetSectionToolsPanelScript;
    }

    /// <summary>
    /// DestroyImmediate removes the three panel objects in the same frame. The fields still hold
    /// the destroyed references afterwards, so calling ReInit(Animal) or a Recheck method would
    /// touch destroyed objects unless new panels are passed in first.
    /// </summary>
    public void DestroyAll()
    {
        DestroyImmediate( this.UITopPetSectionGeneralPanelScript.gameObject );
        DestroyImmediate( this.UITopPetSectionCombatPanelScript.gameObject );
        DestroyImmediate( this.UITopPetSectionToolsPanelScript.gameObject );
    }

    /// <summary>
    /// Overwrites every panel callback rather than adding to it. A reused panel therefore stops
    /// calling back into a previous owner.
    /// </summary>
    public void ReInit(Animal animal)
    {
        this.Animal = animal;

        this.UITopPetSectionGeneralPanelScript.TextName.text = this.Animal.CreatureControlInfo.FirstName;

        // A single click selects the animal (or opens the squad menu with Ctrl) and a right click
        // only plays a sound. A double click selects the animal and also goes to its position.
        this.UITopPetSectionGeneralPanelScript.ActionClick = ButtonActionNpcName;
        this.UITopPetSectionGeneralPanelScript.ActionRightClick = ButtonActionAICMarker;
        this.UITopPetSectionGeneralPanelScript.ActionDoubleClick = ButtonActionNpcLocate;

        this.UITopPetSectionCombatPanelScript.ActionCombatMode = ButtonActionCombatMode;

        this.UITopPetSectionToolsPanelScript.ActionAICP = ButtonActionAICP;
        this.UITopPetSectionToolsPanelScript.ActionSwitchUp = ButtonActionSwitchUp;
        this.UITopPetSectionToolsPanelScript.ActionSwitchDown = ButtonActionSwitchDown;

        RecheckAllOPT();

        // The index text is written before its visibility is set, so it is already current when
        // DebugSettings.IS_SHOW_EVENTIDS shows it.
        ResetDebugTopIndex();
        EnableDebugTopIndex(DebugSettings.IS_SHOW_EVENTIDS);
    }

    public void ReInitAfterLoad(int uiTopIndex)
    {
    }

    public void SetIsSelected(bool isSelected)
    {
        // All three panels use the same pair of colors, so a selected row is tinted across its
        // full width.
        this.UITopPetSectionGeneralPanelScript.ImagePanel.color = isSelected ? MainManager.Constants.COLOR_PANEL_DEFAULT_35 : MainManager.Constants.COLOR_BACKGROUND_GENERAL;
        this.UITopPetSectionCombatPanelScript.ImagePanel.color = isSelected ? MainManager.Constants.COLOR_PANEL_DEFAULT_35 : MainManager.Constants.COLOR_BACKGROUND_GENERAL;
        this.UITopPetSectionToolsPanelScript.ImagePanel.color = isSelected ? MainManager.Constants.COLOR_PANEL_DEFAULT_35 : MainManager.Constants.COLOR_BACKGROUND_GENERAL;
    }

    public void RecheckOnAliveStateChange()
    {
    }

    #endregion

    #region Private

    private void RecheckAllOPT()
    {
        this.RecheckFace();
        this.ReCheckCombatState();
        this.RecheckMarker();
        this.RecheckHealthOPT();
        this.RecheckTools();
        this.RecheckSwitchButtons();

        // Every call resets the name color, to red when dead and to white otherwise, so a revived
        // animal loses the red name on the next full refresh.
        this.UITopPetSectionGeneralPanelScript.TextName.color = this.Animal.AnimalStatusController.IsDead() ? MainManager.Constants.COLOR_TEXT_GENERAL_RED : Color.white;
    }

    /// <summary>
    /// uiTopIndexMod is subtracted from both the sibling index and the child count. Example: with a
    /// mod of 1 and 4 children, sibling 1 gives count 0 and countall 3, so up is off and down is
    /// on. Sibling 3 gives count 2, and down is off because 2 &lt; 2 fails.
    /// </summary>
    public void RecheckSwitchButtons()
    {
        int count = UITopPetSectionGeneralPanelScript.transform.GetSiblingIndex() - MainManager.UIManager.UITopMainPanelScript.UITopPetPanelScript.uiTopIndexMod;
        int countall = this.UITopPetSectionGeneralPanelScript.transform.parent.childCount - MainManager.UIManager.UITopMainPanelScript.UITopPetPanelScript.uiTopIndexMod;

        this.UITopPetSectionToolsPanelScript.UIButtonSwitchUp.SetOnOff(count > 0);
        this.UITopPetSectionToolsPanelScript.UIButtonSwitchDown.SetOnOff(count < countall - 1 );
    }

    public void RecheckFace()
    {
        // Fixed at false, so the face is never mirrored in this row.
        bool isFlipX = false;

        this.UITopPetSectionGeneralPanelScript.UINpcFaceSetPanelScript.ReInitFromCreature(this.Animal, isFlipX);

        // The combat icon is refreshed here as well, so it stays in step even when only the face
        // is rechecked. Through RecheckAllOPT it therefore runs twice.
        this.ReCheckCombatState();
    }

    public void ReCheckCombatState()
    {
        // The icon shows only while the animal is in combat state and alive.
        this.UITopPetSectionGeneralPanelScript.ImageInCombatState.enabled = this.Animal.CreatureCombatController.IsInCombatState && ( !this.Animal.AnimalStatusController.IsDead() );
    }

    public void RecheckHealthOPT()
    {
        // Fill is current over max health. Example: 30 of 120 gives 0.25. Image.fillAmount is
        // clamped by Unity to the 0..1 range.
        this.UITopPetSectionGeneralPanelScript.ImageHealth.fillAmount = this.Animal.AnimalStatusController.CurrentHealth / this.Animal.AnimalStatusController.MaxHealth;

        // A dead animal always shows an empty bar, whatever health value remains.
        if ( this.Animal.AnimalStatusController.IsDead() )
            this.UITopPetSectionGeneralPanelScript.ImageHealth.fillAmount = 0f;
    }

    public void RecheckMarker()
    {
    }

    public void RecheckTools()
    {
        // The combat-mode button exists only when the main owner passes the DEFEND_MODE trust
        // check. Its on/off look mirrors the combat state, and the invalid overlay shows while
        // interaction is blocked.
        this.UITopPetSectionCombatPanelScript.UIButtonCombatMode.gameObject.SetActive( AITameManager.IsTrustTypeValid( this.Animal, AITameManager.TRUST_ACTION_TYPE.DEFEND_MODE, NTSettings.MAIN_OWNER_ID  ));

        this.UITopPetSectionCombatPanelScript.UIButtonCombatMode.SetOnOff( this.Animal.CreatureCombatController.IsInCombatState );
        this.UITopPetSectionCombatPanelScript.ImageCombatInvalid.enabled = this.Animal.IsInteractionBlocked();

        // A dead animal loses both the combat and AICP buttons. This method never reactivates
        // UIButtonAICP.
        if ( this.Animal.AnimalStatusController.IsDead() )
        {
            this.UITopPetSectionCombatPanelScript.UIButtonCombatMode.gameObject.SetActive(false);
            this.UITopPetSectionToolsPanelScript.UIButtonAICP.gameObject.SetActive( false );
        }

        Log.Writeln( this.Animal.CreatureCombatController.IsInCombatState + " " + this.Animal );
    }

    public void EnableDebugTopIndex( bool isEnabled )
    {
        this.UITopPetSectionToolsPanelScript.TextDebugIndex.enabled = isEnabled;
    }

    public void ResetDebugTopIndex()
    {
        // Shows Animal.UITopPanelIndex, which is separate from the sibling position that
        // RecheckSwitchButtons uses.
        this.UITopPetSectionToolsPanelScript.TextDebugIndex.text = this.Animal.UITopPanelIndex.ToString();
    }

    #endregion

    #region ButtonActions

    public void ButtonActionAICMarker(RectTransform rectTransform)
    {
        AudioKeys.Play( "aui_ui_click00" );
    }

    public void ButtonActionNpcName()
    {
        // With left Ctrl held, the squad menu is tried and the select sound plays only if the mode
        // change succeeds.
        if ( MainInputManager.IS_LCTRL_PRESSED )
        {
            if ( MainManager.ModeChangeManager.TrySetModeSquadMenu( this.Animal ) )
                AudioKeys.Play( "aui_ingame_select_colonist" );
        }
        else
        {
            // A plain click on an already selected animal does nothing, not even a sound.
            if ( PlayerNpcController.IsExistingCreatureSelected( this.Animal ) )
                return;
            
            // NULL means no action button is preselected in the creature action mode.
            MainManager.ModeChangeManager.SetModeCreatureAction(this.Animal, UINpcActionPanelScript.BUTTON_TYPE.NULL );

            AudioKeys.Play( "aui_ingame_select_colonist" );
        }
    }

    public void ButtonActionNpcLocate()
    {
        // Unlike a single click, this enters action mode even when the animal is already selected,
        // then asks LogInfo to move to its position.
        MainManager.ModeChangeManager.SetModeCreatureAction(this.Animal, UINpcActionPanelScript.BUTTON_TYPE.NULL );

        LogInfo.TryGoToTargetPositionFromObject( this.Animal );
    }


    public void ButtonActionSwitchUp()
    {
        // -1 asks the pet panel to move this row one place up and +1 one place down. The click
        // plays only when TrySwitchPet reports success.
        bool isSuccess = MainManager.UIManager.UITopMainPanelScript.UITopPetPanelScript.TrySwitchPet( this, -1 );

        if ( isSuccess )
            AudioKeys.Play( "aui_ui_click00" );
    }

    public void ButtonActionSwitchDown()
    {
        bool isSuccess = MainManager.UIManager.UITopMainPanelScript.UITopPetPanelScript.TrySwitchPet( this, 1 );

        if ( isSuccess )
            AudioKeys.Play( "aui_ui_click00" );
    }


    public void ButtonActionAICP(RectTransform rectTransform)
    {
        AudioKeys.Play( "aui_ui_click00" );
    }

    public void ButtonActionCombatMode()
    {
        // No local toggle happens here. The button's on/off look changes only when RecheckTools
        // runs again.
        CombatManager.SetAnimalDefendStateClient( this.Animal );
    }

    #endregion
}
