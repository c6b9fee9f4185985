/*
 * Drives the clothing and hair editor for one character in two modes chosen by IS_MAINMENU. In
 * play it edits the wanted look values of a live Npc and pushes them with
 * NpcLookController.NTStateUpateClient. In the main menu it edits the fields of an
 * NpcMainMenuInitInfo, or only the colors of a PetMainMenuInitInfo, then rebuilds that character's
 * preview image and its entry on the new-game colonists panel. Five UIClothesSlot tiles summarise
 * hair, head, special, shirt and coat, while the shared UIClothChangeSelectPanelScript shows the
 * picker for one category, remembers it in ClothesType and reports edits through the three
 * callbacks handed to SetActions. Clothes categories revalidate their stored colors against the
 * item's color sets before the picker is shown, and Init must run once before any ReInit call.
 */
using UnityEngine;

public class UIClothChangeMainPanelScript : MonoBehaviour {

	//MainMenu
	public bool IS_MAINMENU;
	public bool IS_ANIMALMENU;

	/// <summary>
	/// Shows and hides the panel; ReInit also uses it to place the panel at the position it is
	/// given.
	/// </summary>
	[SerializeField] UIShiftHider uiShiftHider;
	/// <summary>
	/// Its height is overwritten by the z component of the position passed to ReInit.
	/// </summary>
	[SerializeField] RectTransform rectTransform;

	/// <summary>
	/// Tiles for hair, head (H), special (S), shirt (0) and coat (1); the suffixes match the
	/// ClothesLookSlot names on NpcLookController and the CLOTHES_TYPE values tested in
	/// SetClothSlotSelected.
	/// </summary>
	[SerializeField] UIClothesSlot uiClothesSlotHair;
	[SerializeField] UIClothesSlot uiClothesSlotH;
	[SerializeField] UIClothesSlot uiClothesSlotS;
	[SerializeField] UIClothesSlot uiClothesSlot0;
	[SerializeField] UIClothesSlot uiClothesSlot1;

	/// <summary>
	/// Displays the inverse of the IsC0Out flag: checked means the flag is false, in both modes.
	/// </summary>
	[SerializeField] UIButtonCheckMark uiButtonCheckMarkIsC0Out;

	/// <summary>
	/// Enabled only for the owning player while the look controller reports a pending change; see
	/// ReInitSlots.
	/// </summary>
	[SerializeField] UIMainSelectButtonPanelScript uiSelectButtonClear;

	/// <summary>
	/// Shared picker for whichever category is selected; its ClothesType and IsFirstInit fields
	/// carry state between openings of this panel and across both modes.
	/// </summary>
	[SerializeField] public UIClothChangeSelectPanelScript UIClothChangeSelectPanelScript;

	//variables

	public Npc Npc;

	//MainMenu
	public PetMainMenuInitInfo PetMainMenuInitInfo;
	/// <summary>
	/// Set by ReInitMainMenu and edited in place by every main-menu handler before the preview
	/// image is rebuilt from it.
	/// </summary>
	public NpcMainMenuInitInfo NpcMainMenuInitInfo;

	/// <summary>
	/// One-time setup. Slots and the checkmark are null-checked here so unassigned ones are
	/// skipped, but uiShiftHider and the select panel must be assigned, and the panel starts
	/// hidden.
	/// </summary>
	public void Init() {

		//Init UIs

		if (uiClothesSlotHair != null) {
			uiClothesSlotHair.Init ();
		}
		if (uiClothesSlotH != null) {
			uiClothesSlotH.Init ();
		}
		if (uiClothesSlotS != null) {
			uiClothesSlotS.Init ();
		}
		if (uiClothesSlot0 != null) {
			uiClothesSlot0.Init ();
		}
		if (uiClothesSlot1 != null) {
			uiClothesSlot1.Init ();
		}

		if (uiButtonCheckMarkIsC0Out != null) {
			// Registers the toggle handler; the handler itself picks live or main-menu mode on
			// each click.
			uiButtonCheckMarkIsC0Out.SetActionClick (ButtonActionIsC0Out);
		}

		//inits

		uiShiftHider.SetActive (false);

		//UIClothChangeSelectPanelScript
		this.UIClothChangeSelectPanelScript.Init ();

	}

	/// <summary>
	/// Refreshes the tiles only when the panel is bound to this same Npc, so calls for other
	/// characters are ignored; position and visibility are left alone.
	/// </summary>
	public void TryReInit(Npc npc){
		if (this.Npc != npc) {
			return;
		}
		ReInitSlots ();
	}

	/// <summary>
	/// Opens the panel for npc. The position goes to the shift hider and its z value becomes the
	/// panel height: for example, (100, -50, 420) gives a height of 420 while keeping the current
	/// width.
	/// </summary>
	public void ReInit (Npc npc, Vector3 position){
		uiShiftHider.SetPosIn(position);
		uiShiftHider.SetActive (true);
		rectTransform.sizeDelta = new Vector2 (rectTransform.sizeDelta.x, position.z);

		this.Npc = npc;
		ReInitSlots ();

		// Only the first opening forces the shirt category; later openings keep whatever
		// ClothesType was last shown, which ReInitSlots has already redisplayed through
		// ReInitCloth.
		if (this.UIClothChangeSelectPanelScript.IsFirstInit) {
			this.UIClothChangeSelectPanelScript.IsFirstInit = false;

			ReInitCloth0 ();
		}
	}

