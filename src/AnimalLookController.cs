/*
 * Controls how an animal looks: its body color material, face expression, passport sprite and the
 * blood, burn and dismember effects. Renderers normally share one material built from the animal's
 * colors. While blood or burn is visible they switch to a private copy that carries the effect
 * values, and they switch back when both fade to zero. ResetFace picks the face and skin from the
 * animal's status, and ResetLookController also refreshes the faces shown in the UI. Init, or Load
 * followed by AfterLoadAction, runs before the per-frame UpdateAnimalLookController, because
 * ReInitMaterials creates the copied material.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AnimalLookController : CreatureLookController
{
    public Sprite SpritePassportCurrent;

    public Sprite SpritePassportCurrentCustom;

    public Sprite SpritePassportCurrentFace;

    [SerializeField]
    public List<Renderer> Renderers;

    [SerializeField]
    public Renderer RendererFace;

    /// <summary>
    /// The color channels whose current R and G values choose the body material and tint the
    /// passport sprite.
    /// </summary>
    public AnimalColorLookSlot AnimalColorLookSlot = new AnimalColorLookSlot();

    /// <summary>
    /// The material given to every renderer in the normal state; ResetFace swaps it for the
    /// decompose material and back.
    /// </summary>
    [SerializeField]
    private Material materialAnimalShared;

    /// <summary>
    /// A per-animal copy of the shared material that receives the blood, burn and skin texture
    /// settings. ReInitMaterials creates it and DestroyAll frees it.
    /// </summary>
    private Material materialAnimalSingle;

    /// <summary>
    /// True while Renderers use materialAnimalSingle instead of materialAnimalShared.
    /// </summary>
    private bool isUsingSingleMaterial = false;

    public AnimalFaceController AnimalFaceController = new AnimalFaceController();

    public CreatureDismemberController CreatureDismemberController = new CreatureDismemberController();

    public Animal Animal { get; private set; }

    public void Init(Animal animal)
    {
        Animal = animal;

        // Scales the animal by a random factor between 0.99 and 1, so a scale of 2 ends up between
        // 1.98 and 2.
        var randomDif = TRandom.Range(0.99f, 1f);
        transform.localScale = transform.localScale * randomDif;

        SpritePassportCurrent = animal.ItemCreature.PSICreatureLookInfo.SpriteInfoMenuAngry;
        SpritePassportCurrentFace = animal.ItemCreature.PSICreatureLookInfo.SpriteInfoMenuAngry;

        // Runs before ReCreatePassPortImageCurrent, because the ResetFace inside it writes into
        // the copied material.
        ReInitMaterials();

        CreatureDismemberController.Init();

        ReCreatePassPortImageCurrent();
    }

    public void ReInitFromAnimalInitInfoPreInit(Animal animal, AnimalInitInfo animalInitInfo, long timeStamp)
    {
        // Sets only the color slot; the materials pick these colors up at the next
        // ReInitMaterials.
        AnimalColorLookSlot.Init(animalInitInfo.AnimalColorSetInitInfo.ColorR, animalInitInfo.AnimalColorSetInitInfo.ColorG, animalInitInfo.AnimalColorSetInitInfo.ColorB);
    }

    private void ReInitMaterials()
    {
        // The material lookup uses the current R and G colors.
        materialAnimalShared = NpcCustomizationManager.TryGetAnimalColorMaterial(Animal.ItemCreature as ItemAnimal, Animal.ItemCreature.PSICreatureLookInfo.MatNormal, AnimalColorLookSlot.WantColorR.CurrentValue, AnimalColorLookSlot.WantColorG.CurrentValue);

        // The old copy is destroyed before a new one is made, so repeated calls do not leave
        // unused material instances behind.
        if (materialAnimalSingle != null)
        {
            DestroyImmediate(materialAnimalSingle);
        }
        // The copy starts with the shared material's properties and can then be changed without
        // affecting other animals.
        materialAnimalSingle = new Material(materialAnimalShared);
    }

    public SaveAnimalLookController Save()
    {
        var save = new SaveAnimalLookController
        {
            SaveAnimalColorSlot = AnimalColorLookSlot.Save()
        };
        // The base fields are added to the same save object after the color slot.
        Save(save);

        return save;
    }

    public void Load(SaveAnimalLookController save)
    {
        // AnimalColorLookSlot.Load ignores a save that is not initialized, so the colors for such
        // data come from this call instead.
        if (!save.SaveAnimalColorSlot.IsInit)
        {
            NpcCreator.CreateAnimalInitInfoColorsOnLoadNotInit(Animal);
        }

        // The same random shrink as in Init is applied to the loaded scale.
        var randomDif = TRandom.Range(0.99f, 1f);
        transform.localScale = transform.localScale * randomDif;

        base.Load(save);
        // SetDead resets the face to match the loaded death state.
        if (Animal.AnimalStatusController.IsDead())
        {
            SetDead();
        }
        AnimalColorLookSlot.Load(save.SaveAnimalColorSlot);
        // Rebuilt after the colors load, so the materials match the saved colors rather than those
        // from Init.
        ReInitMaterials();

        ReCreatePassPortImageCurrent();
        ResetLookController();
    }

    public override void AfterLoadAction()
    {
        base.AfterLoadAction();

        // Restores effect state in order: the dismember pieces, then the blood and burn values,
        // then the blood texture, then the material switch those values decide, and finally the
        // face and UI.
        TryUpdateDismemberController();

        TryUpdateEffects();
        TryResetBloodEffect();

        TryUpdateMaterial();

        ResetLookController();
    }

    public void UpdateAnimalLookController()
    {
        // Updates face blinking first, then the effect values, then the material choice that
        // depends on those values.
        AnimalFaceController.UpdateAnimalFaceController(this);

        TryUpdateEffects();
        TryUpdateMaterial();
    }

    public void DestroyAll()
    {
        // These are objects created at runtime, which Unity does not release on its own, so they
        // are destroyed here along with the animal.
        if (SpritePassportCurrentCustom != null)
        {
            Destroy(SpritePassportCurrentCustom.texture);
        }
        if (materialAnimalSingle != null)
        {
            Destroy(materialAnimalSingle);
        }
        CreatureDismemberController.DestroyAll();
    }

    private void TryUpdateMaterial()
    {
        if (isUsingSingleMaterial)
        {
            // The comparisons are exact, so any nonzero alpha keeps the private copy. For example,
            // blood alpha 0.3 with burn 0 switches to the copy, and the renderers return to the
            // shared material only when both reach 0.
            if (CreatureBloodEffectController.CurrentAlphaValue == 0f &&
                CreatureBurnEffectController.CurrentAlphaValue == 0f)
            {
                isUsingSingleMaterial = false;
                foreach (var r in Renderers)
                {
                    r.sharedMaterial = materialAnimalShared;
                }
            }
        }
        else
        {
            if (CreatureBloodEffectController.CurrentAlphaValue != 0f ||
                CreatureBurnEffectController.CurrentAlphaValue != 0f)
            {
                isUsingSingleMaterial = true;
                foreach (var r in Renderers)
                {
                    r.sharedMaterial = materialAnimalSingle;
                }
            }
        }
    }

    private void TryUpdateEffects()
    {
        CreatureBloodEffectController.Update();
        // The burn look is the sum of the burning, explosion and fire values at the current game
        // time.
        CreatureBurnEffectController.Update(Animal.AnimalStatusController.SEBurning.GetBurningLookValue(NTTimeManager.NTTimeGame) +
                                            Animal.AnimalStatusController.SEExplosion.GetBurningLookValue(NTTimeManager.NTTimeGame) +
                                            Animal.AnimalStatusController.StatusFireController.GetBurnValue());

        // The material is written only when the alpha has changed since the last update.
        if(CreatureBloodEffectController.LastAlphaValue != CreatureBloodEffectController.CurrentAlphaValue)
        {
            SetBloodEffectAlpha(CreatureBloodEffectController.CurrentAlphaValue);
        }

        if (CreatureBurnEffectController.LastAlphaValue != CreatureBurnEffectController.CurrentAlphaValue)
        {
            SetBurnEffectAlpha(CreatureBurnEffectController.CurrentAlphaValue);
        }
    }

    //Blood
    public override void AddValueToBloodController(float value)
    {
        // After the base adds the value, the blood texture is chosen again, the alpha is written
        // and the material is switched now, instead of waiting for the next update.
        base.AddValueToBloodController(value);

        TryResetBloodEffect();

        SetBloodEffectAlpha(CreatureBloodEffectController.CurrentAlphaValue);

        TryUpdateMaterial();
    }

    private void SetBloodEffectAlpha(float alpha)
    {
        materialAnimalSingle.SetFloat("_EffectAlpha", alpha);
    }

    private void TryResetBloodEffect()
    {
        // The cast throws if the creature's item is not an ItemAnimal.
        var itemAnimal = (ItemAnimal)Animal.ItemCreature;

        if (itemAnimal.PSIAnimalLookInfo.TexturesBloodEffects.Count == 0)
        {
            // With no blood textures, the empty texture is set so that no earlier texture stays
            // visible.
            materialAnimalSingle.SetTexture("_TexE0", MainManager.Constants.TEXTURE_EMPTY);
        }
        else
        {
            // Maps LoadValue onto the texture list. With 4 textures, 0.6 gives 2.4, which
            // truncates to index 2, and 1.0 gives 4, which is clamped to the last index, 3.
            var effectIndex = Mathf.Clamp((int)(CreatureBloodEffectController.LoadValue * itemAnimal.PSIAnimalLookInfo.TexturesBloodEffects.Count), 0, itemAnimal.PSIAnimalLookInfo.TexturesBloodEffects.Count - 1);
            materialAnimalSingle.SetTexture("_TexE0", itemAnimal.PSIAnimalLookInfo.TexturesBloodEffects[effectIndex]);
        }
        SetBloodEffectAlpha(CreatureBloodEffectController.CurrentAlphaValue);
    }

    //Burn
    private void SetBurnEffectAlpha(float alpha)
    {
        materialAnimalSingle.SetFloat("_EffectAlphaBurn", alpha);

        // The burn alpha also drives the burn look of the dismember pieces.
        CreatureDismemberController.TrySetBurnFromAlpha(alpha);
    }

    public override void OnDecayStateChange()
    {
        TryUpdateDismemberController();
        base.OnDecayStateChange();
    }

    public override void TryUpdateDismemberController()
    {
        // Passes the complement of the corpse value, so 0.25 becomes 0.75, together with
        // visibility and whether the animal is decomposing.
        CreatureDismemberController.TrySetUpFromValue(1f - Animal.AnimalStatusController.StatusCorpseController.GetValue01(),
                                                      Animal.currentVisibility,
                                                      Animal.AnimalStatusController.IsDecomposing());
        base.TryUpdateDismemberController();
    }

    public override void ResetLookController()
    {
        base.ResetLookController();
        ResetFace();
        ResetUI();
    }

    public override void SetVisible(bool isVisible)
    {
        // The dismember pieces are refreshed before visibility changes.
        TryUpdateDismemberController();

        // The face renderer is toggled here in addition to the base call.
        if (RendererFace != null)
        {
            RendererFace.enabled = isVisible;
        }

        base.SetVisible(isVisible);
    }

    private void ResetUI()
    {
        // Refreshes each UI place that shows this animal's face, so they follow the new passport
        // sprite.
        PlayerNpcController.TryReInitExistingCreatureS(Animal);

        MainManager.UIManager.UINpcActionPanelScript.TryReInitFace(Animal);
        MainManager.UIManager.UINpcSelectionPanelScript.TryReInitFace(Animal);
        MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildComponentPanelScript.UIBedPanelScript.TryReInitFace(Animal);
        if(Animal.UITopPetSectionMainPanelScript != null)
        {
            Animal.UITopPetSectionMainPanelScript.RecheckFace();
        }
    }

    private void ResetFace()
    {
        // Starts from the default angry face with blinking on; the status checks below override
        // it.
        AnimalFaceController.EnableBlinking(this, true);
        SetFace(Animal.ItemCreature.PSICreatureLookInfo.AnimalFaceSet.MaterialAngry);

        SpritePassportCurrent = Animal.ItemCreature.PSICreatureLookInfo.SpriteInfoMenuAngry;
        SpritePassportCurrentFace = Animal.ItemCreature.PSICreatureLookInfo.SpriteInfoMenuAngry;
        // Leaves the decompose material once decomposing has ended, restoring the normal material
        // and skin texture.
        if (materialAnimalShared == Animal.ItemCreature.PSICreatureLookInfo.MatDecompose &&
            !Animal.AnimalStatusController.IsDecomposing())
        {
            materialAnimalShared = Animal.ItemCreature.PSICreatureLookInfo.MatNormal;
            materialAnimalSingle.SetTexture("_TexSkin", Animal.ItemCreature.PSICreatureLookInfo.TextureNormal);
        }

        // The first matching state wins, in this order: decomposing, dead, sleeping, pet
        // animation, immobilized, fleeing, burning. Each one turns blinking off, so the blink
        // cycle cannot overwrite its face.
        if (Animal.AnimalStatusController.IsDecomposing())
        {
            AnimalFaceController.EnableBlinking(this, false);
            materialAnimalShared = Animal.ItemCreature.PSICreatureLookInfo.MatDecompose;
            materialAnimalSingle.SetTexture("_TexSkin", Animal.ItemCreature.PSICreatureLookInfo.TextureDecompose);

            SetFace(Animal.ItemCreature.PSICreatureLookInfo.AnimalFaceSet.MaterialDead);
            SpritePassportCurrent = Animal.ItemCreature.PSICreatureLookInfo.SpriteInfoMenuDead;
            SpritePassportCurrentFace = Animal.ItemCreature.PSICreatureLookInfo.SpriteInfoMenuDead;
        }
        else if (Animal.AnimalStatusController.IsDead())
        {
            AnimalFaceController.EnableBlinking(this, false);
            SetFace(Animal.ItemCreature.PSICreatureLookInfo.AnimalFaceSet.MaterialDead);

            SpritePassportCurrent = Animal.ItemCreature.PSICreatureLookInfo.SpriteInfoMenuDead;
            SpritePassportCurrentFace = Animal.ItemCreature.PSICreatureLookInfo.SpriteInfoMenuDead;
        }
        else if (Animal.AnimalStatusController.IsSleeping())
        {
            AnimalFaceController.EnableBlinking(this, false);
            SetFace(Animal.ItemCreature.PSICreatureLookInfo.AnimalFaceSet.MaterialSleep);

            SpritePassportCurrent = Animal.ItemCreature.PSICreatureLookInfo.SpriteInfoMenuSleep;
            SpritePassportCurrentFace = Animal.ItemCreature.PSICreatureLookInfo.SpriteInfoMenuSleep;
        }
        else if (Animal.AnimalStatusController.IsInPetAnimation())
        {
            AnimalFaceController.EnableBlinking(this, false);
            SetFace(Animal.ItemCreature.PSICreatureLookInfo.AnimalFaceSet.MaterialHappy);

            SpritePassportCurrent = Animal.ItemCreature.PSICreatureLookInfo.SpriteInfoMenuHappy;
            SpritePassportCurrentFace = Animal.ItemCreature.PSICreatureLookInfo.SpriteInfoMenuHappy;
        }
        else if (Animal.AnimalStatusController.IsImmobilized())
        {
            AnimalFaceController.EnableBlinking(this, false);
            SetFace(Animal.ItemCreature.PSICreatureLookInfo.AnimalFaceSet.MaterialHurt);

            SpritePassportCurrent = Animal.ItemCreature.PSICreatureLookInfo.SpriteInfoMenuHurt;
            SpritePassportCurrentFace = Animal.ItemCreature.PSICreatureLookInfo.SpriteInfoMenuHurt;
        }
        else if (Animal.CreatureCombatController.IsFleeingActiveRunning)
        {
            AnimalFaceController.EnableBlinking(this, false);
            SetFace(Animal.ItemCreature.PSICreatureLookInfo.AnimalFaceSet.MaterialHurt);

            SpritePassportCurrent = Animal.ItemCreature.PSICreatureLookInfo.SpriteInfoMenuHurt;
            SpritePassportCurrentFace = Animal.ItemCreature.PSICreatureLookInfo.SpriteInfoMenuHurt;
        }
        else if (Animal.AnimalStatusController.IsBurning())
        {
            AnimalFaceController.EnableBlinking(this, false);
            SetFace(Animal.ItemCreature.PSICreatureLookInfo.AnimalFaceSet.MaterialHurt);

            SpritePassportCurrent = Animal.ItemCreature.PSICreatureLookInfo.SpriteInfoMenuHurt;
            SpritePassportCurrentFace = Animal.ItemCreature.PSICreatureLookInfo.SpriteInfoMenuHurt;
        }

        // While the private copy is active the renderers keep it; TryUpdateMaterial applies the
        // updated shared material once the effects fade.
        if (!isUsingSingleMaterial)
        {
            foreach (var r in Renderers)
            {
                r.sharedMaterial = materialAnimalShared;
            }
        }
    }

    public void ReCreatePassPortImageCurrent()
    {
        // Without mask sprites, no custom sprite is made and the face is not reset here.
        if (!Animal.ItemCreature.PSICreatureLookInfo.IsUseMaskSprites)
        {
            return;
        }

        // SpritePassportCurrentCustom is passed by reference so that the method can fill or
        // replace it.
        MainManager.PassPortImageCamera.CreateSpriteAnimalColorMask(ref SpritePassportCurrentCustom,
                                                                    Animal.ItemCreature.PSICreatureLookInfo.SpriteColorMask0.texture, 
                                                                    Animal.ItemCreature.PSICreatureLookInfo.SpriteColorMask1.texture,
                                                                    AnimalColorLookSlot.WantColorR.CurrentValue,
                                                                    AnimalColorLookSlot.WantColorG.CurrentValue);
        ResetFace();
    }

    private void SetFace(Material materialFace)
    {
        if (RendererFace != null)
        {
            RendererFace.sharedMaterial = materialFace;
        }
    }

    public void ResetBlinking(AnimalFaceController animalFaceController, bool isBlinking)
    {
        // AnimalFaceController calls this only while blinking is enabled, and ResetFace enables
        // blinking only in the default state, so these angry faces do not override other
        // expressions.
        if (isBlinking)
        {
            SetFace(Animal.ItemCreature.PSICreatureLookInfo.AnimalFaceSet.MaterialAngryBlink);
        }
        else
        {
            SetFace(Animal.ItemCreature.PSICreatureLookInfo.AnimalFaceSet.MaterialAngry);
        }

        // Also reapplies the shared material unless the effect copy is in use.
        if (!isUsingSingleMaterial)
        {
            foreach (var r in Renderers)
            {
                r.sharedMaterial = materialAnimalShared;
            }
        }
    }

    public void SetDead()
    {
        // ResetFace reads the death state from the status controller and shows the dead face.
        ResetFace();
    }
}
