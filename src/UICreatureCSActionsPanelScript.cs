/*
 * Drives a creature's actions panel. For an Npc it shows combat toggles, and for an Animal it
 * shows pet toggles. For a dead creature it adds an overtake button and transport-type controls
 * for the item container its move controller links to. Init must run once to wire the
 * transport-type callbacks. ReInit(Creature) then rebuilds linkedItemContainer and the overtake
 * and transport UI before dispatching to the Npc or Animal overload. Each toggle handler flips one
 * flag on the creature's combat controller, sends it with NTSendCSUpdateClient, plays a click
 * sound matching the new state and re-runs its type-specific ReInit to refresh the button images.
 */
using UnityEngine;
using UnityEngine.UI;

public class UICreatureCSActionsPanelScript : MonoBehaviour
{
    /// <summary>
    /// The creature last passed to ReInit(Creature); the transport-type handlers rebuild the whole
    /// panel from it.
    /// </summary>
    public Creature CreatureCurrent = null;

    [SerializeField]
    public UIMainSelectButtonPanelScript UISelectButtonIsInCombatState = null;
    [SerializeField]
    public UIMainSelectButtonPanelScript UISelectButtonTamePriority = null;
    [SerializeField]
    public UIMainSelectButtonPanelScript UISelectButtonEquipLostWeapons = null;
    [SerializeField]
    public UIMainSelectButtonPanelScript UISelectButtonCombatShootAnimals = null;
    [SerializeField]
    public UIMainSelectButtonPanelScript UISelectButtonCombatAttackOwnBCs = null;

    [SerializeField]
    public UIMainSelectButtonPanelScript UISelectButtonIsInDefendState = null;
    [SerializeField]
    public UIMainSelectButtonPanelScript UISelectButtonPetFollowOwner = null;
    [SerializeField]
    public UIMainSelectButtonPanelScript UISelectButtonPetDefendOnEnemiesInNear = null;

    [SerializeField]
    private UIMainSelectButtonPanelScript uiButtonOverTake = null;
    [SerializeField]
    private UIItemTransportTypePanelScript uiItemTransportTypePanelScript = null;
    [SerializeField]
    private Image imageLineOptions = null;

    [SerializeField]
    private RectTransform rectransformOptions = null;

    /// <summary>
    /// Each is set only by its own ReInit overload and neither clears the other, so both can hold a
    /// value at once; each handler tests only the field of its own type.
    /// </summary>
    public Npc NpcCurrent = null;
    public Animal AnimalCurrent = null;

    /// <summary>
    /// Non-null only while the current creature has a status controller that reports it dead; the
    /// overtake button and transport controls both hide when it is null.
    /// </summary>
    private ItemContainer linkedItemContainer = null;

    /// <summary>
    /// Hands the three transport-type handlers to the sub-panel as callbacks; without this call its
    /// buttons have nothing to invoke.
    /// </summary>
    public void Init()
    {
        uiItemTransportTypePanelScript.Init(ButtonActionItemTransportTypeForbid, ButtonActionItemTransportTypePriority, ButtonActionItemTransportTypeQuestMarked);
    }

    /// <summary>
    /// ReInitOverTake must run first because UpdateOverTakeImage and UpdateTransportType both read
    /// linkedItemContainer. With a null creature both type checks fail, so the toggle buttons and
    /// NpcCurrent/AnimalCurrent keep their earlier state.
    /// </summary>
    public void  ReInit(Creature creature)
    {
        CreatureCurrent = creature;

        ReInitOverTake();
        UpdateOverTakeImage();
        UpdateTransportType();

        if (creature is Npc)
        {
            ReInit((Npc)creature);
        }

        if (creature is Animal)
        {
            ReInit((Animal)creature);
        }
    }

    private void ReInitOverTake()
    {
        linkedItemContainer = null;//make sure that in the beginning there is no invalid reference

        if (CreatureCurrent == null)
        {
            return;
        }

        // A missing status controller or a living creature returns early with the container left
        // null.
        StatusController statusController = Creature.TryGetStatusControllerOfCreature(CreatureCurrent);

        if (statusController == null || !statusController.IsDead())
        {
            return;
        }

        // A dead creature's container is reached through its move controller's item-info view.
        MoveController moveController = Creature.TryGetMoveControllerOfCreature(CreatureCurrent);

        linkedItemContainer = moveController.MoveControllerAsItemInfo.LinkedItemContainer;
    }