	/// <summary>
	/// Copies the Npc's wanted values onto every tile, sets each tile's enabled state from
	/// ownership and redisplays the current category. Every slot field must be assigned here,
	/// unlike in Init.
	/// </summary>
	void ReInitSlots(){

		//body slots
			uiClothesSlotHair.ReInit (this.Npc.NpcLookController.HairLookSlot.GetNpcHairSetWant(),
				this.Npc.NpcLookController.HairLookSlot.WantColorHair.WantValue,
				new Color32(60,60,60,255),
				new Color32(60,60,60,255));

			// Wanted item values are cast to ItemClothes. The hair tile above instead gets the
			// hair set plus two fixed dark gray colors, because the hair slot stores only one
			// color.
			uiClothesSlotH.ReInit ((ItemClothes)this.Npc.NpcLookController.ClothesLookSlotH.WantItemClothes.WantValue,
				this.Npc.NpcLookController.ClothesLookSlotH.WantColorR.WantValue,
				this.Npc.NpcLookController.ClothesLookSlotH.WantColorG.WantValue,
				this.Npc.NpcLookController.ClothesLookSlotH.WantColorB.WantValue);
	
			uiClothesSlotS.ReInit ((ItemClothes)this.Npc.NpcLookController.ClothesLookSlotS.WantItemClothes.WantValue,
				this.Npc.NpcLookController.ClothesLookSlotS.WantColorR.WantValue,
				this.Npc.NpcLookController.ClothesLookSlotS.WantColorG.WantValue,
				this.Npc.NpcLookController.ClothesLookSlotS.WantColorB.WantValue);

			uiClothesSlot0.ReInit ((ItemClothes)this.Npc.NpcLookController.ClothesLookSlot0.WantItemClothes.WantValue,
				this.Npc.NpcLookController.ClothesLookSlot0.WantColorR.WantValue,
				this.Npc.NpcLookController.ClothesLookSlot0.WantColorG.WantValue,
				this.Npc.NpcLookController.ClothesLookSlot0.WantColorB.WantValue);

			uiClothesSlot1.ReInit ((ItemClothes)this.Npc.NpcLookController.ClothesLookSlot1.WantItemClothes.WantValue,
				this.Npc.NpcLookController.ClothesLookSlot1.WantColorR.WantValue,
				this.Npc.NpcLookController.ClothesLookSlot1.WantColorG.WantValue,
				this.Npc.NpcLookController.ClothesLookSlot1.WantColorB.WantValue);

			//misc button
			uiButtonCheckMarkIsC0Out.SetOn (!this.Npc.NpcLookController.WantBoolIsC0Out.WantValue);

		// Editing tiles are usable by the owner, or by anyone when
		// Settings.IS_MAIN_CONTROL_HOSTILE_NPCS is on.
		uiClothesSlotHair.SetEnabled (this.Npc.NTIdentity.IsMainOwner() || Settings.IS_MAIN_CONTROL_HOSTILE_NPCS);
		uiClothesSlotH.SetEnabled (this.Npc.NTIdentity.IsMainOwner() || Settings.IS_MAIN_CONTROL_HOSTILE_NPCS);
		uiClothesSlotS.SetEnabled (this.Npc.NTIdentity.IsMainOwner() || Settings.IS_MAIN_CONTROL_HOSTILE_NPCS);
		uiClothesSlot0.SetEnabled (this.Npc.NTIdentity.IsMainOwner() || Settings.IS_MAIN_CONTROL_HOSTILE_NPCS);
		uiClothesSlot1.SetEnabled (this.Npc.NTIdentity.IsMainOwner() || Settings.IS_MAIN_CONTROL_HOSTILE_NPCS);
		uiButtonCheckMarkIsC0Out.SetEnabled (this.Npc.NTIdentity.IsMainOwner() || Settings.IS_MAIN_CONTROL_HOSTILE_NPCS);
		// Clear needs both ownership and a pending change from IsToChange; the hostile-NPC setting
		// does not enable it.
		uiSelectButtonClear.SetEnabled (this.Npc.NTIdentity.IsMainOwner() && this.Npc.NpcLookController.IsToChange ());
		// Redisplays the picker for the category it last showed; for clothes categories this also
		// runs CheckAllWantColors, which can rewrite wanted colors.
		ReInitCloth ();
		SetClothSlotSelected ();
	}

	/// <summary>
	/// Dispatches on the picker's remembered ClothesType; a value matching none of the five
	/// branches leaves the picker as it is.
	/// </summary>
	void ReInitCloth(){
		if (this.UIClothChangeSelectPanelScript.ClothesType == PSIClothesGeneral.CLOTHES_TYPE.SHIRT) {
			ReInitCloth0 ();
		}
		if (this.UIClothChangeSelectPanelScript.ClothesType == PSIClothesGeneral.CLOTHES_TYPE.COAT) {
			ReInitCloth1 ();
		}
		if (this.UIClothChangeSelectPanelScript.ClothesType == PSIClothesGeneral.CLOTHES_TYPE.HEAD) {
			ReInitClothH ();
		}
		if (this.UIClothChangeSelectPanelScript.ClothesType == PSIClothesGeneral.CLOTHES_TYPE.SPECIAL) {
			ReInitClothS ();
		}

		if (this.UIClothChangeSelectPanelScript.ClothesType == PSIClothesGeneral.CLOTHES_TYPE.HAIR) {
			ReInitClothHair ();
		}
	}

	/// <summary>
	/// Highlights the tile for the picker's current category and clears the other four, so at most
	/// one tile is selected.
	/// </summary>
	void SetClothSlotSelected(){
		uiClothesSlotHair.SetSelected (this.UIClothChangeSelectPanelScript.ClothesType == PSIClothesGeneral.CLOTHES_TYPE.HAIR);
		uiClothesSlotH.SetSelected (this.UIClothChangeSelectPanelScript.ClothesType == PSIClothesGeneral.CLOTHES_TYPE.HEAD);
		uiClothesSlotS.SetSelected (this.UIClothChangeSelectPanelScript.ClothesType == PSIClothesGeneral.CLOTHES_TYPE.SPECIAL);
		uiClothesSlot0.SetSelected (this.UIClothChangeSelectPanelScript.ClothesType == PSIClothesGeneral.CLOTHES_TYPE.SHIRT);
		uiClothesSlot1.SetSelected (this.UIClothChangeSelectPanelScript.ClothesType == PSIClothesGeneral.CLOTHES_TYPE.COAT);
	}

	//slots

	public void ButtonActionClothHair(){
		// Every tile click handler has this shape: choose the live or main-menu variant, then play
		// the click sound.
		if (IS_MAINMENU) {
			ReInitClothHairMainMenu ();
		} else {
			ReInitClothHair ();
		}
		AudioKeys.Play("aui_ui_click00");
	}

	public void ButtonActionClothH(){
		if (IS_MAINMENU) {
			ReInitClothHMainMenu ();
		} else {
			ReInitClothH ();
		}
		AudioKeys.Play("aui_ui_click00");
	}

	public void ButtonActionClothS(){
		if (IS_MAINMENU) {
			ReInitClothSMainMenu ();
		} else {
			ReInitClothS ();
		}
		AudioKeys.Play("aui_ui_click00");
	}

	public void ButtonActionCloth0(){
		if (IS_MAINMENU) {
			ReInitCloth0MainMenu ();
		} else {
			ReInitCloth0 ();
		}
		AudioKeys.Play("aui_ui_click00");
	}

	public void ButtonActionCloth1(){
		if (IS_MAINMENU) {
			ReInitCloth1MainMenu ();
		} else {
			ReInitCloth1 ();
		}
		AudioKeys.Play("aui_ui_click00");
	}

