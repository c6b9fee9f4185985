/*
 * Holds the combat values of the object it belongs to and combines them from equipment. Init sets
 * default defence, melee and range values, either from the given records or from built-in numbers.
 * The Set methods then fill or clear one defence slot each (body armor, block, melee weapon, range
 * weapon) and swap the final melee and range values. After each change, RecalculateDefence
 * rebuilds CombatInfoDefenceFinal from the slots, and
 * PlayerNpcController.TryReInitExistingCreatureS is called with the referenced object. Whether a
 * range attack is available is decided by comparing object identity with the default range
 * instance.
 */
using UnityEngine;

/// <summary>
/// Init, UpdateServer and UpdateClient are virtual so subclasses can extend them; the base update
/// hooks do nothing.
/// </summary>
public class CombatController : MonoBehaviour
{
    /// <summary>
    /// These are baselines from Init. The defence default is used only while all four defence slots
    /// are empty, and the melee and range defaults come back when a Set method receives null.
    /// </summary>
    private CombatInfoDefence combatInfoDefenceDefault;
    private CombatInfoMelee combatInfoMeleeDefault;
    /// <summary>
    /// This instance also marks the absence of a range weapon: IsMeleeAttack and IsRangeAttack
    /// compare CombatInfoRangeFinal against this exact object.
    /// </summary>
    private CombatInfoRange combatInfoRangeDefault;

    /// <summary>
    /// Equipment slots, each null when empty; every non-null slot is added field by field into
    /// CombatInfoDefenceFinal.
    /// </summary>
    private CombatInfoDefence combatInfoDefenceBlock;
    private CombatInfoDefence combatInfoDefenceMelee;
    private CombatInfoDefence combatInfoDefenceRange;
    private CombatInfoDefence combatInfoDefenceBodyArmor;

    /// <summary>
    /// RecalculateDefence rewrites this object in place and never replaces it, so anyone holding
    /// the reference sees the new totals.
    /// </summary>
    public CombatInfoDefence CombatInfoDefenceFinal = new CombatInfoDefence();
    /// <summary>
    /// Init replaces these initial instances with the default instances, and SetCombatInfoMelee and
    /// SetCombatInfoRange swap them later.
    /// </summary>
    public CombatInfoMelee CombatInfoMeleeFinal = new CombatInfoMelee();
    public CombatInfoRange CombatInfoRangeFinal = new CombatInfoRange();
    /// <summary>
    /// Makes IsRangeAttack true even while the default range values are in use; IsMeleeAttack does
    /// not read it.
    /// </summary>
    public bool IsRangeAttackAnimal = false;

    // REFERENCES
    public CombatViewController CombatViewController = new CombatViewController();

