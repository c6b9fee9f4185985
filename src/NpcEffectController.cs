/*
 * Runs an NPC's repeating work effect: the held tools, tool animations, sounds, impact effects and
 * blood. A Play overload sets Type, the repeat timer and tool data, and most of them spawn the
 * tool objects. Each call to UpdateCreatureEffectController ticks the timer. It fires the tool
 * action animation animPreOffset seconds before the timer expires, then plays audio and the
 * per-type effect when it expires. Stop destroys the tools and clears the state. Save and Load
 * round-trip the state; Load rebuilds the tool objects from the saved keys.
 */
using UnityEngine;


[System.Serializable]
public class NpcEffectController : CreatureEffectController
{
	/// <summary>
	/// Each method reacts to only some of these values. MEDICATE, CLEAN_RAG and FIRE_EXTINGUISHER
	/// appear in no branch here, so they only get the spawned tools and the idle animation.
	/// </summary>
	public enum TYPE
	{
		NULL = 0,
		CUT_TREE = 1,
		MINE_BLOCK = 2,
		PLANT_SEED = 3,
		PLANT_HARVEST = 4,
		BUILD = 5,
		DESTROY_BUILD = 6,
		SWITCH_STATE = 7,
		BUTCHER = 8,
		CRAFT = 9,

		TABLE_DEFAULT = 10,
		CONSUME_DRINK = 11,
		SUPPLYBAG = 12,
		DRINKING = 13,
		ENTERTAINMENT = 14,
		BUTCHER_STATIC = 15,
		BUTCHER_BC_ONLY_TARGET = 16,
		MEDICATE = 17,
		CLEAN_GROUND = 18,
		CLEAN_RAG = 19,

		CLEAN_BROOM = 20,
		FIRE_EXTINGUISHER = 21,
	}

	public Npc Npc;

	public NpcEffectController.TYPE Type = TYPE.NULL;

	public bool IsFaceAngry = false;

	public NpcAnimationController.ANIM_TYPE_TOOL_IDLE AnimTypeToolIdle;
	public NpcAnimationController.ANIM_TYPE_TOOL_ACTION AnimTypeToolAction;
	public string AnimStateToolIdle;
	public string AnimStateToolAction;
	public bool IsSetLayerWeightInstant = false;
	public string SfxInfoKey;

	public string ToolKey = string.Empty;
	public string ToolKey2 = string.Empty;



	//  --------   NON Save
	public CToolController CToolController;
	/// <summary>
	/// The repeat timer. Its time left is compared in milliseconds against animPreOffset, and it is
	/// re-initialised by each Play.
	/// </summary>
	public NTTimerCustonSpeed NTTimerCS = new NTTimerCustonSpeed(1550, 0.5f);

	/// <summary>
	/// Seconds before timer expiry at which the tool action animation fires. With 0.25 the trigger
	/// happens once 250 or fewer milliseconds are left.
	/// </summary>
	private float animPreOffset = 0.25f;
	/// <summary>
	/// Limits the pre-expiry animation trigger to once per timer cycle. It is cleared on expiry and
	/// by every Play and Stop.
	/// </summary>
	private bool IsAnimTriggered = false;


	/// <summary>
	/// The work object the NPC acts on. The BUTCHER, BUTCHER_BC_ONLY_TARGET, ENTERTAINMENT and
	/// CRAFT effects use it, and its own tool mesh is hidden while the NPC's tools are spawned.
	/// </summary>
	public BuildComponent LinkedBuildComponent;

	/// <summary>
	/// The creature that also gets blood on each BUTCHER_STATIC hit.
	/// </summary>
	public Creature LinkedCreature;



	//	--------


	public NpcEffectController() { }
	/// <summary>
	/// Upper-cases the key and parses it as an enum name. A numeric string such as "5" parses to
	/// BUILD. A null key or an unknown name throws, and the catch turns that into NULL.
	/// </summary>
	public static NpcEffectController.TYPE GetEffectTypeTypeByKey(string key)
	{
		try
		{
			return (NpcEffectController.TYPE)System.Enum.Parse(typeof(NpcEffectController.TYPE), key.ToUpperInvariant());
		}
		catch
		{
			return NpcEffectController.TYPE.NULL;
		}
	}


