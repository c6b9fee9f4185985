/*
 * Drives an animal's Animator on two layers. The base layer takes states chosen by name prefix
 * plus index and parameter writes. An overlay layer at index 1 is weighted to 1 for dead, sleeping
 * and wounded poses and to 0 when alive. The index getters read the item's animation info and
 * return -1 when item-layer indices are off, which selects the unsuffixed state names. In late
 * update, head pitch, overtake weight, aim and recoil values are eased toward their targets, and a
 * head target set by RotateHeadXTo lasts for one update only. Save and Load carry these eased
 * values.
 */
using UnityEngine;

public class AnimalAnimationContoller : CreatureAnimationController
{
    /// <summary>
    /// When false, SetFloatVelocity returns before touching the Animator, so the velocity parameter
    /// is never written.
    /// </summary>
    [SerializeField]
    private bool IsUseVelocity;

    /// <summary>
    /// Layer index of the overlay layer that carries the dead, sleep and wounded poses.
    /// </summary>
    private const int LAYER_AS_ITEM = 1;

    /// <summary>
    /// The unsuffixed names are used for index -1. The trailing-underscore names get an index
    /// appended: "state_i_die_" with index 2 becomes "state_i_die_2".
    /// </summary>
    private const string STATE_DEAD = "state_i_die";
    private const string STATE_SLEEP = "state_i_sleep";
    private const string STATE_IMMOBILIZED = "state_i_wounded";
    private const string STATE_DEAD_ = "state_i_die_";
    private const string STATE_SLEEP_ = "state_i_sleep_";
    private const string STATE_IMMOBILIZED_ = "state_i_wounded_";
    private const string STATE_DEAD_EXPLODE_ = "state_i_die_explode_";
    private const string STATE_GOING_START = "state_m_going_";
    private const string STATE_ATTACK_LOW_START = "state_m_attack_low_0";
    private const string STATE_HATCH = "state_m_hatch_";
    private const string STATE_TO_UNDERGROUND = "state_m_to_underground_";
    private const string STATE_FROM_UNDERGROUND = "state_m_from_underground_";

    private const string FLOAT_SPEED = "FloatSpeed";
    private const string FLOAT_SPEED_FFS = "FloatSpeedFFS";
    private const string BOOL_MODEEAT00 = "BoolModeEat00";
    private const string TRIGGER_ACTION00 = "TriggerAction00";

    private const string FLOAT_VELOCITY = "FloatVelocity";

    public const string INT_EAT_INDEX = "IntEatIndex";
    public const string INT_CAGE_INDEX = "IntCageIndex";
    public const string INT_PET_INDEX = "IntPetIndex";

    //HEAD AND AIM
    public const float MAX_HEAD_X_SHIFT = 0;
    /// <summary>
    /// With this and MAX_HEAD_X_SHIFT both at 0, the head z-shift and recoil-yaw terms in
    /// UpdateHeadTRansform multiply to zero.
    /// </summary>
    public const float MAX_RECOIL_Y_HEAD = 0;
    public const float MAX_RECAIL_Y_BODY = 1.5f;
    /// <summary>
    /// Set to (-10, 10) in the constructor. It is the clamp range in RotateHeadXTo and the divisor
    /// of the z-shift term.
    /// </summary>
    private Vector2 MAX_HEAD_X_ROTATION;
    [SerializeField]
    private Transform transformHead = null;
    [SerializeField]
    private float AddAngleX = 5;
    [SerializeField]
    private float headRotationXWantDefault = 0;
    [SerializeField]
    private bool useOther = false;

    /// <summary>
    /// Each Want/Current pair is a target and the value moved toward it through Tools.NearToValue
    /// in UpdateHeadTRansform. Only the Current values drive the transform.
    /// </summary>
    private float headRotationXWant = 0;
    private float headRotationXCurrent = 0;
    private float rotationRecoilWant = 0;
    private float rotationRecoilCurrent = 0;
    private float aimRotationYWant = 0;
    private float aimRotationYCurrent = 0;
    private float headOverTakeWant = 0;
    private float headOverTakeCurrent = 0;
    /// <summary>
    /// Set by RotateHeadXTo and cleared after each head update, so a target must be re-sent every
    /// frame to hold.
    /// </summary>
    private bool headXsetThisFrame = false;

    public Animal Animal { get; private set; }