    //---------------------------------------------------------------------------------------------------------------
    public virtual void Init(StatusController statusController, PSICombatInfoDefence psiDefence, PSICombatInfoMelee psiMelee, PSICombatInfoRange psiRange)
    {
        // The Set methods later read CombatViewController.StatusController.ReferencedObject.
        // Without a defence record, the default is melee defence 10 with every other defence field
        // 0; with a record, all fourteen values are copied from it.
        this.CombatViewController.Init(statusController);

        // Set Defaults...
        if (psiDefence == null) combatInfoDefenceDefault = new CombatInfoDefence
        {
            WeaponMeleeDefence = 10,
            WeaponRangeDefence = 0,

            WeaponMeleeDamageReduction = 0,
            WeaponRangeDamageReduction = 0,

            WeaponExplosionDefence = 0,
            WeaponFireDefence = 0,
            WeaponPoisoningDefence = 0,

            WeaponMeleeShieldDefence = 0,
            WeaponRangeShieldDefence = 0,

            WeaponMeleeShieldDamageReduction = 0,
            WeaponRangeShieldDamageReduction = 0,

            WeaponExplosionShieldDefence = 0,
            WeaponFireShieldDefence = 0,
            WeaponPoisoningShieldDefence = 0,
        };
        else combatInfoDefenceDefault = new CombatInfoDefence
        {
            WeaponMeleeDefence = psiDefence.WeaponMeleeDefence,
            WeaponRangeDefence = psiDefence.WeaponRangeDefence,

            WeaponMeleeDamageReduction = psiDefence.WeaponMeleeDamageReduction,
            WeaponRangeDamageReduction = psiDefence.WeaponRangeDamageReduction,

            WeaponExplosionDefence = psiDefence.WeaponExplosionDefence,
            WeaponFireDefence = psiDefence.WeaponFireDefence,
            WeaponPoisoningDefence = psiDefence.WeaponPoisoningDefence,

            WeaponMeleeShieldDefence = psiDefence.WeaponMeleeShieldDefence,
            WeaponRangeShieldDefence = psiDefence.WeaponRangeShieldDefence,

            WeaponMeleeShieldDamageReduction = psiDefence.WeaponMeleeShieldDamageReduction,
            WeaponRangeShieldDamageReduction = psiDefence.WeaponRangeShieldDamageReduction,

            WeaponExplosionShieldDefence = psiDefence.WeaponExplosionShieldDefence,
            WeaponFireShieldDefence = psiDefence.WeaponFireShieldDefence,
            WeaponPoisoningShieldDefence = psiDefence.WeaponPoisoningShieldDefence,
        };


        // Without a melee record, the default is force 10, speed 10 and creature skill 10. Fields
        // not set here keep the class initialisers, such as AnimationOffSet 0.25 and IsAOE false.
        // A record is converted by CombatInfoMelee.Create instead.
        if (psiMelee == null) combatInfoMeleeDefault = new CombatInfoMelee
        {
            WeaponMeleeForce = 10,
            WeaponMeleeSpeed = 10,

            PSICombatSEinjuryInfo = new PSICombatSEinjuryInfo
            {
                SEID = 104,
                Damage = 0,
                DamageBuildComponent = 0,
            },

            PSICombatSkillInfo = new PSICombatSkillInfo
            {
                SkillValueCreature = 10,
                SkillValueConstruction = 0,
            }
        };
        else combatInfoMeleeDefault = CombatInfoMelee.Create(psiMelee);


        // The range default has zero range and zero force. IsMeleeAttack and IsRangeAttack
        // recognise it by reference, not by these values.
        if (psiRange == null) combatInfoRangeDefault = new CombatInfoRange
        {
            RangeMax = 0,
            RangeHunting = 0,
            WeaponRangeForce = 0,

            PSICombatSEinjuryInfo = new PSICombatSEinjuryInfo
            {
                SEID = 104,
                Damage = 0,
                DamageBuildComponent = 0,
            },

            PSICombatSkillInfo = new PSICombatSkillInfo
            {
                SkillValueCreature = 10,
                SkillValueConstruction = 0,
            }
        };
        else combatInfoRangeDefault = CombatInfoRange.Create(psiRange);

        // The finals point at the default instances themselves, not at copies. That identity is
        // what IsMeleeAttack and IsRangeAttack test, so assigning a GetCopy result here would make
        // IsRangeAttack return true with no range weapon.
        this.CombatInfoMeleeFinal = combatInfoMeleeDefault;
        this.CombatInfoRangeFinal = combatInfoRangeDefault;

        // This fills CombatInfoDefenceFinal for the first time. With all slots still null, it
        // receives the defence default. It must run after the defaults are built, because the
        // empty-slot branch reads combatInfoDefenceDefault.
        this.RecaluclateAllValues();
    }

    /// <summary>
    /// Only defence is derived here; the melee and range finals are assigned directly by the Set
    /// methods.
    /// </summary>
    private void RecaluclateAllValues()
    {
        this.RecalculateDefence();
    }

