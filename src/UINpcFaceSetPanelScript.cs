/*
 * Draws a creature portrait from a head sprite, eye and brow layers, and status overlay icons.
 * ReInitFromCreature reads live state from an Npc or Animal, then runs SetSprites and
 * TryUpdateBreakDownImage to set the action and breakdown icons. ReInitFromNpcInitInfo,
 * ReInitFromPetInitInfo and ReInitFromItemAnimal build the portrait from menu or item data and
 * switch several overlays off. The head, eye and brow images are used without null checks, while
 * every overlay image is checked, so a panel may leave any overlay unassigned. Each method sets
 * only the images it names, so any image it skips keeps the state left by an earlier call.
 */
using UnityEngine;
using UnityEngine.UI;

public class UINpcFaceSetPanelScript : MonoBehaviour
{
    #region Fields

    //IMAGE
    [SerializeField]
    private Image imageHead = null;
    [SerializeField]
    private Image imageFaceEyes = null;
    [SerializeField]
    private Image imageFaceBrowes = null;
    [SerializeField]
    private Image imageDeceased = null;
    [SerializeField]
    private Image imageSleep = null;
    [SerializeField]
    private Image imageAction = null;
    [SerializeField]
    private Image imageBreakDown = null;
    [SerializeField]
    private Image imageCombatMode = null;
    [SerializeField]
    private Image imageRadiation = null;
    [SerializeField]
    private Image imageCaptive = null;

    #endregion

    #region General