    #region DEFAULT
    public void Init(Animal animal)
    {
        this.Animal = animal;
    }

    /// <summary>
    /// Restores the eased head values before the base controller's own state, in the same order
    /// Save writes them.
    /// </summary>
    public void Load(SaveAnimalAnimationController save)
    {
        this.aimRotationYCurrent = save.AimRotationYCurrent;
        this.aimRotationYWant = save.AimRotationYWant;
        this.headOverTakeCurrent = save.HeadOverTakeCurrent;
        this.headOverTakeWant = save.HeadOverTakeWant;
        this.headRotationXCurrent = save.HeadRotationXCurrent;
        this.headRotationXWant = save.HeadRotationXWant;
        this.rotationRecoilCurrent = save.RotationRecoilCurrent;
        this.rotationRecoilWant = save.RotationRecoilWant;

        base.Load(save);
    }

    public SaveAnimalAnimationController Save()
    {
        SaveAnimalAnimationController save = new SaveAnimalAnimationController();

        save.AimRotationYCurrent = this.aimRotationYCurrent;
        save.AimRotationYWant = this.aimRotationYWant;
        save.HeadOverTakeCurrent = this.headOverTakeCurrent;
        save.HeadOverTakeWant = this.headOverTakeWant;
        save.HeadRotationXCurrent = this.headRotationXCurrent;
        save.HeadRotationXWant = this.headRotationXWant;
        save.RotationRecoilCurrent = this.rotationRecoilCurrent;
        save.RotationRecoilWant = this.rotationRecoilWant;

        base.Save(save);

        return save;
    }

    /// <summary>
    /// The Vector2 range cannot be a const, so it is assigned here.
    /// </summary>
    public AnimalAnimationContoller()
    {
        MAX_HEAD_X_ROTATION = new Vector2(-10, 10);
        AddAngleX = 5;
    }


    public override void SetFloatVelocity(float velocity)
    {
        if (!this.IsUseVelocity) return;

        Animator.SetFloat(FLOAT_VELOCITY, velocity);
    }

    /// <summary>
    /// FFS speed passes values up to 1 unchanged and halves anything above. For example, 1 gives 1,
    /// 1.2 gives 0.6, and 3 gives 1.5.
    /// </summary>
    public override void SetFloatSpeed(float speed)
    {
        Animator.SetFloat(FLOAT_SPEED, speed);

        float speedFFS = speed <= 1 ? speed : speed / 2;
        Animator.SetFloat(FLOAT_SPEED_FFS, speedFFS);
    }

    /// <summary>
    /// Playing on layer 0 at normalized time 0 restarts the hatch state from its beginning, even if
    /// it is already playing.
    /// </summary>
    public void SetInstantHatch(int index)
    {
        Animator.Play(STATE_HATCH + index, 0, 0);
    }

    public void SetInstantFromUnderGround(int index)
    {
        // Plays STATE_FROM_UNDERGROUND from its start.
        Animator.Play(STATE_FROM_UNDERGROUND + index, 0, 0);
    }

    /// <summary>
    /// normalizedTime is a fraction of the clip, such as the item's FromUnderGroundStartOffSet, so
    /// the clip can start part-way.
    /// </summary>
    public void SetInstantFromUnderGroundWithOffset(int index, float normalizedTime)
    {
        Animator.Play(STATE_FROM_UNDERGROUND + index, 0, normalizedTime);
    }

    public void SetInstantToUnderGroundWIthOffset(int index, float normalizedTime)
    {
        Animator.Play(STATE_TO_UNDERGROUND + index, 0, normalizedTime);
    }

    /// <summary>
    /// The parameter name is built from the index; index 2 sets "BoolFood2".
    /// </summary>
    public void SetFood(int index, bool value)
    {
        Animator.SetBool("BoolFood" + index, value);
    }

    /// <summary>
    /// A false value writes -1 whatever the index, which clears the eat index. The cage and pet
    /// setters below follow the same rule.
    /// </summary>
    public void SetEatIndex(int index, bool value)
    {
        Animator.SetInteger(INT_EAT_INDEX, !value ? -1 : index);
    }

    public void SetCageIndex(int index, bool value)
    {
        Animator.SetInteger(INT_CAGE_INDEX, !value ? -1 : index);
    }

    public void SetPetIndex(int index, bool value)
    {
        Animator.SetInteger(INT_PET_INDEX, !value ? -1 : index);
    }