    private void RecalculateDefence()
    {
        // Every field is zeroed first because the slot branch below adds with +=. Without the
        // reset, each call would stack the new sums on the previous totals.
        this.CombatInfoDefenceFinal.WeaponMeleeDefence = 0f;
        this.CombatInfoDefenceFinal.WeaponRangeDefence = 0f;

        this.CombatInfoDefenceFinal.WeaponMeleeDamageReduction = 0f;
        this.CombatInfoDefenceFinal.WeaponRangeDamageReduction = 0f;

        this.CombatInfoDefenceFinal.WeaponExplosionDefence = 0f;
        this.CombatInfoDefenceFinal.WeaponFireDefence = 0f;
        this.CombatInfoDefenceFinal.WeaponPoisoningDefence = 0f;

        this.CombatInfoDefenceFinal.WeaponMeleeShieldDefence = 0f;
        this.CombatInfoDefenceFinal.WeaponRangeShieldDefence = 0f;

        this.CombatInfoDefenceFinal.WeaponMeleeShieldDamageReduction = 0f;
        this.CombatInfoDefenceFinal.WeaponRangeShieldDamageReduction = 0f;

        this.CombatInfoDefenceFinal.WeaponExplosionShieldDefence = 0f;
        this.CombatInfoDefenceFinal.WeaponFireShieldDefence = 0f;
        this.CombatInfoDefenceFinal.WeaponPoisoningShieldDefence = 0f;

        // The default counts only when no slot is filled. Once any slot is set, the default is
        // dropped rather than added: with default melee defence 10 and body armor melee defence 4
        // alone, the final melee defence is 4, not 14.
        if (this.combatInfoDefenceBlock == null && this.combatInfoDefenceMelee == null && this.combatInfoDefenceRange == null && this.combatInfoDefenceBodyArmor == null)
        {
            this.CombatInfoDefenceFinal.WeaponMeleeDefence = this.combatInfoDefenceDefault.WeaponMeleeDefence;
            this.CombatInfoDefenceFinal.WeaponRangeDefence = this.combatInfoDefenceDefault.WeaponRangeDefence;

            this.CombatInfoDefenceFinal.WeaponMeleeDamageReduction = this.combatInfoDefenceDefault.WeaponMeleeDamageReduction;
            this.CombatInfoDefenceFinal.WeaponRangeDamageReduction = this.combatInfoDefenceDefault.WeaponRangeDamageReduction;

            this.CombatInfoDefenceFinal.WeaponExplosionDefence = this.combatInfoDefenceDefault.WeaponExplosionDefence;
            this.CombatInfoDefenceFinal.WeaponFireDefence = this.combatInfoDefenceDefault.WeaponFireDefence;
            this.CombatInfoDefenceFinal.WeaponPoisoningDefence = this.combatInfoDefenceDefault.WeaponPoisoningDefence;

            this.CombatInfoDefenceFinal.WeaponMeleeShieldDefence = this.combatInfoDefenceDefault.WeaponMeleeShieldDefence;
            this.CombatInfoDefenceFinal.WeaponRangeShieldDefence = this.combatInfoDefenceDefault.WeaponRangeShieldDefence;

            this.CombatInfoDefenceFinal.WeaponMeleeShieldDamageReduction = this.combatInfoDefenceDefault.WeaponMeleeShieldDamageReduction;
            this.CombatInfoDefenceFinal.WeaponRangeShieldDamageReduction = this.combatInfoDefenceDefault.WeaponRangeShieldDamageReduction;

            this.CombatInfoDefenceFinal.WeaponExplosionShieldDefence = this.combatInfoDefenceDefault.WeaponExplosionShieldDefence;
            this.CombatInfoDefenceFinal.WeaponFireShieldDefence = this.combatInfoDefenceDefault.WeaponFireShieldDefence;
            this.CombatInfoDefenceFinal.WeaponPoisoningShieldDefence = this.combatInfoDefenceDefault.WeaponPoisoningShieldDefence;
        }
        else
        {
            // calc by multiple factors
            if (this.combatInfoDefenceBodyArmor != null)
            {
                // Each filled slot adds all fourteen of its fields. For example, with only block
                // melee defence 3 and melee-weapon melee defence 2, the final melee defence is 5.
                this.CombatInfoDefenceFinal.WeaponMeleeDefence += this.combatInfoDefenceBodyArmor.WeaponMeleeDefence;
                this.CombatInfoDefenceFinal.WeaponRangeDefence += this.combatInfoDefenceBodyArmor.WeaponRangeDefence;

                this.CombatInfoDefenceFinal.WeaponMeleeDamageReduction += this.combatInfoDefenceBodyArmor.WeaponMeleeDamageReduction;
                this.CombatInfoDefenceFinal.WeaponRangeDamageReduction += this.combatInfoDefenceBodyArmor.WeaponRangeDamageReduction;

                this.CombatInfoDefenceFinal.WeaponExplosionDefence += this.combatInfoDefenceBodyArmor.WeaponExplosionDefence;
                this.CombatInfoDefenceFinal.WeaponFireDefence += this.combatInfoDefenceBodyArmor.WeaponFireDefence;
                this.CombatInfoDefenceFinal.WeaponPoisoningDefence += this.combatInfoDefenceBodyArmor.WeaponPoisoningDefence;

                this.CombatInfoDefenceFinal.WeaponMeleeShieldDefence += this.combatInfoDefenceBodyArmor.WeaponMeleeShieldDefence;
                this.CombatInfoDefenceFinal.WeaponRangeShieldDefence += this.combatInfoDefenceBodyArmor.WeaponRangeShieldDefence;

                this.CombatInfoDefenceFinal.WeaponMeleeShieldDamageReduction += this.combatInfoDefenceBodyArmor.WeaponMeleeShieldDamageReduction;
                this.CombatInfoDefenceFinal.WeaponRangeShieldDamageReduction += this.combatInfoDefenceBodyArmor.WeaponRangeShieldDamageReduction;

                this.CombatInfoDefenceFinal.WeaponExplosionShieldDefence += this.combatInfoDefenceBodyArmor.WeaponExplosionShieldDefence;
                this.CombatInfoDefenceFinal.WeaponFireShieldDefence += this.combatInfoDefenceBodyArmor.WeaponFireShieldDefence;
                this.CombatInfoDefenceFinal.WeaponPoisoningShieldDefence += this.combatInfoDefenceBodyArmor.WeaponPoisoningShieldDefence;
            }

            if (this.combatInfoDefenceBlock != null)
            {
                this.CombatInfoDefenceFinal.WeaponMeleeDefence += this.combatInfoDefenceBlock.WeaponMeleeDefence;
                this.CombatInfoDefenceFinal.WeaponRangeDefence += this.combatInfoDefenceBlock.WeaponRangeDefence;

                this.CombatInfoDefenceFinal.WeaponMeleeDamageReduction += this.combatInfoDefenceBlock.WeaponMeleeDamageReduction;
                this.CombatInfoDefenceFinal.WeaponRangeDamageReduction += this.combatInfoDefenceBlock.WeaponRangeDamageReduction;

                this.CombatInfoDefenceFinal.WeaponExplosionDefence += this.combatInfoDefenceBlock.WeaponExplosionDefence;
                this.CombatInfoDefenceFinal.WeaponFireDefence += this.combatInfoDefenceBlock.WeaponFireDefence;
                this.CombatInfoDefenceFinal.WeaponPoisoningDefence += this.combatInfoDefenceBlock.WeaponPoisoningDefence;

                this.CombatInfoDefenceFinal.WeaponMeleeShieldDefence += this.combatInfoDefenceBlock.WeaponMeleeShieldDefence;
                this.CombatInfoDefenceFinal.WeaponRangeShieldDefence += this.combatInfoDefenceBlock.WeaponRangeShieldDefence;

                this.CombatInfoDefenceFinal.WeaponMeleeShieldDamageReduction += this.combatInfoDefenceBlock.WeaponMeleeShieldDamageReduction;
                this.CombatInfoDefenceFinal.WeaponRangeShieldDamageReduction += this.combatInfoDefenceBlock.WeaponRangeShieldDamageReduction;

                this.CombatInfoDefenceFinal.WeaponExplosionShieldDefence += this.combatInfoDefenceBlock.WeaponExplosionShieldDefence;
                this.CombatInfoDefenceFinal.WeaponFireShieldDefence += this.combatInfoDefenceBlock.WeaponFireShieldDefence;
                this.CombatInfoDefenceFinal.WeaponPoisoningShieldDefence += this.combatInfoDefenceBlock.WeaponPoisoningShieldDefence;
            }

            if (this.combatInfoDefenceMelee != null)
            {
                this.CombatInfoDefenceFinal.WeaponMeleeDefence += this.combatInfoDefenceMelee.WeaponMeleeDefence;
                this.CombatInfoDefenceFinal.WeaponRangeDefence += this.combatInfoDefenceMelee.WeaponRangeDefence;

                this.CombatInfoDefenceFinal.WeaponMeleeDamageReduction += this.combatInfoDefenceMelee.WeaponMeleeDamageReduction;
                this.CombatInfoDefenceFinal.WeaponRangeDamageReduction += this.combatInfoDefenceMelee.WeaponRangeDamageReduction;

                this.CombatInfoDefenceFinal.WeaponExplosionDefence += this.combatInfoDefenceMelee.WeaponExplosionDefence;
                this.CombatInfoDefenceFinal.WeaponFireDefence += this.combatInfoDefenceMelee.WeaponFireDefence;
                this.CombatInfoDefenceFinal.WeaponPoisoningDefence += this.combatInfoDefenceMelee.WeaponPoisoningDefence;

                this.CombatInfoDefenceFinal.WeaponMeleeShieldDefence += this.combatInfoDefenceMelee.WeaponMeleeShieldDefence;
                this.CombatInfoDefenceFinal.WeaponRangeShieldDefence += this.combatInfoDefenceMelee.WeaponRangeShieldDefence;

                this.CombatInfoDefenceFinal.WeaponMeleeShieldDamageReduction += this.combatInfoDefenceMelee.WeaponMeleeShieldDamageReduction;
                this.CombatInfoDefenceFinal.WeaponRangeShieldDamageReduction += this.combatInfoDefenceMelee.WeaponRangeShieldDamageReduction;

                this.CombatInfoDefenceFinal.WeaponExplosionShieldDefence += this.combatInfoDefenceMelee.WeaponExplosionShieldDefence;
                this.CombatInfoDefenceFinal.WeaponFireShieldDefence += this.combatInfoDefenceMelee.WeaponFireShieldDefence;
                this.CombatInfoDefenceFinal.WeaponPoisoningShieldDefence += this.combatInfoDefenceMelee.WeaponPoisoningShieldDefence;
            }

            if (this.combatInfoDefenceRange != null)
            {
                this.CombatInfoDefenceFinal.WeaponMeleeDefence += this.combatInfoDefenceRange.WeaponMeleeDefence;
                this.CombatInfoDefenceFinal.WeaponRangeDefence += this.combatInfoDefenceRange.WeaponRangeDefence;

                this.CombatInfoDefenceFinal.WeaponMeleeDamageReduction += this.combatInfoDefenceRange.WeaponMeleeDamageReduction;
                this.CombatInfoDefenceFinal.WeaponRangeDamageReduction += this.combatInfoDefenceRange.WeaponRangeDamageReduction;

                this.CombatInfoDefenceFinal.WeaponExplosionDefence += this.combatInfoDefenceRange.WeaponExplosionDefence;
                this.CombatInfoDefenceFinal.WeaponFireDefence += this.combatInfoDefenceRange.WeaponFireDefence;
                this.CombatInfoDefenceFinal.WeaponPoisoningDefence += this.combatInfoDefenceRange.WeaponPoisoningDefence;

                this.CombatInfoDefenceFinal.WeaponMeleeShieldDefence += this.combatInfoDefenceRange.WeaponMeleeShieldDefence;
                this.CombatInfoDefenceFinal.WeaponRangeShieldDefence += this.combatInfoDefenceRange.WeaponRangeShieldDefence;

                this.CombatInfoDefenceFinal.WeaponMeleeShieldDamageReduction += this.combatInfoDefenceRange.WeaponMeleeShieldDamageReduction;
                this.CombatInfoDefenceFinal.WeaponRangeShieldDamageReduction += this.combatInfoDefenceRange.WeaponRangeShieldDamageReduction;

                this.CombatInfoDefenceFinal.WeaponExplosionShieldDefence += this.combatInfoDefenceRange.WeaponExplosionShieldDefence;
                this.CombatInfoDefenceFinal.WeaponFireShieldDefence += this.combatInfoDefenceRange.WeaponFireShieldDefence;
                this.CombatInfoDefenceFinal.WeaponPoisoningShieldDefence += this.combatInfoDefenceRange.WeaponPoisoningShieldDefence;
            }
        }
    }