    /// <summary>
    /// far picks the far variant of the NPC head sprite. A creature that is neither Npc nor Animal
    /// matches no branch and leaves the panel unchanged.
    /// </summary>
    public void ReInitFromCreature(Creature creature, bool far = false)
    {
        // Null hides every layer and overlay. SetSprites(null) then hides the action icon, and
        // TryUpdateBreakDownImage(null) does nothing.
        if (creature == null)
        {
            imageHead.enabled = false;
            imageFaceEyes.enabled = false;
            imageFaceBrowes.enabled = false;
            if (imageDeceased != null)
            {
                imageDeceased.enabled = false;
            }
            if (imageSleep != null)
            {
                imageSleep.enabled = false;
            }
            if (imageBreakDown != null)
            {
                imageBreakDown.enabled = false;
            }
            if (imageCombatMode != null)
            {
                imageCombatMode.enabled = false;
            }
            if (imageRadiation != null)
            {
                imageRadiation.enabled = false;
            }
            if (imageCaptive != null)
            {
                imageCaptive.enabled = false;
            }
            SetSprites(null);
            TryUpdateBreakDownImage(null);
        }
        else if (creature is Npc)
        {
            // The head comes from the live look controller, and its current eye and brow getters
            // supply the face, so the portrait follows the controller's current state.
            Npc npc = (Npc)creature;
            imageHead.enabled = true;
            imageFaceEyes.enabled = true;
            imageFaceBrowes.enabled = true;
            imageHead.sprite = far ? npc.NpcLookController.SpritePassportHeadFarCurrent : npc.NpcLookController.SpritePassportHeadCurrent;
            imageFaceEyes.sprite = npc.NpcLookController.GetCurrentPassporFaceEyesSprite();
            imageFaceBrowes.sprite = npc.NpcLookController.GetCurrentPassporFaceBrowesSprite();
            if (imageDeceased != null)
            {
                imageDeceased.enabled = npc.NpcStatusController.IsDead();
            }
            if (imageSleep != null)
            {
                imageSleep.enabled = npc.NpcStatusController.IsSleeping();
            }
            if (imageBreakDown != null)
            {
                // Visibility comes from IsInBreakDown; TryUpdateBreakDownImage sets the color
                // afterwards.
                imageBreakDown.enabled = npc.NpcStatusController.IsInBreakDown();
            }
            if (imageCombatMode != null)
            {
                imageCombatMode.enabled = npc.CreatureCombatController.IsInCombatState;
            }
            if (imageRadiation != null)
            {
                // Radiation intensity drives both visibility and opacity. A value of 0 hides the
                // icon, while 0.4 shows it as white at 0.4 alpha.
                imageRadiation.enabled = npc.NpcStatusController.RadiationAlphaIntensity != 0;
                imageRadiation.color = new Color(1, 1, 1, npc.NpcStatusController.RadiationAlphaIntensity);
            }
            if (imageCaptive != null)
            {
                imageCaptive.enabled = npc.NpcStatusController.IsCaptive();
            }
            SetSprites(npc.NpcStatusController);
            TryUpdateBreakDownImage(npc.NpcStatusController);
        }
        else if (creature is Animal)
        {
            Animal animal = (Animal)creature;

            // An animal with mask or face sprites gets a head plus an eye layer but no brows. Mask
            // sprites take precedence for the head and use the custom passport sprite. Other
            // animals show the head alone.
            if (animal.ItemCreature.PSICreatureLookInfo.IsUseMaskSprites == true || animal.ItemCreature.PSICreatureLookInfo.IsUseFaceSprites == true)
            {
                imageHead.enabled = true;
                imageFaceEyes.enabled = true;
                imageFaceBrowes.enabled = false;
                if (animal.ItemCreature.PSICreatureLookInfo.IsUseMaskSprites == true)
                {
                    imageHead.sprite = animal.AnimalLookController.SpritePassportCurrentCustom;
                }
                else
                {
                    // A face-sprite animal without mask sprites uses the plain passport head with
                    // the face layer on top.
                    imageHead.sprite = animal.AnimalLookController.SpritePassportCurrent;
                }
                imageFaceEyes.sprite = animal.AnimalLookController.SpritePassportCurrentFace;
                if (imageDeceased != null)
                {
                    imageDeceased.enabled = animal.AnimalStatusController.IsDead();
                }
                if (imageSleep != null)
                {
                    imageSleep.enabled = animal.AnimalStatusController.IsSleeping();
                }
                if (imageBreakDown != null)
                {
                    imageBreakDown.enabled = animal.AnimalStatusController.IsInBreakDown();
                }
                // Combat, radiation and captive icons are driven only by NPC state here, so this
                // method always hides them for animals.
                if (imageCombatMode != null)
                {
                    imageCombatMode.enabled = false;
                }
                if (imageRadiation != null)
                {
                    imageRadiation.enabled = false;
                }
                if (imageCaptive != null)
                {
                    imageCaptive.enabled = false;
                }
            }
            else
            {
                imageHead.enabled = true;
                imageFaceEyes.enabled = false;
                imageFaceBrowes.enabled = false;
                imageHead.sprite = animal.AnimalLookController.SpritePassportCurrent;
                if (imageDeceased != null)
                {
                    imageDeceased.enabled = animal.AnimalStatusController.IsDead();
                }
                if (imageSleep != null)
                {
                    imageSleep.enabled = animal.AnimalStatusController.IsSleeping();
                }
                if (imageBreakDown != null)
                {
                    imageBreakDown.enabled = animal.AnimalStatusController.IsInBreakDown();
                }
                if (imageCombatMode != null)
                {
                    imageCombatMode.enabled = false;
                }
                if (imageRadiation != null)
                {
                    imageRadiation.enabled = false;
                }
                if (imageCaptive != null)
                {
                    imageCaptive.enabled = false;
                }
            }
            // Runs for both animal branches, after the enabled flags are set, so the action icon
            // and breakdown color follow the animal's status controller.
            SetSprites(animal.AnimalStatusController);
            TryUpdateBreakDownImage(animal.AnimalStatusController);
        }
    }

