/*
 * Drives an NPC's Unity Animator across a base layer and three extra layers: weapon (1), tool (2)
 * and a whole-body layer (3) for wounded, dead and sleep poses. Callers switch states by
 * cross-fading or playing named states, and movement speed is written to float parameters. A
 * per-frame pass, LateUpdateAnimationController, then corrects the tool, head and body transforms
 * using values stored in fields: head tilt, tool rotation, aiming and recoil. Init must run first,
 * because SetSleeping and the head pass read the Npc. Save and Load copy the head, aim, recoil and
 * tool-blend fields, then pass the same object to the base class.
 */
using System;
using UnityEngine;

public class NpcAnimationController : CreatureAnimationController
{
	/// <summary>
	/// Animator layer indices.
	/// </summary>
	private const int LAYER_WEAPON = 1;
	private const int LAYER_TOOL = 2;
	/// <summary>
	/// Set to weight 1 while wounded, dead or asleep and to 0 otherwise, so its poses show only in
	/// those states.
	/// </summary>
	private const int LAYER_AS_ITEM = 3;
	private const string STATE_IDLE = "npc_m_idle_";
	private const string STATE_DEAD = "npc_i_die";
	private const string STATE_SLEEP = "npc_i_sleep";
	private const string STATE_IMMOBILIZED = "npc_i_wounded";
	private const string STATE_SLEEP_DB_LEFT0 = "npc_i_sleep_db_left_0";
	private const string STATE_SLEEP_DB_RIGHT0 = "npc_i_sleep_db_right_0";
	private const string STATE_SPACESHIP = "npc_i_spaceship";
	/// <summary>
	/// Names ending in an underscore are prefixes completed with an index, e.g. index 2 gives
	/// "npc_i_wounded_2".
	/// </summary>
	private const string STATE_DEAD_ = "npc_i_die_";
	private const string STATE_SLEEP_ = "npc_i_sleep_";
	private const string STATE_IMMOBILIZED_ = "npc_i_wounded_";
	private const string STATE_WEAPONMELEE00 = "npc_w_melee_backed";
	private const string STATE_WEAPON_MEELE = "npc_w_melee_attack_";
	private const string STATE_WEAPONMELEETB00 = "npc_w_meleetb_backed";
	private const string STATE_WEAPON_MEELETB = "npc_w_meleetb_attack_";
	private const string STATE_WEAPONBOW00 = "npc_w_bow_backed";
	private const string STATE_WEAPONBOW00_MELEEATTACK = "npc_w_bow_melee_0";
	private const string STATE_WEAPONCROSSBOW00 = "npc_w_crossbow_backed";
	private const string STATE_WEAPONCROSSBOW00_MELEEATTACK = "npc_w_crossbow_melee_0";
	private const string STATE_WEAPONMODERNCROSSBOW00 = "npc_w_moderncrossbow_backed";
	private const string STATE_WEAPONMODERNCROSSBOW00_MELEEATTACK = "npc_w_moderncrossbow_melee_0";
	private const string STATE_WEAPONPISTOL00 = "npc_w_pistol_backed";
	private const string STATE_WEAPONPISTOL00_MELEEATTACK = "npc_w_pistol_melee_0";
	private const string STATE_WEAPONMACHINEGUN = "npc_w_machinegun_backed";
	private const string STATE_WEAPONMACHINEGUN_MELEEATTACK = "npc_w_machinegun_melee_0";
	private const string STATE_WEAPONFLAMETHROWER00 = "npc_w_flamethrower_backed";
	private const string STATE_WEAPONFLAMETHROWER00_MELEEATTACK = "npc_w_flamethrower_melee_0";
	private const string STATE_WEAPONROCKETLAUNCHER00 = "npc_w_rpg_backed";
	private const string STATE_WEAPONROCKETLAUNCHER00_MELEEATTACK = "npc_w_rpg_melee_0";
	private const string STATE_MINIGUN00 = "npc_w_minigun_backed";
	private const string STATE_MINIGUN00_MELEEATTACK = "npc_w_minigun_melee_0";
	private const string STATE_THROW00 = "npc_w_athrow_backed";
	private const string STATE_THROW00_MELEEATTACK = "npc_w_athrow_melee_0";
	private const string STATE_TOOL_DEFAULT = "npc_t_idle_default";
	private const string STATE_TOOL_IDLE = "npc_t_";
	private const string STATE_TOOL_SWING = "npc_t_";
	private const string FLOAT_SPEED_TOOL = "FloatSpeedTool";
	private const string FLOAT_SPEED = "FloatSpeed";
	private const string FLOAT_SPEED_FFS = "FloatSpeedFFS";
	private const string FLOAT_SPEED_WEAPON = "FloatSpeedWeapon";
	private const string FLOAT_VELOCITY = "FloatVelocity";
	private const string FLOAT_CYCLEOFFSET = "CycleOffset";
	private const string BOOL_MODEWEAPONARMED00 = "BoolModeWeaponArmed00";
	private const string BOOL_MODEWEAPONAIM00 = "BoolModeWeaponAim00";
	private const string BOOL_ISDRUNK = "BoolIsDrunk";

