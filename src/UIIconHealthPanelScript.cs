/*
 * Drives the floating panel above one creature: a health bar whose fill and colour reflect damage
 * and AI state, call-sign, sleep and aiming indicators, a name label, and one sign image whose
 * sprite and colour depend on the creature's AI controller type and state. Init links the
 * StatusController, ReInitFromOwner loads colours from the owning AI player, and
 * ReInitStatusChange rebuilds the sign and then recolours the health bar. The sign helpers write
 * isWarning and isHerdDefault, which UpdateHealthPanelColors reads, so recolouring must follow the
 * sign update. IsAttacking answers, as a bool, roughly the same per-controller questions the sign
 * helpers use.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public partial class UIIconHealthPanelScript : MonoBehaviour
{
    // Offset from the creature to the icon.
    public Vector3 OffSet;

    [SerializeField]
    public RectTransform RectTransform;

    [SerializeField]
    public CanvasGroup canvasGroup;

    [SerializeField]
    public Image ImageHealth;

    [SerializeField]
    public Image ImageCallSign;

    [SerializeField]
    public Image ImageAttackSign;

    [SerializeField]
    public Image ImageRadiation;

    [SerializeField]
    public Image ImageSleep;

    [SerializeField]
    public Sprite spriteAttackDirect;

    [SerializeField]
    public Sprite spriteDefendDirect;

    [SerializeField]
    public Sprite spriteAttackPlants;

    [SerializeField]
    public Sprite spriteAttackInsects;

    [SerializeField]
    public Sprite spriteAttackCentipedes;

    [SerializeField]
    public Sprite spriteRage;
    
    [SerializeField]
    public Sprite spritePet;

    [SerializeField]
    public Sprite spriteTame;

    [SerializeField]
    public Sprite spriteAnimalHerd;

    [SerializeField]
	public TextMeshProUGUI textName;

    public StatusController StatusController;

    [SerializeField]
    public UIIconWorkProgressPanelScript UIIconWorkProgressPanelScript;

    [SerializeField]
    CanvasGroup CanvasGroupAiming;

    [SerializeField]
    Image imageAiming;

    /// <summary>
    /// These five colours are not serialized; they stay at their default until ReInitFromOwner
    /// fills them from the owning AI player.
    /// </summary>
    Color colorSignAttack;
    Color colorSignWarning;

    Color colorHealthDefault;
    Color colorHealthHurt;
    Color colorHealthWarning;

    /// <summary>
    /// Inspector-set colours used only while a group-controlled creature is in its DEFAULT state:
    /// one for the sign, one overriding the health bar.
    /// </summary>
    [SerializeField]
    Color colorSignHerdDefault;

    [SerializeField]
    Color colorHealthHerdDefault;


    /// <summary>
    /// Sign tints for trust-action icons, chosen by whether the animal's IsMainOwner check passes.
    /// </summary>
    [SerializeField]
	public Color ColorQMSignMainPlayer;

    [SerializeField]
	public Color ColorQMSignOtherPlayer;


	/// <summary>
	/// The sign helpers set these flags and UpdateHealthPanelColors reads them. Most helpers clear
	/// isWarning, while only TryCreateGroupSign changes isHerdDefault.
	/// </summary>
	bool isWarning;
    bool isHerdDefault;

    public bool IsVisible = true;

    /// <summary>
    /// Stores the status source and the offset; no colours or signs are set until ReInitFromOwner
    /// and ReInitStatusChange run.
    /// </summary>
    public void Init(StatusController statusController, Vector3 offSet)
    {
        StatusController = statusController;
        OffSet = offSet;
    }

    /// <summary>
    /// Clears the warning, looks up the owning AI player by ID and copies its panel colours, then
    /// paints the sign, the work-progress fill and the health bar. Pets take all three health
    /// colours from AIF.GetCreaturePanelNamePanelColor, so a pet's bar keeps one colour whether
    /// hurt or warned, unless isHerdDefault is set.
    /// </summary>
    public void ReInitFromOwner(int aiPlayerID)
    {
        isWarning = false;

        AIPlayer aiPlayer = AIPlayerManager.GetAIPlayer( aiPlayerID);
        if ((StatusController is CreatureStatusController) && ((CreatureStatusController) StatusController).IsPet())
        {            
            Animal animal = StatusController.ReferencedObject as Animal;
            colorHealthDefault = AIF.GetCreaturePanelNamePanelColor(animal);
            colorHealthHurt = AIF.GetCreaturePanelNamePanelColor(animal);
            colorHealthWarning = AIF.GetCreaturePanelNamePanelColor(animal);
            colorSignAttack = aiPlayer.AIPlayerMaterialContainer.MCs.ColorAnimalPanelAttackIcon;
            colorSignWarning = aiPlayer.AIPlayerMaterialContainer.MCs.ColorAnimalPanelWarningIcon;
           
            
        }
        else
        {
            colorHealthDefault = aiPlayer.AIPlayerMaterialContainer.MCs.ColorAnimalPanelHealthBar;
            colorHealthHurt = aiPlayer.AIPlayerMaterialContainer.MCs.ColorAnimalPanelHealthBarHurt;
            colorHealthWarning = aiPlayer.AIPlayerMaterialContainer.MCs.ColorAnimalPanelHealthBarWarning;
            colorSignAttack = aiPlayer.AIPlayerMaterialContainer.MCs.ColorAnimalPanelAttackIcon;
            colorSignWarning = aiPlayer.AIPlayerMaterialContainer.MCs.ColorAnimalPanelWarningIcon;
        }

        // Sets a starting tint; the sign helpers overwrite it when they show a sign.
        ImageAttackSign.color = colorSignAttack;
        UIIconWorkProgressPanelScript.ImageIconFill.color = aiPlayer.AIPlayerMaterialContainer.MCs.ColorAnimalPanelJobIcon;
        UpdateHealthPanelColors();
        
    }

    /// <summary>
    /// Shows the sleep icon only for creatures, following IsSleeping; a missing ImageSleep or a
    /// non-creature owner leaves it unchanged.
    /// </summary>
    public void ReInitSleep()
    {
        Creature creature = StatusController.ReferencedObject as Creature;
        if (  ImageSleep != null &&  creature != null)
        {
            ImageSleep.enabled = creature.LinkedCreatureStatusController.IsSleeping();
        }
    }

    void UpdateHealthPanelColors()
    {
        // Precedence is last write wins: herd default beats warning, which beats the base choice.
        // The base is the default colour only when the bar is completely full and the
        // work-progress panel is visible, so a fill of 0.8 gives the hurt colour unless an
        // override applies.
        ImageHealth.color = (ImageHealth.fillAmount == 1f) && UIIconWorkProgressPanelScript.IsVisible ? colorHealthDefault : colorHealthHurt;
        if (isWarning)
        {
            ImageHealth.color = colorHealthWarning;
        }
        if (isHerdDefault)
        {
            ImageHealth.color = colorHealthHerdDefault;
        }
    }

    /// <summary>
    /// Only changes the fill, which Unity clamps to 0..1. The bar colour, which depends on a full
    /// fill, is refreshed only on the next UpdateHealthPanelColors call.
    /// </summary>
    public void SetHealth(float health)
    {
        ImageHealth.fillAmount = health;
    }

    /// <summary>
    /// Records the pet flag and, when a name label exists, shows the creature's first name; the
    /// label is not cleared when isPet is false.
    /// </summary>
    public void TryReInitAsPet(Creature creature, bool isPet)
    {
        IsPet = isPet;
        if (textName != null)
        {
            textName.text = creature.CreatureControlInfo.FirstName;
        }
    }

    public bool IsPet;

    /// <summary>
    /// Re-reads state after a change: the call sign follows IsImmobilized, the sign is rebuilt, and
    /// only then is the bar recoloured so it sees the new warning and herd flags. A missing
    /// StatusController skips everything.
    /// </summary>
    public void ReInitStatusChange()
    {       
        if (StatusController == null)
        {
            return;
        }
        ImageCallSign.enabled = StatusController.IsImmobilized();
        TrySetAttackSign();
        UpdateHealthPanelColors();
    }

    /// <summary>
    /// Starts by hiding the sign, so an unmatched controller type, a missing creature or a missing
    /// controller leaves it hidden; each helper re-enables it only for states that have a sign.
    /// </summary>
    void TrySetAttackSign()
	{
        ImageAttackSign.enabled = false;
        // This is a direct cast: a null reference passes through to the null check, but a
        // non-creature object would throw InvalidCastException.
        Creature creature = (Creature)StatusController.ReferencedObject;
        if (creature == null)
        {
            return;
        }
        AIControllerBase aiController = creature.AIController;

        if (aiController == null)
            return;

        // The type checks run in this order and the first match wins, so a controller matching
        // several of these types gets the earlier helper.
        if (aiController is AIControllerAnimalHerd)
        {
            TryCreateHerdSign(aiController as AIControllerAnimalHerd, creature);
        }
        else if (aiController is AIControllerAnimalNest)
        {
            TryCreateNestSign(aiController as AIControllerAnimalNest, creature);
        }
        else if (aiController is AIControllerAnimalDefend)
        {
            TryCreateDefendSign(aiController as AIControllerAnimalDefend, creature);
        }
        else if (aiController is AIControllerAnimalQuest)
        {
            TryCreateQuestSign(aiController as AIControllerAnimalQuest, creature);
        }
        else if (aiController is AIControllerAnimalAttack)
        {
            TryCreateAttackSign(aiController as AIControllerAnimalAttack, creature);
        }
        else if (aiController is AIControllerAnimalPet)
        {
            TryCreatePetSign(aiController as AIControllerAnimalPet, creature);
        }
        else if (aiController is AIControllerAnimalCarrion)
        {
            TryCreateCarrionSign(aiController as AIControllerAnimalCarrion, creature);
        }
        else if (aiController is AIControllerAnimalGroup)
        {
            TryCreateGroupSign(aiController as AIControllerAnimalGroup, creature);
        }
    }

    /// <summary>
    /// Every state falls to the default branch, so apart from clearing the warning, the sign stays
    /// hidden as TrySetAttackSign left it.
    /// </summary>
    private void TryCreatePetSign(AIControllerAnimalPet aiController, Creature creature)
    {
        isWarning = false;

        switch (aiController.State)
        {
            default:
                {
                    break;
                }
        }
    }

    /// <summary>
    /// Called from outside the status-change path. Disabled actions, or actions without a panel
    /// icon, hide the sign; otherwise the action's own icon is shown in the main-owner or
    /// other-player colour.
    /// </summary>
    public void TryCreateTrustActionSign(Animal animal, NpcTrustAction nTA, bool isEnabled)
    {
        isWarning = false;

        if (isEnabled == false || nTA.IconNamePanel == null)
        {
            ImageAttackSign.enabled = false;
            return;
        }
        else
        {
            ImageAttackSign.enabled = true;
            ImageAttackSign.color = animal.NTIdentity.IsMainOwner() ? ColorQMSignMainPlayer : ColorQMSignOtherPlayer;
            ImageAttackSign.sprite = nTA.IconNamePanel;
        }
    }

    /// <summary>
    /// Only ATTACK shows a sign, the direct-attack sprite; DEFAULT and unlisted states leave it
    /// hidden.
    /// </summary>
    private void TryCreateCarrionSign(AIControllerAnimalCarrion aiController, Creature creature)
    {
        isWarning = false;

        switch (aiController.State)
        {
            case AIControllerAnimalCarrion.STATE.DEFAULT:
                {
                    break;
                }

            case AIControllerAnimalCarrion.STATE.ATTACK:
            {            
                ImageAttackSign.enabled = true;
                ImageAttackSign.color = colorSignAttack;
                ImageAttackSign.sprite = spriteAttackDirect;
                break;
            }
        }
    }

    /// <summary>
    /// DEFAULT shows the herd sprite and sets isHerdDefault, which later turns the health bar to
    /// colorHealthHerdDefault. ATTACK clears that override and shows the direct-attack sign.
    /// </summary>
    private void TryCreateGroupSign(AIControllerAnimalGroup aiController, Creature creature)
    {
        isWarning = false;
        isHerdDefault = false;

        switch (aiController.State)
        {
            case AIControllerAnimalGroup.STATE.DEFAULT:
                {
                    isHerdDefault = true;

                    ImageAttackSign.enabled = true;
                    ImageAttackSign.color = colorSignHerdDefault;
                    ImageAttackSign.sprite = spriteAnimalHerd;
                    break;
                }

            case AIControllerAnimalGroup.STATE.ATTACK:
                {
                    ImageAttackSign.enabled = true;
                    ImageAttackSign.color = colorSignAttack;
                    ImageAttackSign.sprite = spriteAttackDirect;
                    break;
                }
        }
    }

    /// <summary>
    /// Only ATTACK shows a sign, and it uses the rage sprite rather than the direct-attack one.
    /// </summary>
    private void TryCreateQuestSign(AIControllerAnimalQuest aiControllerQuest, Creature creature)
    {
        isWarning = false;

        switch (aiControllerQuest.State)
        {
            case AIControllerAnimalQuest.STATE.ATTACK:
                {
                    ImageAttackSign.enabled = true;
                    ImageAttackSign.color = colorSignAttack;
                    ImageAttackSign.sprite = spriteRage;
                    break;
                }

            default:
                {
                    break;
                }
        }
    }

    /// <summary>
    /// DEFEND shows the defend sprite in the warning colour, ATTACK shows the direct-attack sprite
    /// in the attack colour, and other states leave the sign hidden.
    /// </summary>
    private void TryCreateDefendSign(AIControllerAnimalDefend aiControllerDefend, Creature creature)
	{
        isWarning = false;

        switch(aiControllerDefend.State)
        {
            // Only DEFEND sets isWarning, which makes the health bar use the warning colour.
            case AIControllerAnimalDefend.STATE.DEFEND:
            {
                isWarning = true;
                ImageAttackSign.enabled = true;
                ImageAttackSign.color = colorSignWarning;
                ImageAttackSign.sprite = spriteDefendDirect;
                break;
            }

            case AIControllerAnimalDefend.STATE.ATTACK:
            {
                ImageAttackSign.enabled = true;
                ImageAttackSign.color = colorSignAttack;
                ImageAttackSign.sprite = spriteAttackDirect;
                break;
            }

            default:
            {
                break;
            }
        }
    }

    /// <summary>
    /// PREPARE and ATTACK both show the direct-attack sign, so the icon appears before the attack
    /// starts; other states leave it hidden.
    /// </summary>
    private void TryCreateAttackSign(AIControllerAnimalAttack aiControllerAttack, Creature creature)
    {
        isWarning = false;

        switch (aiControllerAttack.State)
        {
            case AIControllerAnimalAttack.STATE.PREPARE:
                {
                    ImageAttackSign.enabled = true;
                    ImageAttackSign.color = colorSignAttack;
                    ImageAttackSign.sprite = spriteAttackDirect;
                    break;
                }

            case AIControllerAnimalAttack.STATE.ATTACK:
                {
                    ImageAttackSign.enabled = true;
                    ImageAttackSign.color = colorSignAttack;
                    ImageAttackSign.sprite = spriteAttackDirect;
                    break;
                }

            default:
                {


                    break;
                }
        }
    }

    /// <summary>
    /// Picks a sprite from this creature's job state in the nest controller. It sets no colour, so
    /// the sign keeps its last tint, and it leaves isWarning as it was.
    /// </summary>
    private void TryCreateNestSign(AIControllerAnimalNest aiControllerNest, Creature creature)
    {
        // With no entry for the creature, the sprite is set but the sign stays hidden from
        // TrySetAttackSign.
        if (!aiControllerNest.AICCreatureStateController.HasEntry(creature))
        {
            ImageAttackSign.sprite = spriteAttackInsects;
            return;
        }

        // ATTACK splits on the nest mode: RAGE gives the rage sprite and any other mode the
        // direct-attack sprite; unlisted job states fall back to the insects sprite.
        AIControllerAnimalNest.JOB_STATE nestJobState = aiControllerNest.AICCreatureStateController.GetState<AIControllerAnimalNest.JOB_STATE>(creature);
        ImageAttackSign.enabled = true;
        if (nestJobState == AIControllerAnimalNest.JOB_STATE.GUARD)
        {
            ImageAttackSign.sprite = spriteAttackInsects;
        }
        else if (nestJobState == AIControllerAnimalNest.JOB_STATE.ATTACK && aiControllerNest.Mode == AIControllerAnimalNest.MODE.RAGE)
        {
            ImageAttackSign.sprite = spriteRage;
        }
        else if (nestJobState == AIControllerAnimalNest.JOB_STATE.ATTACK)
        {
            ImageAttackSign.sprite = spriteAttackDirect;
        }
        else if (nestJobState == AIControllerAnimalNest.JOB_STATE.DEFEND)
        {
            ImageAttackSign.sprite = spriteDefendDirect;
        }
        else
        {
            ImageAttackSign.sprite = spriteAttackInsects;
        }
    }

    /// <summary>
    /// ATTACK, ATTACK_PLANT and DEFEND_NEST show attack-coloured signs. In any other state, an
    /// animal with a trust value for the main owner shows the tame sprite in the warning colour;
    /// otherwise the sign stays hidden.
    /// </summary>
    private void TryCreateHerdSign(AIControllerAnimalHerd aiController, Creature creature)
    {
        AIControllerAnimalHerd.STATE herdState = aiController.State;
        if (herdState == AIControllerAnimalHerd.STATE.ATTACK)
        {
            ImageAttackSign.enabled = true;
            ImageAttackSign.color = colorSignAttack;
            ImageAttackSign.sprite = spriteAttackDirect;
        }
        else if (herdState == AIControllerAnimalHerd.STATE.ATTACK_PLANT)
        {
            ImageAttackSign.enabled = true;
            ImageAttackSign.color = colorSignAttack;
            ImageAttackSign.sprite = spriteAttackPlants;
        }
        else if (herdState == AIControllerAnimalHerd.STATE.DEFEND_NEST)
        {
            ImageAttackSign.enabled = true;
            ImageAttackSign.color = colorSignAttack;
            ImageAttackSign.sprite = spriteDefendDirect;
        }
        else if (creature is Animal)
        {
            Animal animal = creature as Animal;
            if (animal.AnimalStatusController.StatusTameController.ContainsAITrustValue(NTSettings.MAIN_OWNER_ID) == true)
            {
                ImageAttackSign.enabled = true;
                ImageAttackSign.color = colorSignWarning;
                ImageAttackSign.sprite = spriteTame;
            }
        }
    }

    /// <summary>
    /// Boolean counterpart of the sign helpers. Nest and defend controllers count as attacking in
    /// every state, group controllers in DEFAULT and ATTACK, quest controllers only in ATTACK,
    /// attack controllers in PREPARE and ATTACK, and carrion controllers only in ATTACK.
    /// </summary>
    public bool IsAttacking()
    {
        AIControllerBase aiController = ((Creature)StatusController.ReferencedObject).AIController;

        if (aiController is AIControllerAnimalHerd)
        {
            AIControllerAnimalHerd aiControllerHerd = (AIControllerAnimalHerd)aiController;
            
            bool isAttacking = (aiControllerHerd.State == AIControllerAnimalHerd.STATE.ATTACK || aiControllerHerd.State == AIControllerAnimalHerd.STATE.ATTACK_PLANT || aiControllerHerd.State == AIControllerAnimalHerd.STATE.DEFEND_NEST);
            if (isAttacking)
            {
                return true;
            }

            // Besides the three attack states, a herd animal with a main-owner trust value also
            // counts, matching the case where TryCreateHerdSign shows the tame sprite.
            Animal animal = StatusController.ReferencedObject as Animal;
            if (animal != null && animal.AnimalStatusController.StatusTameController.ContainsAITrustValue(NTSettings.MAIN_OWNER_ID) == true)
            {
                return true;
            }

            return false;
        }
        else if (aiController is AIControllerAnimalNest)
        {
            return true;
        }
        else if (aiController is AIControllerAnimalDefend)
        {
            return true;
        }
        else if (aiController is AIControllerAnimalQuest)
        {
            AIControllerAnimalQuest animalQuest = aiController as AIControllerAnimalQuest;
            return animalQuest.State == AIControllerAnimalQuest.STATE.ATTACK;
        }
        else if (aiController is AIControllerAnimalAttack)
        {
            AIControllerAnimalAttack animalAttack = aiController as AIControllerAnimalAttack;
            return (animalAttack.State == AIControllerAnimalAttack.STATE.PREPARE || animalAttack.State == AIControllerAnimalAttack.STATE.ATTACK);
        }
        else if (aiController is AIControllerAnimalCarrion)
        {
            AIControllerAnimalCarrion aiControllerCarrion = (AIControllerAnimalCarrion)aiController;
            bool isAttacking = (aiControllerCarrion.State == AIControllerAnimalCarrion.STATE.ATTACK);

            if (isAttacking)
            {
                return true;
            }
                
            return false;               
        }
        else if (aiController is AIControllerAnimalGroup)
        {
            AIControllerAnimalGroup aiControllerHerd = (AIControllerAnimalGroup)aiController;

            if (aiControllerHerd.State == AIControllerAnimalGroup.STATE.DEFAULT)
            {
                return true;
            }

            if (aiControllerHerd.State == AIControllerAnimalGroup.STATE.ATTACK)
            {
                return true;
            }

            return false;
        }
        // Any other controller type ends here with false, and so does a null controller, since
        // every is test fails on null.
        return false;
    }

    /// <summary>
    /// Shows or hides the aiming meter through the group alpha only, leaving its fill untouched.
    /// </summary>
    public void SetAimingActive(bool isActive)
    {
        CanvasGroupAiming.alpha = isActive ? 1f : 0f;
    }

    public void SetAimingValue(float value)
    {
        imageAiming.fillAmount = value;
    }

    /// <summary>
    /// Mirrors the work-progress panel's visibility, which is also one condition for the default
    /// health colour.
    /// </summary>
    public bool IsJobActive()
    {
        return UIIconWorkProgressPanelScript.IsVisible;
    }

}