    /// <summary>
    /// Copies the record's fourteen float values into a fresh object, so later edits to the record
    /// do not reach the slot until this is called again. Null empties the slot, and if every slot
    /// is then empty the defence default returns.
    /// </summary>
    public void SetCombatInfoBodyArmor(PSICombatInfoDefence psiDefence)
    {
        if (psiDefence == null) this.combatInfoDefenceBodyArmor = null;
        else this.combatInfoDefenceBodyArmor = new CombatInfoDefence
        {
            WeaponMeleeDefence = psiDefence.WeaponMeleeDefence,
            WeaponRangeDefence = psiDefence.WeaponRangeDefence,

            WeaponMeleeDamageReduction = psiDefence.WeaponMeleeDamageReduction,
            WeaponRangeDamageReduction = psiDefence.WeaponRangeDamageReduction,

            WeaponExplosionDefence = psiDefence.WeaponExplosionDefence,
            WeaponFireDefence = psiDefence.WeaponFireDefence,
            WeaponPoisoningDefence = psiDefence.WeaponPoisoningDefence,

            WeaponMeleeShieldDefence = psiDefence.WeaponMeleeShieldDefence,
            WeaponRangeShieldDefence = psiDefence.WeaponRangeShieldDefence,

            WeaponMeleeShieldDamageReduction = psiDefence.WeaponMeleeShieldDamageReduction,
            WeaponRangeShieldDamageReduction = psiDefence.WeaponRangeShieldDamageReduction,

            WeaponExplosionShieldDefence = psiDefence.WeaponExplosionShieldDefence,
            WeaponFireShieldDefence = psiDefence.WeaponFireShieldDefence,
            WeaponPoisoningShieldDefence = psiDefence.WeaponPoisoningShieldDefence,
        };

        // Recalculation runs first, so the totals are current when
        // PlayerNpcController.TryReInitExistingCreatureS is called.
        this.RecaluclateAllValues();
        PlayerNpcController.TryReInitExistingCreatureS(this.CombatViewController.StatusController.ReferencedObject);
    }