	/// <summary>
	/// SetFloatSpeedTool writes this same value, 2, for every tool speed above 1.
	/// </summary>
	public const float SPEED_TOOLS_FAST = 2f;

	/// <summary>
	/// RotateHeadXTo clamps to plus or minus this many degrees, and the head-shift formula divides
	/// by the same 10.
	/// </summary>
	public const float MAX_HEAD_X_ROTATION = 10f;

	public const float MAX_HEAD_X_SHIFT = 0.025f;

	public const float MAX_RECOIL_Y_HEAD = 0f;

	public const float MAX_RECAIL_Y_BODY = 1.5f;

	[SerializeField]
	private Transform transformHead;

	[SerializeField]
	private Transform transformBody;

	/// <summary>
	/// Each Want/Current pair works the same way: Want is the target set by callers or the head
	/// pass, and Current eases toward it once per head pass.
	/// </summary>
	private float headRotationXWant;

	private float headRotationXCurrent;

	private float rotationRecoilWant;

	private float rotationRecoilCurrent;

	private float aimRotationYWant;

	private float aimRotationYCurrent;

	private float headOverTakeWant;

	private float headOverTakeCurrent;

	/// <summary>
	/// Set by RotateHeadXTo and cleared by every head pass, so tilt must be requested each frame or
	/// it eases back to 0.
	/// </summary>
	private bool headXsetThisFrame;

	[SerializeField]
	private Transform transformTool;

	[SerializeField]
	private Transform transformEqipmentRotator;

	/// <summary>
	/// Degrees to turn the tool in the next pass; UpdateToolRotation applies it once and sets it
	/// back to 0.
	/// </summary>
	[SerializeField]
	private float toolRotation;

	/// <summary>
	/// Counts settled frames since the last reset; UpdateToolTransform keeps its full pose
	/// correction running until this reaches 5.
	/// </summary>
	private int frameAdder;

	/// <summary>
	/// Blend state of layer 2, the tool layer, starting lowered (IsUp false); CurrentTransition is
	/// the weight actually given to the Animator.
	/// </summary>
	protected CreatureAnimationController.LayerWeighter LayerWeighterTools = new CreatureAnimationController.LayerWeighter
	{
		Layer = 2,
		IsUp = false,
		Speed = 4f
	};

	public Npc Npc { get; private set; }

	/// <summary>
	/// Upper-cases the key before parsing, so "default" maps to DEFAULT; a null key or an unknown
	/// name throws inside the try and yields NULL.
	/// </summary>
	public static NpcAnimationController.ANIM_TYPE_TOOL_ACTION GetAnimTypeToolActionByKey(string key)
	{
		NpcAnimationController.ANIM_TYPE_TOOL_ACTION result;
		try
		{
			result = (NpcAnimationController.ANIM_TYPE_TOOL_ACTION)Enum.Parse(typeof(NpcAnimationController.ANIM_TYPE_TOOL_ACTION), key.ToUpperInvariant());
		}
		catch
		{
			result = NpcAnimationController.ANIM_TYPE_TOOL_ACTION.NULL;
		}
		return result;
	}