    /// <summary>
    /// The options area needs the main owner plus either free interaction or immobilization. An
    /// owned, immobilized animal therefore gets showOptions true and showButtonsMenu false: the
    /// area stays visible while the defend button hides.
    /// </summary>
    private void ReInit(Animal animal)
    {
        SetButtonsActice(false);

        AnimalCurrent = animal;

        bool showOptions = ((!AnimalCurrent.IsInteractionBlocked() || AnimalCurrent.AnimalStatusController.IsImmobilized()) && AnimalCurrent.NTIdentity.IsMainOwner());
        bool showButtonsMenu = showOptions;

        if (AnimalCurrent.AnimalStatusController.IsImmobilized())
        {
            showButtonsMenu = false;
        }

        // Both trust checks use the animal's own owner ID. DEFEND_MODE gates the defend button and
        // DEFENDS_ON_ATTACK gates the near-enemy button.
        bool IsTrustDefendActive = AITameManager.IsTrustTypeValid(animal, AITameManager.TRUST_ACTION_TYPE.DEFEND_MODE, animal.NTIdentity.OwnerID);
        bool IsTrustDefendsOnAttackActive = AITameManager.IsTrustTypeValid(animal, AITameManager.TRUST_ACTION_TYPE.DEFENDS_ON_ATTACK, animal.NTIdentity.OwnerID);

        UISelectButtonIsInDefendState.gameObject.SetActive(showButtonsMenu && IsTrustDefendActive);
        UISelectButtonIsInCombatState.gameObject.SetActive(false);

        // The defend button's image reflects the same IsInCombatState flag that the Npc
        // combat-state button shows.
        UISelectButtonIsInDefendState.SwitchObjectImage(AnimalCurrent.CreatureCombatController.IsInCombatState);
        UISelectButtonPetFollowOwner.SwitchObjectImage(AnimalCurrent.CreatureCombatController.IsPetFollowOwner);
        UISelectButtonPetDefendOnEnemiesInNear.SwitchObjectImage(AnimalCurrent.CreatureCombatController.IsPetDefendOnEnemyInNear);

        // This overrides the visibility SetButtonsActice(false) just gave it. Unlike the defend
        // button, it does not depend on showButtonsMenu.
        UISelectButtonPetDefendOnEnemiesInNear.gameObject.SetActive(IsTrustDefendsOnAttackActive);

        // The separator line takes the options block's width after a forced layout rebuild, so it
        // matches the size left by the buttons just toggled.
        LayoutRebuilder.ForceRebuildLayoutImmediate(rectransformOptions);
        imageLineOptions.rectTransform.sizeDelta = new Vector2(rectransformOptions.sizeDelta.x, imageLineOptions.rectTransform.sizeDelta.y);

        rectransformOptions.gameObject.SetActive(showOptions);
        imageLineOptions.enabled = showOptions;

        // Rebuilt again after the options block is shown or hidden, so the final line width
        // reflects that state.
        LayoutRebuilder.ForceRebuildLayoutImmediate(rectransformOptions);
        imageLineOptions.rectTransform.sizeDelta = new Vector2(rectransformOptions.sizeDelta.x, imageLineOptions.rectTransform.sizeDelta.y);
    }