	/// <summary>
	/// Play, Stop and the update path dereference Npc, so this must run before them.
	/// </summary>
	public void Init(Npc npc)
	{
		this.Npc = npc;
	}

	/// <summary>
	/// All fields are restored before the spawn action runs, because it reads the tool keys, the
	/// animation states and LinkedBuildComponent. IsAnimTriggered is restored afterwards so a
	/// half-finished cycle does not fire its animation twice.
	/// </summary>
	public void Load(SaveNpcEffectController save)
	{
		this.LoadBase(save);

		this.Type = save.Type;

		this.IsFaceAngry = save.IsFaceAngry;

		this.AnimTypeToolIdle = save.AnimTypeToolIdle;
		this.AnimTypeToolAction = save.AnimTypeToolAction;
		this.AnimStateToolIdle = save.AnimStateToolIdle;
		this.AnimStateToolAction = save.AnimStateToolAction;
		this.IsSetLayerWeightInstant = save.IsSetLayerWeightInstant;

		this.ToolKey = save.ToolKey;
		this.ToolKey2 = save.ToolKey2;

		this.NTTimerCS.Load(save.NTTimerCS);
		this.animPreOffset = save.AnimPreOffset;

		this.SfxInfoKey = save.SfxInfoKey;

		this.LinkedBuildComponent = NTIdentityManager.GetObjectAs<BuildComponent>(save.LinkedBuildComponentID);
		this.LinkedCreature = NTIdentityManager.GetObjectAs<Creature>(save.LinkedCreatureID);

		// CToolController and the tool objects are not saved; this respawns them and sets the idle
		// animation again.
		this.TryMakeGeneralPlaySpawnAction(this.Type);

		IsAnimTriggered = save.IsAnimTriggered;
	}

	/// <summary>
	/// Mirrors Load field for field. The tool objects are left out because Load rebuilds them from
	/// ToolKey and ToolKey2.
	/// </summary>
	public SaveNpcEffectController Save()
	{
		SaveNpcEffectController save = new SaveNpcEffectController()
		{
			Type = this.Type,

			IsFaceAngry = this.IsFaceAngry,

			AnimTypeToolIdle = this.AnimTypeToolIdle,
			AnimTypeToolAction = this.AnimTypeToolAction,
			AnimStateToolIdle = this.AnimStateToolIdle,
			AnimStateToolAction = this.AnimStateToolAction,
			IsSetLayerWeightInstant = this.IsSetLayerWeightInstant,

			ToolKey = this.ToolKey,
			ToolKey2 = this.ToolKey2,

			NTTimerCS = this.NTTimerCS.Save(),
			AnimPreOffset = this.animPreOffset,

			SfxInfoKey = this.SfxInfoKey,

			LinkedBuildComponentID = NTIdentityManager.SaveBuildComponent(this.LinkedBuildComponent),
			LinkedCreatureID = NTIdentityManager.GetIDOfObject(this.LinkedCreature),
			IsAnimTriggered = this.IsAnimTriggered,
		};
		// Adds the base controller's data, the counterpart of LoadBase in Load.
		this.SaveBase(save);

		return save;
	}

	/// <summary>
	/// Affects only the main tool, through its CToolController. It does nothing when no such
	/// component was found or after Stop.
	/// </summary>
	public void SetVisible(bool isVisible)
	{
		if (this.CToolController != null)
		{
			this.CToolController.SetVisible(isVisible);
		}
	}