    /// <summary>
    /// Only restyles the breakdown icon; the caller decides whether it is visible. Both cases use
    /// the same sprite and differ only in color, chosen by IsInBreakDownRS. A null controller or an
    /// unassigned image leaves the icon unchanged.
    /// </summary>
    private void TryUpdateBreakDownImage(CreatureStatusController sController)
    {
        if (imageBreakDown != null)
        {
            if (sController != null)
            {
                if (sController.IsInBreakDownRS() == true)
                {
                    imageBreakDown.sprite = MainManager.Constants.SPRITE_FACEPANEL_BREAKDOWN;
                    imageBreakDown.color = MainManager.Constants.COLOR_FACEPANEL_BREAKDOWN_RS;
                }
                else
                {
                    imageBreakDown.sprite = MainManager.Constants.SPRITE_FACEPANEL_BREAKDOWN;
                    imageBreakDown.color = MainManager.Constants.COLOR_FACEPANEL_BREAKDOWN;
                }
            }
        }
    }

    /// <summary>
    /// The action icon is hidden first, and then each matching condition shows it. The rest-in-bed
    /// check runs last, so a creature that is both immobilized and resting in bed shows the rest
    /// sprite.
    /// </summary>
    private void SetSprites(CreatureStatusController statusController)
    {
        if (imageAction == null)
        {
            return;
        }
        imageAction.enabled = false;
        if (statusController == null)
        {
            return;
        }
        if (statusController.IsImmobilized())
        {
            imageAction.enabled = true;
            imageAction.sprite = MainManager.Constants.SPRITE_FACEPANEL_IMMOBILIZED;
        }
        if (statusController.StatusStayController.StayType == StatusStayController.STAY_TYPE.REST_IN_BED)
        {
            imageAction.enabled = true;
            imageAction.sprite = MainManager.Constants.SPRITE_FACEPANEL_REST;
        }
    }

    /// <summary>
    /// Builds an NPC portrait from menu data instead of a live Npc. The face set is looked up by
    /// NpcFaceSetID, and its normal passport eye and brow sprites are used.
    /// </summary>
    public void ReInitFromNpcInitInfo(NpcMainMenuInitInfo npcMainMenuInitInfo, bool far = false)
    {
        // The null case hides the head, the face and the deceased and sleep overlays but leaves
        // the breakdown and combat icons as they were. Neither case touches the radiation, captive
        // or action icons.
        if (npcMainMenuInitInfo == null)
        {
            imageHead.enabled = false;
            imageFaceEyes.enabled = false;
            imageFaceBrowes.enabled = false;
            if (imageDeceased != null)
            {
                imageDeceased.enabled = false;
            }
            if (imageSleep != null)
            {
                imageSleep.enabled = false;
            }
        }
        else
        {
            imageHead.enabled = true;
            imageFaceEyes.enabled = true;
            imageFaceBrowes.enabled = true;
            imageHead.sprite = far ? npcMainMenuInitInfo.SpritePassportHeadFar : npcMainMenuInitInfo.SpritePassportHead;
            imageFaceEyes.sprite = NpcCustomizationManager.GetFaceSetByID(npcMainMenuInitInfo.NpcInitInfo.NpcFaceSetID).SpriteHeadFaceEyesNormalPassport;
            imageFaceBrowes.sprite = NpcCustomizationManager.GetFaceSetByID(npcMainMenuInitInfo.NpcInitInfo.NpcFaceSetID).SpriteHeadFaceBrowesNormalPassport;
            if (imageDeceased != null)
            {
                imageDeceased.enabled = false;
            }
            if (imageSleep != null)
            {
                imageSleep.enabled = false;
            }
            if (imageBreakDown != null)
            {
                imageBreakDown.enabled = false;
            }
            if (imageCombatMode != null)
            {
                imageCombatMode.enabled = false;
            }
        }
    }

    /// <summary>
    /// Passes the pet's stored passport head as the override sprite and never asks for the
    /// menu-choose variant. petMainMenuInitInfo must not be null, since it is read before any
    /// check.
    /// </summary>
    public void ReInitFromPetInitInfo(PetMainMenuInitInfo petMainMenuInitInfo)
    {
        ItemAnimal item = petMainMenuInitInfo.ItemPet;
        ReInitFromItemAnimal(item, false, petMainMenuInitInfo.SpritePassportHead);
    }

