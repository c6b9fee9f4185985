/*
 * Fills one weapon row of the stats panel. ReInit stores the item, sets the icon and title, then
 * chooses which combat numbers to show from the item's runtime type. It derives two per-cycle
 * rates, damage and bleed damage, through CaluclateDPM and CalculateBPM. Every number passes
 * through V, which shows zero as a dash, so a missing stat and a real zero look the same.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIWeaponStatsSlotPanelScript : MonoBehaviour
{
    [SerializeField]
    private Image imageItem;

    [SerializeField]
    public TextMeshProUGUI textTitle;


    [SerializeField]
    public TextMeshProUGUI textMD;

    [SerializeField]
    public TextMeshProUGUI textMF;

    [SerializeField]
    public TextMeshProUGUI textRD;

    [SerializeField]
    public TextMeshProUGUI textRF;

    [SerializeField]
    public TextMeshProUGUI textDM;

    [SerializeField]
    public TextMeshProUGUI textDR;

    [SerializeField]
    public TextMeshProUGUI textRTM;

    [SerializeField]
    public TextMeshProUGUI textRTR;

    [SerializeField]
    public TextMeshProUGUI textBTR;

    [SerializeField]
    public TextMeshProUGUI textDPM;

    [SerializeField]
    public TextMeshProUGUI textBPM;

    /// <summary>
    /// Set by ReInit. The stats panel reads it to decide whether this row is shown.
    /// </summary>
    public Item Item;

    public void ReInit(Item itemE)
    {
        Item = itemE;
        imageItem.sprite = itemE.PSIItem.ItemSprite;

        textTitle.text = itemE.PSIItem.Title;

        // The type checks run in order and the first match wins. RPG and flamethrower are tested
        // before the general ranged branch, so they show only dashes even if they derive from
        // ItemWeaponRange. Any other item also shows all dashes.
        if (itemE is ItemWeaponMelee)
        {
            ItemWeaponMelee itemMB = (ItemWeaponMelee)itemE;

            textMD.text = V(itemMB.PSICombatInfoMelee.PSICombatSEinjuryInfo.Damage);
            textMF.text = V(itemMB.PSICombatInfoMelee.WeaponMeleeForce);
            textRD.text = V(0);
            textRF.text = V(0);
            textDM.text = V(itemMB.PSICombatInfoDefence.WeaponMeleeDefence);
            textDR.text = V(itemMB.PSICombatInfoDefence.WeaponRangeDefence);
            textRTM.text = V(itemMB.PSICombatInfoMelee.PSICombatSEinjuryInfo.RecoverTime);
            textRTR.text = V(0);
            textBTR.text = V(itemMB.PSICombatInfoMelee.PSICombatSEinjuryInfo.BleedingTime);

            // Melee passes WeaponMeleeSpeed as the cycle time, with no bursts and one hit, so the
            // rate is Damage / WeaponMeleeSpeed. For example, 12 damage at speed 3 gives 4.
            textDPM.text = CaluclateDPM(itemMB.PSICombatInfoMelee.WeaponMeleeSpeed, 0, 0, itemMB.PSICombatInfoMelee.PSICombatSEinjuryInfo.Damage, 1);
            textBPM.text = CalculateBPM(itemMB.PSICombatInfoMelee.WeaponMeleeSpeed, 0, 0, itemMB.PSICombatInfoMelee.PSICombatSEinjuryInfo.BleedingTime, itemMB.PSICombatInfoMelee.PSICombatSEinjuryInfo.BleedingDamagePerMinute, 1);
        }
        else if (itemE is ItemWeaponBlock)
        {
            ItemWeaponBlock itemMB = (ItemWeaponBlock)itemE;

            textMD.text = V(0);
            textMF.text = V(0);
            textRD.text = V(0);
            textRF.text = V(0);
            textDM.text = V(itemMB.PSICombatInfoDefence.WeaponMeleeDefence);
            textDR.text = V(itemMB.PSICombatInfoDefence.WeaponRangeDefence);
            textRTM.text = V(0);
            textRTR.text = V(0);
            textBTR.text = V(0);

            textDPM.text = V(0);
            textBPM.text = V(0);
        }
        else if (itemE is ItemWeaponRangeRPG || itemE is ItemWeaponRangeFlamethrower)
        {
            textMD.text = V(0);
            textMF.text = V(0);
            textRD.text = V(0);
            textRF.text = V(0);
            textDM.text = V(0);
            textDR.text = V(0);
            textRTM.text = V(0);
            textRTR.text = V(0);
            textBTR.text = V(0);

            textDPM.text = V(0);
            textBPM.text = V(0);
        }
        else  if (itemE is ItemWeaponRange)
        {
            ItemWeaponRange itemMB = (ItemWeaponRange)itemE;

            textMD.text = V(itemMB.PSICombatInfoMelee.PSICombatSEinjuryInfo.Damage);
            textMF.text = V(itemMB.PSICombatInfoMelee.WeaponMeleeForce);
            textRD.text = V(itemMB.PSICombatInfoRange.PSICombatSEinjuryInfo.Damage);
            textRF.text = V(itemMB.PSICombatInfoRange.WeaponRangeForce);
            textDM.text = V(itemMB.PSICombatInfoDefence.WeaponMeleeDefence);
            textDR.text = V(itemMB.PSICombatInfoDefence.WeaponRangeDefence);
            textRTM.text = V(itemMB.PSICombatInfoMelee.PSICombatSEinjuryInfo.RecoverTime);
            textRTR.text = V(itemMB.PSICombatInfoRange.PSICombatSEinjuryInfo.RecoverTime);
            textBTR.text = V(itemMB.PSICombatInfoRange.PSICombatSEinjuryInfo.BleedingTime);

            // Guns use aiming time plus burst gaps as the cycle, with bullets per shot as the
            // multiplier. Bows add bend time to aiming time and count one projectile.
            if (itemE is ItemWeaponRangeGun)
            {
                ItemWeaponRangeGun itemG = (ItemWeaponRangeGun)itemE;
                textDPM.text = CaluclateDPM(itemG.PSIWeaponGunInfo.AimingTime, itemG.PSIWeaponGunInfo.TimeBetweenBursts, itemG.PSIWeaponGunInfo.AdditionalBursts, itemMB.PSICombatInfoRange.PSICombatSEinjuryInfo.Damage, itemG.PSIWeaponGunInfo.BulletsPerShot);
                textBPM.text = CalculateBPM(itemG.PSIWeaponGunInfo.AimingTime, itemG.PSIWeaponGunInfo.TimeBetweenBursts, itemG.PSIWeaponGunInfo.AdditionalBursts, itemMB.PSICombatInfoRange.PSICombatSEinjuryInfo.BleedingTime, itemMB.PSICombatInfoRange.PSICombatSEinjuryInfo.BleedingDamagePerMinute, itemG.PSIWeaponGunInfo.BulletsPerShot);
            }
            else if (itemMB is ItemWeaponRangeBow)
            {
                ItemWeaponRangeBow itemG = (ItemWeaponRangeBow)itemE;
                textDPM.text = CaluclateDPM(itemG.PSIWeaponBowInfo.AimingTime + itemG.PSIWeaponBowInfo.BendTime, 0, 0, itemMB.PSICombatInfoRange.PSICombatSEinjuryInfo.Damage, 1);
                textBPM.text = CalculateBPM(itemG.PSIWeaponBowInfo.AimingTime + itemG.PSIWeaponBowInfo.BendTime, 0, 0, itemMB.PSICombatInfoRange.PSICombatSEinjuryInfo.BleedingTime, itemMB.PSICombatInfoRange.PSICombatSEinjuryInfo.BleedingDamagePerMinute, 1);
            }
            else
            {
                textDPM.text = V(0);
            }
        }
        else
        {
            textMD.text = V(0);
            textMF.text = V(0);
            textRD.text = V(0);
            textRF.text = V(0);
            textDM.text = V(0);
            textDR.text = V(0);
            textRTM.text = V(0);
            textRTR.text = V(0);
            textBTR.text = V(0);
            textBTR.text = V(0);

            textDPM.text = V(0);
            textBPM.text = V(0);
        }
    }

    /// <summary>
    /// Bleed damage per shot is bleedingTime times bleedingSpeed. For example, 10 * 6 = 60. As in
    /// CaluclateDPM, the burst's bleed damage is divided by the cycle time. A zero cycle time gives
    /// infinity or NaN, not "-".
    /// </summary>
    string CalculateBPM(float time, float timeBurst, int additionalBursts, float bleedingTime, float bleedingSpeed, int bulletsPerShot)
    {
        float time1 = time + timeBurst * additionalBursts;
        float damageOfShot = bleedingTime * bleedingSpeed;
        float damageOfBurst = damageOfShot * bulletsPerShot + (damageOfShot * bulletsPerShot) * additionalBursts;
        float DPM = damageOfBurst / time1;
        return V(DPM);
    }

    /// <summary>
    /// The cycle time is the base time plus one gap per additional burst. The damage is one volley
    /// (damage × bulletsPerShot) for the first shot plus one more for each additional burst.
    /// Example: time 2, timeBurst 0.5, 2 additional bursts, damage 10, 3 bullets give a cycle of 3,
    /// damage 30 + 60 = 90, and a rate of 30.
    /// </summary>
    string CaluclateDPM(float time, float timeBurst, int additionalBursts, float damage, int bulletsPerShot)
    {
        float time1 = time + timeBurst * additionalBursts;
        float damageOfBurst = damage * bulletsPerShot + (damage * bulletsPerShot) * additionalBursts;
        float DPM = damageOfBurst / time1 ;

        return V(DPM);
    }

    /// <summary>
    /// Formats a stat for display. Exactly zero becomes "-". Any other value is rounded to at most
    /// two decimals in the current culture, so 2.5 gives "2.5", 12.345 gives "12.35" and 3 gives
    /// "3".
    /// </summary>
    string V(float value)
	{
        if (value == 0) return "-";
        else return value.ToString("0.##");
	}
}