	/// <summary>
	/// Unlike the clothes variants, hair skips color validation. It passes the Npc's gender with
	/// the hair set and fills the unused channels with the same two fixed grays.
	/// </summary>
	void ReInitClothHair(){

		// Callbacks are reattached on every category switch because main-menu mode installs
		// different handlers on the same shared picker.
		this.UIClothChangeSelectPanelScript.SetActions(ActionItemSlot, ActionItemSlotHair, ActionColorSlot);
		this.UIClothChangeSelectPanelScript.ReInitHair (this.Npc.NpcLookController.HairLookSlot.GetNpcHairSetWant(), this.Npc.CreatureControlInfo.Gender,
			PSIClothesGeneral.CLOTHES_TYPE.HAIR,
			this.Npc.NpcLookController.HairLookSlot.WantColorHair.WantValue,
			new Color32(60,60,60,255),
			new Color32(60,60,60,255),
			this, UIManager.POSITION_NPCMENU_NORMAL);
		SetClothSlotSelected ();
	}

	/// <summary>
	/// Colors are validated first so the picker opens on values the item's color sets contain; the
	/// S, 0 and 1 variants below repeat these steps with their own slot and CLOTHES_TYPE.
	/// </summary>
	void ReInitClothH(){

		CheckAllWantColors (this.Npc.NpcLookController.ClothesLookSlotH);
		this.UIClothChangeSelectPanelScript.SetActions(ActionItemSlot, ActionItemSlotHair, ActionColorSlot);
		this.UIClothChangeSelectPanelScript.ReInit ((ItemClothes)this.Npc.NpcLookController.ClothesLookSlotH.WantItemClothes.WantValue,
			PSIClothesGeneral.CLOTHES_TYPE.HEAD,
			this.Npc.NpcLookController.ClothesLookSlotH.WantColorR.WantValue,
			this.Npc.NpcLookController.ClothesLookSlotH.WantColorG.WantValue,
			this.Npc.NpcLookController.ClothesLookSlotH.WantColorB.WantValue,
			this, UIManager.POSITION_NPCMENU_NORMAL);
		SetClothSlotSelected ();
	}

	void ReInitClothS(){

		CheckAllWantColors (this.Npc.NpcLookController.ClothesLookSlotS);
		this.UIClothChangeSelectPanelScript.SetActions(ActionItemSlot, ActionItemSlotHair, ActionColorSlot);
		this.UIClothChangeSelectPanelScript.ReInit ((ItemClothes)this.Npc.NpcLookController.ClothesLookSlotS.WantItemClothes.WantValue,
			PSIClothesGeneral.CLOTHES_TYPE.SPECIAL,
			this.Npc.NpcLookController.ClothesLookSlotS.WantColorR.WantValue,
			this.Npc.NpcLookController.ClothesLookSlotS.WantColorG.WantValue,
			this.Npc.NpcLookController.ClothesLookSlotS.WantColorB.WantValue,
			this, UIManager.POSITION_NPCMENU_NORMAL);
		SetClothSlotSelected ();
	}

	void ReInitCloth0(){

		CheckAllWantColors (this.Npc.NpcLookController.ClothesLookSlot0);
		this.UIClothChangeSelectPanelScript.SetActions(ActionItemSlot, ActionItemSlotHair, ActionColorSlot);
		this.UIClothChangeSelectPanelScript.ReInit ((ItemClothes)this.Npc.NpcLookController.ClothesLookSlot0.WantItemClothes.WantValue,
			PSIClothesGeneral.CLOTHES_TYPE.SHIRT,
			this.Npc.NpcLookController.ClothesLookSlot0.WantColorR.WantValue,
			this.Npc.NpcLookController.ClothesLookSlot0.WantColorG.WantValue,
			this.Npc.NpcLookController.ClothesLookSlot0.WantColorB.WantValue,
			this, UIManager.POSITION_NPCMENU_NORMAL);
		SetClothSlotSelected ();
	}

	void ReInitCloth1(){

		CheckAllWantColors (this.Npc.NpcLookController.ClothesLookSlot1);
		this.UIClothChangeSelectPanelScript.SetActions(ActionItemSlot, ActionItemSlotHair, ActionColorSlot);
		this.UIClothChangeSelectPanelScript.ReInit ((ItemClothes)this.Npc.NpcLookController.ClothesLookSlot1.WantItemClothes.WantValue,
			PSIClothesGeneral.CLOTHES_TYPE.COAT,
			this.Npc.NpcLookController.ClothesLookSlot1.WantColorR.WantValue,
			this.Npc.NpcLookController.ClothesLookSlot1.WantColorG.WantValue,
			this.Npc.NpcLookController.ClothesLookSlot1.WantColorB.WantValue,
			this, UIManager.POSITION_NPCMENU_NORMAL);
		SetClothSlotSelected ();
	}

	/// <summary>
	/// Makes the slot's R, G and B wanted colors agree with its wanted item. Channel i is checked
	/// against the color set named by ColorKeys[i]; a channel at or beyond ColorsCount is reset,
	/// and a color missing from its set is replaced by the preferred start color. Returns true only
	/// when a channel was replaced, since resets do not count, and returns false without changes
	/// when no ItemClothes is wanted.
	/// </summary>
	bool CheckAllWantColors(ClothesLookSlot c){
		ItemClothes ic = c.WantItemClothes.WantValue as ItemClothes;
		if (ic == null) {
			return false;
		}

		bool changedR = false;
		bool changedG = false;
		bool changedB = false;

		// Example: with three keys and a ColorsCount of 2, R and G are checked against their sets
		// and B is reset. Only indices 0 to 2 map to channels.
		for (int i = 0; i < ic.PSIClothesGeneral.ColorKeys.Count; i++) {
			//check count
			if (i >= ic.PSIClothesGeneral.ColorsCount) {
				//reset
				if (i == 0) {
					c.WantColorR.Reset ();
				}
				if (i == 1) {
					c.WantColorG.Reset ();
				}
				if (i == 2) {
					c.WantColorB.Reset ();
				}
				continue;
			}
			// The set is looked up by key on each pass; for an index of 3 or more it is fetched
			// but no channel uses it.
			NpcColorSet npcColorSet = NpcCustomizationManager.GetNpcColorSetByKey (ic.PSIClothesGeneral.ColorKeys[i]);
			if (i == 0) {
				bool isFine = ContainsColor (npcColorSet.Colors, c.WantColorR.WantValue);
				if (!isFine) {
					changedR = true;
					// The replacement is the item's preferred entry for this channel, falling back
					// to entry 0 of the set.
					c.WantColorR.WantValue = npcColorSet.Colors[GetPreferedIndex(ic, npcColorSet, i)];
				}
			}
			if (i == 1) {
				bool isFine = ContainsColor (npcColorSet.Colors, c.WantColorG.WantValue);
				if (!isFine) {
					changedG = true;
					c.WantColorG.WantValue = npcColorSet.Colors[GetPreferedIndex(ic, npcColorSet, i)];
				}
			}
			if (i == 2) {
				bool isFine = ContainsColor (npcColorSet.Colors, c.WantColorB.WantValue);
				if (!isFine) {
					changedB = true;
					c.WantColorB.WantValue = npcColorSet.Colors[GetPreferedIndex(ic, npcColorSet, i)];
				}
			}
		}

		bool confirmChange = changedR || changedG || changedB;
		return confirmChange;
	}