    /// <summary>
    /// Follows the same pattern as SetCombatInfoBodyArmor, for the block slot.
    /// </summary>
    public void SetCombatInfoBlock(PSICombatInfoDefence psiDefence)
    {
        if (psiDefence == null) this.combatInfoDefenceBlock = null;
        else this.combatInfoDefenceBlock = new CombatInfoDefence
        {
            WeaponMeleeDefence = psiDefence.WeaponMeleeDefence,
            WeaponRangeDefence = psiDefence.WeaponRangeDefence,

            WeaponMeleeDamageReduction = psiDefence.WeaponMeleeDamageReduction,
            WeaponRangeDamageReduction = psiDefence.WeaponRangeDamageReduction,

            WeaponExplosionDefence = psiDefence.WeaponExplosionDefence,
            WeaponFireDefence = psiDefence.WeaponFireDefence,
            WeaponPoisoningDefence = psiDefence.WeaponPoisoningDefence,

            WeaponMeleeShieldDefence = psiDefence.WeaponMeleeShieldDefence,
            WeaponRangeShieldDefence = psiDefence.WeaponRangeShieldDefence,

            WeaponMeleeShieldDamageReduction = psiDefence.WeaponMeleeShieldDamageReduction,
            WeaponRangeShieldDamageReduction = psiDefence.WeaponRangeShieldDamageReduction,

            WeaponExplosionShieldDefence = psiDefence.WeaponExplosionShieldDefence,
            WeaponFireShieldDefence = psiDefence.WeaponFireShieldDefence,
            WeaponPoisoningShieldDefence = psiDefence.WeaponPoisoningShieldDefence,
        };

        this.RecaluclateAllValues();
        PlayerNpcController.TryReInitExistingCreatureS(this.CombatViewController.StatusController.ReferencedObject);
    }