    /// <summary>
    /// The Npc rule matches the animal one, except that Settings.IS_MAIN_CONTROL_HOSTILE_NPCS lets
    /// the options show for Npcs the main owner does not own. The defend button is always hidden
    /// here.
    /// </summary>
    private void ReInit(Npc npc)
    {
        SetButtonsActice(true);

        NpcCurrent = npc;

        // Images are set before visibility so hidden buttons are current when they reappear.
        UISelectButtonIsInCombatState.SwitchObjectImage(NpcCurrent.CreatureCombatController.IsInCombatState);
        UISelectButtonTamePriority.SwitchObjectImage(NpcCurrent.CreatureCombatController.IsTryPetAnimals);
        UISelectButtonEquipLostWeapons.SwitchObjectImage(NpcCurrent.CreatureCombatController.IsEquipLostWeaponsPlayer);
        UISelectButtonCombatShootAnimals.SwitchObjectImage(NpcCurrent.CreatureCombatController.CombatViewController.IsSearchAnimalsMain);
        UISelectButtonCombatAttackOwnBCs.SwitchObjectImage(NpcCurrent.CreatureCombatController.IsAttackingOwnBCs);

        bool showOptions = ((!NpcCurrent.IsInteractionBlocked() || NpcCurrent.NpcStatusController.IsImmobilized()) && (NpcCurrent.NTIdentity.IsMainOwner() || Settings.IS_MAIN_CONTROL_HOSTILE_NPCS));
        bool showButtonsMenu = showOptions;

        if (NpcCurrent.NpcStatusController.IsImmobilized())
        {
            showButtonsMenu = false;
        }

        UISelectButtonIsInCombatState.gameObject.SetActive(showButtonsMenu);
        UISelectButtonIsInDefendState.gameObject.SetActive(false);

        LayoutRebuilder.ForceRebuildLayoutImmediate(rectransformOptions);
        imageLineOptions.rectTransform.sizeDelta = new Vector2(rectransformOptions.sizeDelta.x, imageLineOptions.rectTransform.sizeDelta.y);

        rectransformOptions.gameObject.SetActive(showOptions);
        imageLineOptions.enabled = showOptions;

        LayoutRebuilder.ForceRebuildLayoutImmediate(rectransformOptions);
        imageLineOptions.rectTransform.sizeDelta = new Vector2(rectransformOptions.sizeDelta.x, imageLineOptions.rectTransform.sizeDelta.y);
    }

    /// <summary>
    /// true shows the four Npc-only toggles and hides the two pet toggles; false does the reverse.
    /// The combat-state and defend buttons are handled by the overloads.
    /// </summary>
    private void SetButtonsActice(bool isNpc)
    {
        UISelectButtonEquipLostWeapons.gameObject.SetActive(isNpc);
        UISelectButtonTamePriority.gameObject.SetActive(isNpc);
        UISelectButtonCombatShootAnimals.gameObject.SetActive(isNpc);
        UISelectButtonCombatAttackOwnBCs.gameObject.SetActive(isNpc);

        UISelectButtonPetFollowOwner.gameObject.SetActive(!isNpc);
        UISelectButtonPetDefendOnEnemiesInNear.gameObject.SetActive(!isNpc);
    }

    /// <summary>
    /// Stricter than the toggles below: any blocked interaction refuses, even when immobilized. The
    /// state change goes through CombatManager and this handler does not re-run ReInit itself.
    /// </summary>
    public void ButtonActionSetWatchState(UIMainSelectButtonPanelScript uiButtonCheckMark)
    {
        if (NpcCurrent == null)
        {
            return;
        }

        if (NpcCurrent.IsInteractionBlocked())
        {
            return;
        }

        CombatManager.SetNpcCombatWatchStateClient(NpcCurrent);
    }

    /// <summary>
    /// Animal counterpart of the watch-state handler, with the same strict interaction check and no
    /// local refresh.
    /// </summary>
    public void ButtonActionSetDefendState(UIMainSelectButtonPanelScript uiButtonCheckMark)
    {
        if (AnimalCurrent == null)
        {
            return;
        }

        if (AnimalCurrent.IsInteractionBlocked())
        {
            return;
        }

        CombatManager.SetAnimalDefendStateClient(AnimalCurrent);
    }

    /// <summary>
    /// A toggle is allowed when interaction is free, or when it is blocked but the Npc is
    /// immobilized, the same condition that keeps the options area visible. It plays
    /// "aui_ui_click00" when the flag turns on and the "_deep" variant when it turns off.
    /// </summary>
    public void ButtonActionTamePriority(UIMainSelectButtonPanelScript uiButtonCheckMark)
    {
        if (NpcCurrent == null)
        {
            return;
        }

        if (NpcCurrent.IsInteractionBlocked() && !NpcCurrent.NpcStatusController.IsImmobilized())
        {
            return;
        }

        NpcCurrent.CreatureCombatController.IsTryPetAnimals = !NpcCurrent.CreatureCombatController.IsTryPetAnimals;

        // Sent right after the local flip, so the new value is what the update carries.
        NpcCurrent.CreatureCombatController.NTSendCSUpdateClient();

        if (NpcCurrent.CreatureCombatController.IsTryPetAnimals)
        {
            AudioKeys.PlayWithOutRandom("aui_ui_click00");
        }
        else
        {
            AudioKeys.PlayWithOutRandom("aui_ui_click00_deep");
        }

        // Re-running the Npc overload refreshes every toggle image, including the one just
        // flipped.
        ReInit(NpcCurrent);
    }

