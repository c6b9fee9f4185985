/*
 * One clickable cell in a skill's attribute grid. ReInit places the cell from the attribute's grid
 * position and colors it by state: set, unavailable or available. Update re-checks each frame
 * whether the detail panel is open on this same attribute and shows the selection frame if so. A
 * click opens that detail panel through the skill info panel.
 */
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using TMPro;
 using UnityEngine.EventSystems;
	public class UINpcSkillInfoAttrSlotPanelScript : MonoBehaviour, IPointerClickHandler, IPointerEnterHandler , IPointerExitHandler 
	{
		[SerializeField]
		private RectTransform rectTransform;
		[SerializeField]
		private Image imageBack;
		[SerializeField]
		private Image imageSkill;
		[SerializeField]
		private Image imageSelected;
		[SerializeField]
		private Image imageSet; 		 
		[SerializeField]
		private TextMeshProUGUI textPoints;
		private NpcAttributeController.NpcSkill npcSkill;
		private NpcSkillInfoAttribute npcSkillInfoAttribute;

		public void ReInit(NpcAttributeController.NpcSkill npcSkill, NpcSkillInfoAttribute npcSkillInfoAttribute)
		{
			this.npcSkill = npcSkill;
			this.npcSkillInfoAttribute = npcSkillInfoAttribute;
			// Cells are 65 units apart, offset by 9 across and -80 down. For example, Position
			// (2,1) gives (9+130, -80-65) = (139, -145).
			Vector2 gridPosition = new Vector2(9 + (65 * npcSkillInfoAttribute.Position.x), -80 + (-65 * npcSkillInfoAttribute.Position.y));

			this.rectTransform.anchoredPosition = gridPosition;

			this.ReInit();
		}

		private void ReInit()
		{
			this.textPoints.text = this.npcSkillInfoAttribute.RequiredPoints + "";
			bool hasSkillAttribute = this.npcSkill.IsSkillAtributeActive(this.npcSkillInfoAttribute.ID);
			bool isValidPoints = this.npcSkill.IsSkillAttributeValidPoints(this.npcSkillInfoAttribute.ID);
			bool isValidRequiredAttr = this.npcSkill.IsSkillAttributeValidRequiredAttributes(this.npcSkillInfoAttribute.ID);

			// A set attribute shows the set image instead of its cost. An attribute missing points
			// or required attributes shows the invalid sprite with a grey cost. Any other
			// attribute uses the normal colors.
			if(hasSkillAttribute){
				this.imageSkill.sprite = this.npcSkillInfoAttribute.SpriteValid;
				this.imageBack.color = MainManager.Constants.COLOR_NPC_SKILLSLOT_BACK_DISABLED;
				this.imageSet.enabled = true;
				this.textPoints.enabled = false;
			}else if(isValidRequiredAttr == false || isValidPoints == false){
				this.imageSkill.sprite = this.npcSkillInfoAttribute.SpriteInValid;
				this.imageBack.color = MainManager.Constants.COLOR_NPC_SKILLSLOT_BACK_DISABLED;
				this.imageSet.enabled = false;
				this.textPoints.enabled = true;
				this.textPoints.color = Color.grey;
			}else{
				this.imageSkill.sprite = this.npcSkillInfoAttribute.SpriteValid;
				this.imageBack.color = MainManager.Constants.COLOR_NPC_SKILLSLOT_BACK_NORMAL;
				this.imageSet.enabled = false;
				this.textPoints.enabled = true;
				this.textPoints.color = Color.white;
			}
			this.UpdateSelected();
		}

		private void UpdateSelected()
		{
			// Compares with == against the detail panel's current attribute, so only the cell
			// holding that same attribute is highlighted, and only while the panel is active.
			if(MainManager.UIManager.UINpcSkillInfoPanelScript.UINpcSkillInfoAttrPanelScript.IsActive()&& MainManager.UIManager.UINpcSkillInfoPanelScript.UINpcSkillInfoAttrPanelScript.npcSkillInfoAttribute == this.npcSkillInfoAttribute)
			{
				this.imageSelected.enabled = true;
				if(this.npcSkill.IsSkillAtributeActive(this.npcSkillInfoAttribute.ID))
				{
					this.imageSelected.color = MainManager.Constants.COLOR_NPC_SKILLSLOT_SELECTED_NORMAL;
				}else{
					this.imageSelected.color = MainManager.Constants.COLOR_NPC_SKILLSLOT_SELECTED_NORMAL;
				}
			}else{
				this.imageSelected.enabled = false;
			}
		}

		/// <summary>
		/// Only the selection is refreshed every frame; the state colors change only when ReInit is
		/// called again.
		/// </summary>
		void Update()
		{
			UpdateSelected();
		}


		#region public void OnPointerClick  
		/// <summary>
		/// Opens the detail panel for this cell's attribute.
		/// </summary>
		public void OnPointerClick(PointerEventData eventData) { 			
			MainManager.UIManager.UINpcSkillInfoPanelScript.ButtonActionSkillAttributeOpen(this.npcSkillInfoAttribute);
		}

		public void OnPointerEnter(PointerEventData eventData)
		{
		}

		public void OnPointerExit(PointerEventData eventData)
		{
		}

		#endregion

	
	}