	/// <summary>
	/// Same parse as the action variant: case-insensitive through ToUpperInvariant, with NULL for a
	/// null or unknown key.
	/// </summary>
	public static NpcAnimationController.ANIM_TYPE_TOOL_IDLE GeAnimaTypeToolIdleByKey(string key)
	{
		NpcAnimationController.ANIM_TYPE_TOOL_IDLE result;
		try
		{
			result = (NpcAnimationController.ANIM_TYPE_TOOL_IDLE)Enum.Parse(typeof(NpcAnimationController.ANIM_TYPE_TOOL_IDLE), key.ToUpperInvariant());
		}
		catch
		{
			result = NpcAnimationController.ANIM_TYPE_TOOL_IDLE.NULL;
		}
		return result;
	}

	public void Init(Npc npc)
	{
		Npc = npc;
		// Gives this instance a random value between 0 and 1 for the CycleOffset parameter.
		Animator.SetFloat(FLOAT_CYCLEOFFSET, UnityEngine.Random.Range(0f, 1f));
	}

	public void Load(SaveNpcAnimationController save)
	{
		LayerWeighterTools.Load(save.LayerWeighterTools);
		aimRotationYCurrent = save.AimRotationYCurrent;
		aimRotationYWant = save.AimRotationYWant;
		headOverTakeCurrent = save.HeadOverTakeCurrent;
		headOverTakeWant = save.HeadOverTakeWant;
		headRotationXCurrent = save.HeadRotationXCurrent;
		headRotationXWant = save.HeadRotationXWant;
		rotationRecoilCurrent = save.RotationRecoilCurrent;
		rotationRecoilWant = save.RotationRecoilWant;
		// The base restores its own fields from the same object, so the two Load and Save methods
		// must stay in step.
		base.Load(save);
	}

	public SaveNpcAnimationController Save()
	{
		SaveNpcAnimationController saveNpcAnimationController = new SaveNpcAnimationController
		{
			LayerWeighterTools = LayerWeighterTools.Save(),
			AimRotationYCurrent = aimRotationYCurrent,
			AimRotationYWant = aimRotationYWant,
			HeadOverTakeCurrent = headOverTakeCurrent,
			HeadOverTakeWant = headOverTakeWant,
			HeadRotationXCurrent = headRotationXCurrent,
			HeadRotationXWant = headRotationXWant,
			RotationRecoilCurrent = rotationRecoilCurrent,
			RotationRecoilWant = rotationRecoilWant
		};
		// The base class adds its own fields to the same object before it is returned.
		Save(saveNpcAnimationController);
		return saveNpcAnimationController;
	}

	public override void SetFloatSpeedTool(float speed)
	{
		// Any speed above 1 is written as 2, so 1.5 becomes 2, while 1 and 0.5 pass through
		// unchanged.
		Animator.SetFloat(FLOAT_SPEED_TOOL, (speed > 1f) ? 2f : speed);
	}

	public override void SetFloatSpeed(float speed)
	{
		Animator.SetFloat(FLOAT_SPEED, speed);
		// The weapon speed never goes below 1: 0.5 gives 1 and 3 gives 3.
		Animator.SetFloat(FLOAT_SPEED_WEAPON, (!(speed < 1f)) ? speed : 1f);
		// Above 1 the speed is halved, so 3 gives 1.5 while 1 stays 1; the value drops sharply
		// just past 1, e.g. 1.01 gives 0.505.
		float value = (!(speed <= 1f)) ? (speed / 2f) : speed;
		Animator.SetFloat(FLOAT_SPEED_FFS, value);
	}

	public override void SetFloatVelocity(float velocity)
	{
		Animator.SetFloat(FLOAT_VELOCITY, velocity);
	}

	public void SetIdleAnimInstant(int index, bool value, float time)
	{
		// Plays on the base layer 0 at the given normalized time, e.g. index 3 plays
		// "npc_m_idle_3".
		Animator.Play("npc_m_idle_" + index, 0, time);
	}

	public void SetStateToolIdle(NpcAnimationController.ANIM_TYPE_TOOL_IDLE animType, string animState, bool isSetWeightInstant = false)
	{
		// Only IDLE starts a state; NULL still raises the tool layer, keeping whatever state it
		// already holds.
		if (animType == NpcAnimationController.ANIM_TYPE_TOOL_IDLE.IDLE)
		{
			Animator.Play("npc_t_" + animState, LAYER_TOOL, 0f);
		}
		// Resetting the counter gives UpdateToolTransform five more settled frames of pose
		// correction after this change.
		ResetToolFrameChekcer();
		LayerWeighterTools.IsUp = true;
		if (isSetWeightInstant)
		{
			// Skips the fade by putting the blend straight at full weight.
			LayerWeighterTools.CurrentTransition = 1f;
		}
		UpdateToolTransform();
	}