    public void SetGoingAround(int index, bool value)
    {
        Animator.SetBool("BoolGoing" + index, value);
    }

    /// <summary>
    /// Sets the going bool first, then jumps the base layer straight into that going state at the
    /// given time instead of waiting for a transition.
    /// </summary>
    public void SetGoingAroundAnimInstant(int index, bool value, float time)
    {
        this.SetGoingAround(index, value);
        Animator.Play(STATE_GOING_START + index, 0, time);
    }

    public void SetBoolShooter(int index, bool value)
    {
        Animator.SetBool("BoolShooter" + index, value);
    }

    public void SetModeEat00(bool value)
    {
        Animator.SetBool(BOOL_MODEEAT00, value);
    }

    public void MakeTriggerAction00()
    {
        Animator.SetTrigger(TRIGGER_ACTION00);
    }

    #region OVERRIDE
    /// <summary>
    /// Both branches set the overlay weight to 0, so the index has no effect; coming alive just
    /// disables the overlay layer.
    /// </summary>
    public override void SetAlive(int index)
    {
        if (index == -1)
        {
            Animator.SetLayerWeight(LAYER_AS_ITEM, 0);
        }
        else
        {
            //ItemLayer
            Animator.SetLayerWeight(LAYER_AS_ITEM, 0);
        }
    }

    /// <summary>
    /// A cross-fade of duration 0 on the overlay layer switches to the wounded state immediately.
    /// </summary>
    public override void SetImmobilized(int index)
    {
        if (index == -1)
        {
            Animator.SetLayerWeight(LAYER_AS_ITEM, 1);
            Animator.CrossFade(STATE_IMMOBILIZED, 0, LAYER_AS_ITEM);
        }
        else
        {
            Animator.SetLayerWeight(LAYER_AS_ITEM, 1);
            Animator.CrossFade(STATE_IMMOBILIZED_ + index, 0, LAYER_AS_ITEM);
        }
    }

    /// <summary>
    /// The extra zero arguments start the death clip at its beginning with no transition time.
    /// </summary>
    public override void SetDead(int index)
    {
        if (index == -1)
        {
            Animator.SetLayerWeight(LAYER_AS_ITEM, 1);
            Animator.CrossFade(STATE_DEAD, 0, LAYER_AS_ITEM, 0, 0);
        }
        else
        {
            Animator.SetLayerWeight(LAYER_AS_ITEM, 1);
            Animator.CrossFade(STATE_DEAD_ + index, 0, LAYER_AS_ITEM, 0, 0);
        }
    }

    /// <summary>
    /// Turning sleep off only zeroes the overlay weight, whatever the index. Turning it on selects
    /// the generic or indexed sleep state.
    /// </summary>
    public override void SetSleeping(int index, bool value, CreatureAnimationController.SLEEP_STATE sleepState)
    {
        if (index == -1)
        {
            if (value)
            {
                Animator.SetLayerWeight(LAYER_AS_ITEM, 1);
                Animator.CrossFade(STATE_SLEEP, 0, LAYER_AS_ITEM);
            }
            else
            {
                Animator.SetLayerWeight(LAYER_AS_ITEM, 0);
            }
        }
        else if (value)
        {
            Animator.SetLayerWeight(LAYER_AS_ITEM, 1);
            Animator.CrossFade(STATE_SLEEP_ + index, 0, LAYER_AS_ITEM);
        }
        else
        {
            Animator.SetLayerWeight(LAYER_AS_ITEM, 0);
        }
    }

    public override void TriggerAttack(EquipmentBase.EQUIPMENTTYPE equipmentType, int index)
    {
        // Every attack uses the same low attack state on the base layer, whatever the equipment
        // type or index.
        Animator.CrossFade(STATE_ATTACK_LOW_START, 0, 0);
    }

    /// <summary>
    /// All of these getters cast ItemCreature to ItemAnimal, so an item of another type throws.
    /// Each returns its item-specific value only when IsUseItemLayerIndices is set, and -1
    /// otherwise.
    /// </summary>
    public override int GetSleepIndex()
    {
        //PSI Item
        if (((ItemAnimal)this.Animal.ItemCreature).PSIAnimalAnimationInfo.IsUseItemLayerIndices)
        {
            return ((ItemAnimal)this.Animal.ItemCreature).PSIAnimalAnimationInfo.IndexSleep;
        }
        else
        {
            //COMMON CASE
            return -1;
        }
    }