    /// <summary>
    /// Builds an animal portrait from item data and switches off each status overlay it touches.
    /// spritePassPortCurrent replaces the default head only in the mask-sprite case.
    /// </summary>
    public void ReInitFromItemAnimal(ItemAnimal item, bool isMenuChoose, Sprite spritePassPortCurrent = null)
    {
        if (item == null)
        {
            imageHead.enabled = false;
            imageFaceEyes.enabled = false;
            imageFaceBrowes.enabled = false;
            if (imageDeceased != null)
            {
                imageDeceased.enabled = false;
            }
            if (imageSleep != null)
            {
                imageSleep.enabled = false;
            }
            if (imageBreakDown != null)
            {
                imageBreakDown.enabled = false;
            }
            if (imageCombatMode != null)
            {
                imageCombatMode.enabled = false;
            }
        }
        else
        {
            // Mask sprites are checked before face sprites, so an item flagged for both takes this
            // branch.
            if (item.PSICreatureLookInfo.IsUseMaskSprites == true)
            {
                imageHead.enabled = true;
                imageFaceEyes.enabled = true;
                imageFaceBrowes.enabled = false;
                imageHead.sprite = spritePassPortCurrent != null ? spritePassPortCurrent : item.PSICreatureLookInfo.SpriteColorMask0;
                imageFaceEyes.sprite = item.PSICreatureLookInfo.SpriteInfoMenuNormal;
                if (imageDeceased != null)
                {
                    imageDeceased.enabled = false;
                }
                if (imageSleep != null)
                {
                    imageSleep.enabled = false;
                }
                if (imageBreakDown != null)
                {
                    imageBreakDown.enabled = false;
                }
                if (imageCombatMode != null)
                {
                    imageCombatMode.enabled = false;
                }

                // Runs after the head is chosen, so with isMenuChoose the menu-choose sprite wins
                // even over a supplied spritePassPortCurrent.
                if (isMenuChoose == true)
                {
                    imageHead.sprite = item.PSICreatureLookInfo.SpriteMenuChoose;
                }
            }
            else if (item.PSICreatureLookInfo.IsUseFaceSprites == true)
            {
                imageHead.enabled = true;
                imageFaceEyes.enabled = true;
                imageFaceBrowes.enabled = false;
                // This branch ignores spritePassPortCurrent and always uses the first color mask
                // for the head.
                imageHead.sprite = item.PSICreatureLookInfo.SpriteColorMask0;
                imageFaceEyes.sprite = item.PSICreatureLookInfo.SpriteInfoMenuNormal;
                if (imageDeceased != null)
                {
                    imageDeceased.enabled = false;
                }
                if (imageSleep != null)
                {
                    imageSleep.enabled = false;
                }
                if (imageBreakDown != null)
                {
                    imageBreakDown.enabled = false;
                }
                if (imageCombatMode != null)
                {
                    imageCombatMode.enabled = false;
                }
            }
            else
            {
                // Without mask or face sprites the head is the only layer. It is drawn with the
                // info-menu sprite that the other branches use for the eyes.
                imageHead.enabled = true;
                imageFaceEyes.enabled = false;
                imageFaceBrowes.enabled = false;
                imageHead.sprite = item.PSICreatureLookInfo.SpriteInfoMenuNormal;
                if (imageDeceased != null)
                {
                    imageDeceased.enabled = false;
                }
                if (imageSleep != null)
                {
                    imageSleep.enabled = false;
                }
                if (imageBreakDown != null)
                {
                    imageBreakDown.enabled = false;
                }
                if (imageCombatMode != null)
                {
                    imageCombatMode.enabled = false;
                }
            }
        }
    }

    #endregion
}