	public void TriggerTool(NpcAnimationController.ANIM_TYPE_TOOL_ACTION animType, string animState)
	{
		// A null or empty state leaves the tool layer and its weight untouched.
		if (string.IsNullOrEmpty(animState))
		{
			return;
		}
		if (animType == NpcAnimationController.ANIM_TYPE_TOOL_ACTION.DEFAULT)
		{
			// Only DEFAULT plays the state; the layer is raised either way. Unlike
			// SetStateToolIdle, this does not reset the frame counter.
			Animator.CrossFade("npc_t_" + animState, 0f, LAYER_TOOL);
		}
		LayerWeighterTools.IsUp = true;
		UpdateToolTransform();
	}

	public void SetStateToolDefault()
	{
		ResetToolFrameChekcer();
		// Lowers the tool layer so it fades out through the weighter; no tool state is played.
		LayerWeighterTools.IsUp = false;
		UpdateToolTransform();
	}

	public override void TriggerAttack(EquipmentBase.EQUIPMENTTYPE equipmentType, int index)
	{
		// NULL and MELEE both use the indexed melee attack, e.g. index 1 gives
		// "npc_w_melee_attack_1". Ranged types ignore the index and play a fixed "_melee_0" state,
		// SHOTGUN shares the machinegun one, and an unmatched type plays nothing.
		if (equipmentType == EquipmentBase.EQUIPMENTTYPE.NULL || equipmentType == EquipmentBase.EQUIPMENTTYPE.MELEE)
		{
			Animator.CrossFade("npc_w_melee_attack_" + index, 0f, LAYER_WEAPON);
		}
		else if (equipmentType == EquipmentBase.EQUIPMENTTYPE.MELEETB)
		{
			Animator.CrossFade("npc_w_meleetb_attack_" + index, 0f, LAYER_WEAPON);
		}
		else if (equipmentType == EquipmentBase.EQUIPMENTTYPE.BOW)
		{
			Animator.CrossFade("npc_w_bow_melee_0", 0f, LAYER_WEAPON);
		}
		else if (equipmentType == EquipmentBase.EQUIPMENTTYPE.CROSSBOW)
		{
			Animator.CrossFade("npc_w_crossbow_melee_0", 0f, LAYER_WEAPON);
		}
		else if (equipmentType == EquipmentBase.EQUIPMENTTYPE.MODERNCROSSBOW)
		{
			Animator.CrossFade("npc_w_moderncrossbow_melee_0", 0f, LAYER_WEAPON);
		}
		else if (equipmentType == EquipmentBase.EQUIPMENTTYPE.PISTOL)
		{
			Animator.CrossFade("npc_w_pistol_melee_0", 0f, LAYER_WEAPON);
		}
		else if (equipmentType == EquipmentBase.EQUIPMENTTYPE.SHOTGUN)
		{
			Animator.CrossFade("npc_w_machinegun_melee_0", 0f, LAYER_WEAPON);
		}
		else if (equipmentType == EquipmentBase.EQUIPMENTTYPE.MACHINEGUN)
		{
			Animator.CrossFade("npc_w_machinegun_melee_0", 0f, LAYER_WEAPON);
		}
		else if (equipmentType == EquipmentBase.EQUIPMENTTYPE.ROCKETLAUNCHER)
		{
			Animator.CrossFade("npc_w_rpg_melee_0", 0f, LAYER_WEAPON);
		}
		else if (equipmentType == EquipmentBase.EQUIPMENTTYPE.FLAMETHROWER)
		{
			Animator.CrossFade("npc_w_flamethrower_melee_0", 0f, LAYER_WEAPON);
		}
		else if (equipmentType == EquipmentBase.EQUIPMENTTYPE.THROW)
		{
			Animator.CrossFade("npc_w_athrow_melee_0", 0f, LAYER_WEAPON);
		}
	}

	/// <summary>
	/// Each weapon setter snaps the weapon layer to that weapon's backed pose with a zero-length
	/// cross-fade.
	/// </summary>
	public void SetStateWeaponMelee00()
	{
		Animator.CrossFade("npc_w_melee_backed", 0f, LAYER_WEAPON);
	}

