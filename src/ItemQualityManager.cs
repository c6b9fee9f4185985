/*
 * Turns an item's quality level into stat bonuses, display strings and per-quality stock counts.
 * Quality is a byte, where 0 means no upgrade level. Each stat getter checks that the item exists
 * and can be upgraded, then looks up a per-level list through CaluclateValueByLevel.
 * CreateNpcAttributeInfosEquip turns the nonzero weapon bonuses into attribute entries. The string
 * helpers build TextMeshPro rich-text labels with colors from MainManager.Constants. The
 * zone-content methods count an item's quantities by quality across terrain zone slots into one
 * shared static buffer, which they clear, fill, sort and return.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static class ItemQualityManager
{
    /// <summary>
    /// The highest index CaluclateValueByLevel will read from a per-level list. It is also the top
    /// value that GetQualityRangeIterationUpDownFull returns.
    /// </summary>
    public const int MAX_LEVEL = 5;

    /// <summary>
    /// Every BQL getter follows the same pattern: a null or zero unit, or an item that cannot be
    /// upgraded, gives 0. Otherwise the list for that stat on the item's upgrade data is indexed by
    /// the unit's quality.
    /// </summary>
    public static float GetMeleeDamageBQL(ItemUnitResource itemUnit)
    {
        if (itemUnit.IsNullOrZero() || !itemUnit.Item.PSIUpgrade.IsUpgrade) return 0;
        return CaluclateValueByLevel(itemUnit.Item.PSIUpgrade.MeleeDamages, itemUnit.Status.Quality);
    }

    public static float GetMeleeForceBQL(ItemUnitResource itemUnit)
    {
        if (itemUnit.IsNullOrZero() || !itemUnit.Item.PSIUpgrade.IsUpgrade) return 0;
        return CaluclateValueByLevel(itemUnit.Item.PSIUpgrade.MeleeForces, itemUnit.Status.Quality);
    }

    public static float GetRangeDamageBQL(ItemUnitResource itemUnit)
    {
        if (itemUnit.IsNullOrZero() || !itemUnit.Item.PSIUpgrade.IsUpgrade) return 0;
        return CaluclateValueByLevel(itemUnit.Item.PSIUpgrade.RangeDamages, itemUnit.Status.Quality);
    }

    public static float GetRangeForceBQL(ItemUnitResource itemUnit)
    {
        if (itemUnit.IsNullOrZero() || !itemUnit.Item.PSIUpgrade.IsUpgrade) return 0;
        return CaluclateValueByLevel(itemUnit.Item.PSIUpgrade.RangeForces, itemUnit.Status.Quality);
    }

    public static float GetRangeSpeedBQL(ItemUnitResource itemUnit)
    {
        if (itemUnit.IsNullOrZero() || !itemUnit.Item.PSIUpgrade.IsUpgrade) return 0;
        return CaluclateValueByLevel(itemUnit.Item.PSIUpgrade.RangeSpeeds, itemUnit.Status.Quality);
    }

    public static float GetRangeAccuracyBQL(ItemUnitResource itemUnit)
    {
        if (itemUnit.IsNullOrZero() || !itemUnit.Item.PSIUpgrade.IsUpgrade) return 0;
        return CaluclateValueByLevel(itemUnit.Item.PSIUpgrade.RangeAccuracies, itemUnit.Status.Quality);
    }

    /// <summary>
    /// The defence, damage-reduction and shield getters from here down are not used by
    /// CreateNpcAttributeInfosEquip, which reads only the six weapon stats above.
    /// </summary>
    public static float GetMeleeDefenceBQL(ItemUnitResource itemUnit)
    {
        if (itemUnit.IsNullOrZero() || !itemUnit.Item.PSIUpgrade.IsUpgrade) return 0;
        return CaluclateValueByLevel(itemUnit.Item.PSIUpgrade.MeleeDefences, itemUnit.Status.Quality);
    }

    public static float GetRangeDefenceBQL(ItemUnitResource itemUnit)
    {
        if (itemUnit.IsNullOrZero() || !itemUnit.Item.PSIUpgrade.IsUpgrade) return 0;
        return CaluclateValueByLevel(itemUnit.Item.PSIUpgrade.RangeDefences, itemUnit.Status.Quality);
    }

    public static float GetMeleeDamageReductionBQL(ItemUnitResource itemUnit)
    {
        if (itemUnit.IsNullOrZero() || !itemUnit.Item.PSIUpgrade.IsUpgrade) return 0;
        return CaluclateValueByLevel(itemUnit.Item.PSIUpgrade.MeleeDamageReductions, itemUnit.Status.Quality);
    }

    public static float GetRangeDamageReductionBQL(ItemUnitResource itemUnit)
    {
        if (itemUnit.IsNullOrZero() || !itemUnit.Item.PSIUpgrade.IsUpgrade) return 0;
        return CaluclateValueByLevel(itemUnit.Item.PSIUpgrade.RangeDamageReductions, itemUnit.Status.Quality);
    }

    public static float GetExplosionDefenceBQL(ItemUnitResource itemUnit)
    {
        if (itemUnit.IsNullOrZero() || !itemUnit.Item.PSIUpgrade.IsUpgrade) return 0;
        return CaluclateValueByLevel(itemUnit.Item.PSIUpgrade.ExplosionDefences, itemUnit.Status.Quality);
    }

    public static float GetFireDefenceBQL(ItemUnitResource itemUnit)
    {
        if (itemUnit.IsNullOrZero() || !itemUnit.Item.PSIUpgrade.IsUpgrade) return 0;
        return CaluclateValueByLevel(itemUnit.Item.PSIUpgrade.FireDefences, itemUnit.Status.Quality);
    }

    public static float GetPoisoningDefenceBQL(ItemUnitResource itemUnit)
    {
        if (itemUnit.IsNullOrZero() || !itemUnit.Item.PSIUpgrade.IsUpgrade) return 0;
        return CaluclateValueByLevel(itemUnit.Item.PSIUpgrade.PoisoningDefences, itemUnit.Status.Quality);
    }

    public static float GetMeleeShieldDefenceBQL(ItemUnitResource itemUnit)
    {
        if (itemUnit.IsNullOrZero() || !itemUnit.Item.PSIUpgrade.IsUpgrade) return 0;
        return CaluclateValueByLevel(itemUnit.Item.PSIUpgrade.MeleeShieldDefences, itemUnit.Status.Quality);
    }

    public static float GetRangeShieldDefenceBQL(ItemUnitResource itemUnit)
    {
        if (itemUnit.IsNullOrZero() || !itemUnit.Item.PSIUpgrade.IsUpgrade) return 0;
        return CaluclateValueByLevel(itemUnit.Item.PSIUpgrade.RangeShieldDefences, itemUnit.Status.Quality);
    }

    public static float GetMeleeShieldDamageReductionBQL(ItemUnitResource itemUnit)
    {
        if (itemUnit.IsNullOrZero() || !itemUnit.Item.PSIUpgrade.IsUpgrade) return 0;
        return CaluclateValueByLevel(itemUnit.Item.PSIUpgrade.MeleeShieldDamageReductions, itemUnit.Status.Quality);
    }

    public static float GetRangeShieldDamageReductionBQL(ItemUnitResource itemUnit)
    {
        if (itemUnit.IsNullOrZero() || !itemUnit.Item.PSIUpgrade.IsUpgrade) return 0;
        return CaluclateValueByLevel(itemUnit.Item.PSIUpgrade.RangeShieldDamageReductions, itemUnit.Status.Quality);
    }

    public static float GetExplosionShieldDefenceBQL(ItemUnitResource itemUnit)
    {
        if (itemUnit.IsNullOrZero() || !itemUnit.Item.PSIUpgrade.IsUpgrade) return 0;
        return CaluclateValueByLevel(itemUnit.Item.PSIUpgrade.ExplosionShieldDefences, itemUnit.Status.Quality);
    }

    public static float GetFireShieldDefenceBQL(ItemUnitResource itemUnit)
    {
        if (itemUnit.IsNullOrZero() || !itemUnit.Item.PSIUpgrade.IsUpgrade) return 0;
        return CaluclateValueByLevel(itemUnit.Item.PSIUpgrade.FireShieldDefences, itemUnit.Status.Quality);
    }

    public static float GetPoisoningShieldDefenceBQL(ItemUnitResource itemUnit)
    {
        if (itemUnit.IsNullOrZero() || !itemUnit.Item.PSIUpgrade.IsUpgrade) return 0;
        return CaluclateValueByLevel(itemUnit.Item.PSIUpgrade.PoisoningShieldDefences, itemUnit.Status.Quality);
    }

    /// <summary>
    /// Maps quality to a list index as quality minus one, clamped to 0..MAX_LEVEL. For example,
    /// quality 3 reads values[2] and quality 9 reads values[5]. The list must therefore have enough
    /// entries for the clamped index.
    /// </summary>
    private static float CaluclateValueByLevel(List<float> values, byte quality)
    {
        // Quality 0 returns 0 without touching the list, so items with no upgrade level add no
        // bonus.
        if (quality == 0) return 0;
        int index = Mathf.Clamp(quality - 1, 0, MAX_LEVEL);
        return values[index];
    }

    /// <summary>
    /// Builds one attribute entry per weapon stat whose bonus is nonzero, in a fixed order: melee
    /// damage, melee force, range damage, range force, range speed, range accuracy. Each entry is
    /// tagged with the weapon-quality cause and the item's ID. A null unit, a non-upgradeable item
    /// or quality 0 gives an empty list.
    /// </summary>
    public static List<NpcAttributeInfo> CreateNpcAttributeInfosEquip(ItemUnitResource itemUnit)
    {
        List<NpcAttributeInfo> infos = new List<NpcAttributeInfo>();

        float meleeDamageBQL = GetMeleeDamageBQL(itemUnit);
        // A zero bonus is skipped so that no entry with no effect is added.
        if (meleeDamageBQL != 0)
        {
            NpcAttributeInfo npcAttributeInfo = new NpcAttributeInfo()
            {
                AttrType = NpcAttributeManager.ATT_MOD.COMBAT_MELEE_DAMAGE,
                AttrCause = NpcAttributeManager.ATT_MOD_CAUSE.WEAPON_QUALITY_LEVEL,
                Value = meleeDamageBQL,
                LinkedItemID = itemUnit.Item.PSIItem.ID,
            };
            infos.Add(npcAttributeInfo);
        }

        float meleeForceBQL = GetMeleeForceBQL(itemUnit);
        if (meleeForceBQL != 0)
        {
            NpcAttributeInfo npcAttributeInfo = new NpcAttributeInfo()
            {
                AttrType = NpcAttributeManager.ATT_MOD.COMBAT_MELEE_FORCE,
                AttrCause = NpcAttributeManager.ATT_MOD_CAUSE.WEAPON_QUALITY_LEVEL,
                Value = meleeForceBQL,
                LinkedItemID = itemUnit.Item.PSIItem.ID,
            };
            infos.Add(npcAttributeInfo);
        }

        float rangeDamageBQL = GetRangeDamageBQL(itemUnit);
        if (rangeDamageBQL != 0)
        {
            NpcAttributeInfo npcAttributeInfo = new NpcAttributeInfo()
            {
                AttrType = NpcAttributeManager.ATT_MOD.COMBAT_RANGE_DAMAGE,
                AttrCause = NpcAttributeManager.ATT_MOD_CAUSE.WEAPON_QUALITY_LEVEL,
                Value = rangeDamageBQL,
                LinkedItemID = itemUnit.Item.PSIItem.ID,
            };
            infos.Add(npcAttributeInfo);
        }


        float rangeForceBQL = GetRangeForceBQL(itemUnit);
        if (rangeForceBQL != 0)
        {
            NpcAttributeInfo npcAttributeInfo = new NpcAttributeInfo()
            {
                AttrType = NpcAttributeManager.ATT_MOD.COMBAT_RANGE_FORCE,
                AttrCause = NpcAttributeManager.ATT_MOD_CAUSE.WEAPON_QUALITY_LEVEL,
                Value = rangeForceBQL,
                LinkedItemID = itemUnit.Item.PSIItem.ID,
            };
            infos.Add(npcAttributeInfo);
        }


        float rangeSpeedBQL = GetRangeSpeedBQL(itemUnit);
        if (rangeSpeedBQL != 0)
        {
            NpcAttributeInfo npcAttributeInfo = new NpcAttributeInfo()
            {
                AttrType = NpcAttributeManager.ATT_MOD.COMBAT_RANGE_SPEED,
                AttrCause = NpcAttributeManager.ATT_MOD_CAUSE.WEAPON_QUALITY_LEVEL,
                Value = rangeSpeedBQL,
                LinkedItemID = itemUnit.Item.PSIItem.ID,
            };
            infos.Add(npcAttributeInfo);
        }

        float rangeAccuracyBQL = GetRangeAccuracyBQL(itemUnit);
        if (rangeAccuracyBQL != 0)
        {
            NpcAttributeInfo npcAttributeInfo = new NpcAttributeInfo()
            {
                AttrType = NpcAttributeManager.ATT_MOD.COMBAT_RANGE_ACCUACY,
                AttrCause = NpcAttributeManager.ATT_MOD_CAUSE.WEAPON_QUALITY_LEVEL,
                Value = rangeAccuracyBQL,
                LinkedItemID = itemUnit.Item.PSIItem.ID,
            };
            infos.Add(npcAttributeInfo);
        }
        return infos;
    }

    /// <summary>
    /// Adds one to both ends of a range, so (0,2) becomes (1,3). A bound of 255 becomes 0 through
    /// the byte cast.
    /// </summary>
    public static Vector2Byte GetQualityRangePlus1(Vector2Byte qualityRange)
    {
        return new Vector2Byte((byte)(qualityRange.x + 1), (byte)(qualityRange.y + 1));
    }

    /// <summary>
    /// Both bounds are inclusive. A null unit, or a range whose x is above its y, gives false.
    /// </summary>
    public static bool IsItemUnitValidInQualityRange(ItemUnitResource itemUnit, Vector2Byte qualityRange)
    {
        if (itemUnit.IsNull()) return false;
        return itemUnit.Status.Quality >= qualityRange.x && itemUnit.Status.Quality <= qualityRange.y;
    }

    /// <summary>
    /// Hides the label for a null item or an item that cannot be upgraded. Quality 0 is still
    /// shown, in the grey zero color.
    /// </summary>
    public static void CreateQualityLevelStringForTextGrey0(TextMeshProUGUI text, ItemUnitResource item)
    {
        if (text == null) return;
        if (item.IsNull())
        {
            text.enabled = false;
            return;
        }
        if (item.Item.PSIUpgrade.IsUpgrade)
        {
            text.enabled = true;
            text.text = CreateQualityLevelStringColoredWith0Grey(item.Status.Quality);
        }
        else
        {
            text.enabled = false;
        }
    }

    /// <summary>
    /// Same as the grey-0 variant, except quality 0 also hides the label. Because of that, the grey
    /// branch of the shared formatter is never reached from here.
    /// </summary>
    public static void CreateQualityLevelStringForTextNo0(TextMeshProUGUI text, ItemUnitResource item)
    {
        if (text == null) return;
        if (item.IsNull())
        {
            text.enabled = false;
            return;
        }
        if (item.Item.PSIUpgrade.IsUpgrade && item.Status.Quality != 0)
        {
            text.enabled = true;
            text.text = CreateQualityLevelStringColoredWith0Grey(item.Status.Quality);
        }
        else
        {
            text.enabled = false;
        }
    }

    /// <summary>
    /// Plain form, for example quality 3 gives "+3".
    /// </summary>
    public static string CreateQualityLevelString(byte quality)
    {
        return "+" + quality.ToString();
    }

    /// <summary>
    /// ColorUtility.ToHtmlStringRGBA returns eight hex digits with no leading '#', so the '#' is
    /// added here. The result is a bold TextMeshPro color tag around the plain form.
    /// </summary>
    public static string CreateQualityLevelStringColored(byte quality)
    {
        string colString = ColorUtility.ToHtmlStringRGBA(MainManager.Constants.COLOR_QUALITY_TEXT_VALID);
        return "<color=#" + colString + "><b>" + CreateQualityLevelString(quality) + "</b></color>";
    }

    /// <summary>
    /// Quality 0 uses the zero color and every other quality uses the valid color. The markup is
    /// otherwise identical.
    /// </summary>
    public static string CreateQualityLevelStringColoredWith0Grey(byte quality)
    {
        if (quality == 0)
        {
            string colStringGrey = ColorUtility.ToHtmlStringRGBA(MainManager.Constants.COLOR_QUALITY_TEXT_ZERO);
            return "<color=#" + colStringGrey + "><b>" + CreateQualityLevelString(quality) + "</b></color>";
        }
        string colString = ColorUtility.ToHtmlStringRGBA(MainManager.Constants.COLOR_QUALITY_TEXT_VALID);
        return "<color=#" + colString + "><b>" + CreateQualityLevelString(quality) + "</b></color>";
    }

    public static string CreateQualityLevelStringColoredGrey(byte quality)
    {
        string colString = ColorUtility.ToHtmlStringRGBA(MainManager.Constants.COLOR_QUALITY_TEXT_OTHER);
        return "<color=#" + colString + "><b>" + CreateQualityLevelString(quality) + "</b></color>";
    }

    /// <summary>
    /// Puts a count prefix before the colored level, for example 4, 10 and 2 give "4/10 " followed
    /// by the colored "+2".
    /// </summary>
    public static string CreateQualityLevelStringColoredWithItemCount(int count0, int count1, byte quality)
    {
        string colString = ColorUtility.ToHtmlStringRGBA(MainManager.Constants.COLOR_QUALITY_TEXT_VALID);
        return count0 + "/" + count1 + " <color=#" + colString + "><b>" + CreateQualityLevelString(quality) + "</b></color>"; ;
    }

    /// <summary>
    /// A single-value range prints as one level, so (2,2) gives "+2". A wider range gives "+(1-4)"
    /// for (1,4).
    /// </summary>
    public static string CreateQualityLevelRangeString(Vector2Byte qualityRange)
    {
        if (qualityRange.x == qualityRange.y) return CreateQualityLevelString(qualityRange.x);
        return "+(" + qualityRange.x.ToString() + "-" + qualityRange.y.ToString() + ")";
    }

    public static string CreateQualityLevelRangeStringColored(Vector2Byte qualityRange)
    {
        string colString = ColorUtility.ToHtmlStringRGBA(MainManager.Constants.COLOR_QUALITY_TEXT_VALID);
        return "<color=#" + colString + "><b>" + CreateQualityLevelRangeString(qualityRange) + "</b></color>";
    }

    /// <summary>
    /// The same single-value rule applies, but a wider range is written with both ends as levels,
    /// so (1,4) gives "+1 to +4".
    /// </summary>
    public static string CreateQualityLevelRangeFromToString(Vector2Byte qualityRange)
    {
        if (qualityRange.x == qualityRange.y) return CreateQualityLevelString(qualityRange.x);
        return CreateQualityLevelString(qualityRange.x) + " to " + CreateQualityLevelString(qualityRange.y);
    }

    /// <summary>
    /// Used where the level is not known; it shows "+?" in the valid color.
    /// </summary>
    public static string CreateQualityUnknownStringColored()
    {
        string colString = ColorUtility.ToHtmlStringRGBA(MainManager.Constants.COLOR_QUALITY_TEXT_VALID);
        return "<color=#" + colString + "><b>+?</b></color>";
    }

    /// <summary>
    /// Quality 0 gives the bare title; otherwise the title, a space and the level, optionally
    /// colored. The unit and its item must be non-null, because they are read without a check.
    /// </summary>
    public static string CreateItemUnitResourceString(ItemUnitResource itemUnit, bool isColored)
    {
        if (itemUnit.Status.Quality == 0)
        {
            return itemUnit.Item.PSIItem.Title;
        }
        return itemUnit.Item.PSIItem.Title + " " + (isColored ? CreateQualityLevelStringColored(itemUnit.Status.Quality) : CreateQualityLevelString(itemUnit.Status.Quality));
    }

    /// <summary>
    /// Returns (MAX_LEVEL, 0), that is (5,0), with the upper bound in x and the lower in y. This is
    /// the reverse of the Vector2Byte range order.
    /// </summary>
    public static Vector2Int GetQualityRangeIterationUpDownFull()
    {
        return new Vector2Int(MAX_LEVEL, 0);
    }
    /// <summary>
    /// Swaps a range into the same high-then-low order, so (1,4) becomes (4,1).
    /// </summary>
    public static Vector2Int GetQualityRangeIterationUpDown(Vector2Byte qualityRange)
    {
        return new Vector2Int((int)qualityRange.y, (int)qualityRange.x);
    }

    /// <summary>
    /// An item counts as a quality item only if it is a weapon resource and can be upgraded. A null
    /// item gives false.
    /// </summary>
    public static bool IsQualityItem(ItemResource item)
    {
        if (item == null) return false;
        return item.PSIResource.ResourceType == ItemFunctions.ITEM_RESOURCE_TYPE.WEAPON && item.PSIUpgrade.IsUpgrade;
    }
    public static bool IsInQualityRange(byte quality, Vector2Byte qualityRange)
    {
        if (quality >= qualityRange.x && quality <= qualityRange.y) return true;
        return false;
    }

    /// <summary>
    /// True only for a quality item whose quality lies outside the inclusive range. Items that are
    /// not quality items always give false, whatever their quality.
    /// </summary>
    public static bool IsQualityItemInRangeINVALID(ItemUnitResource item, Vector2Byte qualityRange)
    {
        if (!IsQualityItem(item.Item)) return false;
        if (IsInQualityRange(item.Status.Quality, qualityRange)) return false;

        return true;
    }

    /// <summary>
    /// The single-level form is true only for a quality item whose quality differs from the given
    /// level.
    /// </summary>
    public static bool IsQualityItemInRangeINVALID(ItemUnitResource item, byte quality)
    {
        if (!IsQualityItem(item.Item)) return false;
        if (item.Status.Quality == quality) return false;
        return true;
    }

    /// <summary>
    /// One shared buffer. Both Create methods clear it and return this same instance, so a caller
    /// must read or copy the result before the next call overwrites it.
    /// </summary>
    private static ItemQualityZoneContent itemQualityZoneContent = new ItemQualityZoneContent();

    /// <summary>
    /// Counts the item by quality over zones owned by aiPlayerID only. Only slots that hold a
    /// container with this exact item are counted.
    /// </summary>
    public static ItemQualityZoneContent CreateItemQualityZoneContentStatic(Item item, int aiPlayerID)
    {
        itemQualityZoneContent.Clear();

        foreach (var terrainZoneItems in MainManager.TerrainZoneManager.TerrainZonesItems)
        {
            if (terrainZoneItems.NTIdentity.OwnerID != aiPlayerID) continue;
            foreach (var terrainBlockZone in terrainZoneItems.TerrainBlockZoneAreaDict)
            {
                // Zone areas that are not item slots fail the cast and are skipped.
                TerrainZoneItemSlot terrainZoneItem = terrainBlockZone.Value as TerrainZoneItemSlot;
                if (terrainZoneItem == null) continue;
                if (terrainZoneItem.ItemContainer != null)
                {
                    if (terrainZoneItem.ItemContainer.ItemSlot.ItemUnit.Item == item)
                    {
                        itemQualityZoneContent.Add(terrainZoneItem.ItemContainer.ItemSlot.ItemUnit.Status.Quality, terrainZoneItem.ItemContainer.ItemSlot.ItemUnit.Count);
                    }
                }
            }
        }

        // Sorts by ascending quality. For example, slots holding quality 2 ×5, quality 0 ×3 and
        // quality 2 ×1 give [(0,3),(2,6)].
        itemQualityZoneContent.ItemQualityZoneInfos.Sort((x, y) => x.Quality.CompareTo(y.Quality));
        return itemQualityZoneContent;
    }


    /// <summary>
    /// Same count and sort as the owner-filtered version, but over every zone regardless of owner.
    /// </summary>
    public static ItemQualityZoneContent CreateItemQualityZoneContentStaticAll(Item item)
    {
        itemQualityZoneContent.Clear();

        foreach (var terrainZoneItems in MainManager.TerrainZoneManager.TerrainZonesItems)
        {
            foreach (var terrainBlockZone in terrainZoneItems.TerrainBlockZoneAreaDict)
            {
                TerrainZoneItemSlot terrainZoneItem = terrainBlockZone.Value as TerrainZoneItemSlot;
                if (terrainZoneItem == null) continue;
                if (terrainZoneItem.ItemContainer != null)
                {
                    if (terrainZoneItem.ItemContainer.ItemSlot.ItemUnit.Item == item)
                    {
                        itemQualityZoneContent.Add(terrainZoneItem.ItemContainer.ItemSlot.ItemUnit.Status.Quality, terrainZoneItem.ItemContainer.ItemSlot.ItemUnit.Count);
                    }
                }
            }
        }

        itemQualityZoneContent.ItemQualityZoneInfos.Sort((x, y) => x.Quality.CompareTo(y.Quality));
        return itemQualityZoneContent;
    }


    /// <summary>
    /// A list of quality-and-count pairs that holds at most one entry per quality, because Add
    /// merges repeated qualities.
    /// </summary>
    public class ItemQualityZoneContent
    {
        public List<ItemQualityZoneInfo> ItemQualityZoneInfos = new List<ItemQualityZoneInfo>();
        public ItemQualityZoneContent() { }
        public void Clear()
        {
            ItemQualityZoneInfos.Clear();
        }
        /// <summary>
        /// Searches linearly for an existing entry of the same quality and adds the count to it. A
        /// new entry is appended only when none is found.
        /// </summary>
        public void Add(byte Quality, int count)
        {
            foreach (var info in ItemQualityZoneInfos)
            {
                if (info.Quality == Quality)
                {
                    info.Count += count;
                    return;
                }
            }
            ItemQualityZoneInfos.Add(new ItemQualityZoneInfo { Quality = Quality, Count = count });
        }

        /// <summary>
        /// Also returns true when the list is empty.
        /// </summary>
        public bool IsOnlyQuality0()
        {
            foreach (var info in ItemQualityZoneInfos)
            {
                if (info.Quality != 0) return false;
            }
            return true;
        }

        /// <summary>
        /// Returns 0 for a quality that has no entry.
        /// </summary>
        public int GetCountOfQuality(byte quality)
        {
            foreach (var info in ItemQualityZoneInfos)
            {
                if (info.Quality == quality) return info.Count;
            }
            return 0;
        }
        public class ItemQualityZoneInfo
        {
            public byte Quality;
            public int Count;
        }
    }
}