    /// <summary>
    /// Same toggle pattern, for the flag on equipping lost weapons.
    /// </summary>
    public void ButtonActionEquipLostWeapons(UIMainSelectButtonPanelScript uiButtonCheckMark)
    {
        if (NpcCurrent == null)
        {
            return;
        }

        if (NpcCurrent.IsInteractionBlocked() && !NpcCurrent.NpcStatusController.IsImmobilized())
        {
            return;
        }

        NpcCurrent.CreatureCombatController.IsEquipLostWeaponsPlayer = !NpcCurrent.CreatureCombatController.IsEquipLostWeaponsPlayer;

        NpcCurrent.CreatureCombatController.NTSendCSUpdateClient();

        if (NpcCurrent.CreatureCombatController.IsEquipLostWeaponsPlayer)
        {
            AudioKeys.PlayWithOutRandom("aui_ui_click00");
        }
        else
        {
            AudioKeys.PlayWithOutRandom("aui_ui_click00_deep");
        }

        ReInit(NpcCurrent);
    }

    /// <summary>
    /// Same toggle pattern, for the flag on attacking own BCs.
    /// </summary>
    public void ButtonActionAttackOwnBCs(UIMainSelectButtonPanelScript uiButtonCheckMark)
    {
        if (NpcCurrent == null)
        {
            return;
        }

        if (NpcCurrent.IsInteractionBlocked() && !NpcCurrent.NpcStatusController.IsImmobilized())
        {
            return;
        }

        NpcCurrent.CreatureCombatController.IsAttackingOwnBCs = !NpcCurrent.CreatureCombatController.IsAttackingOwnBCs;

        NpcCurrent.CreatureCombatController.NTSendCSUpdateClient();

        if (NpcCurrent.CreatureCombatController.IsAttackingOwnBCs)
        {
            AudioKeys.PlayWithOutRandom("aui_ui_click00");
        }
        else
        {
            AudioKeys.PlayWithOutRandom("aui_ui_click00_deep");
        }

        ReInit(NpcCurrent);
    }

    /// <summary>
    /// Same toggle pattern, but the flag lives on the combat view controller rather than directly
    /// on the combat controller.
    /// </summary>
    public void ButtonActionShootAnimals(UIMainSelectButtonPanelScript uiButtonCheckMark)
    {
        if (NpcCurrent == null)
        {
            return;
        }

        if (NpcCurrent.IsInteractionBlocked() && !NpcCurrent.NpcStatusController.IsImmobilized())
        {
            return;
        }

        NpcCurrent.CreatureCombatController.CombatViewController.IsSearchAnimalsMain = !NpcCurrent.CreatureCombatController.CombatViewController.IsSearchAnimalsMain;

        NpcCurrent.CreatureCombatController.NTSendCSUpdateClient();

        if (NpcCurrent.CreatureCombatController.CombatViewController.IsSearchAnimalsMain)
        {
            AudioKeys.PlayWithOutRandom("aui_ui_click00");
        }
        else
        {
            AudioKeys.PlayWithOutRandom("aui_ui_click00_deep");
        }

        ReInit(NpcCurrent);
    }

    /// <summary>
    /// Animal toggle using the same interaction rule; it refreshes through the Animal overload,
    /// which also re-evaluates the trust-gated buttons.
    /// </summary>
    public void ButtonActionPetFollowOwner(UIMainSelectButtonPanelScript uiButtonCheckMark)
    {
        if (AnimalCurrent == null)
        {
            return;
        }

        if (AnimalCurrent.IsInteractionBlocked() && !AnimalCurrent.AnimalStatusController.IsImmobilized())
        {
            return;
        }

        AnimalCurrent.CreatureCombatController.IsPetFollowOwner = !AnimalCurrent.CreatureCombatController.IsPetFollowOwner;

        AnimalCurrent.CreatureCombatController.NTSendCSUpdateClient();

        if (AnimalCurrent.CreatureCombatController.IsPetFollowOwner)
        {
            AudioKeys.PlayWithOutRandom("aui_ui_click00");
        }
        else
        {
            AudioKeys.PlayWithOutRandom("aui_ui_click00_deep");
        }

        ReInit(AnimalCurrent);
    }

