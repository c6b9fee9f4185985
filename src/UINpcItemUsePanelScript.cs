/*
 * Fills a three-slot equipment panel for an NPC from its NpcItemUseController: slot 0 shows the
 * weapon, slot 1 shows a block item, ammo or a ranged weapon's second-slot sprite, and slot 2
 * shows body armor, each with its own quality text. ReInit first resets the backgrounds and texts,
 * then fills each slot in turn, then hands over to TrySetUpTraitIcons. TrySetUpTraitIcons decides
 * whether the NPC's combat traits fit the equipped weapon. For a pacifist NPC, every slot and
 * trait image is hidden instead.
 */
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using TMPro;

	public class UINpcItemUsePanelScript : MonoBehaviour {

		/// <summary>
		/// Each of the three slots has four parts: an item image, a background image shown while
		/// the slot is empty, a count text and a quality text. The number in each field name is the
		/// slot index.
		/// </summary>
		[SerializeField]
		public Image imageItemSlot0;
		[SerializeField]
		public Image imageItemSlot0Back;
		[SerializeField]
		public TextMeshProUGUI textItemUnit0;
		[SerializeField]
		public TextMeshProUGUI textItemUnit0Quality;
		[SerializeField]
		public Image imageItemSlot1;
		[SerializeField]
		public Image imageItemSlot1Back;
		[SerializeField]
		public TextMeshProUGUI textItemUnit1;
		[SerializeField]
		public TextMeshProUGUI textItemUnit1Quality;
		[SerializeField]
		public Image imageItemSlot2;
		[SerializeField]
		public Image imageItemSlot2Back;
		[SerializeField]
		public TextMeshProUGUI textItemUnit2;
		[SerializeField]
		public TextMeshProUGUI textItemUnit2Quality;

		/// <summary>
		/// The three single-kind trait icons are shown by activating their GameObjects, while
		/// imageRightTraitWeapon is shown by enabling its Image and setting its color.
		/// </summary>
		[SerializeField]
		public Image imageTraitMelee;
		[SerializeField]
		public Image imageTraitRange;
		[SerializeField]
		public Image imageTraitFire;
		[SerializeField]
		public Image imageRightTraitWeapon;

		public void ReInit(NpcItemUseController npcItemUseController){
			
			// Pacifist NPCs get no equipment view: every slot, background, text and trait image is
			// disabled, and the method returns before TrySetUpTraitIcons. The trait images
			// therefore stay disabled until a later non-pacifist call re-enables them there. A
			// null controller skips this branch.
			if(npcItemUseController != null && npcItemUseController.Npc.NpcAttributeController.HasTrait(NpcTraitManager.TRAIT_TYPE.PACIFIST)){
				if(this.imageItemSlot0Back != null){
					this.imageItemSlot0Back.enabled = false;
				}
				if(this.imageItemSlot1Back != null){
					this.imageItemSlot1Back.enabled = false;
				}
				if(this.imageItemSlot2Back != null){
					this.imageItemSlot2Back.enabled = false;
				}

				if(this.imageItemSlot0 != null){
					this.imageItemSlot0.enabled = false;
				}
				if(this.imageItemSlot1 != null){
					this.imageItemSlot1.enabled = false;
				}
				if(this.imageItemSlot2 != null){
					this.imageItemSlot2.enabled = false;
				}

				if(this.textItemUnit0 != null){
					this.textItemUnit0.enabled = false;
				}
				if(this.textItemUnit1 != null){
					this.textItemUnit1.enabled = false;
				}
				if(this.textItemUnit2 != null){
					this.textItemUnit2.enabled = false;
				}

				if(this.imageRightTraitWeapon  != null){
					this.imageRightTraitWeapon.enabled = false;
				}

				if(this.imageTraitRange  != null){
					this.imageTraitRange.enabled = false;
				}

				if(this.imageTraitMelee  != null){
					this.imageTraitMelee.enabled = false;
				}

				if(this.imageTraitFire  != null){
					this.imageTraitFire.enabled = false;
				}

				if(this.textItemUnit0Quality != null){
					this.textItemUnit0Quality.enabled = false;
				}
				if(this.textItemUnit1Quality != null){
					this.textItemUnit1Quality.enabled = false;
				}
				if(this.textItemUnit2Quality != null){
					this.textItemUnit2Quality.enabled = false;
				}
				return;
			}

			// Default state before filling: all backgrounds visible, all count and quality texts
			// hidden. Each slot below that finds an item hides its background again, so a
			// background stays visible only on an empty slot.
			if(this.imageItemSlot0Back != null){
				this.imageItemSlot0Back.enabled = true;
			}
			if(this.imageItemSlot1Back != null){
				this.imageItemSlot1Back.enabled = true;
			}
			if(this.imageItemSlot2Back != null){
				this.imageItemSlot2Back.enabled = true;
			}

			if(this.textItemUnit0 != null){
				this.textItemUnit0.enabled = false;
			}
			if(this.textItemUnit1 != null){
				this.textItemUnit1.enabled = false;
			}
			if(this.textItemUnit2 != null){
				this.textItemUnit2.enabled = false;
			}

			if(this.textItemUnit0Quality != null){
				this.textItemUnit0Quality.enabled = false;
			}
			if(this.textItemUnit1Quality != null){
				this.textItemUnit1Quality.enabled = false;
			}
			if(this.textItemUnit2Quality != null){
				this.textItemUnit2Quality.enabled = false;
			}
			// The slot 0 and slot 1 images are written here without a null check, unlike slot 2,
			// so both must be assigned whenever the NPC is not a pacifist.
			if(npcItemUseController != null && !npcItemUseController.ItemUnitWeapon.IsNull()){
				this.imageItemSlot0.enabled = true;
				this.imageItemSlot0.sprite = npcItemUseController.ItemUnitWeapon.Item.PSIItem.ItemSprite;

				if(this.imageItemSlot0Back != null){
					this.imageItemSlot0Back.enabled = false;
				}
				if(this.textItemUnit0Quality != null){
					ItemQualityManager.CreateQualityLevelStringForTextNo0(textItemUnit0Quality,npcItemUseController.ItemUnitWeapon);
				}
			}else{
				this.imageItemSlot0.enabled = false;
			}

			if(npcItemUseController != null && !npcItemUseController.ItemUnitWeaponBlock.IsNull()){
				this.imageItemSlot1.enabled = true;
				this.imageItemSlot1.sprite = npcItemUseController.ItemUnitWeaponBlock.Item.PSIItem.ItemSprite;

				if(this.imageItemSlot1Back != null){
					this.imageItemSlot1Back.enabled = false;
				}
				if(this.textItemUnit1Quality != null){
					ItemQualityManager.CreateQualityLevelStringForTextNo0(textItemUnit1Quality,npcItemUseController.ItemUnitWeaponBlock);
				}
			}else if(npcItemUseController != null && npcItemUseController.AmmoUseController.IsNull() == false){
				this.imageItemSlot1.enabled = true;
				this.imageItemSlot1.sprite = npcItemUseController.AmmoUseController.GetSprite();
				if(this.imageItemSlot1Back != null){
					this.imageItemSlot1Back.enabled = false;
				}
				if(this.textItemUnit1 != null){
					this.textItemUnit1.enabled = true;
					this.textItemUnit1.text = npcItemUseController.AmmoUseController.GetCountAsStringAmmoSync();
				}
			}else{
				this.imageItemSlot1.enabled = false;
			}

			// The three ranged-weapon checks run after the block/ammo choice and overwrite the
			// slot 1 sprite. For a bow, gun or throwing weapon, slot 1 therefore shows the
			// weapon's own second-slot sprite, even if ammo was set above.
			if(npcItemUseController != null && !npcItemUseController.ItemUnitWeapon.IsNull() && (object)npcItemUseController.ItemUnitWeapon.Item is ItemWeaponRangeBow){
				this.imageItemSlot1.enabled = true;
				this.imageItemSlot1.sprite = ((ItemWeaponRangeBow)(object) npcItemUseController.ItemUnitWeapon.Item).PSIWeaponBowInfo.SpriteSecondSlot;
				if(this.imageItemSlot1Back != null){
					this.imageItemSlot1Back.enabled = false;
				}
			}
			if(npcItemUseController != null && !npcItemUseController.ItemUnitWeapon.IsNull() && (object)npcItemUseController.ItemUnitWeapon.Item is ItemWeaponRangeGun){
				this.imageItemSlot1.enabled = true;
				this.imageItemSlot1.sprite = ((ItemWeaponRangeGun)(object) npcItemUseController.ItemUnitWeapon.Item).PSIWeaponGunInfo.SpriteSecondSlot;
				if(this.imageItemSlot1Back != null){
					this.imageItemSlot1Back.enabled = false;
				}
			}
			// For a throwing weapon, the count shown is the stack size of the weapon unit itself,
			// replacing any ammo count written above.
			if(npcItemUseController != null && !npcItemUseController.ItemUnitWeapon.IsNull() && (object)npcItemUseController.ItemUnitWeapon.Item is ItemWeaponRangeThrow){
				this.imageItemSlot1.enabled = true;
				this.imageItemSlot1.sprite = ((ItemWeaponRangeThrow)(object) npcItemUseController.ItemUnitWeapon.Item).PSIWeaponThrowInfo.SpriteSecondSlot;
				if(this.imageItemSlot1Back != null){
					this.imageItemSlot1Back.enabled = false;
				}
				if(this.textItemUnit1 != null){
					this.textItemUnit1.enabled = true;
					this.textItemUnit1.text = npcItemUseController.ItemUnitWeapon.Count.ToString();
				}
			}


			// Every slot 2 component is null-checked, so slot 2 may be left unassigned.
			if(npcItemUseController != null && !npcItemUseController.ItemUnitBodyArmor.IsNull()){
				if(this.imageItemSlot2 != null){
					this.imageItemSlot2.enabled = true;
				}
				if(this.imageItemSlot2 != null){
					this.imageItemSlot2.sprite = npcItemUseController.ItemUnitBodyArmor.Item.PSIItem.ItemSprite;
				}
				if(this.imageItemSlot2Back != null){
					this.imageItemSlot2Back.enabled = false;
				}
				if(this.textItemUnit2Quality != null){
					ItemQualityManager.CreateQualityLevelStringForTextNo0(textItemUnit2Quality,npcItemUseController.ItemUnitBodyArmor);
				}
			}else{
				if(this.imageItemSlot2 != null){
					this.imageItemSlot2.enabled = false;
				}
			}
			// Also runs for a null controller, where it only clears the trait icons and stops.
			TrySetUpTraitIcons(npcItemUseController);
		}

		/// <summary>
		/// Chooses one of two displays. The first is a single weapon-trait marker, yellow when a
		/// trait fits the equipped attack kind and grey when it does not. The second, used if no
		/// marker rule fires, shows a separate melee, range or fire icon for each trait kind the
		/// NPC has.
		/// </summary>
		private void TrySetUpTraitIcons(NpcItemUseController npcItemUseController)
		{
			//Clear
			if(this.imageTraitMelee == null || this.imageTraitRange == null ||this.imageTraitFire == null ||this.imageRightTraitWeapon == null){
				return;
			}
			this.imageTraitMelee.gameObject.SetActive(false);
			this.imageTraitRange.gameObject.SetActive(false);
			this.imageTraitFire.gameObject.SetActive(false);
			// Icon visibility is driven by GameObject activity, so the Image components are
			// re-enabled here, undoing the pacifist branch of ReInit.
			this.imageTraitMelee.enabled = true;
			this.imageTraitRange.enabled = true;
			this.imageTraitFire.enabled = true;
			this.imageRightTraitWeapon.enabled = false;
			if(npcItemUseController == null){
				return;
			}

			bool hasMelee = false;
			bool hasRange = false;
			bool hasFire = false;

			// Melee and range count only when the combat controller is in that mode and a weapon
			// is equipped. Fire depends only on IsFireDealingWeaponEquiped.
			bool allowMelee = npcItemUseController.Npc.CreatureCombatController.IsMeleeAttack() && !npcItemUseController.ItemUnitWeapon.IsNull();
			bool allowRange = npcItemUseController.Npc.CreatureCombatController.IsRangeAttack() && !npcItemUseController.ItemUnitWeapon.IsNull();
			bool allowFire = npcItemUseController.IsFireDealingWeaponEquiped();
			// Each flag becomes true if any trait carries the matching AI influence, and several
			// flags can be true at once.
			foreach(NpcTraitInfo npcTraitInfo in npcItemUseController.Npc.NpcAttributeController.NpcTraitInfos){
				if(npcTraitInfo.IsValueInfluencedByAIMelee){
					hasMelee = true;
				}
				if(npcTraitInfo.IsValueInfluencedByAIRange){
					hasRange = true;
				}
				if(npcTraitInfo.IsValueInfluencedByAIFire){
					hasFire = true;
				}
			}

			// Yellow
			if(hasMelee && allowMelee){
				this.imageRightTraitWeapon.enabled = true;
				this.imageRightTraitWeapon.color = MainManager.Constants.COLOR_TRAIT_YELLOW;
				return;
			}
			if(hasFire && allowFire){
				this.imageRightTraitWeapon.enabled = true;
				this.imageRightTraitWeapon.color = MainManager.Constants.COLOR_TRAIT_YELLOW;
				return;
			}
			// A range trait also counts as fitting a fire weapon.
			if(hasRange){
				if(allowRange || allowFire){
					this.imageRightTraitWeapon.enabled = true;
					this.imageRightTraitWeapon.color = MainManager.Constants.COLOR_TRAIT_YELLOW;
					return;
				}
			}
			// Grey
			if(hasMelee){
				if(allowRange || allowFire){
					this.imageRightTraitWeapon.enabled = true;
					this.imageRightTraitWeapon.color = MainManager.Constants.COLOR_TRAIT_GREY;
					return;
				}
			}
			if(hasRange && allowMelee){
				this.imageRightTraitWeapon.enabled = true;
				this.imageRightTraitWeapon.color = MainManager.Constants.COLOR_TRAIT_GREY;
				return;
			}
			if(hasFire && allowMelee){
				this.imageRightTraitWeapon.enabled = true;
				this.imageRightTraitWeapon.color = MainManager.Constants.COLOR_TRAIT_GREY;
				return;
			}
			// Reached when no marker rule fires. Examples: a fire trait with allowRange true but
			// allowFire and allowMelee false, or traits with no usable attack kind. Each trait
			// kind then gets its own icon, and an NPC with no such traits shows none.
			if(hasMelee){
				this.imageTraitMelee.gameObject.SetActive(true);
			}			
			if(hasRange){
				this.imageTraitRange.gameObject.SetActive(true);
			}
			if(hasFire){
				this.imageTraitFire.gameObject.SetActive(true);
			}
		}
	}