    /// <summary>
    /// Sets the melee weapon's defence slot and the final melee values together. A null melee
    /// record restores the shared default melee instance, not a copy.
    /// </summary>
    public void SetCombatInfoMelee(PSICombatInfoDefence psiDefence, PSICombatInfoMelee psiMelee)
    {
        if (psiDefence == null) this.combatInfoDefenceMelee = null;
        else this.combatInfoDefenceMelee = new CombatInfoDefence
        {
            WeaponMeleeDefence = psiDefence.WeaponMeleeDefence,
            WeaponRangeDefence = psiDefence.WeaponRangeDefence,

            WeaponMeleeDamageReduction = psiDefence.WeaponMeleeDamageReduction,
            WeaponRangeDamageReduction = psiDefence.WeaponRangeDamageReduction,

            WeaponExplosionDefence = psiDefence.WeaponExplosionDefence,
            WeaponFireDefence = psiDefence.WeaponFireDefence,
            WeaponPoisoningDefence = psiDefence.WeaponPoisoningDefence,

            WeaponMeleeShieldDefence = psiDefence.WeaponMeleeShieldDefence,
            WeaponRangeShieldDefence = psiDefence.WeaponRangeShieldDefence,

            WeaponMeleeShieldDamageReduction = psiDefence.WeaponMeleeShieldDamageReduction,
            WeaponRangeShieldDamageReduction = psiDefence.WeaponRangeShieldDamageReduction,

            WeaponExplosionShieldDefence = psiDefence.WeaponExplosionShieldDefence,
            WeaponFireShieldDefence = psiDefence.WeaponFireShieldDefence,
            WeaponPoisoningShieldDefence = psiDefence.WeaponPoisoningShieldDefence,
        };

        if (psiMelee == null) this.CombatInfoMeleeFinal = combatInfoMeleeDefault;
        else this.CombatInfoMeleeFinal = CombatInfoMelee.Create(psiMelee);

        this.RecaluclateAllValues();
        PlayerNpcController.TryReInitExistingCreatureS(this.CombatViewController.StatusController.ReferencedObject);
    }