    /// <summary>
    /// Same as the follow toggle, for defending against nearby enemies.
    /// </summary>
    public void ButtonActionPetDefendOnEnemiesInNear(UIMainSelectButtonPanelScript uiButtonCheckMark)
    {
        if (AnimalCurrent == null)
        {
            return;
        }

        if (AnimalCurrent.IsInteractionBlocked() && !AnimalCurrent.AnimalStatusController.IsImmobilized())
        {
            return;
        }

        AnimalCurrent.CreatureCombatController.IsPetDefendOnEnemyInNear = !AnimalCurrent.CreatureCombatController.IsPetDefendOnEnemyInNear;

        AnimalCurrent.CreatureCombatController.NTSendCSUpdateClient();

        if (AnimalCurrent.CreatureCombatController.IsPetDefendOnEnemyInNear)
        {
            AudioKeys.PlayWithOutRandom("aui_ui_click00");
        }
        else
        {
            AudioKeys.PlayWithOutRandom("aui_ui_click00_deep");
        }

        ReInit(AnimalCurrent);
    }

    /// <summary>
    /// A blocked interaction refuses here even when the Npc is immobilized.
    /// </summary>
    public void ButtonActionCancelNpcJob()
    {
        if (NpcCurrent.IsInteractionBlocked())
        {
            return;
        }

        // The current job is replaced by standing where the colonist is, as a player command.
        JobSelectInfo jobSelectInfo = CreatureJobGoToTerrainBlock.CreateJobSelectInfoForced(NpcCurrent, CreatureJobGoToTerrainBlock.WAITTIME_DONOTHING);
        MainManager.NetworkMainManager.NetworkNpcJobManager.SendJobGoToTerrainBlock((NTS_CreatureJobGoToTerrainBlockInit)jobSelectInfo.NTS, true);
    }

    /// <summary>
    /// The image refresh right after sending hides the button once IsItemContainerOverTakeWFSV
    /// reports true for the container.
    /// </summary>
    public void ButtonActionOverTake()
    {
        ItemContainerManager.TrySendOverTakeItemContainerClient(linkedItemContainer);

        UpdateOverTakeImage();

        AudioKeys.Play("aui_ui_click00");
    }

    private void UpdateOverTakeImage()
    {
        // Shown only when all three hold: a linked container exists, AIPlayerManager allows
        // overtaking from its owner by the main owner, and IsItemContainerOverTakeWFSV is false.
        uiButtonOverTake.gameObject.SetActive(linkedItemContainer != null && AIPlayerManager.IsItemOvertakeAllowed(linkedItemContainer.NTIdentity.OwnerID, NTSettings.MAIN_OWNER_ID) && !ItemContainerManager.IsItemContainerOverTakeWFSV(linkedItemContainer));
    }

    /// <summary>
    /// With no linked container the sub-panel is hidden. Otherwise it is visible only for a
    /// container the main owner owns, yet it is reinitialised either way.
    /// </summary>
    private void UpdateTransportType()
    {
        if (linkedItemContainer == null)
        {
            uiItemTransportTypePanelScript.gameObject.SetActive(false);
            return;
        }

        uiItemTransportTypePanelScript.gameObject.SetActive(linkedItemContainer.NTIdentity.IsMainOwner());

        uiItemTransportTypePanelScript.ReInit(linkedItemContainer.ItemSlot.ItemUnit, linkedItemContainer);
    }

    /// <summary>
    /// All three transport handlers send their type through the same
    /// NTChangeItemContainerTransportTypeForbidClient call. Each then re-runs the full ReInit so
    /// the overtake and transport display follow the change.
    /// </summary>
    private void ButtonActionItemTransportTypeForbid()
    {
        if (linkedItemContainer == null)
        {
            return;
        }

        ItemFunctions.NTChangeItemContainerTransportTypeForbidClient(linkedItemContainer, ItemFunctions.ITEM_TRANSPORT_TYPE.FORBIDDEN);
        ReInit(CreatureCurrent);
    }

    private void ButtonActionItemTransportTypePriority()
    {
        if (linkedItemContainer == null)
        {
            return;
        }

        ItemFunctions.NTChangeItemContainerTransportTypeForbidClient(linkedItemContainer, ItemFunctions.ITEM_TRANSPORT_TYPE.PRIORITY);
        ReInit(CreatureCurrent);
    }

    private void ButtonActionItemTransportTypeQuestMarked()
    {
        if (linkedItemContainer == null)
        {
            return;
        }

        ItemFunctions.NTChangeItemContainerTransportTypeForbidClient(linkedItemContainer, ItemFunctions.ITEM_TRANSPORT_TYPE.QUESTMARKED);
        ReInit(CreatureCurrent);
    }
}