	public void SetStateWeaponMeleeTB00()
	{
		Animator.CrossFade("npc_w_meleetb_backed", 0f, LAYER_WEAPON);
	}

	public void SetStateWeaponBow00()
	{
		Animator.CrossFade("npc_w_bow_backed", 0f, LAYER_WEAPON);
	}

	public void SetStateWeaponCrossBow00()
	{
		Animator.CrossFade("npc_w_crossbow_backed", 0f, LAYER_WEAPON);
	}

	public void SetStateWeaponModernCrossBow00()
	{
		Animator.CrossFade("npc_w_moderncrossbow_backed", 0f, LAYER_WEAPON);
	}

	public void SetStateWeaponPistol00()
	{
		Animator.CrossFade("npc_w_pistol_backed", 0f, LAYER_WEAPON);
	}

	public void SetStateWeaponFlameThrower00()
	{
		Animator.CrossFade("npc_w_flamethrower_backed", 0f, LAYER_WEAPON);
	}

	public void SetStateWeaponMP5()
	{
		Animator.CrossFade("npc_w_machinegun_backed", 0f, LAYER_WEAPON);
	}

	public void SetStateWeaponRocketLauncher00()
	{
		Animator.CrossFade("npc_w_rpg_backed", 0f, LAYER_WEAPON);
	}

	public void SetStateWeaponMiniGun()
	{
		Animator.CrossFade("npc_w_minigun_backed", 0f, LAYER_WEAPON);
	}

	public void SetStateWeaponThrow()
	{
		Animator.CrossFade("npc_w_athrow_backed", 0f, LAYER_WEAPON);
	}

	public void SetModeWeaponArmed00(bool value)
	{
		Animator.SetBool(BOOL_MODEWEAPONARMED00, value);
	}

	public void SetModeWeaponAim00(bool value)
	{
		Animator.SetBool(BOOL_MODEWEAPONAIM00, value);
	}

	public void SetIsDrunk00(bool value)
	{
		Animator.SetBool(BOOL_ISDRUNK, value);
	}

	public override void SetAlive(int index)
	{
		// Both branches hide layer 3 and restart the weapon layer at the start of the melee backed
		// pose, so the index does not change the result.
		if (index == -1)
		{
			Animator.SetLayerWeight(LAYER_AS_ITEM, 0f);
			Animator.CrossFade("npc_w_melee_backed", 0f, LAYER_WEAPON, 0f, 0f);
		}
		else
		{
			Animator.SetLayerWeight(LAYER_AS_ITEM, 0f);
			Animator.CrossFade("npc_w_melee_backed", 0f, LAYER_WEAPON, 0f, 0f);
		}
	}

	public override void SetImmobilized(int index)
	{
		// Index -1 picks the generic wounded state; any other index picks a numbered one, e.g. 0
		// gives "npc_i_wounded_0".
		if (index == -1)
		{
			Animator.SetLayerWeight(LAYER_AS_ITEM, 1f);
			Animator.CrossFade("npc_i_wounded", 0f, LAYER_AS_ITEM);
		}
		else
		{
			Animator.SetLayerWeight(LAYER_AS_ITEM, 1f);
			Animator.CrossFade("npc_i_wounded_" + index, 0f, LAYER_AS_ITEM);
		}
	}

	public override void SetDead(int index)
	{
		if (index == -1)
		{
			Animator.SetLayerWeight(LAYER_AS_ITEM, 1f);
			// The zero time offset starts the death state from its beginning.
			Animator.CrossFade("npc_i_die", 0f, LAYER_AS_ITEM, 0f, 0f);
		}
		else
		{
			Animator.SetLayerWeight(LAYER_AS_ITEM, 1f);
			Animator.CrossFade("npc_i_die_" + index, 0f, LAYER_AS_ITEM, 0f, 0f);
		}
	}