    /// <summary>
    /// This replaces the melee final as well, so calling it after SetCombatInfoMelee overwrites the
    /// melee values that call set.
    /// </summary>
    public void SetCombatInfoRange(PSICombatInfoDefence psiDefence, PSICombatInfoMelee psiMelee, PSICombatInfoRange psiRange)
    {
        if (psiDefence == null) this.combatInfoDefenceRange = null;
        else this.combatInfoDefenceRange = new CombatInfoDefence
        {
            WeaponMeleeDefence = psiDefence.WeaponMeleeDefence,
            WeaponRangeDefence = psiDefence.WeaponRangeDefence,

            WeaponMeleeDamageReduction = psiDefence.WeaponMeleeDamageReduction,
            WeaponRangeDamageReduction = psiDefence.WeaponRangeDamageReduction,

            WeaponExplosionDefence = psiDefence.WeaponExplosionDefence,
            WeaponFireDefence = psiDefence.WeaponFireDefence,
            WeaponPoisoningDefence = psiDefence.WeaponPoisoningDefence,

            WeaponMeleeShieldDefence = psiDefence.WeaponMeleeShieldDefence,
            WeaponRangeShieldDefence = psiDefence.WeaponRangeShieldDefence,

            WeaponMeleeShieldDamageReduction = psiDefence.WeaponMeleeShieldDamageReduction,
            WeaponRangeShieldDamageReduction = psiDefence.WeaponRangeShieldDamageReduction,

            WeaponExplosionShieldDefence = psiDefence.WeaponExplosionShieldDefence,
            WeaponFireShieldDefence = psiDefence.WeaponFireShieldDefence,
            WeaponPoisoningShieldDefence = psiDefence.WeaponPoisoningShieldDefence,
        };

        if (psiMelee == null) this.CombatInfoMeleeFinal = combatInfoMeleeDefault;
        else this.CombatInfoMeleeFinal = CombatInfoMelee.Create(psiMelee);

        // Without a range record, the default range instance comes back. IsRangeAttack then
        // returns false unless IsRangeAttackAnimal is set, and ViewRange falls back to 10 even
        // though the default RangeMax is 0.
        if (psiRange == null)
        {
            this.CombatInfoRangeFinal = combatInfoRangeDefault;
            this.CombatViewController.ViewRange = 10f;
        }
        else
        {
            // Create returns a new instance, so IsRangeAttack becomes true even when the record
            // holds the same values as the default.
            this.CombatInfoRangeFinal = CombatInfoRange.Create(psiRange);
            // ViewRange follows the weapon's maximum range, e.g. RangeMax 25 gives ViewRange 25.
            this.CombatViewController.ViewRange = psiRange.RangeMax;
        }

        this.RecaluclateAllValues();
        PlayerNpcController.TryReInitExistingCreatureS(this.CombatViewController.StatusController.ReferencedObject);
    }