	/// <summary>
	/// Two range checks fall back to 0: a channel with no preferred entry, and a preferred entry
	/// past the end of the set. Example: preferred indices [2, 7] with a 5-color set give 2 for
	/// channel 0, 0 for channel 1 because 7 is out of range, and 0 for channel 2 because it has no
	/// entry.
	/// </summary>
	int GetPreferedIndex(ItemClothes ic, NpcColorSet npcColorSet, int index){
		if (index < 0 || index >= ic.PSIClothesGeneral.PreferedStartColorIndices.Count) {
			return 0;
		}
		int preferedIndex = ic.PSIClothesGeneral.PreferedStartColorIndices [index];
		if (preferedIndex < 0 || preferedIndex >= npcColorSet.Colors.Count) {
			return 0;
		}
		return preferedIndex;
	}

	/// <summary>
	/// Linear search that uses Tools.CompColor32 for equality and returns false for an empty list.
	/// Callers holding a Color32, as the main-menu check does, convert implicitly to Color.
	/// </summary>
	bool ContainsColor(System.Collections.Generic.List<Color32> colors, Color c){
		foreach (Color32 color32 in colors) {
			if (Tools.CompColor32 (color32, c)) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Picker callback for a new clothes item. It stores the item as the slot's wanted item, then
	/// redisplays that category, which revalidates colors against the new item, and only then
	/// syncs, so corrected colors go out in the same update. HAIR has no branch here; hair sets
	/// arrive through ActionItemSlotHair.
	/// </summary>
	void ActionItemSlot(PSIClothesGeneral.CLOTHES_TYPE clothesType, ItemClothes item){
		if (clothesType == PSIClothesGeneral.CLOTHES_TYPE.SHIRT) {
			this.Npc.NpcLookController.ClothesLookSlot0.WantItemClothes.WantValue = item;
			ReInitCloth0 ();
		}
		if (clothesType == PSIClothesGeneral.CLOTHES_TYPE.COAT) {
			this.Npc.NpcLookController.ClothesLookSlot1.WantItemClothes.WantValue = item;
			ReInitCloth1 ();
		}
		if (clothesType == PSIClothesGeneral.CLOTHES_TYPE.HEAD) {
			this.Npc.NpcLookController.ClothesLookSlotH.WantItemClothes.WantValue = item;
			ReInitClothH ();
		}
		if (clothesType == PSIClothesGeneral.CLOTHES_TYPE.SPECIAL) {
			this.Npc.NpcLookController.ClothesLookSlotS.WantItemClothes.WantValue = item;
			ReInitClothS ();
		}

		// Runs after the branches for any type that arrived, including one that matched none of
		// them.
		this.Npc.NpcLookController.NTStateUpateClient ();
	}

	/// <summary>
	/// Picker callback for a color change. Type 0, 1 and 2 select the R, G and B channel and other
	/// values store nothing, while hair accepts only type 0. The category is redisplayed, which can
	/// revalidate the color just set, before the sync.
	/// </summary>
	void ActionColorSlot(PSIClothesGeneral.CLOTHES_TYPE clothesType, Color32 color, int type){
		if (clothesType == PSIClothesGeneral.CLOTHES_TYPE.SHIRT) {
			if (type == 0) {
				this.Npc.NpcLookController.ClothesLookSlot0.WantColorR.WantValue = color;
			}
			if (type == 1) {
				this.Npc.NpcLookController.ClothesLookSlot0.WantColorG.WantValue = color;
			}
			if (type == 2) {
				this.Npc.NpcLookController.ClothesLookSlot0.WantColorB.WantValue = color;
			}

			ReInitCloth0 ();
		}
		if (clothesType == PSIClothesGeneral.CLOTHES_TYPE.COAT) {
			if (type == 0) {
				this.Npc.NpcLookController.ClothesLookSlot1.WantColorR.WantValue = color;
			}
			if (type == 1) {
				this.Npc.NpcLookController.ClothesLookSlot1.WantColorG.WantValue = color;
			}
			if (type == 2) {
				this.Npc.NpcLookController.ClothesLookSlot1.WantColorB.WantValue = color;
			}

			ReInitCloth1 ();
		}
		if (clothesType == PSIClothesGeneral.CLOTHES_TYPE.HEAD) {
			if (type == 0) {
				this.Npc.NpcLookController.ClothesLookSlotH.WantColorR.WantValue = color;
			}
			if (type == 1) {
				this.Npc.NpcLookController.ClothesLookSlotH.WantColorG.WantValue = color;
			}
			if (type == 2) {
				this.Npc.NpcLookController.ClothesLookSlotH.WantColorB.WantValue = color;
			}

			ReInitClothH ();
		}
		if (clothesType == PSIClothesGeneral.CLOTHES_TYPE.SPECIAL) {
			if (type == 0) {
				this.Npc.NpcLookController.ClothesLookSlotS.WantColorR.WantValue = color;
			}
			if (type == 1) {
				this.Npc.NpcLookController.ClothesLookSlotS.WantColorG.WantValue = color;
			}
			if (type == 2) {
				this.Npc.NpcLookController.ClothesLookSlotS.WantColorB.WantValue = color;
			}

			ReInitClothS ();
		}
		if (clothesType == PSIClothesGeneral.CLOTHES_TYPE.HAIR) {
			if (type == 0) {
				this.Npc.NpcLookController.HairLookSlot.WantColorHair.WantValue = color;
			}
			ReInitClothHair ();
		}
		this.Npc.NpcLookController.NTStateUpateClient ();
	}

	/// <summary>
	/// Stores only the hair set ID and ignores the clothesType argument, then redisplays and syncs
	/// as the other callbacks do.
	/// </summary>
	void ActionItemSlotHair(PSIClothesGeneral.CLOTHES_TYPE clothesType, NpcHairSet npcHairSet){
		this.Npc.NpcLookController.HairLookSlot.WantIntID.WantValue = npcHairSet.ID;
		ReInitClothHair ();

		this.Npc.NpcLookController.NTStateUpateClient ();
	}

	/// <summary>
	/// Toggles the wanted IsC0Out flag and shows its inverse on the checkmark, matching what
	/// ReInitSlots displays.
	/// </summary>
	void ButtonActionIsC0Out(UIButtonCheckMark u){
		if (IS_MAINMENU) {
			ButtonActionIsC0OutMainMenu (u);
			return;
		}

		this.Npc.NpcLookController.WantBoolIsC0Out.WantValue = !this.Npc.NpcLookController.WantBoolIsC0Out.WantValue;
		u.SetOn (!this.Npc.NpcLookController.WantBoolIsC0Out.WantValue);
		this.Npc.NpcLookController.NTStateUpateClient ();
		AudioKeys.Play("aui_ui_click00");
	}

	/// <summary>
	/// Flips a static flag on NpcLookController, so it affects every controller and not just this
	/// Npc; this checkmark shows the flag directly, not inverted.
	/// </summary>
	void ButtonActionDevToolInstantSet(UIButtonCheckMark u){
		NpcLookController.DEVTOOL_INSTANTSET = !NpcLookController.DEVTOOL_INSTANTSET;
		u.SetOn (NpcLookController.DEVTOOL_INSTANTSET);
		AudioKeys.Play("aui_ui_checkbox00");
	}

	/// <summary>
	/// Does nothing when no change is pending. Otherwise it resets the wanted clothes, syncs and
	/// refreshes the tiles; TryReInit always passes here because it receives the bound Npc.
	/// </summary>
	public void ButtonActionClear(){
		if (!this.Npc.NpcLookController.IsToChange ()) {
			return;
		}
		this.Npc.NpcLookController.ResetClothes ();
		this.Npc.NpcLookController.NTStateUpateClient ();
		TryReInit (this.Npc);
		AudioKeys.Play("aui_ui_click00");
	}

	public void ButtonActionClose(){
		SetNull ();
		AudioKeys.Play("aui_ui_click00");
	}

	/// <summary>
	/// Only hides the panel. Npc and the main-menu infos stay assigned, so later TryReInit calls
	/// still match them.
	/// </summary>
	public void SetNull(){
		uiShiftHider.SetActive (false);
	}

	//MainMenu

	public void ReInitMainMenuAnimal(PetMainMenuInitInfo petInitInfo){

		// Animal mode skips positioning and the slot tiles; only the pet's color picker is shown.
		uiShiftHider.SetActive (true);

		this.PetMainMenuInitInfo = petInitInfo;
		ReInitSlotsMainMenuAnimal ();

		// Follows the live flow: the first opening clears IsFirstInit, and for pets the color
		// picker is the only view.
		if (this.UIClothChangeSelectPanelScript.IsFirstInit) {
			this.UIClothChangeSelectPanelScript.IsFirstInit = false;

			ReInitCloth0MainMenuAnimal ();
		}
	}

	/// <summary>
	/// Reference check against the bound pet info, as in TryReInit.
	/// </summary>
	public void TryReInitMainMenuAnimal(PetMainMenuInitInfo petInitInfo){
		if (this.PetMainMenuInitInfo != petInitInfo) {
			return;
		}
		ReInitSlotsMainMenuAnimal ();
	}

	public void ReInitSlotsMainMenuAnimal(){
		ReInitCloth0MainMenuAnimal();
	}

	/// <summary>
	/// Item and hair callbacks are null, so only the pet's three colors can be edited. The position
	/// is a fixed main-menu placement rather than UIManager.POSITION_NPCMENU_NORMAL.
	/// </summary>
	void ReInitCloth0MainMenuAnimal(){

		this.UIClothChangeSelectPanelScript.SetActions(null, null, ActionColorSlotMainMenuAnimal);
		this.UIClothChangeSelectPanelScript.ReInitAnimal (
			this.PetMainMenuInitInfo.ItemPet,
			this.PetMainMenuInitInfo.AnimalInitInfo.AnimalColorSetInitInfo.ColorR,
			this.PetMainMenuInitInfo.AnimalInitInfo.AnimalColorSetInitInfo.ColorG,
			this.PetMainMenuInitInfo.AnimalInitInfo.AnimalColorSetInitInfo.ColorB,
			this, new Vector3(80,-238,300));
	}

	/// <summary>
	/// Ignores clothesType and lets type pick the channel. After storing, it redraws the picker and
	/// rebuilds the pet's preview image and colonist-panel entry from the edited info.
	/// </summary>
	void ActionColorSlotMainMenuAnimal(PSIClothesGeneral.CLOTHES_TYPE clothesType, Color32 color, int type){
		if (type == 0) {
			this.PetMainMenuInitInfo.AnimalInitInfo.AnimalColorSetInitInfo.ColorR = color;
		}
		if (type == 1) {
			this.PetMainMenuInitInfo.AnimalInitInfo.AnimalColorSetInitInfo.ColorG = color;
		}
		if (type == 2) {
			this.PetMainMenuInitInfo.AnimalInitInfo.AnimalColorSetInitInfo.ColorB = color;
		}

		ReInitCloth0MainMenuAnimal ();

		NpcMainManager.CreateImageFromInitInfo(this.PetMainMenuInitInfo);
		MainManager.UIManager.UIMainPanelScript.UINewGamePanelScript.UINewGameColonistsPanelScript.ReInitSpecificPetInitInfo (this.PetMainMenuInitInfo);
	}

	/// <summary>
	/// Main-menu counterpart of ReInit without positioning or resizing; no ownership-based enabling
	/// is applied to the tiles in this mode.
	/// </summary>
	public void ReInitMainMenu(NpcMainMenuInitInfo npcInitInfo){

		uiShiftHider.SetActive (true);

		this.NpcMainMenuInitInfo = npcInitInfo;
		ReInitSlotsMainMenu ();

		if (this.UIClothChangeSelectPanelScript.IsFirstInit) {
			this.UIClothChangeSelectPanelScript.IsFirstInit = false;

			ReInitCloth0MainMenu ();
		}
	}

	/// <summary>
	/// Reference check against the bound init info; other infos are ignored.
	/// </summary>
	public void TryReInitMainMenu(NpcMainMenuInitInfo npcInitInfo){
		if (this.NpcMainMenuInitInfo != npcInitInfo) {
			return;
		}
		ReInitSlotsMainMenu ();
	}

	/// <summary>
	/// Fills the tiles from the init info. The hair set is resolved from NpcHairSetID and gender,
	/// and clothes come from the cached ItemClothes objects and their stored colors.
	/// </summary>
	void ReInitSlotsMainMenu(){

		//body slots
		uiClothesSlotHair.ReInit (NpcCustomizationManager.GetHairSetByID(this.NpcMainMenuInitInfo.NpcInitInfo.NpcHairSetID, this.NpcMainMenuInitInfo.NpcInitInfo.Gender),
			this.NpcMainMenuInitInfo.NpcInitInfo.ColorHeadHair,
			new Color32(60,60,60,255),
			new Color32(60,60,60,255));

		uiClothesSlotH.ReInit (this.NpcMainMenuInitInfo.ItemClothesH,
			this.NpcMainMenuInitInfo.NpcInitInfo.NpcClothesSetInitInfo.ColorHR,
			this.NpcMainMenuInitInfo.NpcInitInfo.NpcClothesSetInitInfo.ColorHG,
			this.NpcMainMenuInitInfo.NpcInitInfo.NpcClothesSetInitInfo.ColorHB);

		uiClothesSlotS.ReInit (this.NpcMainMenuInitInfo.ItemClothesS,
			this.NpcMainMenuInitInfo.NpcInitInfo.NpcClothesSetInitInfo.ColorSR,
			this.NpcMainMenuInitInfo.NpcInitInfo.NpcClothesSetInitInfo.ColorSG,
			this.NpcMainMenuInitInfo.NpcInitInfo.NpcClothesSetInitInfo.ColorSB);
		
		uiClothesSlot0.ReInit (this.NpcMainMenuInitInfo.ItemClothes0,
			this.NpcMainMenuInitInfo.NpcInitInfo.NpcClothesSetInitInfo.Color0R,
			this.NpcMainMenuInitInfo.NpcInitInfo.NpcClothesSetInitInfo.Color0G,
			this.NpcMainMenuInitInfo.NpcInitInfo.NpcClothesSetInitInfo.Color0B);
		
		uiClothesSlot1.ReInit (this.NpcMainMenuInitInfo.ItemClothes1,
			this.NpcMainMenuInitInfo.NpcInitInfo.NpcClothesSetInitInfo.Color1R,
			this.NpcMainMenuInitInfo.NpcInitInfo.NpcClothesSetInitInfo.Color1G,
			this.NpcMainMenuInitInfo.NpcInitInfo.NpcClothesSetInitInfo.Color1B);

		//misc button
		uiButtonCheckMarkIsC0Out.SetOn (!this.NpcMainMenuInitInfo.NpcInitInfo.NpcClothesSetInitInfo.IsC0Out);

		// Redraws the last category before highlighting, in the same order as the live flow.
		ReInitClothMainMenu ();
		SetClothSlotSelected ();
	}

	/// <summary>
	/// Same dispatch as ReInitCloth, using the main-menu variants.
	/// </summary>
	void ReInitClothMainMenu(){
		if (this.UIClothChangeSelectPanelScript.ClothesType == PSIClothesGeneral.CLOTHES_TYPE.SHIRT) {
			ReInitCloth0MainMenu ();
		}
		if (this.UIClothChangeSelectPanelScript.ClothesType == PSIClothesGeneral.CLOTHES_TYPE.COAT) {
			ReInitCloth1MainMenu ();
		}
		if (this.UIClothChangeSelectPanelScript.ClothesType == PSIClothesGeneral.CLOTHES_TYPE.HEAD) {
			ReInitClothHMainMenu ();
		}
		if (this.UIClothChangeSelectPanelScript.ClothesType == PSIClothesGeneral.CLOTHES_TYPE.SPECIAL) {
			ReInitClothSMainMenu ();
		}

		if (this.UIClothChangeSelectPanelScript.ClothesType == PSIClothesGeneral.CLOTHES_TYPE.HAIR) {
			ReInitClothHairMainMenu ();
		}
	}

	/// <summary>
	/// Hair is resolved again from the stored ID and gender on each call, and like live mode it has
	/// no color validation.
	/// </summary>
	void ReInitClothHairMainMenu(){

		this.UIClothChangeSelectPanelScript.SetActions(ActionItemSlotMainMenu, ActionItemSlotHairMainMenu, ActionColorSlotMainMenu);
		this.UIClothChangeSelectPanelScript.ReInitHair (NpcCustomizationManager.GetHairSetByID(this.NpcMainMenuInitInfo.NpcInitInfo.NpcHairSetID, this.NpcMainMenuInitInfo.NpcInitInfo.Gender),
			this.NpcMainMenuInitInfo.NpcInitInfo.Gender,
			PSIClothesGeneral.CLOTHES_TYPE.HAIR,
			this.NpcMainMenuInitInfo.NpcInitInfo.ColorHeadHair,
			new Color32(60,60,60,255),
			new Color32(60,60,60,255),
			this, UIManager.POSITION_NPCMENU_NORMAL);
		SetClothSlotSelected ();
	}

	/// <summary>
	/// Validation writes by ref straight into the init info's color fields, so the picker receives
	/// the corrected colors next; S, 0 and 1 below follow the same steps.
	/// </summary>
	void ReInitClothHMainMenu(){

		CheckAllWantColorsMainMenu (this.NpcMainMenuInitInfo.ItemClothesH, ref this.NpcMainMenuInitInfo.NpcInitInfo.NpcClothesSetInitInfo.ColorHR, ref this.NpcMainMenuInitInfo.NpcInitInfo.NpcClothesSetInitInfo.ColorHG, ref this.NpcMainMenuInitInfo.NpcInitInfo.NpcClothesSetInitInfo.ColorHB);
		this.UIClothChangeSelectPanelScript.SetActions(ActionItemSlotMainMenu, ActionItemSlotHairMainMenu, ActionColorSlotMainMenu);
		this.UIClothChangeSelectPanelScript.ReInit (this.NpcMainMenuInitInfo.ItemClothesH,
			PSIClothesGeneral.CLOTHES_TYPE.HEAD,
			this.NpcMainMenuInitInfo.NpcInitInfo.NpcClothesSetInitInfo.ColorHR,
			this.NpcMainMenuInitInfo.NpcInitInfo.NpcClothesSetInitInfo.ColorHG,
			this.NpcMainMenuInitInfo.NpcInitInfo.NpcClothesSetInitInfo.ColorHB,
			this, new Vector3(80,-238,300));
		SetClothSlotSelected ();
	}

	void ReInitClothSMainMenu(){

		CheckAllWantColorsMainMenu (this.NpcMainMenuInitInfo.ItemClothesS, ref this.NpcMainMenuInitInfo.NpcInitInfo.NpcClothesSetInitInfo.ColorSR, ref this.NpcMainMenuInitInfo.NpcInitInfo.NpcClothesSetInitInfo.ColorSG, ref this.NpcMainMenuInitInfo.NpcInitInfo.NpcClothesSetInitInfo.ColorSB);
		this.UIClothChangeSelectPanelScript.SetActions(ActionItemSlotMainMenu, ActionItemSlotHairMainMenu, ActionColorSlotMainMenu);
		this.UIClothChangeSelectPanelScript.ReInit (this.NpcMainMenuInitInfo.ItemClothesS,
			PSIClothesGeneral.CLOTHES_TYPE.SPECIAL,
			this.NpcMainMenuInitInfo.NpcInitInfo.NpcClothesSetInitInfo.ColorSR,
			this.NpcMainMenuInitInfo.NpcInitInfo.NpcClothesSetInitInfo.ColorSG,
			this.NpcMainMenuInitInfo.NpcInitInfo.NpcClothesSetInitInfo.ColorSB,
			this, new Vector3(80,-238,300));
		SetClothSlotSelected ();
	}

	void ReInitCloth0MainMenu(){

		CheckAllWantColorsMainMenu (this.NpcMainMenuInitInfo.ItemClothes0, ref this.NpcMainMenuInitInfo.NpcInitInfo.NpcClothesSetInitInfo.Color0R, ref this.NpcMainMenuInitInfo.NpcInitInfo.NpcClothesSetInitInfo.Color0G, ref this.NpcMainMenuInitInfo.NpcInitInfo.NpcClothesSetInitInfo.Color0B);
		this.UIClothChangeSelectPanelScript.SetActions(ActionItemSlotMainMenu, ActionItemSlotHairMainMenu, ActionColorSlotMainMenu);
		this.UIClothChangeSelectPanelScript.ReInit (this.NpcMainMenuInitInfo.ItemClothes0,
			PSIClothesGeneral.CLOTHES_TYPE.SHIRT,
			this.NpcMainMenuInitInfo.NpcInitInfo.NpcClothesSetInitInfo.Color0R,
			this.NpcMainMenuInitInfo.NpcInitInfo.NpcClothesSetInitInfo.Color0G,
			this.NpcMainMenuInitInfo.NpcInitInfo.NpcClothesSetInitInfo.Color0B,
			this, new Vector3(80,-238,300));
		SetClothSlotSelected ();
	}

	void ReInitCloth1MainMenu(){

		CheckAllWantColorsMainMenu (this.NpcMainMenuInitInfo.ItemClothes1, ref this.NpcMainMenuInitInfo.NpcInitInfo.NpcClothesSetInitInfo.Color1R, ref this.NpcMainMenuInitInfo.NpcInitInfo.NpcClothesSetInitInfo.Color1G, ref this.NpcMainMenuInitInfo.NpcInitInfo.NpcClothesSetInitInfo.Color1B);
		this.UIClothChangeSelectPanelScript.SetActions(ActionItemSlotMainMenu, ActionItemSlotHairMainMenu, ActionColorSlotMainMenu);
		this.UIClothChangeSelectPanelScript.ReInit (this.NpcMainMenuInitInfo.ItemClothes1,
			PSIClothesGeneral.CLOTHES_TYPE.COAT,
			this.NpcMainMenuInitInfo.NpcInitInfo.NpcClothesSetInitInfo.Color1R,
			this.NpcMainMenuInitInfo.NpcInitInfo.NpcClothesSetInitInfo.Color1G,
			this.NpcMainMenuInitInfo.NpcInitInfo.NpcClothesSetInitInfo.Color1B,
			this, new Vector3(80,-238,300));
		SetClothSlotSelected ();
	}

	/// <summary>
	/// Same correction as CheckAllWantColors, applied to plain Color32 fields by ref. Channels at
	/// or beyond ColorsCount are skipped here and keep their stored color rather than being reset.
	/// Example: with ColorsCount 1 and an R not in its set, R becomes the preferred color and G and
	/// B are left untouched.
	/// </summary>
	bool CheckAllWantColorsMainMenu(ItemClothes ic, ref Color32 colorR, ref Color32 colorG, ref Color32 colorB){
		if (ic == null) {
			return false;
		}

		bool changedR = false;
		bool changedG = false;
		bool changedB = false;

		for (int i = 0; i < ic.PSIClothesGeneral.ColorKeys.Count; i++) {
			//check count
			if (i >= ic.PSIClothesGeneral.ColorsCount) {
				continue;
			}
			NpcColorSet npcColorSet = NpcCustomizationManager.GetNpcColorSetByKey (ic.PSIClothesGeneral.ColorKeys[i]);
			if (i == 0) {
				bool isFine = ContainsColor (npcColorSet.Colors, colorR);
				if (!isFine) {
					changedR = true;
					colorR = npcColorSet.Colors[GetPreferedIndex(ic, npcColorSet, i)];
				}
			}
			if (i == 1) {
				bool isFine = ContainsColor (npcColorSet.Colors, colorG);
				if (!isFine) {
					changedG = true;
					colorG = npcColorSet.Colors[GetPreferedIndex(ic, npcColorSet, i)];
				}
			}
			if (i == 2) {
				bool isFine = ContainsColor (npcColorSet.Colors, colorB);
				if (!isFine) {
					changedB = true;
					colorB = npcColorSet.Colors[GetPreferedIndex(ic, npcColorSet, i)];
				}
			}
		}

		bool confirmChange = changedR || changedG || changedB;
		return confirmChange;
	}

	/// <summary>
	/// Keeps the saved item ID and the cached item object in step, using -1 as the ID for no item.
	/// The per-category redraw then corrects colors for the new item before the preview is rebuilt.
	/// </summary>
	void ActionItemSlotMainMenu(PSIClothesGeneral.CLOTHES_TYPE clothesType, ItemClothes item){
		if (clothesType == PSIClothesGeneral.CLOTHES_TYPE.SHIRT) {
			this.NpcMainMenuInitInfo.NpcInitInfo.NpcClothesSetInitInfo.ItemID0 = item == null ? -1 : item.PSIItem.ID;
			this.NpcMainMenuInitInfo.ItemClothes0 = item;
			ReInitCloth0MainMenu();
		}
		if (clothesType == PSIClothesGeneral.CLOTHES_TYPE.COAT) {
			this.NpcMainMenuInitInfo.NpcInitInfo.NpcClothesSetInitInfo.ItemID1 = item == null ? -1 : item.PSIItem.ID;
			this.NpcMainMenuInitInfo.ItemClothes1 = item;
			ReInitCloth1MainMenu();
		}
		if (clothesType == PSIClothesGeneral.CLOTHES_TYPE.HEAD) {
			this.NpcMainMenuInitInfo.NpcInitInfo.NpcClothesSetInitInfo.ItemIDH = item == null ? -1 : item.PSIItem.ID;
			this.NpcMainMenuInitInfo.ItemClothesH = item;
			ReInitClothHMainMenu();
		}
		if (clothesType == PSIClothesGeneral.CLOTHES_TYPE.SPECIAL) {
			this.NpcMainMenuInitInfo.NpcInitInfo.NpcClothesSetInitInfo.ItemIDS = item == null ? -1 : item.PSIItem.ID;
			this.NpcMainMenuInitInfo.ItemClothesS = item;
			ReInitClothSMainMenu();
		}
			
		// Runs on every call, so the preview and the colonist entry include any color corrections
		// made by the redraw.
		NpcMainManager.CreateImageFromInitInfo(this.NpcMainMenuInitInfo);
		MainManager.UIManager.UIMainPanelScript.UINewGamePanelScript.UINewGameColonistsPanelScript.ReInitSpecificNpcInitInfo (this.NpcMainMenuInitInfo);
	}

	/// <summary>
	/// Same channel mapping as ActionColorSlot, writing into NpcClothesSetInitInfo fields; the hair
	/// color lives on NpcInitInfo instead.
	/// </summary>
	void ActionColorSlotMainMenu(PSIClothesGeneral.CLOTHES_TYPE clothesType, Color32 color, int type){
		if (clothesType == PSIClothesGeneral.CLOTHES_TYPE.SHIRT) {
			if (type == 0) {
				this.NpcMainMenuInitInfo.NpcInitInfo.NpcClothesSetInitInfo.Color0R = color;
			}
			if (type == 1) {
				this.NpcMainMenuInitInfo.NpcInitInfo.NpcClothesSetInitInfo.Color0G = color;
			}
			if (type == 2) {
				this.NpcMainMenuInitInfo.NpcInitInfo.NpcClothesSetInitInfo.Color0B = color;
			}

			ReInitCloth0MainMenu ();
		}
		if (clothesType == PSIClothesGeneral.CLOTHES_TYPE.COAT) {
			if (type == 0) {
				this.NpcMainMenuInitInfo.NpcInitInfo.NpcClothesSetInitInfo.Color1R = color;
			}
			if (type == 1) {
				this.NpcMainMenuInitInfo.NpcInitInfo.NpcClothesSetInitInfo.Color1G = color;
			}
			if (type == 2) {
				this.NpcMainMenuInitInfo.NpcInitInfo.NpcClothesSetInitInfo.Color1B = color;
			}

			ReInitCloth1MainMenu ();
		}
		if (clothesType == PSIClothesGeneral.CLOTHES_TYPE.HEAD) {
			if (type == 0) {
				this.NpcMainMenuInitInfo.NpcInitInfo.NpcClothesSetInitInfo.ColorHR = color;
			}
			if (type == 1) {
				this.NpcMainMenuInitInfo.NpcInitInfo.NpcClothesSetInitInfo.ColorHG = color;
			}
			if (type == 2) {
				this.NpcMainMenuInitInfo.NpcInitInfo.NpcClothesSetInitInfo.ColorHB = color;
			}

			ReInitClothHMainMenu ();
		}
		if (clothesType == PSIClothesGeneral.CLOTHES_TYPE.SPECIAL) {
			if (type == 0) {
				this.NpcMainMenuInitInfo.NpcInitInfo.NpcClothesSetInitInfo.ColorSR = color;
			}
			if (type == 1) {
				this.NpcMainMenuInitInfo.NpcInitInfo.NpcClothesSetInitInfo.ColorSG = color;
			}
			if (type == 2) {
				this.NpcMainMenuInitInfo.NpcInitInfo.NpcClothesSetInitInfo.ColorSB = color;
			}

			ReInitClothSMainMenu ();
		}
		if (clothesType == PSIClothesGeneral.CLOTHES_TYPE.HAIR) {
			if (type == 0) {
				this.NpcMainMenuInitInfo.NpcInitInfo.ColorHeadHair = color;
			}
			ReInitClothHairMainMenu ();
		}
		NpcMainManager.CreateImageFromInitInfo(this.NpcMainMenuInitInfo);
		MainManager.UIManager.UIMainPanelScript.UINewGamePanelScript.UINewGameColonistsPanelScript.ReInitSpecificNpcInitInfo (this.NpcMainMenuInitInfo);
	}

	/// <summary>
	/// Stores only the ID; the hair set is resolved again from ID and gender on each redraw.
	/// </summary>
	void ActionItemSlotHairMainMenu(PSIClothesGeneral.CLOTHES_TYPE clothesType, NpcHairSet npcHairSet){
		this.NpcMainMenuInitInfo.NpcInitInfo.NpcHairSetID = npcHairSet.ID;
		ReInitClothHairMainMenu ();

		NpcMainManager.CreateImageFromInitInfo(this.NpcMainMenuInitInfo);
		MainManager.UIManager.UIMainPanelScript.UINewGamePanelScript.UINewGameColonistsPanelScript.ReInitSpecificNpcInitInfo (this.NpcMainMenuInitInfo);
	}

	/// <summary>
	/// Toggles IsC0Out on the init info and shows its inverse on the checkmark, as live mode does,
	/// then refreshes the preview and the colonist entry.
	/// </summary>
	void ButtonActionIsC0OutMainMenu(UIButtonCheckMark u){
		this.NpcMainMenuInitInfo.NpcInitInfo.NpcClothesSetInitInfo.IsC0Out = !this.NpcMainMenuInitInfo.NpcInitInfo.NpcClothesSetInitInfo.IsC0Out;
		u.SetOn (!this.NpcMainMenuInitInfo.NpcInitInfo.NpcClothesSetInitInfo.IsC0Out);

		NpcMainManager.CreateImageFromInitInfo(this.NpcMainMenuInitInfo);
		MainManager.UIManager.UIMainPanelScript.UINewGamePanelScript.UINewGameColonistsPanelScript.ReInitSpecificNpcInitInfo (this.NpcMainMenuInitInfo);
		AudioKeys.Play("aui_ui_click00");
	}
}