	public override void SetSleeping(int index, bool value, CreatureAnimationController.SLEEP_STATE sleepState = CreatureAnimationController.SLEEP_STATE.NULL)
	{
		// Reads Npc.name, so Init must have run before any sleep change.
		Log.Writeln(Npc.name + " " + sleepState + " STATE " + value + " " + index);
		if (index == -1)
		{
			if (value)
			{
				Animator.SetLayerWeight(LAYER_AS_ITEM, 1f);
				// The sleep state only matters for index -1; a state not matched below raises the
				// layer without playing anything.
				if (sleepState == CreatureAnimationController.SLEEP_STATE.NULL)
				{
					Animator.CrossFade("npc_i_sleep", 0f, LAYER_AS_ITEM);
				}
				else if (sleepState == CreatureAnimationController.SLEEP_STATE.DB_LEFT_0)
				{
					Animator.CrossFade("npc_i_sleep_db_left_0", 0f, LAYER_AS_ITEM);
				}
				else if (sleepState == CreatureAnimationController.SLEEP_STATE.DB_RIGHT_0)
				{
					Animator.CrossFade("npc_i_sleep_db_right_0", 0f, LAYER_AS_ITEM);
				}
				else if (sleepState == CreatureAnimationController.SLEEP_STATE.SPACESHIP)
				{
					Animator.CrossFade("npc_i_spaceship", 0f, LAYER_AS_ITEM);
				}
			}
			else
			{
				// Switches back to the plain sleep state before the layer is hidden. Waking with
				// an index only hides the layer.
				Animator.CrossFade("npc_i_sleep", 0f, LAYER_AS_ITEM);
				Animator.SetLayerWeight(LAYER_AS_ITEM, 0f);
			}
		}
		else if (value)
		{
			Animator.SetLayerWeight(LAYER_AS_ITEM, 1f);
			Animator.CrossFade("npc_i_sleep_" + index, 0f, LAYER_AS_ITEM);
		}
		else
		{
			Animator.SetLayerWeight(LAYER_AS_ITEM, 0f);
		}
	}

	public void RotateToolTo(float value)
	{
		// Assigned, not added, so the last call before the pass wins.
		toolRotation = value;
	}

	public void ResetToolFrameChekcer()
	{
		frameAdder = 0;
	}

	private void UpdateToolTransform()
	{
		// Each call advances the blend one step, including the calls made directly from the tool
		// setters.
		LayerWeighterTools.Update(NTTimeManager.SPEED_MODIFIER_TOOLS);
		// While fading, and for five settled frames afterwards, the tool's pose is taken from a
		// full-weight evaluation rather than the blended one.
		if (LayerWeighterTools.IsInTransition() || frameAdder < 5)
		{
			Animator.SetLayerWeight(LayerWeighterTools.Layer, 1f);
			// Update(0) re-evaluates the pose without advancing time, so the tool transform holds
			// the pure tool-layer pose.
			Animator.Update(0f);
			Vector3 localPosition = transformTool.localPosition;
			Quaternion localRotation = transformTool.localRotation;
			Animator.SetLayerWeight(LayerWeighterTools.Layer, LayerWeighterTools.CurrentTransition);
			Animator.Update(0f);
			transformTool.localPosition = localPosition;
			// Puts the full-weight tool pose back after the blended evaluation, leaving the rest
			// of the body blended.
			transformTool.localRotation = localRotation;
			if (!LayerWeighterTools.IsInTransition())
			{
				// Only frames after the fade has ended count toward the five.
				frameAdder++;
			}
		}
		else
		{
			Animator.SetLayerWeight(LayerWeighterTools.Layer, LayerWeighterTools.CurrentTransition);
		}
	}

	private void UpdateToolRotation()
	{
		// RotateAround takes degrees, so the tool pivots about the equipment rotator's right axis
		// by toolRotation degrees.
		transformTool.RotateAround(transformEqipmentRotator.position, transformEqipmentRotator.right, toolRotation);
		toolRotation = 0f;
	}

	public override void LateUpdateAnimationController()
	{
		// Order matters: the pose restore comes first, so the extra tool rotation lands on top of
		// it rather than being overwritten.
		UpdateToolTransform();
		UpdateToolRotation();
		UpdateHeadTRansform();
	}

	public void RotateHeadXTo(float value)
	{
		// Clamped to plus or minus 10 degrees (MAX_HEAD_X_ROTATION).
		headRotationXWant = Mathf.Clamp(value, -10f, 10f);
		headXsetThisFrame = true;
	}