    public override int GetImmobilizedIndex()
    {
        //PSI Item
        if (((ItemAnimal)this.Animal.ItemCreature).PSIAnimalAnimationInfo.IsUseItemLayerIndices)
        {
            return ((ItemAnimal)this.Animal.ItemCreature).PSIAnimalAnimationInfo.IndexWounded;
        }
        else
        {
            //COMMON CASE
            return -1;
        }
    }

    public override int GetDeadIndex()
    {
        //PSI Item
        if (((ItemAnimal)this.Animal.ItemCreature).PSIAnimalAnimationInfo.IsUseItemLayerIndices)
        {
            return ((ItemAnimal)this.Animal.ItemCreature).PSIAnimalAnimationInfo.IndexDead;
        }
        else
        {
            //COMMON CASE
            return -1;
        }
    }

    public override int GetDeadExplode()
    {
        //PSI Item
        if (((ItemAnimal)this.Animal.ItemCreature).PSIAnimalAnimationInfo.IsUseItemLayerIndices)
        {
            return ((ItemAnimal)this.Animal.ItemCreature).PSIAnimalAnimationInfo.IndexDeadExplode;
        }
        else
        {
            //COMMON CASE
            return -1;
        }
    }

    public override int GetHatchIndex()
    {
        //PSI Item
        if (((ItemAnimal)this.Animal.ItemCreature).PSIAnimalAnimationInfo.IsUseItemLayerIndices)
        {
            return ((ItemAnimal)this.Animal.ItemCreature).PSIAnimalAnimationInfo.IndexHatch;
        }
        else
        {
            //COMMON CASE
            return -1;
        }
    }

    public override int GetFromUnderGroundIndex()
    {
        //PSI Item
        if (((ItemAnimal)this.Animal.ItemCreature).PSIAnimalAnimationInfo.IsUseItemLayerIndices)
        {
            return ((ItemAnimal)this.Animal.ItemCreature).PSIAnimalAnimationInfo.IndexFromUnderGround;
        }
        else
        {
            //COMMON CASE
            return -1;
        }
    }

    public override int GetToUnderGroundIndex()
    {
        //PSI Item
        if (((ItemAnimal)this.Animal.ItemCreature).PSIAnimalAnimationInfo.IsUseItemLayerIndices)
        {
            return ((ItemAnimal)this.Animal.ItemCreature).PSIAnimalAnimationInfo.IndexToUnderGround;
        }
        else
        {
            //COMMON CASE
            return -1;
        }
    }

    public override float GetFromUnderGroundStartOffSet()
    {
        //PSI Item
        if (((ItemAnimal)this.Animal.ItemCreature).PSIAnimalAnimationInfo.IsUseItemLayerIndices)
        {
            // With item-layer indices off, the offset is 0, so the from-underground clip plays
            // from its start.
            return ((ItemAnimal)this.Animal.ItemCreature).PSIAnimalAnimationInfo.FromUnderGroundStartOffSet;
        }
        else
        {
            //COMMON CASE
            return 0;
        }
    }
    #endregion OVERRIDE

    #endregion DEFAULT

    #region EXTRA
    public override void LateUpdateAnimationController()
    {
        this.UpdateHeadTRansform();
    }
    #region HEAD AND AIM
    /// <summary>
    /// Values outside ±10 are clamped; 25 becomes 10. The flag makes the next head update use this
    /// target and an overtake weight of 1.
    /// </summary>
    public void RotateHeadXTo(float value)
    {
        this.headRotationXWant = Mathf.Clamp(value, MAX_HEAD_X_ROTATION.x, MAX_HEAD_X_ROTATION.y); ;
        this.headXsetThisFrame = true;
    }

