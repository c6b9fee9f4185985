/*
 * Shows the detail view of one skill attribute for an NPC: its sprite, cost, name, description
 * with one line per attribute effect, and a button that requests setting the attribute. ReInit
 * with arguments stores the NPC, skill and attribute and shows the panel. The parameterless ReInit
 * redraws from those stored fields and needs them set first. The isActive flag mirrors the panel's
 * visibility, and slot panels read IsActive and npcSkillInfoAttribute every frame to highlight the
 * matching slot.
 */
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using TMPro;
	public class UINpcSkillInfoAttrPanelScript : MonoBehaviour {

		[SerializeField]
		private Image imageSkill;
		[SerializeField]
		private TextMeshProUGUI textTitle;
		[SerializeField]
		private TextMeshProUGUI textPoints;
		[SerializeField]
		private TextMeshProUGUI textInfo;
		[SerializeField]
		private UIMainSelectButtonPanelScript uiSelectButtonSet;
		[SerializeField]
		private Image imageSet;
		private bool isActive = false;
		private Npc npc;
		private NpcAttributeController.NpcSkill npcSkill;
		/// <summary>
		/// Public so that slot panels can compare it with their own attribute.
		/// </summary>
		public NpcSkillInfoAttribute npcSkillInfoAttribute;


		public void ReInit(Npc npc,NpcAttributeController.NpcSkill npcSkill,NpcSkillInfoAttribute npcSkillInfoAttribute)
		{
			this.npc = npc;
			this.npcSkill = npcSkill;
			this.npcSkillInfoAttribute = npcSkillInfoAttribute;
			// isActive avoids calling SetActive again when the panel is already shown.
			if(!this.isActive){
				this.isActive = true;
				this.gameObject.SetActive(true);
			}
			this.ReInit();
		}		
		public void ReInit()
		{
			this.imageSkill.sprite = this.npcSkillInfoAttribute.SpriteValid;
			this.textPoints.text = this.npcSkillInfoAttribute.RequiredPoints + "";
			this.textTitle.text = this.npcSkillInfoAttribute.Name;
			string msg = this.npcSkillInfoAttribute.Description + "\n\n";
			foreach(NpcAttributeInfo npcAttributeInfo  in this.npcSkillInfoAttribute.NpcAttributeInfos){
				msg = msg + NpcAttributeManager.GetMsgOfNpcAttributeInfo(npcAttributeInfo) + "\n";
			}
			this.textInfo.text = msg;

			bool hasSkillAttribute = this.npcSkill.IsSkillAtributeActive(this.npcSkillInfoAttribute.ID);
			bool valid = true;

			bool isValidRequiredWFSV = this.npc.NpcAttributeController.IS_WFSV();
			bool isValidPoints = this.npcSkill.IsSkillAttributeValidPoints(this.npcSkillInfoAttribute.ID);
			bool isValidRequiredAttr = this.npcSkill.IsSkillAttributeValidRequiredAttributes(this.npcSkillInfoAttribute.ID);

			textPoints.color = Color.white;
			// An attribute that is already set is never shown as unavailable. The red check runs
			// after the green one, so when both points and required attributes fail, the red
			// message replaces the cost text.
			if(isValidPoints == false && hasSkillAttribute == false){
				this.imageSkill.sprite = this.npcSkillInfoAttribute.SpriteInValid;
				this.textPoints.color = MainManager.Constants.COLOR_TEXT_GENERAL_GREEN;
				valid = false;
			}
			if(isValidRequiredAttr == false && hasSkillAttribute == false){
				this.imageSkill.sprite = this.npcSkillInfoAttribute.SpriteInValid;
				this.textPoints.color = MainManager.Constants.COLOR_TEXT_GENERAL_RED;
				this.textPoints.text = LanguageManager.GetEntry("ui_skills_invalid_previour_required_attr");
				valid = false;
			}
			
			// Button state is reset to shown and enabled before the branches, because the panel is
			// reused between attributes.
			this.uiSelectButtonSet.gameObject.SetActive(true);
			this.imageSet.gameObject.SetActive(false);
			this.uiSelectButtonSet.SetEnabled(true);
			this.uiSelectButtonSet.SetIsDisabledSelected(false);
			if(hasSkillAttribute){
				this.uiSelectButtonSet.gameObject.SetActive(false);
				this.imageSet.gameObject.SetActive(true);
			}else
			{
				// When IS_WFSV is true, the button is disabled under its own label, whether or not
				// the attribute would otherwise be valid.
				if(isValidRequiredWFSV){
					this.uiSelectButtonSet.SetEnabled(false);
					this.uiSelectButtonSet.SetKey("ui_ISWFSV");
				}else
				{
					if(valid == false){
						this.uiSelectButtonSet.SetEnabled(false);
					}
					this.uiSelectButtonSet.SetKey("ui_skills_set_attribute");
				}
			}

		}


		/// <summary>
		/// Passes the NPC, the skill type and the attribute ID to NpcAttributeManager; the panel
		/// itself is not redrawn here.
		/// </summary>
		public void ButtonActionSet()
		{
			/*
			NT
			*/
			NpcAttributeManager.NTSendNpcSkillAttributeSetClient(this.npc,this.npcSkill.SkillType ,this.npcSkillInfoAttribute.ID);
		}


		public void ButtonActionClose()
		{
			this.SetNull();
		}

		public void SetNull()
		{
			if(this.isActive){
				this.isActive = false;
				this.gameObject.SetActive(false);
			}
		}

		public bool IsActive()
		{
			return this.isActive;
		}
	}