	public void UpdateCreatureEffectController()
	{
		// NULL means no effect is running, so nothing is animated or ticked.
		if (this.Type == TYPE.NULL)
		{
			return;
		}

		UpdateAnimation(this.Type);

		NTTimerCS.Update();
		// Example: with a 1600 timer and a 0.25 offset, the animation triggers when 250 or fewer
		// milliseconds are left, about 1350 into the cycle.
		if (NTTimerCS.GetTimeLeft() <= (animPreOffset*1000) && IsAnimTriggered == false)
		{
			IsAnimTriggered = true;
			TryMakeAniamtionAction(this.Type);
		}

		// On expiry the timer restarts. Clearing the flag lets the next cycle pre-trigger, and
		// sound and impact land after the swing animation has started.
		if (NTTimerCS.CheckWithReset())
		{
			IsAnimTriggered = false;
			this.PlayAudio(this.Type);
			this.PlayEffect(this.Type);
		}
	}
	// Play Used for playing the effect by just specifying the Type
	public void Play(NpcEffectController.TYPE type)
	{
		// Unlike the other overloads, this uses a fixed 1600 timer and spawns no tools. The tool
		// keys and animation states from the earlier Play stay in place.
		this.Type = type;
		this.NTTimerCS.ReInit(1600);

		this.animPreOffset = 0.25f;

		this.NTTimerCS.SetMin();
		this.Npc.NpcLookController.ResetLookController();
		IsAnimTriggered = false;
	}

	/// <summary>
	/// A null component leaves the current effect untouched. The link is set before the spawn
	/// action so that the spawn action hides this component's tool mesh.
	/// </summary>
	public void Play(BuildComponent buildComponent)
	{
		if (buildComponent == null)
		{
			return;
		}
		PSIToolEffectInfo psi = buildComponent.ItemBuildComponent.PSIToolEffectInfo;
		this.InitFromPSI(psi);

		this.LinkedBuildComponent = buildComponent;

		this.TryMakeGeneralPlaySpawnAction(this.Type);

		this.Npc.NpcLookController.ResetLookController();

		IsAnimTriggered = false;
	}

	/// <summary>
	/// A null psi leaves the current effect untouched. LinkedBuildComponent keeps its earlier
	/// value. LinkedCreature becomes null when the object is not a Creature.
	/// </summary>
	public void Play(PSIToolEffectInfo psi, object linkedObect = null)
	{
		if (psi == null)
		{
			return;
		}
		this.InitFromPSI(psi);
		this.TryMakeGeneralPlaySpawnAction(this.Type);

		this.Npc.NpcLookController.ResetLookController();

		IsAnimTriggered = false;

		this.LinkedCreature = linkedObect as Creature;
	}

	private void InitFromPSI(PSIToolEffectInfo psi)
	{
		this.Type = psi.EffectType;

		// RepeatTime is in seconds and the timer in milliseconds; the cast truncates, so 1.2345
		// becomes 1234.
		this.NTTimerCS.ReInit((long)(psi.RepeatTime * 1000));

		this.NTTimerCS.SetMin();
		//----------------

		this.AnimTypeToolIdle = psi.AnimTypeToolIdle;
		this.AnimTypeToolAction = psi.AnimTypeToolAction;
		this.AnimStateToolIdle = psi.AnimStateToolIdle;
		this.AnimStateToolAction = psi.AnimStateToolAction;
		this.IsSetLayerWeightInstant = psi.IsSetLayerWeightInstant;
		this.animPreOffset = psi.AnimPreOffSet;

		this.ToolKey = psi.KeyTool;
		this.ToolKey2 = psi.KeyTool2;

		this.SfxInfoKey = psi.SfxInfoKey;

		// Any nonzero FaceType gives an angry face.
		this.IsFaceAngry = (psi.FaceType != 0)?true:false;
	}

	public void Stop()
	{
		// Runs before Type and LinkedBuildComponent are cleared, so the linked component gets its
		// tool mesh back.
		this.TryMakeGeneralStopAction(this.Type);

		this.Type = TYPE.NULL;
		this.NTTimerCS.SetMin();

		this.LinkedBuildComponent = null;

		this.IsFaceAngry = false;
		this.Npc.NpcLookController.ResetLookController();

		this.CToolController = null;

		// The literal text "null" is stored, not an empty string. LinkedCreature is left as it is.
		this.ToolKey = "null";
		this.ToolKey2 = "null";

		IsAnimTriggered = false;
	}



