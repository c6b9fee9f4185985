/*
 * Drives an NPC's visible look: skin tints, hair, face expression, five clothing slots, blood and
 * burn overlays, dismemberment, and the passport portrait sprites shown in UI panels. Look state
 * lives in slot objects that each hold a wanted and a current value. Rendering code writes current
 * values onto the NPC's own material copies. The far passport portrait is drawn from wanted values
 * on a shared passport model, so it can preview a pending change. Init must run before Load or
 * InitFromNpcInitInfo, because both read the Npc and write to the cloned materials. The network
 * methods carry the wanted look from client to server, commit it there, and broadcast the
 * committed look back so every peer redraws it.
 */
using UnityEngine;
using System;
using UnityEngine.Networking;
using TMPro;
using UnityEngine.UI;

public class NpcLookController : CreatureLookController
{
    /// <summary>
    /// ColorSkin is used for living NPCs and for corpses that are not yet decomposing.
    /// ColorSkinDead replaces it once a dead NPC is decomposing. ColorSkinDiseased is applied only
    /// briefly, while the diseased passport sprite is being rendered.
    /// </summary>
    [SerializeField] public Color ColorSkin;
    [SerializeField] public Color ColorSkinDiseased;
    [SerializeField] public Color ColorSkinDead;
    /// <summary>
    /// Face texture set, found by ID on load and init. Only its ID is saved. ResetFace passes it to
    /// NpcCustomizationManager, which fills the eye and brow textures and sprites for the chosen
    /// expression.
    /// </summary>
    public NpcFaceSet NpcFaceSet;
    //
    public Sprite SpritePassportHeadNormal;
    public Sprite SpritePassportHeadDiseases;
    public Sprite SpritePassportHeadFarNormal;
    //
    public Sprite SpritePassportHeadCurrent;
    public Sprite SpritePassportHeadFarCurrent;
    private Sprite spritePassportFaceEyesCurrent;
    private Sprite spritePassportFaceBrowesCurrent;
    //
    [SerializeField] public MeshRenderer MeshRendererHead;
    [SerializeField] public MeshRenderer MeshRendererFace;
    [SerializeField] public MeshRenderer MeshRendererBody;
    //
    public GameObject goHat;
    public GameObject goSpecial;
    //
    public HairLookSlot HairLookSlot = new HairLookSlot();
    public ClothesLookSlot ClothesLookSlotH = new ClothesLookSlot();
    public ClothesLookSlot ClothesLookSlotS = new ClothesLookSlot();
    public ClothesLookSlot ClothesLookSlotT = new ClothesLookSlot();
    public ClothesLookSlot ClothesLookSlot0 = new ClothesLookSlot();
    public ClothesLookSlot ClothesLookSlot1 = new ClothesLookSlot();
    //
    public NpcFaceController NpcFaceController = new NpcFaceController();
    public CreatureDismemberController CreatureDismemberController = new CreatureDismemberController();
    //
    public Tools.WantBool WantBoolIsC0Out = new Tools.WantBool();
    /// <summary>
    /// Timer whose state is written by Save and restored by Load.
    /// </summary>
    public NTTimerExpire NTTimerSwitchClothes = new NTTimerExpire(5000L);
    //
    public NpcLookController() : base()
    {
    }
    //
    public Npc Npc { get; private set; }
    //
    public void Init(Npc npc)
    {
        // Npc must be set before anything else runs: Load reads its gender, and every reset reads
        // its status controllers.
        Npc = npc;
        //
        float animRandom = TRandom.Range(0.99f, 1.0f);
        // Scales the model by a random factor between 0.99 and 1.0; a model at scale 1 ends up
        // between 0.99 and 1.0.
        transform.localScale = transform.localScale * animRandom;
        //
        MeshRendererHead.material = new Material(MeshRendererHead.sharedMaterial);
        MeshRendererFace.material = new Material(MeshRendererFace.sharedMaterial);
        MeshRendererBody.material = new Material(MeshRendererBody.sharedMaterial);
        //
        CreatureDismemberController.Init();
    }
    // SAVE/LOAD
    public SaveNpcLookController Save()
    {
        // IsResetHairColor is always written as false here, so the hair override in Load never
        // fires for saves made by this method. The base Save call below fills the parent
        // controller's fields into the same object.
        SaveNpcLookController save = new SaveNpcLookController()
        {
            ColorSkin = ColorSkin,
            ColorSkinDead = ColorSkinDead,
            ColorSkinDiseased = ColorSkinDiseased,
            //
            FaceSetID = NpcFaceSet.ID,
            //
            SaveHairLookSlot = HairLookSlot.Save(),
            //
            IsC0Out = WantBoolIsC0Out.Save(),
            SaveNpcClothSlotH = ClothesLookSlotH.Save(),
            SaveNpcClothSlotS = ClothesLookSlotS.Save(),
            SaveNpcClothSlotT = ClothesLookSlotT.Save(),
            SaveNpcClothSlot0 = ClothesLookSlot0.Save(),
            SaveNpcClothSlot1 = ClothesLookSlot1.Save(),
            //
            NTTimerChangeClothes = NTTimerSwitchClothes.Save(),
            //
            IsResetHairColor = false
        };
        //
        Save(save);
        //
        return save;
    }
    /// <summary>
    /// Expects Init to have run, because hair loading reads the Npc's gender and InitGeneral writes
    /// to the cloned materials.
    /// </summary>
    public void Load(SaveNpcLookController save)
    {
        //
        float animRandom = TRandom.Range(0.99f, 1.0f);
        // A fresh random factor is drawn on each load and multiplied onto the current scale; the
        // factor itself is not stored in the save.
        transform.localScale = transform.localScale * animRandom;
        //
        base.Load(save);
        //
        ColorSkin = save.ColorSkin;
        ColorSkinDead = save.ColorSkinDead;
        ColorSkinDiseased = save.ColorSkinDiseased;
        //
        HairLookSlot.Load(save.SaveHairLookSlot, Npc.CreatureControlInfo.Gender);
        //
        if (save.IsResetHairColor)
        {
            // When the save asks for a hair reset, the saved hair set ID and colour are
            // re-initialised over what HairLookSlot.Load just restored.
            HairLookSlot.WantIntID.Init(save.HairSetID);
            HairLookSlot.WantColorHair.Init(save.ColorHeadHair);
        }
        //
        NpcFaceSet = NpcCustomizationManager.GetFaceSetByID(save.FaceSetID);
        //
        WantBoolIsC0Out.Load(save.IsC0Out);
        // Slots are loaded in the same order they are saved, and each restores its own wanted and
        // current values.
        ClothesLookSlotH.Load(save.SaveNpcClothSlotH);
        ClothesLookSlotS.Load(save.SaveNpcClothSlotS);
        ClothesLookSlotT.Load(save.SaveNpcClothSlotT);
        ClothesLookSlot0.Load(save.SaveNpcClothSlot0);
        ClothesLookSlot1.Load(save.SaveNpcClothSlot1);
        //
        NTTimerSwitchClothes.Load(save.NTTimerChangeClothes);
        //
        InitGeneral();
        ////
        if (Npc.UITopNpcSectionMainPanelScript != null)
        {
            // Not every NPC has a top UI panel, hence the null check before asking it to refresh
            // the face.
            Npc.UITopNpcSectionMainPanelScript.RecheckFace();
        }
        ResetLookController();
    }
    /// <summary>
    /// Runs after loading to reapply state that Load itself does not draw: dismember pieces, blood
    /// textures and alpha on held items, and the burn alpha kept by the burn controller.
    /// </summary>
    public override void AfterLoadAction()
    {
        base.AfterLoadAction();
        //
        TryUpdateDismemberController();
        TryResetItemsBloodEffect();
        SetBurnEffectAlpha(CreatureBurnEffectController.CurrentAlphaValue);
    }
    // INIT/DEINIT
    public void InitFromNpcInitInfo(NpcInitInfo npcInitInfo)
    {
        // Builds a fresh look from spawn data rather than from a save. The colours, hair, face set
        // and clothes are set first, and only then drawn.
        ColorSkin = npcInitInfo.ColorSkin;
        ColorSkinDiseased = npcInitInfo.ColorSkinDiseased;
        ColorSkinDead = npcInitInfo.ColorSkinDead;
        //
        HairLookSlot.Init(npcInitInfo.NpcHairSetID, npcInitInfo.ColorHeadHair, npcInitInfo.Gender);
        //
        NpcFaceSet = NpcCustomizationManager.GetFaceSetByID(npcInitInfo.NpcFaceSetID);
        //
        WantBoolIsC0Out.Init(npcInitInfo.NpcClothesSetInitInfo.IsC0Out);
        // An item ID of -1 marks an empty slot and is stored as null. Any other ID is looked up
        // and cast to ItemClothes, so it must name a clothing item. The three colours fill the
        // slot's R, G and B channels.
        ClothesLookSlotH.Init((npcInitInfo.NpcClothesSetInitInfo.ItemIDH == -1) ? null : (ItemClothes)ItemDataBase.GetItemByID(npcInitInfo.NpcClothesSetInitInfo.ItemIDH), npcInitInfo.NpcClothesSetInitInfo.ColorHR, npcInitInfo.NpcClothesSetInitInfo.ColorHG, npcInitInfo.NpcClothesSetInitInfo.ColorHB);
        ClothesLookSlotS.Init((npcInitInfo.NpcClothesSetInitInfo.ItemIDS == -1) ? null : (ItemClothes)ItemDataBase.GetItemByID(npcInitInfo.NpcClothesSetInitInfo.ItemIDS), npcInitInfo.NpcClothesSetInitInfo.ColorSR, npcInitInfo.NpcClothesSetInitInfo.ColorSG, npcInitInfo.NpcClothesSetInitInfo.ColorSB);
        ClothesLookSlotT.Init((npcInitInfo.NpcClothesSetInitInfo.ItemIDT == -1) ? null : (ItemClothes)ItemDataBase.GetItemByID(npcInitInfo.NpcClothesSetInitInfo.ItemIDT), npcInitInfo.NpcClothesSetInitInfo.ColorTR, npcInitInfo.NpcClothesSetInitInfo.ColorTG, npcInitInfo.NpcClothesSetInitInfo.ColorTB);
        ClothesLookSlot0.Init((npcInitInfo.NpcClothesSetInitInfo.ItemID0 == -1) ? null : (ItemClothes)ItemDataBase.GetItemByID(npcInitInfo.NpcClothesSetInitInfo.ItemID0), npcInitInfo.NpcClothesSetInitInfo.Color0R, npcInitInfo.NpcClothesSetInitInfo.Color0G, npcInitInfo.NpcClothesSetInitInfo.Color0B);
        ClothesLookSlot1.Init((npcInitInfo.NpcClothesSetInitInfo.ItemID1 == -1) ? null : (ItemClothes)ItemDataBase.GetItemByID(npcInitInfo.NpcClothesSetInitInfo.ItemID1), npcInitInfo.NpcClothesSetInitInfo.Color1R, npcInitInfo.NpcClothesSetInitInfo.Color1G, npcInitInfo.NpcClothesSetInitInfo.Color1B);
        //
        InitGeneral();
        // InitGeneral has already drawn the far passport; this call draws it again from the same
        // wanted values.
        CreatePassPortImageFar();
    }
    private void InitGeneral()
    {
        // Shared by Load and InitFromNpcInitInfo. It copies the face set's blink texture, then
        // writes hair and skin onto the head and body materials.
        NpcFaceController.TextureEyesBlink = NpcFaceSet.TextureEyesBlink;
        //
        MeshRendererHead.material.SetTexture("_TexHair", HairLookSlot.GetNpcHairSetCurrent().TextureHair);
        MeshRendererHead.material.SetColor("_ColorHair", HairLookSlot.WantColorHair.CurrentValue);
        MeshRendererHead.material.SetColor("_ColorSkin", ColorSkin);
        MeshRendererBody.material.SetColor("_ColorSkin", ColorSkin);
        //
        ResetSkin();
        ResetClothesCurrent();
        //
        CreatePassPortImageFar();
        ReCreatePassPortImageCurrent();
    }
    // UPDATE
    public void UpdateNpcLookController()
    {
        //
        NpcFaceController.UpdateNpcFaceController(MeshRendererFace);
        //
        TryUpdateEffects();
    }
    //
    private void TryUpdateEffects()
    {
        CreatureBloodEffectController.Update();
        // The burn input is the sum of three sources: the burning and explosion status look values
        // at the current game time, plus the fire status value. Several sources active at once add
        // together.
        CreatureBurnEffectController.Update(Npc.NpcStatusController.SEBurning.GetBurningLookValue(NTTimeManager.NTTimeGame) + Npc.NpcStatusController.SEExplosion.GetBurningLookValue(NTTimeManager.NTTimeGame) + Npc.NpcStatusController.StatusFireController.GetBurnValue());
        //
        if (CreatureBloodEffectController.LastAlphaValue != CreatureBloodEffectController.CurrentAlphaValue)
        {
            SetBloodEffectAlpha(CreatureBloodEffectController.CurrentAlphaValue);
        }
        if (CreatureBurnEffectController.LastAlphaValue != CreatureBurnEffectController.CurrentAlphaValue)
        {
            SetBurnEffectAlpha(CreatureBurnEffectController.CurrentAlphaValue);
        }
    }
    //
    public override void AddValueToBloodController(float value)
    {
        // After the base class adds blood, new overlay textures are picked for clothes, head and
        // held items so each overlay matches the new blood level.
        base.AddValueToBloodController(value);
        //
        TryResetClothesBloodEffect();
        TryResetHeadBloodEffect();
        TryResetItemsBloodEffect();
    }
    //
    private void SetBloodEffectAlpha(float alpha)
    {
        // Blood alpha goes to the body, the head, and whichever of the weapon and block equipment
        // exist. The face renderer is not touched.
        MeshRendererBody.material.SetFloat("_EffectAlpha", alpha);
        MeshRendererHead.material.SetFloat("_EffectAlpha", alpha);
        //
        if (Npc.NpcItemUseController.EquipmentBaseWeapon != null)
        {
            Npc.NpcItemUseController.EquipmentBaseWeapon.TrySetBloodEffectAlpha(alpha);
        }
        if (Npc.NpcItemUseController.EquipmentBaseBlock != null)
        {
            Npc.NpcItemUseController.EquipmentBaseBlock.TrySetBloodEffectAlpha(alpha);
        }
    }
    //
    private void TryResetClothesBloodEffect()
    {
        // An empty slot, or an item with no blood textures, gets the empty texture, so no index is
        // computed over an empty list.
        if (ClothesLookSlot0.IsNull() || ClothesLookSlot0.ItemClothesCurrent().PSIClothesGeneral.TexturedBloodEffects.Count == 0)
        {
            MeshRendererBody.material.SetTexture("_TexE0", MainManager.Constants.TEXTURE_EMPTY);
        }
        else
        {
            // Scales the blood load value into an index over the item's blood textures, clamped to
            // a valid range. With 4 textures: a load of 0.5 gives (int)2.0 = 2, a load of 1.0
            // gives 4, clamped to 3, and a negative load clamps to 0.
            int index = Mathf.Clamp((int)((CreatureBloodEffectController.LoadValue) * ClothesLookSlot0.ItemClothesCurrent().PSIClothesGeneral.TexturedBloodEffects.Count), 0, ClothesLookSlot0.ItemClothesCurrent().PSIClothesGeneral.TexturedBloodEffects.Count - 1);
            MeshRendererBody.material.SetTexture("_TexE0", ClothesLookSlot0.ItemClothesCurrent().PSIClothesGeneral.TexturedBloodEffects[index]);
        }
        //
        if (ClothesLookSlot1.IsNull() || ClothesLookSlot1.ItemClothesCurrent().PSIClothesGeneral.TexturedBloodEffects.Count == 0)
        {
            MeshRendererBody.material.SetTexture("_TexE1", MainManager.Constants.TEXTURE_EMPTY);
        }
        else
        {
            int index = Mathf.Clamp((int)((CreatureBloodEffectController.LoadValue) * ClothesLookSlot1.ItemClothesCurrent().PSIClothesGeneral.TexturedBloodEffects.Count), 0, ClothesLookSlot1.ItemClothesCurrent().PSIClothesGeneral.TexturedBloodEffects.Count - 1);
            MeshRendererBody.material.SetTexture("_TexE1", ClothesLookSlot1.ItemClothesCurrent().PSIClothesGeneral.TexturedBloodEffects[index]);
        }
        // Re-sends the current alpha after the texture swap so the new overlays show at the
        // present strength.
        SetBloodEffectAlpha(CreatureBloodEffectController.CurrentAlphaValue);
    }
    //
    private void TryResetItemsBloodEffect()
    {
        // Held weapon and block items get both a blood texture chosen from the load value and the
        // current alpha. Missing items are skipped.
        if (Npc.NpcItemUseController.EquipmentBaseWeapon != null)
        {
            Npc.NpcItemUseController.EquipmentBaseWeapon.TrySetBloodEffectTexture(CreatureBloodEffectController.LoadValue);
            Npc.NpcItemUseController.EquipmentBaseWeapon.TrySetBloodEffectAlpha(CreatureBloodEffectController.CurrentAlphaValue);
        }
        if (Npc.NpcItemUseController.EquipmentBaseBlock != null)
        {
            Npc.NpcItemUseController.EquipmentBaseBlock.TrySetBloodEffectTexture(CreatureBloodEffectController.LoadValue);
            Npc.NpcItemUseController.EquipmentBaseBlock.TrySetBloodEffectAlpha(CreatureBloodEffectController.CurrentAlphaValue);
        }
    }
    //
    private void TryResetHeadBloodEffect()
    {
        // Uses the same index scheme as the clothes overlays, over the shared list of face blood
        // textures from the customization manager. The result is written to the head material's
        // _TexE0.
        int index = Mathf.Clamp((int)((CreatureBloodEffectController.LoadValue) * MainManager.NpcManager.NpcCustomizationManager.TexturesFaceBlood.Count), 0, MainManager.NpcManager.NpcCustomizationManager.TexturesFaceBlood.Count - 1);
        MeshRendererHead.material.SetTexture("_TexE0", MainManager.NpcManager.NpcCustomizationManager.TexturesFaceBlood[index]);
    }
    // DISMEMBER
    private void SetBurnEffectAlpha(float alpha)
    {
        // The burn alpha also goes to the dismember controller, so detached pieces show the same
        // burn as the body.
        MeshRendererBody.material.SetFloat("_EffectAlphaBurn", alpha);
        MeshRendererHead.material.SetFloat("_EffectAlphaBurn", alpha);
        //
        CreatureDismemberController.TrySetBurnFromAlpha(alpha);
    }
    //
    public override void OnDecayStateChange()
    {
        // The dismember state is refreshed before the base class handles the decay change.
        TryUpdateDismemberController();
        //
        base.OnDecayStateChange();
    }
    //
    public override void TryUpdateDismemberController()
    {
        // The first argument is one minus the corpse controller's 0–1 value; a corpse value of
        // 0.25 passes 0.75. Current visibility and the decomposing flag are passed along with it.
        CreatureDismemberController.TrySetUpFromValue(1.0f - Npc.NpcStatusController.StatusCorpseController.GetValue01(), Npc.currentVisibility, Npc.NpcStatusController.IsDecomposing());
        //
        base.TryUpdateDismemberController();
    }
    // RESET LOOK
    public override void ResetLookController()
    {
        // Runs the base reset first, then skin, face, burn and UI. Face comes after skin because
        // it also chooses the passport head sprite that the UI refresh then shows.
        base.ResetLookController();
        ResetSkin();
        ResetFace();
        ResetBurned();
        ResetUI();
    }
    //
    public void ResetUI()
    {
        // Each of these panels is asked to re-initialise the NPC's face, so portraits already on
        // screen pick up the new sprites.
        MainManager.UIManager.UINpcActionPanelScript.TryReInitFace(Npc);
        MainManager.UIManager.UINpcSelectionPanelScript.TryReInitFace(Npc);
        MainManager.UIManager.UIMainActionMenusPanelScript.UIBuildComponentPanelScript.UIBedPanelScript.TryReInitFace(Npc);
        if(Npc.UITopNpcSectionMainPanelScript != null)
        {
            Npc.UITopNpcSectionMainPanelScript.RecheckFace();
        }
    }
    //
    private void ResetFace()
    {
        // Blinking is switched on and the drunk animation flag cleared up front. Branches below
        // turn blinking off or set drunk only where needed, so the angry and normal faces keep
        // blinking.
        NpcFaceController.EnableBlinking(MeshRendererFace, true);
        //
        Npc.NpcAnimationController.SetIsDrunk00(false);
        //
        if (Npc.NpcStatusController.IsDead())
        {
            // Branches are tested in priority order: dead, sleeping, pet animation, immobilised or
            // fleeing, burning, an expression from the status controller, combat or anger, and
            // finally normal. Only the first match applies.
            NpcCustomizationManager.SetFaceTextures(NpcCustomizationManager.FACESET.DEAD, NpcFaceSet, ref NpcFaceController.TextureEyes, ref NpcFaceController.TextureBrowes);
            NpcCustomizationManager.SetFacePassportSprites(NpcCustomizationManager.FACESET.DEAD, NpcFaceSet, ref spritePassportFaceEyesCurrent, ref spritePassportFaceBrowesCurrent);
            //
            if (Npc.NpcStatusController.IsDecomposing())
            {
                // A decomposing corpse shows the diseased passport head; every other state below
                // shows the normal one.
                SpritePassportHeadCurrent = SpritePassportHeadDiseases;
            }
            else
            {
                SpritePassportHeadCurrent = SpritePassportHeadNormal;
            }
            //
            SpritePassportHeadFarCurrent = SpritePassportHeadFarNormal;
            //
            NpcFaceController.SetFace(MeshRendererFace, false);
            NpcFaceController.EnableBlinking(MeshRendererFace, false);
        }
        else if (Npc.NpcStatusController.IsSleeping())
        {
            NpcCustomizationManager.SetFaceTextures(NpcCustomizationManager.FACESET.SLEEP, NpcFaceSet, ref NpcFaceController.TextureEyes, ref NpcFaceController.TextureBrowes);
            NpcCustomizationManager.SetFacePassportSprites(NpcCustomizationManager.FACESET.SLEEP, NpcFaceSet, ref spritePassportFaceEyesCurrent, ref spritePassportFaceBrowesCurrent);
            //
            SpritePassportHeadCurrent = SpritePassportHeadNormal;
            SpritePassportHeadFarCurrent = SpritePassportHeadFarNormal;
            //
            NpcFaceController.SetFace(MeshRendererFace, false);
            NpcFaceController.EnableBlinking(MeshRendererFace, false);
        }
        else if (Npc.NpcStatusController.IsInPetAnimation())
        {
            NpcCustomizationManager.SetFaceTextures(NpcCustomizationManager.FACESET.HAPPY, NpcFaceSet, ref NpcFaceController.TextureEyes, ref NpcFaceController.TextureBrowes);
            NpcCustomizationManager.SetFacePassportSprites(NpcCustomizationManager.FACESET.HAPPY, NpcFaceSet, ref spritePassportFaceEyesCurrent, ref spritePassportFaceBrowesCurrent);
            //
            SpritePassportHeadCurrent = SpritePassportHeadNormal;
            SpritePassportHeadFarCurrent = SpritePassportHeadFarNormal;
            //
            NpcFaceController.SetFace(MeshRendererFace, false);
            NpcFaceController.EnableBlinking(MeshRendererFace, false);
        }
        else if (Npc.NpcStatusController.IsImmobilized() || Npc.CreatureCombatController.IsFleeingActiveRunning || Npc.CreatureCombatController.IsFleeingCaptive)
        {
            // Immobilised and fleeing NPCs use the HURT set, the same set as burning, but this
            // check comes first.
            NpcCustomizationManager.SetFaceTextures(NpcCustomizationManager.FACESET.HURT, NpcFaceSet, ref NpcFaceController.TextureEyes, ref NpcFaceController.TextureBrowes);
            NpcCustomizationManager.SetFacePassportSprites(NpcCustomizationManager.FACESET.HURT, NpcFaceSet, ref spritePassportFaceEyesCurrent, ref spritePassportFaceBrowesCurrent);
            //
            SpritePassportHeadCurrent = SpritePassportHeadNormal;
            SpritePassportHeadFarCurrent = SpritePassportHeadFarNormal;
            //
            NpcFaceController.SetFace(MeshRendererFace, false);
            NpcFaceController.EnableBlinking(MeshRendererFace, false);
        }
        else if (Npc.NpcStatusController.IsBurning())
        {
            NpcCustomizationManager.SetFaceTextures(NpcCustomizationManager.FACESET.HURT, NpcFaceSet, ref NpcFaceController.TextureEyes, ref NpcFaceController.TextureBrowes);
            NpcCustomizationManager.SetFacePassportSprites(NpcCustomizationManager.FACESET.HURT, NpcFaceSet, ref spritePassportFaceEyesCurrent, ref spritePassportFaceBrowesCurrent);
            //
            SpritePassportHeadCurrent = SpritePassportHeadNormal;
            SpritePassportHeadFarCurrent = SpritePassportHeadFarNormal;
            //
            NpcFaceController.SetFace(MeshRendererFace, false);
            NpcFaceController.EnableBlinking(MeshRendererFace, false);
        }
        else
        {
            // An expression of FACESET.NULL means none is active, so control falls through to the
            // combat and normal checks.
            NpcCustomizationManager.FACESET faceset = Npc.NpcStatusController.StatusExpessionController.GetFaceSet();
            if (faceset != NpcCustomizationManager.FACESET.NULL)
            {
                NpcCustomizationManager.SetFaceTextures(faceset, NpcFaceSet, ref NpcFaceController.TextureEyes, ref NpcFaceController.TextureBrowes);
                NpcCustomizationManager.SetFacePassportSprites(faceset, NpcFaceSet, ref spritePassportFaceEyesCurrent, ref spritePassportFaceBrowesCurrent);
                //
                SpritePassportHeadCurrent = SpritePassportHeadNormal;
                SpritePassportHeadFarCurrent = SpritePassportHeadFarNormal;
                //
                NpcFaceController.SetFace(MeshRendererFace, false);
                NpcFaceController.EnableBlinking(MeshRendererFace, true);
                //
                Npc.NpcAnimationController.SetIsDrunk00(faceset == NpcCustomizationManager.FACESET.DRUNK);
            }
            else if (Npc.CreatureCombatController.IsInCombatState || Npc.CreatureCombatController.IsInMeleeCombat || Npc.CreatureCombatController.IsInHuntingState || Npc.NpcStatusController.IsInBreakDown() || Npc.NpcEffectController.IsFaceAngry)
            {
                NpcCustomizationManager.SetFaceTextures(NpcCustomizationManager.FACESET.ANGRY, NpcFaceSet, ref NpcFaceController.TextureEyes, ref NpcFaceController.TextureBrowes);
                NpcCustomizationManager.SetFacePassportSprites(NpcCustomizationManager.FACESET.ANGRY, NpcFaceSet, ref spritePassportFaceEyesCurrent, ref spritePassportFaceBrowesCurrent);
                //
                SpritePassportHeadCurrent = SpritePassportHeadNormal;
                SpritePassportHeadFarCurrent = SpritePassportHeadFarNormal;
                //
                NpcFaceController.SetFace(MeshRendererFace, false);
            }
            else
            {
                NpcCustomizationManager.SetFaceTextures(NpcCustomizationManager.FACESET.NORMAL, NpcFaceSet, ref NpcFaceController.TextureEyes, ref NpcFaceController.TextureBrowes);
                NpcCustomizationManager.SetFacePassportSprites(NpcCustomizationManager.FACESET.NORMAL, NpcFaceSet, ref spritePassportFaceEyesCurrent, ref spritePassportFaceBrowesCurrent);
                //
                SpritePassportHeadCurrent = SpritePassportHeadNormal;
                SpritePassportHeadFarCurrent = SpritePassportHeadFarNormal;
                //
                NpcFaceController.SetFace(MeshRendererFace, false);
            }
        }
    }
    //
    private void ResetSkin()
    {
        // Only a dead, decomposing NPC gets ColorSkinDead. Living NPCs and fresh corpses get
        // ColorSkin on both the head and the body.
        if (Npc.NpcStatusController.IsDead())
        {
            if (Npc.NpcStatusController.IsDecomposing())
            {
                MeshRendererHead.material.SetColor("_ColorSkin", ColorSkinDead);
                MeshRendererBody.material.SetColor("_ColorSkin", ColorSkinDead);
            }
            else
            {
                MeshRendererHead.material.SetColor("_ColorSkin", ColorSkin);
                MeshRendererBody.material.SetColor("_ColorSkin", ColorSkin);
            }
        }
        else
        {
            MeshRendererHead.material.SetColor("_ColorSkin", ColorSkin);
            MeshRendererBody.material.SetColor("_ColorSkin", ColorSkin);
        }
    }
    //
    private void ResetBurned()
    {
    }
    //
    private void ResetClothesCurrent()
    {
        // Reads only current values, never wanted ones, from the hair and every slot onto the
        // NPC's materials.
        MeshRendererHead.material.SetTexture("_TexHair", HairLookSlot.GetNpcHairSetCurrent().TextureHair);
        MeshRendererHead.material.SetColor("_ColorHair", HairLookSlot.WantColorHair.CurrentValue);
        //
        if (ClothesLookSlotT.IsNull())
        {
            // An empty slot sets the tint to all zeros, alpha included, and leaves the texture
            // binding as it was.
            MeshRendererBody.material.SetColor("_ColorT", new Color(0f, 0f, 0f, 0f));
        }
        else
        {
            MeshRendererBody.material.SetTexture("_TexT", ClothesLookSlotT.ItemClothesCurrent().PSIClothesGeneral.TextureBodyNormal);
            MeshRendererBody.material.SetColor("_ColorT", ClothesLookSlotT.WantColorR.CurrentValue);
        }
        //
        if (ClothesLookSlot0.IsNull())
        {
            MeshRendererBody.material.SetColor("_Color0R", new Color(0f, 0f, 0f, 0f));
            MeshRendererBody.material.SetColor("_Color0G", new Color(0f, 0f, 0f, 0f));
            MeshRendererBody.material.SetColor("_Color0B", new Color(0f, 0f, 0f, 0f));
        }
        else
        {
            MeshRendererBody.material.SetTexture("_Tex0", ClothesLookSlot0.ItemClothesCurrent().PSIClothesGeneral.TextureBodyNormal);
            MeshRendererBody.material.SetColor("_Color0R", ClothesLookSlot0.WantColorR.CurrentValue);
            MeshRendererBody.material.SetColor("_Color0G", ClothesLookSlot0.WantColorG.CurrentValue);
            MeshRendererBody.material.SetColor("_Color0B", ClothesLookSlot0.WantColorB.CurrentValue);
        }
        //
        if (ClothesLookSlot1.IsNull())
        {
            MeshRendererBody.material.SetColor("_Color1R", new Color(0f, 0f, 0f, 0f));
            MeshRendererBody.material.SetColor("_Color1G", new Color(0f, 0f, 0f, 0f));
            MeshRendererBody.material.SetColor("_Color1B", new Color(0f, 0f, 0f, 0f));
        }
        else
        {
            MeshRendererBody.material.SetTexture("_Tex1", ClothesLookSlot1.ItemClothesCurrent().PSIClothesGeneral.TextureBodyNormal);
            MeshRendererBody.material.SetColor("_Color1R", ClothesLookSlot1.WantColorR.CurrentValue);
            MeshRendererBody.material.SetColor("_Color1G", ClothesLookSlot1.WantColorG.CurrentValue);
            MeshRendererBody.material.SetColor("_Color1B", ClothesLookSlot1.WantColorB.CurrentValue);
        }
        // The body shader receives the flag as 0 or 1.
        MeshRendererBody.material.SetInt("_IsC1Out", WantBoolIsC0Out.CurrentValue ? 1 : 0);
        //
        TryResetClothesBloodEffect();
        //
        if (goHat != null)
        {
            // DestroyImmediate removes the old hat before a new one is spawned, so at most one hat
            // hangs under the head, and an empty H slot leaves none.
            DestroyImmediate(goHat);
        }
        if (!ClothesLookSlotH.IsNull())
        {
            ItemClothes itemClothesCurrent = ClothesLookSlotH.ItemClothesCurrent();
            //
            goHat = Instantiate(itemClothesCurrent.PSIClothesGeneral.PrefabClothes, MeshRendererHead.transform.position, MeshRendererHead.transform.rotation);
            goHat.transform.SetParent(MeshRendererHead.transform);
            goHat.transform.localPosition = itemClothesCurrent.PSIClothesGeneral.PrefabClothes.transform.localPosition;
            goHat.transform.localRotation = itemClothesCurrent.PSIClothesGeneral.PrefabClothes.transform.localRotation;
            goHat.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
            //
            goHat.GetComponent<MeshRenderer>().material.SetColor("_ColorHat", ClothesLookSlotH.WantColorR.CurrentValue);
            goHat.GetComponent<MeshRenderer>().material.SetInt("_IsUseColorMask", itemClothesCurrent.PSIClothesGeneral.IsUseColorMask ? 1 : 0);
            if (itemClothesCurrent.PSIClothesGeneral.IsUseColorMask)
            {
                goHat.GetComponent<MeshRenderer>().material.SetColor("_ColorR", ClothesLookSlotH.WantColorR.CurrentValue);
                goHat.GetComponent<MeshRenderer>().material.SetColor("_ColorG", ClothesLookSlotH.WantColorG.CurrentValue);
                goHat.GetComponent<MeshRenderer>().material.SetColor("_ColorB", ClothesLookSlotH.WantColorB.CurrentValue);
                goHat.GetComponent<MeshRenderer>().material.SetTexture("_TexMask", itemClothesCurrent.PSIClothesGeneral.TextureBodyMask);
            }
        }
        //
        if (goSpecial != null)
        {
            // The special slot follows the same destroy-then-spawn steps as the hat, but sets only
            // _ColorHat.
            DestroyImmediate(goSpecial);
        }
        if (!ClothesLookSlotS.IsNull())
        {
            ItemClothes itemClothesCurrent = ClothesLookSlotS.ItemClothesCurrent();
            //
            goSpecial = Instantiate(itemClothesCurrent.PSIClothesGeneral.PrefabClothes, MeshRendererHead.transform.position, MeshRendererHead.transform.rotation);
            goSpecial.transform.SetParent(MeshRendererHead.transform);
            goSpecial.transform.localPosition = itemClothesCurrent.PSIClothesGeneral.PrefabClothes.transform.localPosition;
            goSpecial.transform.localRotation = itemClothesCurrent.PSIClothesGeneral.PrefabClothes.transform.localRotation;
            goSpecial.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
            //
            goSpecial.GetComponent<MeshRenderer>().material.SetColor("_ColorHat", ClothesLookSlotS.WantColorR.CurrentValue);
        }
    }
    // PASSPORT
    public void ReCreatePassPortImages()
    {
        // Redraws both passports, then refreshes the player controller entry and the top panel so
        // they show the new sprites.
        CreatePassPortImageFar();
        ReCreatePassPortImageCurrent();
        PlayerNpcController.TryReInitExistingCreatureS(Npc);
        ////
        if (Npc.UITopNpcSectionMainPanelScript != null)
        {
            Npc.UITopNpcSectionMainPanelScript.RecheckFace();
        }
    }
    //
    private void CreatePassPortImageFar()
    {
        // Draws the portrait from wanted values, so it previews a pending clothes change. It
        // writes into the passport model's own materials, not into the NPC's.
        Material MatBody = MainManager.PassPortImageCamera.PassPortImageModel.MaterialBody;
        Material MatHead = MainManager.PassPortImageCamera.PassPortImageModel.MaterialHead;
        //
        MatHead.SetColor("_ColorSkin", ColorSkin);
        MatHead.SetTexture("_TexHair", HairLookSlot.GetNpcHairSetWant().TextureHair);
        MatHead.SetColor("_ColorHair", HairLookSlot.WantColorHair.WantValue);
        // The main colour is forced to white here, because these materials are not reset by the
        // main-colour toggle.
        MatHead.SetColor("_ColorMain", Color.white);
        //
        MatBody.SetColor("_ColorSkin", ColorSkin);
        MatBody.SetColor("_ColorMain", Color.white);
        //
        if (ClothesLookSlotT.WantItemClothes.WantValue == null)
        {
            MatBody.SetColor("_ColorT", new Color(0f, 0f, 0f, 0f));
        }
        else
        {
            MatBody.SetTexture("_TexT", ClothesLookSlotT.ItemClothesWant().PSIClothesGeneral.TextureBodyNormal);
            MatBody.SetColor("_ColorT", ClothesLookSlotT.WantColorR.WantValue);
        }
        //
        if (ClothesLookSlot0.WantItemClothes.WantValue == null)
        {
            MatBody.SetColor("_Color0R", new Color(0f, 0f, 0f, 0f));
            MatBody.SetColor("_Color0G", new Color(0f, 0f, 0f, 0f));
            MatBody.SetColor("_Color0B", new Color(0f, 0f, 0f, 0f));
        }
        else
        {
            MatBody.SetTexture("_Tex0", ClothesLookSlot0.ItemClothesWant().PSIClothesGeneral.TextureBodyNormal);
            MatBody.SetColor("_Color0R", ClothesLookSlot0.WantColorR.WantValue);
            MatBody.SetColor("_Color0G", ClothesLookSlot0.WantColorG.WantValue);
            MatBody.SetColor("_Color0B", ClothesLookSlot0.WantColorB.WantValue);
        }
        //
        if (ClothesLookSlot1.WantItemClothes.WantValue == null)
        {
            MatBody.SetColor("_Color1R", new Color(0f, 0f, 0f, 0f));
            MatBody.SetColor("_Color1G", new Color(0f, 0f, 0f, 0f));
            MatBody.SetColor("_Color1B", new Color(0f, 0f, 0f, 0f));
        }
        else
        {
            MatBody.SetTexture("_Tex1", ClothesLookSlot1.ItemClothesWant().PSIClothesGeneral.TextureBodyNormal);
            MatBody.SetColor("_Color1R", ClothesLookSlot1.WantColorR.WantValue);
            MatBody.SetColor("_Color1G", ClothesLookSlot1.WantColorG.WantValue);
            MatBody.SetColor("_Color1B", ClothesLookSlot1.WantColorB.WantValue);
        }
        MatBody.SetInt("_IsC1Out", WantBoolIsC0Out.WantValue ? 1 : 0);
        //
        if (SpritePassportHeadFarNormal != null)
        {
            // The old sprite's texture is destroyed before CreateSprite fills the reference with a
            // new sprite.
            Destroy(SpritePassportHeadFarNormal.texture);
        }
        MainManager.PassPortImageCamera.PassPortImageModel.SetHead(ClothesLookSlotH.ItemClothesWant(), ClothesLookSlotH.WantColorR.WantValue, ClothesLookSlotH.WantColorR.WantValue, ClothesLookSlotH.WantColorG.WantValue, ClothesLookSlotH.WantColorB.WantValue);
        MainManager.PassPortImageCamera.PassPortImageModel.SetSpecial(ClothesLookSlotS.ItemClothesWant(), ClothesLookSlotS.WantColorR.WantValue);
        // The `as` cast gives null when the body armour slot holds something other than
        // ItemBodyArmor.
        MainManager.PassPortImageCamera.PassPortImageModel.SetBodyArmor(Npc.NpcItemUseController.ItemUnitBodyArmor.Item as ItemBodyArmor);
        MainManager.PassPortImageCamera.PassPortImageModel.MeshRendererBody.material = MatBody;
        MainManager.PassPortImageCamera.PassPortImageModel.MeshRendererHead.material = MatHead;
        // These toggles act on the NPC's own materials, not on MatBody or MatHead. The true calls
        // after the capture restore them.
        SetBloodEffectPassportOn(false);
        SetMainColorEffectPassportOn(false);
        MainManager.PassPortImageCamera.CreateSprite(ref SpritePassportHeadFarNormal, true);
        SetBloodEffectPassportOn(true);
        SetMainColorEffectPassportOn(true);
        // The current far sprite always follows the newly captured one.
        SpritePassportHeadFarCurrent = SpritePassportHeadFarNormal;
    }
    //
    public void ReCreatePassPortImageCurrent()
    {
        // Both old textures are freed before the two new captures replace the sprites.
        if (SpritePassportHeadNormal != null)
        {
            Destroy(SpritePassportHeadNormal.texture);
        }
        if (SpritePassportHeadDiseases != null)
        {
            Destroy(SpritePassportHeadDiseases.texture);
        }
        // The passport model renders the NPC's own material instances. The skin change below
        // therefore shows up in the second capture and must be undone afterwards.
        MainManager.PassPortImageCamera.PassPortImageModel.MeshRendererBody.material = MeshRendererBody.material;
        MainManager.PassPortImageCamera.PassPortImageModel.MeshRendererHead.material = MeshRendererHead.material;
        MainManager.PassPortImageCamera.PassPortImageModel.SetHead(ClothesLookSlotH.ItemClothesCurrent(), ClothesLookSlotH.WantColorR.CurrentValue, ClothesLookSlotH.WantColorR.CurrentValue, ClothesLookSlotH.WantColorG.CurrentValue, ClothesLookSlotH.WantColorB.CurrentValue);
        MainManager.PassPortImageCamera.PassPortImageModel.SetSpecial(ClothesLookSlotS.ItemClothesCurrent(), ClothesLookSlotS.WantColorR.CurrentValue);
        MainManager.PassPortImageCamera.PassPortImageModel.SetBodyArmor(Npc.NpcItemUseController.ItemUnitBodyArmor.Item as ItemBodyArmor);
        SetBloodEffectPassportOn(false);
        SetMainColorEffectPassportOn(false);
        // Two captures come from one setup: first the current skin into SpritePassportHeadNormal,
        // then ColorSkinDiseased into SpritePassportHeadDiseases.
        MainManager.PassPortImageCamera.CreateSprite(ref SpritePassportHeadNormal, false);
        MeshRendererHead.material.SetColor("_ColorSkin", ColorSkinDiseased);
        MeshRendererBody.material.SetColor("_ColorSkin", ColorSkinDiseased);
        MainManager.PassPortImageCamera.CreateSprite(ref SpritePassportHeadDiseases, false);
        SetBloodEffectPassportOn(true);
        SetMainColorEffectPassportOn(true);
        // ResetSkin restores the skin colour from the NPC's status, and ResetFace picks which of
        // the two new sprites is current.
        ResetSkin();
        ResetFace();
    }
    //
    public void DestroyAll()
    {
        // Frees what this controller created: the three passport textures, the three material
        // copies, and the dismember controller's objects. The null checks let it run when a
        // renderer reference is missing or already destroyed.
        if (SpritePassportHeadFarNormal != null)
        {
            Destroy(SpritePassportHeadFarNormal.texture);
        }
        if (SpritePassportHeadNormal != null)
        {
            Destroy(SpritePassportHeadNormal.texture);
        }
        if (SpritePassportHeadDiseases != null)
        {
            Destroy(SpritePassportHeadDiseases.texture);
        }
        //
        if (MeshRendererHead != null)
        {
            Destroy(MeshRendererHead.material);
        }
        if (MeshRendererFace != null)
        {
            Destroy(MeshRendererFace.material);
        }
        if (MeshRendererBody != null)
        {
            Destroy(MeshRendererBody.material);
        }
        //
        CreatureDismemberController.DestroyAll();
    }
    //
    private void SetBloodEffectPassportOn(bool isOn)
    {
        // Off forces the blood alpha to 0 on the body and head for a capture. On restores the
        // blood controller's current alpha, not a saved value.
        MeshRendererBody.material.SetFloat("_EffectAlpha", isOn ? CreatureBloodEffectController.CurrentAlphaValue : 0f);
        MeshRendererHead.material.SetFloat("_EffectAlpha", isOn ? CreatureBloodEffectController.CurrentAlphaValue : 0f);
    }
    //
    private Color colorMainOldBody = Color.white;
    private Color colorMainOldHead = Color.white;
    //
    private void SetMainColorEffectPassportOn(bool isOn)
    {
        // Calls must come in pairs, false then true. A true call on its own writes back whatever
        // was saved last, or white.
        if (isOn)
        {
            MeshRendererBody.material.SetColor("_ColorMain", colorMainOldBody);
            MeshRendererHead.material.SetColor("_ColorMain", colorMainOldHead);
        }
        else
        {
            colorMainOldBody = MeshRendererBody.material.GetColor("_ColorMain");
            colorMainOldHead = MeshRendererHead.material.GetColor("_ColorMain");
            MeshRendererBody.material.SetColor("_ColorMain", Color.white);
            MeshRendererHead.material.SetColor("_ColorMain", Color.white);
        }
    }
    // CLOTHES CHANGE
    public void ResetClothesLookCurrent()
    {
        // Applies the current look to the materials and current passports, then refreshes the
        // player controller entry and the top panel.
        ResetClothesCurrent();
        ReCreatePassPortImageCurrent();
        PlayerNpcController.TryReInitExistingCreatureS(Npc);
        ////
        if (Npc.UITopNpcSectionMainPanelScript != null)
        {
            Npc.UITopNpcSectionMainPanelScript.RecheckFace();
        }
    }
    //
    public Sprite GetCurrentPassporFaceEyesSprite()
    {
        // Returns the eye sprite last chosen by ResetFace for the NPC's state.
        return spritePassportFaceEyesCurrent;
    }
    //
    public Sprite GetCurrentPassporFaceBrowesSprite()
    {
        return spritePassportFaceBrowesCurrent;
    }
    // VISIBLE
    public override void SetVisible(bool isVisible)
    {
        // After the base class changes visibility, the hat and special objects follow it, and the
        // dismember state is refreshed with the new visibility.
        base.SetVisible(isVisible);
        //
        if (goHat != null)
        {
            goHat.SetActive(isVisible);
        }
        //
        if (goSpecial != null)
        {
            goSpecial.SetActive(isVisible);
        }
        //
        TryUpdateDismemberController();
    }
    //
    public static bool DEVTOOL_INSTANTSET = false;
    //
    public void ResetClothes()
    {
        // Resets every slot and the flag through their own Reset methods. No material or passport
        // is redrawn here.
        HairLookSlot.Reset();
        ClothesLookSlotH.Reset();
        ClothesLookSlotS.Reset();
        ClothesLookSlotT.Reset();
        ClothesLookSlot0.Reset();
        ClothesLookSlot1.Reset();
        WantBoolIsC0Out.Reset();
    }
    //
    public bool IsToChange()
    {
        // True when any clothes slot, the flag or the hair reports a change. The checks run in the
        // order written and stop at the first true.
        return ClothesLookSlotH.IsChange() || ClothesLookSlotS.IsChange() || ClothesLookSlotT.IsChange() || ClothesLookSlot0.IsChange() || ClothesLookSlot1.IsChange() || WantBoolIsC0Out.IsChange() || HairLookSlot.IsChange();
    }
    // NETWORK
    public void NTStateUpateClient()
    {
        // Queues a state update keyed by the NPC's network ID, carrying the wanted hair and
        // clothes. ConvertFrom reads the slot values from this controller.
        MainManager.NetworkMainManager.NetworkStateUpdateManager.NTStateUpdateContollerNpcClothesSet.AddStateUpdate(Npc.NTIdentity.ID, new NTS_StateUpdateNpcClothesSet()
        {
            NTIdentityIDNpc = Npc.NTIdentity.ID,
            //
            HairSetID = HairLookSlot.WantIntID.WantValue,
            HairSetColor = HairLookSlot.WantColorHair.WantValue,
            //
            NTS_NpcClothesSetInfo = NTS_NpcClothesSetInfo.ConvertFrom(this)
        });
        // Redraws the far passport so the pending look shows locally before the server commits it.
        CreatePassPortImageFar();
        PlayerNpcController.TryReInitExistingCreatureS(Npc);
        if (DEVTOOL_INSTANTSET && NTSettings.IsServer())
        {
            NTSetStateServer();
        }
    }
    //
    public void NTStateUpdateFromNTS(NTS_StateUpdateNpcClothesSet nts)
    {
        // Applies the received wanted values to every slot and the flag. Current values and the
        // NPC's materials stay unchanged; only the far passport, which reads wanted values, is
        // redrawn.
        HairLookSlot.SetWantFromNTS(nts.HairSetID, nts.HairSetColor);
        ClothesLookSlotH.SetWantFromNTS(nts.NTS_NpcClothesSetInfo.ItemIDH, nts.NTS_NpcClothesSetInfo.ColorHR, nts.NTS_NpcClothesSetInfo.ColorHG, nts.NTS_NpcClothesSetInfo.ColorHB);
        ClothesLookSlotS.SetWantFromNTS(nts.NTS_NpcClothesSetInfo.ItemIDS, nts.NTS_NpcClothesSetInfo.ColorSR, nts.NTS_NpcClothesSetInfo.ColorSG, nts.NTS_NpcClothesSetInfo.ColorSB);
        ClothesLookSlotT.SetWantFromNTS(nts.NTS_NpcClothesSetInfo.ItemIDT, nts.NTS_NpcClothesSetInfo.ColorTR, nts.NTS_NpcClothesSetInfo.ColorTG, nts.NTS_NpcClothesSetInfo.ColorTB);
        ClothesLookSlot0.SetWantFromNTS(nts.NTS_NpcClothesSetInfo.ItemID0, nts.NTS_NpcClothesSetInfo.Color0R, nts.NTS_NpcClothesSetInfo.Color0G, nts.NTS_NpcClothesSetInfo.Color0B);
        ClothesLookSlot1.SetWantFromNTS(nts.NTS_NpcClothesSetInfo.ItemID1, nts.NTS_NpcClothesSetInfo.Color1R, nts.NTS_NpcClothesSetInfo.Color1G, nts.NTS_NpcClothesSetInfo.Color1B);
        WantBoolIsC0Out.WantValue = nts.NTS_NpcClothesSetInfo.IsC0Out;
        CreatePassPortImageFar();
        PlayerNpcController.TryReInitExistingCreatureS(Npc);
    }
    //
    public void NTSetStateServer(bool isSetPrisonClothes = false)
    {
        // Commits each slot with SetWantToCurrent and the flag with SetCurrentFromWant, then
        // forces prison clothes if asked.
        HairLookSlot.SetWantToCurrent();
        ClothesLookSlotH.SetWantToCurrent();
        ClothesLookSlotS.SetWantToCurrent();
        ClothesLookSlotT.SetWantToCurrent();
        ClothesLookSlot0.SetWantToCurrent();
        ClothesLookSlot1.SetWantToCurrent();
        WantBoolIsC0Out.SetCurrentFromWant();
        //
        if (isSetPrisonClothes)
        {
            AIPrisonManager.ForceClothesChangePrisoner(Npc);
        }
        //
        ResetClothesLookCurrent();
        CreatePassPortImageFar();
        Npc.NpcAttributeController.RecheckNpcAttributeInfosSpecial();
        PlayerNpcController.TryReInitExistingCreatureS(Npc);
        MainManager.NetworkMainManager.NetworkNpcManager.SendNpcClothesSetSetStateServer(new NTS_NpcClothesSetSetState()
        {
            IsSetPrisonClothes = isSetPrisonClothes,
            //
            NTIdentityIDNpc = Npc.NTIdentity.ID,
            //
            HairSetID = HairLookSlot.WantIntID.WantValue,
            HairSetColor = HairLookSlot.WantColorHair.WantValue,
            //
            NTS_NpcClothesSetInfo = NTS_NpcClothesSetInfo.ConvertFrom(this)
        });
    }
    //
    public void NTSetStateFromNTS(NTS_NpcClothesSetSetState nts)
    {
        // Client side of the commit: sets current values straight from the message, and sets the
        // flag's wanted and current values both.
        HairLookSlot.SetCurrentFromNTS(nts.HairSetID, nts.HairSetColor);
        ClothesLookSlotH.SetCurrentFromNTS(nts.NTS_NpcClothesSetInfo.ItemIDH, nts.NTS_NpcClothesSetInfo.ColorHR, nts.NTS_NpcClothesSetInfo.ColorHG, nts.NTS_NpcClothesSetInfo.ColorHB);
        ClothesLookSlotS.SetCurrentFromNTS(nts.NTS_NpcClothesSetInfo.ItemIDS, nts.NTS_NpcClothesSetInfo.ColorSR, nts.NTS_NpcClothesSetInfo.ColorSG, nts.NTS_NpcClothesSetInfo.ColorSB);
        ClothesLookSlotT.SetCurrentFromNTS(nts.NTS_NpcClothesSetInfo.ItemIDT, nts.NTS_NpcClothesSetInfo.ColorTR, nts.NTS_NpcClothesSetInfo.ColorTG, nts.NTS_NpcClothesSetInfo.ColorTB);
        ClothesLookSlot0.SetCurrentFromNTS(nts.NTS_NpcClothesSetInfo.ItemID0, nts.NTS_NpcClothesSetInfo.Color0R, nts.NTS_NpcClothesSetInfo.Color0G, nts.NTS_NpcClothesSetInfo.Color0B);
        ClothesLookSlot1.SetCurrentFromNTS(nts.NTS_NpcClothesSetInfo.ItemID1, nts.NTS_NpcClothesSetInfo.Color1R, nts.NTS_NpcClothesSetInfo.Color1G, nts.NTS_NpcClothesSetInfo.Color1B);
        WantBoolIsC0Out.WantValue = nts.NTS_NpcClothesSetInfo.IsC0Out;
        WantBoolIsC0Out.CurrentValue = nts.NTS_NpcClothesSetInfo.IsC0Out;
        //
        if (nts.IsSetPrisonClothes)
        {
            // Prison clothes are forced after the message values are applied, the same order the
            // server used.
            AIPrisonManager.ForceClothesChangePrisoner(Npc);
        }
        //
        ResetClothesLookCurrent();
        CreatePassPortImageFar();
        Npc.NpcAttributeController.RecheckNpcAttributeInfosSpecial();
        PlayerNpcController.TryReInitExistingCreatureS(Npc);
    }
    //
    public void ResetLookPrisoner()
    {
        // Redraws the current look, the far passport and the special attributes after an outside
        // change to the prisoner's clothes.
        ResetClothesLookCurrent();
        CreatePassPortImageFar();
        Npc.NpcAttributeController.RecheckNpcAttributeInfosSpecial();
        PlayerNpcController.TryReInitExistingCreatureS(Npc);
    }
    //
    public bool IsHaveGlasses()
    {
        // Only the special slot is checked, and an empty slot gives false.
        ItemClothes itemClothes = ClothesLookSlotS.ItemClothesCurrent();
        if (itemClothes != null && itemClothes.PSIClothesGeneral.IsGlasses)
        {
            return true;
        }
        return false;
    }
}