    /// <summary>
    /// This is reference equality with the default range instance; CombatInfoRange defines no
    /// equality operator, so values are not compared. With IsRangeAttackAnimal set and the default
    /// range in use, both this and IsRangeAttack return true.
    /// </summary>
    public bool IsMeleeAttack()
    {
        return !(this.CombatInfoRangeFinal != this.combatInfoRangeDefault);
    }
    /// <summary>
    /// True when range-weapon values from Create are installed or when the animal flag is set.
    /// </summary>
    public bool IsRangeAttack()
    {
        return( this.CombatInfoRangeFinal != this.combatInfoRangeDefault || this.IsRangeAttackAnimal);
    }

    //---------------------------------------------------------------------------------------------------------------
    public virtual void UpdateServer() { }
    public virtual void UpdateClient() { }

    /// <summary>
    /// Tests Npc, then Animal, then BuildComponentTurret, and returns that object's controller
    /// field. Null or any other object yields null, because each is-test is false for null.
    /// </summary>
    public static CombatController TryGetCombatControllerOfObject(object referencedObject)
    {
        if (referencedObject is Npc)
        {
            Npc npc = (Npc)referencedObject;
            return npc.CreatureCombatController;
        }
        else if (referencedObject is Animal)
        {
            Animal animal = (Animal)referencedObject;
            return animal.CreatureCombatController;
        }
        else if (referencedObject is BuildComponentTurret)
        {
            BuildComponentTurret bc = (BuildComponentTurret)referencedObject;
            return bc.BCCombatController;
        }

        return null;
    }
}