	// Helper functions -------------------
	private NpcJobBuildComponentAction GetJob()
	{
		if (this.Npc == null)
		{
			return null;
		}

		NpcJobBuildComponentAction job = this.Npc.NpcJobController.CurrentJob as NpcJobBuildComponentAction;

		return job;
	}
	/// <summary>
	/// Six types play SfxInfoKey at the NPC's aim middle position on each timer expiry; every other
	/// type is silent.
	/// </summary>
	private void PlayAudio(NpcEffectController.TYPE type)
	{
		if (type == TYPE.CUT_TREE)
		{
			AudioKeys.Play(SfxInfoKey, this.Npc.NpcStatusController.GetAimMiddlePosition());
		}
		else if (type == TYPE.BUTCHER_STATIC)
		{
			AudioKeys.Play(SfxInfoKey, this.Npc.NpcStatusController.GetAimMiddlePosition());
		}
		else if (type == TYPE.MINE_BLOCK)
		{
			AudioKeys.Play(SfxInfoKey, this.Npc.NpcStatusController.GetAimMiddlePosition());
		}
		else if (type == TYPE.BUTCHER)
		{
			AudioKeys.Play(SfxInfoKey, this.Npc.NpcStatusController.GetAimMiddlePosition());
		}
		else if (type == TYPE.ENTERTAINMENT)
		{
			AudioKeys.Play(SfxInfoKey, this.Npc.NpcStatusController.GetAimMiddlePosition());
		}
		else if (type == TYPE.CRAFT)
		{
			AudioKeys.Play(SfxInfoKey, this.Npc.NpcStatusController.GetAimMiddlePosition());
		}
		else if (type == TYPE.TABLE_DEFAULT)
		{
		}
	}
	//Can be Used from Outside 
	public void PlayAudioDirect(NpcEffectController.TYPE type)
	{
		if (type == TYPE.PLANT_SEED)
		{
			AudioKeys.Play("aui_terrainjob_seedplant", this.Npc.NpcStatusController.GetAimMiddlePosition());
		}
		else if (type == TYPE.PLANT_HARVEST)
		{
			AudioKeys.Play("aui_terrainjob_harvestplant", this.Npc.NpcStatusController.GetAimMiddlePosition());
		}
		else if (type == TYPE.BUILD)
		{
			AudioKeys.Play("aui_terrainjob_build", this.Npc.NpcStatusController.GetAimMiddlePosition());
		}
		else if (type == TYPE.DESTROY_BUILD)
		{
			AudioKeys.Play("aui_terrainjob_destroybuild", this.Npc.NpcStatusController.GetAimMiddlePosition());
		}
		else if (type == TYPE.SWITCH_STATE)
		{
			AudioKeys.Play("aui_terrainjob_switchstate", this.Npc.NpcStatusController.GetAimMiddlePosition());
		}
	}
	/// <summary>
	/// Tilts the head and the tool down for low targets: fallen trees, static butcher targets,
	/// rocks, and the top of a mined block column. An early return only leaves the branch for its
	/// own type, since the type checks exclude each other.
	/// </summary>
	private void UpdateAnimation(NpcEffectController.TYPE type)
	{
		if (type == TYPE.CUT_TREE)
		{
			NpcJobBuildComponentAction job = GetJob();
			if (job == null)
			{
				return;
			}

			TerrainJobCutTree terrainJob = job.TerrainJobCutTree;
			if (terrainJob == null)
			{
				return;
			}
			if (terrainJob.TerrainTree != null)
			{
				// Standing trees keep the default pose; only the FALLEN and FALLEN_BURNED types
				// are tilted.
				if (terrainJob.TerrainTree.ItemTerrainTree.PSITerrainTree.Type == TerrainTree.TREE_TYPE.FALLEN ||
					terrainJob.TerrainTree.ItemTerrainTree.PSITerrainTree.Type == TerrainTree.TREE_TYPE.FALLEN_BURNED)
				{
					this.Npc.NpcAnimationController.RotateHeadXTo(8);
					this.Npc.NpcAnimationController.RotateToolTo(25f);
				}
			}
		}
		if (type == TYPE.BUTCHER_STATIC)
		{
			NpcJobBuildComponentAction job = GetJob();
			if (job == null)
			{
				return;
			}
			Animal animal = job.AnimalTarget;
			if (animal == null)
			{
				return;
			}

			if (animal != null)
			{
				this.Npc.NpcAnimationController.RotateHeadXTo(8);
				this.Npc.NpcAnimationController.RotateToolTo(25f);
			}
		}
		if (type == TYPE.MINE_BLOCK)
		{
			NpcJobBuildComponentAction job = GetJob();

			if (job == null)
			{
				return;
			}
			TerrainJobMineBlock terrainJob = job.TerrainJobMineBlocks;
			if (terrainJob == null)
			{
				return;
			}

			if (terrainJob.TerrainRock != null)
			{
				this.Npc.NpcAnimationController.RotateHeadXTo(8);
				this.Npc.NpcAnimationController.RotateToolTo(20f);
			}
			else
			{
				// The list holds one block or fewer, which is treated like a single low block.
				if (terrainJob.TerrainBlocks.Count <= 1)
				{
					//if at highest possible position for the mining list
					this.Npc.NpcAnimationController.RotateHeadXTo(8);
					this.Npc.NpcAnimationController.RotateToolTo(20f);
				}
				// Example: with the indicator at y=3 and the NPC standing on y=5, the NPC is two
				// rows above, so it aims down.
				if (this.Npc.NpcMoveController.GetCurrentTerrainBlock() != null && terrainJob.TerrainBlockIndicator != null && this.Npc.NpcMoveController.GetCurrentTerrainBlock().TerrainBlockIndex.y == terrainJob.TerrainBlockIndicator.TerrainBlockIndex.y + 2)
				{
					//if at highest possible position for the mining list
					this.Npc.NpcAnimationController.RotateHeadXTo(8);
					this.Npc.NpcAnimationController.RotateToolTo(20f);
				}
			}
		}
	}
	//Used for playing the effect
	private void PlayEffect(NpcEffectController.TYPE type)
	{
		if (type == TYPE.CUT_TREE)
		{
			NpcJobBuildComponentAction job = GetJob();
			if (job == null)
			{
				return;
			}
			TerrainJobCutTree terrainJob = job.TerrainJobCutTree;
			if (terrainJob == null || terrainJob.TerrainTree == null)
			{
				return;
			}

			// Standing trees are hit through their status controller. Fallen trees use a look
			// position from the NPC's current block, and a zero vector means there is none, so no
			// impact is spawned.
			if (terrainJob.TerrainTree.ItemTerrainTree.PSITerrainTree.Type == TerrainTree.TREE_TYPE.NORMAL || terrainJob.TerrainTree.ItemTerrainTree.PSITerrainTree.Type == TerrainTree.TREE_TYPE.NORMAL_BURNED)
			{
				ImpactManager.TrySpawnRightImactTerrainJob(this.Npc.NpcStatusController, terrainJob.TerrainTree.TerrainTreeStatusController);
			}
			else
			{
				Vector3 currBlockPos = terrainJob.TerrainTree.GetLookPosition(this.Npc.NpcMoveController.GetCurrentTerrainBlock());

				if (currBlockPos != Vector3.zero)
				{
                    ImpactManager.TrySpawnRightImactTerrainJob(this.Npc.NpcStatusController, currBlockPos);
				}
			}
		}
		else if (type == TYPE.BUTCHER_STATIC)
		{
			NpcJobBuildComponentAction job = GetJob();
			if (job == null)
			{
				return;
			}
			Animal animal = job.AnimalTarget;
			if (animal == null)
			{
				return;
			}

			if (animal.AnimalStatusController != null)
			{
				ImpactManager.TrySpawnRightImactTerrainJob(this.Npc.NpcStatusController, animal.AnimalStatusController);
			}

			CreatureLookController npcCreatureLookController = this.Npc.NpcLookController;
			// The NPC gets 0.18 blood on every hit, even without a linked creature.
			npcCreatureLookController.AddValueToBloodController(0.18f);

			if (LinkedCreature == null)
			{
				return;
			}
			CreatureLookController crCLController = Creature.TryGetLookControllerOfCreature(LinkedCreature);
			if (crCLController == null)
			{
				return;
			}
			crCLController.AddValueToBloodController(0.18f);
		}
		else if (type == TYPE.MINE_BLOCK)
		{
			NpcJobBuildComponentAction job = GetJob();
			if (job == null)
			{
				return;
			}
			TerrainJobMineBlock terrainJob = job.TerrainJobMineBlocks;
			if (terrainJob == null)
			{
				return;
			}

			if (terrainJob.TerrainRock != null)
			{
                ImpactManager.TrySpawnRightImactTerrainJob(this.Npc.NpcStatusController, terrainJob.TerrainRock.TerrainRockStatusController);
			}
			else
			{
				if (terrainJob.TerrainBlocks.Count <= 1)
				{
					//if at highest possible position for the mining list

					ImpactManager.TrySpawnRightImpactTerrainBlock(this.Npc.NpcStatusController, terrainJob.TerrainBlocks[0], null, true);
					return;
				}
				if (this.Npc.NpcMoveController.GetCurrentTerrainBlock() != null && terrainJob.TerrainBlockIndicator != null && this.Npc.NpcMoveController.GetCurrentTerrainBlock().TerrainBlockIndex.y == terrainJob.TerrainBlockIndicator.TerrainBlockIndex.y + 2)
				{
					//if at highest possible position for the mining list

					ImpactManager.TrySpawnRightImpactTerrainBlock(this.Npc.NpcStatusController, terrainJob.TerrainBlocks[0], null, true);
					return;
				}
				TerrainJobMineBlock terrainJobMineBlock = terrainJob;
				// Example: with exactly three blocks the middle one, [1], is struck; with two or
				// four blocks the first one, [0], is struck.
				TerrainBlock terrainBlock = (terrainJobMineBlock.TerrainBlocks.Count != 3) ? terrainJobMineBlock.TerrainBlocks[0] : terrainJobMineBlock.TerrainBlocks[1];

				ImpactManager.TrySpawnRightImpactTerrainBlock(this.Npc.NpcStatusController, terrainBlock, null, false);
			}
		}
		else if (type == TYPE.BUTCHER)
		{
			// The NPC's blood is added before the component check, so it still grows when the
			// component is destroyed.
			CreatureLookController npcCreatureLookController = this.Npc.NpcLookController;
			npcCreatureLookController.AddValueToBloodController(0.18f);

			if (BMF.IsBCDestroyed(LinkedBuildComponent)) { return; }

			LinkedBuildComponent.BCM.ColonistTriggerAction();


			// Only the creature on the first slot of the component gets blood.
			Creature creature =  LinkedBuildComponent.BCI.GetCreatureOnFirstSlot();
			if (creature == null)
            {
				return;
            }

			CreatureLookController crCLController = Creature.TryGetLookControllerOfCreature(creature);
			if (crCLController == null)
			{
				return;
			}
			crCLController.AddValueToBloodController(0.18f);
		}
		else if (type == TYPE.BUTCHER_BC_ONLY_TARGET)
		{			
			if (BMF.IsBCDestroyed(LinkedBuildComponent)) { return; }

			Creature creature = LinkedBuildComponent.BCI.GetCreatureOnFirstSlot();
			if (creature == null)
			{
				return;
			}

			CreatureLookController crCLController = Creature.TryGetLookControllerOfCreature(creature);
			if (crCLController == null)
			{
				return;
			}
			crCLController.AddValueToBloodController(0.18f);
		}
		else if (type == TYPE.ENTERTAINMENT)
		{
			CreatureLookController npcCreatureLookController = this.Npc.NpcLookController;

			if (BMF.IsBCDestroyed(LinkedBuildComponent)) { return; }

			LinkedBuildComponent.BCM.ColonistTriggerAction();
		}
		else if (type == TYPE.CRAFT)
		{
			// Each expiry notifies the component that a colonist acted on it.
			if (BMF.IsBCDestroyed(LinkedBuildComponent)) { return; }

			LinkedBuildComponent.BCM.ColonistTriggerAction();
		}
		else if (type == TYPE.TABLE_DEFAULT)
		{
		}
	}
	/// <summary>
	/// Nothing happens unless the main tool key resolves: no second tool, no idle state and no mesh
	/// hiding. The second tool is optional.
	/// </summary>
	private void TryMakeGeneralPlaySpawnAction(NpcEffectController.TYPE type)
	{
		ItemCTool itemCT = ItemDataBase.GetItemCTByID<ItemCTool>(this.ToolKey);
		if (itemCT == null)
		{
			return;
		}

		ItemCTool itemCT2 = ItemDataBase.GetItemCTByID<ItemCTool>(this.ToolKey2);
		if (itemCT2 != null)
		{
            this.Npc.NpcItemUseController.ItemHolderTool2.GOItem = ItemCreator.TrySpawnItemOnToolHolder(itemCT2.PrefabTool, this.Npc.NpcItemUseController.ItemHolderTool2.Transform);

		}

		this.Npc.NpcItemUseController.ItemHolderTool.GOItem = ItemCreator.TrySpawnItemOnToolHolder(itemCT.PrefabTool, this.Npc.NpcItemUseController.ItemHolderTool.Transform);

		this.Npc.NpcAnimationController.SetStateToolIdle (AnimTypeToolIdle, AnimStateToolIdle, IsSetLayerWeightInstant);


		// CToolController is replaced only when a main tool object was spawned. The new tool takes
		// the NPC's current visibility.
		if (this.Npc.NpcItemUseController.ItemHolderTool.GOItem != null)
		{
			this.CToolController = this.Npc.NpcItemUseController.ItemHolderTool.GOItem.GetComponent<CToolController>();
			this.SetVisible(Npc.currentVisibility);
		}

		// These types play their action animation once at spawn, not on each timer cycle; DRINKING
		// also repeats through the timer.
		if (type == TYPE.TABLE_DEFAULT || type == TYPE.PLANT_SEED || type == TYPE.SUPPLYBAG || type == TYPE.DRINKING || type == TYPE.CLEAN_GROUND || type == TYPE.CLEAN_BROOM)
		{
			this.Npc.NpcAnimationController.TriggerTool(AnimTypeToolAction, AnimStateToolAction);
		}


		// The component's own tool mesh is hidden while the NPC holds the tool, and Stop shows it
		// again.
		if (BMF.IsBCDestroyed(LinkedBuildComponent)) { return; }

		LinkedBuildComponent.BCM.ToolMeshVisibleAction(false);
	}
	/// <summary>
	/// Only these types re-trigger the action animation before each expiry.
	/// </summary>
	private void TryMakeAniamtionAction(NpcEffectController.TYPE type)
	{
		if (type == TYPE.BUTCHER || type == TYPE.CRAFT || type == TYPE.CUT_TREE || type == TYPE.BUTCHER_STATIC || type == TYPE.MINE_BLOCK || type == TYPE.CONSUME_DRINK || type == TYPE.DRINKING || type == TYPE.ENTERTAINMENT)
		{
			this.Npc.NpcAnimationController.TriggerTool(AnimTypeToolAction, AnimStateToolAction);
		}
	}
	/// <summary>
	/// Triggers the action animation whatever the current Type is.
	/// </summary>
	public void TryMakeAniamtionActionFromOutside()
	{
		this.Npc.NpcAnimationController.TriggerTool(AnimTypeToolAction, AnimStateToolAction);
	}
	/// <summary>
	/// Destroys both tool holders and returns the animation to its default state, whatever the
	/// type.
	/// </summary>
	private void TryMakeGeneralStopAction(NpcEffectController.TYPE type)
	{
		this.Npc.NpcItemUseController.ItemHolderTool.Destroy();
		this.Npc.NpcItemUseController.ItemHolderTool2.Destroy();
		this.Npc.NpcAnimationController.SetStateToolDefault();

		if (BMF.IsBCDestroyed(LinkedBuildComponent)) { return; }

		LinkedBuildComponent.BCM.ToolMeshVisibleAction(true);
	}

}
