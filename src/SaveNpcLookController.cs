/*
 * Extends the look base with an NPC's skin and hair colours, hair and face set ids, and a hair
 * slot. It also holds five clothing slots, a clothes-change timer and a hair-colour reset flag
 * that starts true.
 */
using System;
using UnityEngine;

[Serializable]
public class SaveNpcLookController : SaveLookController
{
	public Color ColorSkin;
	public Color ColorSkinDead;
	public Color ColorSkinDiseased;
	public Color ColorHeadHair;
	public int HairSetID;
	public int FaceSetID;
	public SaveHairLookSlot SaveHairLookSlot = new SaveHairLookSlot();
	/// <summary>
	/// IsC0Out has no initializer and starts at the default of SaveWantBool. Every other nested
	/// record here is created with the object.
	/// </summary>
	public SaveWantBool IsC0Out;
	public SaveNpcClothSlot SaveNpcClothSlotH = new SaveNpcClothSlot();
	public SaveNpcClothSlot SaveNpcClothSlotS = new SaveNpcClothSlot();
	public SaveNpcClothSlot SaveNpcClothSlotT = new SaveNpcClothSlot();
	public SaveNpcClothSlot SaveNpcClothSlot0 = new SaveNpcClothSlot();
	public SaveNpcClothSlot SaveNpcClothSlot1 = new SaveNpcClothSlot();
	public SaveNTTimerExpire NTTimerChangeClothes = new SaveNTTimerExpire();
	public bool IsResetHairColor = true;
}