	private void UpdateHeadTRansform()
	{
		if (!headXsetThisFrame)
		{
			headRotationXWant = 0f;
		}
		// A requested tilt also raises the override, which blends the animated head rotation
		// toward identity before the tilt is added.
		headOverTakeWant = ((!headXsetThisFrame) ? 0f : 1f);
		headXsetThisFrame = false;
		// While aiming, the body yaw target is 3.9 degrees, otherwise 0.
		aimRotationYWant = ((!Npc.CreatureCombatController.IsAiming) ? 0f : 3.9f);
		headRotationXCurrent = Tools.NearToValue(headRotationXCurrent, headRotationXWant, 1f);
		aimRotationYCurrent = Tools.NearToValue(aimRotationYCurrent, aimRotationYWant, 1f);
		headOverTakeCurrent = Tools.NearToValue(headOverTakeCurrent, headOverTakeWant, 0.15f);
		// At an override of 1 the animated head rotation is fully replaced; at 0 it is kept.
		Vector3 eulerAngles = Quaternion.Lerp(transformHead.localRotation, Quaternion.identity, headOverTakeCurrent).eulerAngles;
		Vector3 bodyEulerAngles = transformBody.localRotation.eulerAngles;
		eulerAngles.x += headRotationXCurrent;
		Vector3 localPosition = transformHead.localPosition;
		// The head moves forward with its tilt. The full 10 degrees shifts it MAX_HEAD_X_SHIFT units.
		localPosition.z += headRotationXCurrent / 10f * MAX_HEAD_X_SHIFT;
		rotationRecoilCurrent = Tools.NearToValue(rotationRecoilCurrent, rotationRecoilWant, 0.3f);
		// MAX_RECOIL_Y_HEAD is 0, so recoil does not turn the head.
		eulerAngles.y += rotationRecoilCurrent * MAX_RECOIL_Y_HEAD;
		// Body yaw is assigned, not added, replacing the animated yaw. Aiming with full recoil
		// gives 1 × 1.5 + 3.9 = 5.4 degrees.
		bodyEulerAngles.y = rotationRecoilCurrent * MAX_RECAIL_Y_BODY + aimRotationYCurrent;
		transformHead.localRotation = Quaternion.Euler(eulerAngles);
		transformBody.localRotation = Quaternion.Euler(bodyEulerAngles);
		transformHead.localPosition = localPosition;
		// Once recoil reaches its target, the target drops to 0, so one recoil kicks the body out
		// and then eases it back.
		if (rotationRecoilCurrent == rotationRecoilWant)
		{
			rotationRecoilWant = 0f;
		}
	}

	public void CalculateHeadAngleXToTarget(Vector3 myPosition, Vector3 targetPosition)
	{
		// Points from the target to this NPC; comparing it with its horizontal part gives the
		// elevation angle.
		Vector3 targetToSelf = myPosition - targetPosition;
		Vector3 from = new Vector3(targetToSelf.x, 0f, targetToSelf.z);
		// The angle is made negative when this NPC is above the target, so a target 25 degrees
		// above gives +25.
		float elevationAngle = Vector3.Angle(targetToSelf, from) * ((!(targetToSelf.y > 0f)) ? 1 : (-1));
		elevationAngle = Mathf.Clamp(elevationAngle, -50f, 50f);
		// Maps ±25 degrees of elevation to ∓10 degrees of tilt: +25 gives -10. The ±50 clamp gives
		// at most ±20, which RotateHeadXTo cuts to ±10, so angles past 25 degrees all give full
		// tilt.
		RotateHeadXTo((0f - elevationAngle) / 25f * 10f);
	}

	public void MakeRecoilAction()
	{
		// Full recoil target; the head pass eases toward it with rate 0.3, then returns to 0.
		rotationRecoilWant = 1f;
	}

	public enum ANIM_TYPE_TOOL_ACTION
	{
		/// <summary>
		/// Returned by GetAnimTypeToolActionByKey when parsing fails.
		/// </summary>
		NULL,
		DEFAULT
	}

	public enum ANIM_TYPE_TOOL_IDLE
	{
		/// <summary>
		/// Returned by GeAnimaTypeToolIdleByKey when parsing fails; SetStateToolIdle plays no state
		/// for it.
		/// </summary>
		NULL,
		IDLE
	}
}