    /// <summary>
    /// Runs once per late update and consumes the one-frame head target. It eases every Current
    /// value and writes the result to the head's local rotation and position.
    /// </summary>
    private void UpdateHeadTRansform()
    {
        if (this.transformHead == null)
        {
            return;
        }

        //sleep
        if (this.Animal.AnimalStatusController.IsSleeping() || this.Animal.AnimalStatusController.IsDead() || this.Animal.AnimalStatusController.IsImmobilized())
        {
            return;
        }

        // Without a fresh target, pitch falls back to the default and the overtake target drops to
        // 0, so the animated head pose gradually returns.
        if (!this.headXsetThisFrame)
        {
            this.headRotationXWant = this.headRotationXWantDefault;
        }
        this.headOverTakeWant = this.headXsetThisFrame ? 1 : 0;
        this.headXsetThisFrame = false;

        // The aim target is 3.9 while aiming and 0 otherwise.
        this.aimRotationYWant = this.Animal.CreatureCombatController.IsAiming ? 3.9f : 0;

        //CHANGE
        this.headRotationXCurrent = Tools.NearToValue(this.headRotationXCurrent, this.headRotationXWant, 1);
        this.aimRotationYCurrent = Tools.NearToValue(this.aimRotationYCurrent, this.aimRotationYWant, 1);
        this.headOverTakeCurrent = Tools.NearToValue(this.headOverTakeCurrent, this.headOverTakeWant, 0.15f);

        if (this.useOther)
        {
            // The overtake weight blends the animated rotation toward this pure pitch rotation: a
            // weight of 0 keeps the animation, and 1 replaces it.
            Quaternion rotationAdd = Quaternion.Euler(new Vector3(this.headRotationXCurrent, 0, 0));

            Vector3 newRotation = Quaternion.Lerp(this.transformHead.localRotation, rotationAdd, this.headOverTakeCurrent).eulerAngles;

            Vector3 newPosition = this.transformHead.localPosition;
            newPosition.z += (this.headRotationXCurrent / this.MAX_HEAD_X_ROTATION.y) * MAX_HEAD_X_SHIFT;

            this.rotationRecoilCurrent = Tools.NearToValue(this.rotationRecoilCurrent, this.rotationRecoilWant, 0.3f);
            newRotation.y += this.rotationRecoilCurrent * MAX_RECOIL_Y_HEAD;

            this.transformHead.localRotation = Quaternion.Euler(newRotation);
            this.transformHead.localPosition = newPosition;
        }
        else
        {
            // The animated rotation is blended toward identity by the overtake weight, and the
            // pitch is then added. Pitch therefore applies even at a weight of 0.
            Vector3 newRotation = Quaternion.Lerp(this.transformHead.localRotation, Quaternion.identity, this.headOverTakeCurrent).eulerAngles;
            newRotation.x += this.headRotationXCurrent;

            Vector3 newPosition = this.transformHead.localPosition;
            newPosition.z += (this.headRotationXCurrent / this.MAX_HEAD_X_ROTATION.y) * MAX_HEAD_X_SHIFT;

            this.rotationRecoilCurrent = Tools.NearToValue(this.rotationRecoilCurrent, this.rotationRecoilWant, 0.3f);
            newRotation.y += this.rotationRecoilCurrent * MAX_RECOIL_Y_HEAD;

            this.transformHead.localRotation = Quaternion.Euler(newRotation);
            this.transformHead.localPosition = newPosition;
        }

        // Once the eased recoil reaches its target, the target resets to 0. A recoil therefore
        // rises to 1 and then eases back down.
        if (this.rotationRecoilCurrent == this.rotationRecoilWant)
        {
            this.rotationRecoilWant = 0;
        }
    }

    /// <summary>
    /// angleX is the elevation between the target-to-self vector and its horizontal part; it is
    /// negative when this animal is above the target. Example: self at (0,0,0) and target at
    /// (0,1,1) give diff (0,-1,-1) and an angle of 45. Adding 5 gives 50, and RotateHeadXTo(-50)
    /// clamps the result to -10.
    /// </summary>
    public void CalculateHeadAngleXToTarget(Vector3 myPosition, Vector3 targetPosition)
    {
        Vector3 diff = myPosition - targetPosition;

        Vector3 directionTargetMe = new Vector3(diff.x, 0, diff.z);

        float angleX = Vector3.Angle(diff, directionTargetMe) * (diff.y > 0 ? -1 : 1);

        angleX = Mathf.Clamp(angleX, -50, 50);
        angleX += this.AddAngleX;

        this.RotateHeadXTo(-angleX);
    }

    public void MakeRecoilAction()
    {
        // Starts a recoil; UpdateHeadTRansform eases toward it and then resets the target to 0.
        this.rotationRecoilWant = 1;
    }

    #endregion HEAD AND AIM
    #endregion EXTRA
}
