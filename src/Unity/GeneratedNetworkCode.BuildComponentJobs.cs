/*
 * Serializes and deserializes the network messages for build components. These cover craft and
 * resource-burn job commands (add, edit, delete, swap, cancel, switch, upgrade), their rejection
 * replies, item slot changes, job completion, NPC and bed links, the power switch, resource
 * scanner, deep drilling and artillery. Each message has a static writer that pushes its fields
 * into a NetworkWriter and, for most, a reader that pulls them from a NetworkReader in exactly the
 * same order, so each pair defines one wire layout and must be changed together. Integers travel
 * as packed unsigned values through casts, byte fields are widened on write and narrowed on read,
 * and arrays carry a ushort length prefix. Nested values such as quality ranges, item units, NPC
 * skill info and power state changes are handed to other GeneratedNetworkCode helpers, whose
 * formats must match as well. No fields are kept; each method only touches the writer or reader it
 * is given.
 */
namespace Unity
{
    using System;
    using UnityEngine.Networking;

    public partial class GeneratedNetworkCode
    {
        /// <summary>
        /// Writes the add-craft-job message as component ID, job ID, item ID, count, infinity flag,
        /// craft type, quality range and then the item info array.
        /// _ReadNTS_BuildComponentCraftAddCraftJob_None reads the fields back in this order, so
        /// inserting or reordering a field here without the same change there shifts every later
        /// field on the receiving side.
        /// </summary>
        public static void _WriteNTS_BuildComponentCraftAddCraftJob_None(NetworkWriter writer, NTS_BuildComponentCraftAddCraftJob value)
        {
            // Signed ints are cast to uint so they can use the packed encoding. The unchecked cast
            // keeps the bit pattern, so -1 goes out as 4294967295 and turns back into -1 when the
            // reader casts it to int; smaller non-negative values pack into fewer bytes.
            writer.WritePackedUInt32((uint) value.NTIdentityIDBuildComponent);
            writer.WritePackedUInt32((uint) value.CraftJobID);
            writer.WritePackedUInt32((uint) value.CraftItemID);
            writer.WritePackedUInt32((uint) value.Count);
            // Booleans go through the plain Write overload rather than the packed one and are read
            // back with ReadBoolean.
            writer.Write(value.IsInfinity);
            writer.WritePackedUInt32((uint) value.CraftType);
            _WriteVector2Byte_None(writer, value.QualityRange);
            // Shares its array writer with the edit message; a null ItemInfos is sent as a zero
            // count with no elements.
            WriteCraftItemInfoArrayForEdit(writer, value.ItemInfos);
        }

        /// <summary>
        /// Builds a fresh message and fills it field by field. Each read consumes bytes from the
        /// stream, so the order of these assignments is the wire order, not a matter of style.
        /// </summary>
        public static NTS_BuildComponentCraftAddCraftJob _ReadNTS_BuildComponentCraftAddCraftJob_None(NetworkReader reader)
        {
            NTS_BuildComponentCraftAddCraftJob job = new NTS_BuildComponentCraftAddCraftJob();
            job.NTIdentityIDBuildComponent = (int) reader.ReadPackedUInt32();
            job.CraftJobID = (int) reader.ReadPackedUInt32();
            job.CraftItemID = (int) reader.ReadPackedUInt32();
            job.Count = (int) reader.ReadPackedUInt32();
            job.IsInfinity = reader.ReadBoolean();
            job.CraftType = (int) reader.ReadPackedUInt32();
            job.QualityRange = _ReadVector2Byte_None(reader);
            // Must stay paired with WriteCraftItemInfoArrayForEdit, which the writer uses for this
            // field; any mismatch in element layout corrupts everything read after it.
            job.ItemInfos = _ReadArrayCraftItemInfo_None(reader);
            return job;
        }

        /// <summary>
        /// Carries only the component ID and the job ID; the reader below takes the same two packed
        /// values in the same order.
        /// </summary>
        public static void _WriteNTS_BuildComponentCraftDeleteCraftJob_None(NetworkWriter writer, NTS_BuildComponentCraftDeleteCraftJob value)
        {
            writer.WritePackedUInt32((uint) value.NTIdentityIDBuildComponent);
            writer.WritePackedUInt32((uint) value.CraftJobID);
        }

        public static NTS_BuildComponentCraftDeleteCraftJob _ReadNTS_BuildComponentCraftDeleteCraftJob_None(NetworkReader reader)
        {
            NTS_BuildComponentCraftDeleteCraftJob job = new NTS_BuildComponentCraftDeleteCraftJob();
            job.NTIdentityIDBuildComponent = (int) reader.ReadPackedUInt32();
            job.CraftJobID = (int) reader.ReadPackedUInt32();
            return job;
        }

        /// <summary>
        /// Writes a ushort element count followed by each CraftItemInfo through
        /// _WriteCraftItemInfo_CraftInfo; both the add and edit craft messages use it. A null array
        /// is written as count 0 with no elements, which on the wire is identical to an empty
        /// array, so the receiver cannot tell the two apart.
        /// </summary>
        public static void WriteCraftItemInfoArrayForEdit(NetworkWriter writer, CraftInfo.CraftItemInfo[] value)
        {
            if (value == null)
            {
                // The cast selects the 16-bit Write overload, so the prefix here has the same
                // width as the count written in the non-null branch.
                writer.Write((ushort) 0);
            }
            else
            {
                // Example: an array of three items writes 3 as the prefix, then three item records
                // back to back with no separators.
                ushort count = (ushort) value.Length;
                writer.Write(count);
                ushort index = 0;
                while (index < value.Length)
                {
                    _WriteCraftItemInfo_CraftInfo(writer, value[index]);
                    // The explicit cast is required because ushort plus int yields int in C#.
                    index = (ushort) (index + 1);
                }
            }
        }

        /// <summary>
        /// Unlike the add message, the edit layout carries no CraftItemID or CraftType. After the
        /// two IDs it goes straight to count, infinity flag, quality range and items, which is what
        /// _ReadNTS_BuildComponentCraftEditCraftJob_None expects.
        /// </summary>
        public static void _WriteNTS_BuildComponentCraftEditCraftJob_None(NetworkWriter writer, NTS_BuildComponentCraftEditCraftJob value)
        {
            writer.WritePackedUInt32((uint) value.NTIdentityIDBuildComponent);
            writer.WritePackedUInt32((uint) value.CraftJobID);
            writer.WritePackedUInt32((uint) value.Count);
            writer.Write(value.IsInfinity);
            _WriteVector2Byte_None(writer, value.QualityRange);
            WriteCraftItemInfoArrayForEdit(writer, value.ItemInfos);
        }

        /// <summary>
        /// Reads the six edit fields in writer order. CraftItemID and CraftType are not assigned
        /// here, so they keep whatever the new object starts with.
        /// </summary>
        public static NTS_BuildComponentCraftEditCraftJob _ReadNTS_BuildComponentCraftEditCraftJob_None(NetworkReader reader)
        {
            NTS_BuildComponentCraftEditCraftJob job = new NTS_BuildComponentCraftEditCraftJob();
            job.NTIdentityIDBuildComponent = (int) reader.ReadPackedUInt32();
            job.CraftJobID = (int) reader.ReadPackedUInt32();
            job.Count = (int) reader.ReadPackedUInt32();
            job.IsInfinity = reader.ReadBoolean();
            job.QualityRange = _ReadVector2Byte_None(reader);
            job.ItemInfos = _ReadArrayCraftItemInfo_None(reader);
            return job;
        }

        /// <summary>
        /// Sends two job IDs. Their order is kept, so CraftJobID0 on the sender is CraftJobID0 on
        /// the receiver.
        /// </summary>
        public static void _WriteNTS_BuildComponentCraftSwapCraftJob_None(NetworkWriter writer, NTS_BuildComponentCraftSwapCraftJob value)
        {
            writer.WritePackedUInt32((uint) value.NTIdentityIDBuildComponent);
            writer.WritePackedUInt32((uint) value.CraftJobID0);
            writer.WritePackedUInt32((uint) value.CraftJobID1);
        }

        /// <summary>
        /// Reads the component ID and then the two job IDs in the order the swap writer sent them.
        /// </summary>
        public static NTS_BuildComponentCraftSwapCraftJob _ReadNTS_BuildComponentCraftSwapCraftJob_None(NetworkReader reader)
        {
            NTS_BuildComponentCraftSwapCraftJob job = new NTS_BuildComponentCraftSwapCraftJob();
            job.NTIdentityIDBuildComponent = (int) reader.ReadPackedUInt32();
            job.CraftJobID0 = (int) reader.ReadPackedUInt32();
            job.CraftJobID1 = (int) reader.ReadPackedUInt32();
            return job;
        }

        /// <summary>
        /// Same two-field layout as the delete message, so the bytes alone do not distinguish a
        /// cancel from a delete.
        /// </summary>
        public static void _WriteNTS_BuildComponentCraftCancelCraftJob_None(NetworkWriter writer, NTS_BuildComponentCraftCancelCraftJob value)
        {
            writer.WritePackedUInt32((uint) value.NTIdentityIDBuildComponent);
            writer.WritePackedUInt32((uint) value.CraftJobID);
        }

        public static NTS_BuildComponentCraftCancelCraftJob _ReadNTS_BuildComponentCraftCancelCraftJob_None(NetworkReader reader)
        {
            NTS_BuildComponentCraftCancelCraftJob job = new NTS_BuildComponentCraftCancelCraftJob();
            job.NTIdentityIDBuildComponent = (int) reader.ReadPackedUInt32();
            job.CraftJobID = (int) reader.ReadPackedUInt32();
            return job;
        }

        /// <summary>
        /// Also just component ID and job ID, matching the reader below.
        /// </summary>
        public static void _WriteNTS_BuildComponentCraftSwitchCurrentJob_None(NetworkWriter writer, NTS_BuildComponentCraftSwitchCurrentJob value)
        {
            writer.WritePackedUInt32((uint) value.NTIdentityIDBuildComponent);
            writer.WritePackedUInt32((uint) value.CraftJobID);
        }

        public static NTS_BuildComponentCraftSwitchCurrentJob _ReadNTS_BuildComponentCraftSwitchCurrentJob_None(NetworkReader reader)
        {
            NTS_BuildComponentCraftSwitchCurrentJob job = new NTS_BuildComponentCraftSwitchCurrentJob();
            job.NTIdentityIDBuildComponent = (int) reader.ReadPackedUInt32();
            job.CraftJobID = (int) reader.ReadPackedUInt32();
            return job;
        }

        /// <summary>
        /// CurrentQualitySearch is widened to uint for packing, and the reader narrows it back to
        /// byte.
        /// </summary>
        public static void _WriteNTS_BuildComponentCraftSwitchUpgradeJob_None(NetworkWriter writer, NTS_BuildComponentCraftSwitchUpgradeJob value)
        {
            writer.WritePackedUInt32((uint) value.NTIdentityIDBuildComponent);
            writer.WritePackedUInt32((uint) value.CraftJobID);
            writer.WritePackedUInt32((uint) value.CurrentQualitySearch);
        }

        public static NTS_BuildComponentCraftSwitchUpgradeJob _ReadNTS_BuildComponentCraftSwitchUpgradeJob_None(NetworkReader reader)
        {
            NTS_BuildComponentCraftSwitchUpgradeJob job = new NTS_BuildComponentCraftSwitchUpgradeJob();
            job.NTIdentityIDBuildComponent = (int) reader.ReadPackedUInt32();
            job.CraftJobID = (int) reader.ReadPackedUInt32();
            // Narrowing keeps only the low 8 bits. A value from this writer, which is at most 255,
            // round-trips unchanged, while a packed 300 from elsewhere would arrive as 44.
            job.CurrentQualitySearch = (byte) reader.ReadPackedUInt32();
            return job;
        }

        /// <summary>
        /// Rejection reply for craft job commands. Reason is sent as a plain packed int, and no
        /// meaning for its values is defined here.
        /// </summary>
        public static void _WriteNTS_BuildComponentCraftJobActionInvalid_None(NetworkWriter writer, NTS_BuildComponentCraftJobActionInvalid value)
        {
            writer.WritePackedUInt32((uint) value.NTIdentityIDBuildComponent);
            writer.WritePackedUInt32((uint) value.Reason);
        }

        public static NTS_BuildComponentCraftJobActionInvalid _ReadNTS_BuildComponentCraftJobActionInvalid_None(NetworkReader reader)
        {
            NTS_BuildComponentCraftJobActionInvalid invalid = new NTS_BuildComponentCraftJobActionInvalid();
            invalid.NTIdentityIDBuildComponent = (int) reader.ReadPackedUInt32();
            invalid.Reason = (int) reader.ReadPackedUInt32();
            return invalid;
        }

        /// <summary>
        /// Writes one burn item as ItemID then Type, both packed;
        /// _ReadBurnItemInfo_ResourceBurnInfo narrows Type back to byte.
        /// </summary>
        public static void _WriteBurnItemInfo_ResourceBurnInfo(NetworkWriter writer, ResourceBurnInfo.BurnItemInfo value)
        {
            writer.WritePackedUInt32((uint) value.ItemID);
            writer.WritePackedUInt32((uint) value.Type);
        }

        /// <summary>
        /// Uses the same length-prefixed layout as the craft item array: a ushort count, then
        /// ItemID and Type for each element. The add resource-burn message uses this writer, and
        /// WriteBurnItemInfoArrayForEdit writes the identical format for the edit message. Both are
        /// read by _ReadArrayBurnItemInfo_None, so a change to either writer must be mirrored in
        /// the other and in that reader.
        /// </summary>
        public static void _WriteArrayBurnItemInfo_None(NetworkWriter writer, ResourceBurnInfo.BurnItemInfo[] value)
        {
            if (value == null)
            {
                // Null becomes a zero count, which the array reader turns into an empty array.
                writer.Write((ushort) 0);
            }
            else
            {
                ushort count = (ushort) value.Length;
                writer.Write(count);
                ushort index = 0;
                while (index < value.Length)
                {
                    _WriteBurnItemInfo_ResourceBurnInfo(writer, value[index]);
                    index = (ushort) (index + 1);
                }
            }
        }

        /// <summary>
        /// Differs from the craft add message: it has an IsSpecial flag after IsInfinity and no
        /// craft type. Example: component 7, job 2, item 15, count 4, infinity false and special
        /// true go out as four packed ints and two booleans, followed by the quality range and the
        /// burn item array.
        /// </summary>
        public static void _WriteNTS_BuildComponentRecouceBurnAddRBJob_None(NetworkWriter writer, NTS_BuildComponentRecouceBurnAddRBJob value)
        {
            writer.WritePackedUInt32((uint) value.NTIdentityIDBuildComponent);
            writer.WritePackedUInt32((uint) value.CraftJobID);
            writer.WritePackedUInt32((uint) value.CraftItemID);
            writer.WritePackedUInt32((uint) value.Count);
            writer.Write(value.IsInfinity);
            // Must stay directly after IsInfinity; the reader takes the two booleans in this
            // order.
            writer.Write(value.IsSpecial);
            _WriteVector2Byte_None(writer, value.QualityRange);
            _WriteArrayBurnItemInfo_None(writer, value.ItemInfos);
        }

        /// <summary>
        /// Mirror of _WriteBurnItemInfo_ResourceBurnInfo: ItemID first, then Type.
        /// </summary>
        public static ResourceBurnInfo.BurnItemInfo _ReadBurnItemInfo_ResourceBurnInfo(NetworkReader reader)
        {
            ResourceBurnInfo.BurnItemInfo info = new ResourceBurnInfo.BurnItemInfo();
            info.ItemID = (int) reader.ReadPackedUInt32();
            // Only the low byte of the packed value is kept, which is lossless for values written
            // from a byte field.
            info.Type = (byte) reader.ReadPackedUInt32();
            return info;
        }

        /// <summary>
        /// Reads the ushort count written by either burn item array writer, then that many
        /// two-field records. A count of 0 returns a fresh empty array rather than null, so a null
        /// array on the sending side arrives as empty.
        /// </summary>
        public static ResourceBurnInfo.BurnItemInfo[] _ReadArrayBurnItemInfo_None(NetworkReader reader)
        {
            // ReadUInt16 limits the count to 0–65535; the value is widened to int for indexing.
            int count = reader.ReadUInt16();
            if (count == 0)
            {
                // Returning here also covers the null case from the writers, since they send the
                // same 0 prefix.
                return new ResourceBurnInfo.BurnItemInfo[0];
            }
            // The array is sized from the count on the wire, and the loop fills every slot in
            // order.
            ResourceBurnInfo.BurnItemInfo[] infoArray = new ResourceBurnInfo.BurnItemInfo[count];
            int index = 0;
            while (index < count)
            {
                infoArray[index] = _ReadBurnItemInfo_ResourceBurnInfo(reader);
                index++;
            }
            return infoArray;
        }

        /// <summary>
        /// Reads the add resource-burn fields in the writer's order, including IsSpecial after
        /// IsInfinity.
        /// </summary>
        public static NTS_BuildComponentRecouceBurnAddRBJob _ReadNTS_BuildComponentRecouceBurnAddRBJob_None(NetworkReader reader)
        {
            NTS_BuildComponentRecouceBurnAddRBJob job = new NTS_BuildComponentRecouceBurnAddRBJob();
            job.NTIdentityIDBuildComponent = (int) reader.ReadPackedUInt32();
            job.CraftJobID = (int) reader.ReadPackedUInt32();
            job.CraftItemID = (int) reader.ReadPackedUInt32();
            job.Count = (int) reader.ReadPackedUInt32();
            job.IsInfinity = reader.ReadBoolean();
            // Both flags are single booleans, so swapping these two reads would not fail; it would
            // silently exchange IsInfinity and IsSpecial.
            job.IsSpecial = reader.ReadBoolean();
            job.QualityRange = _ReadVector2Byte_None(reader);
            job.ItemInfos = _ReadArrayBurnItemInfo_None(reader);
            return job;
        }

        /// <summary>
        /// The job ID field here is named RecourceBurnJobID rather than CraftJobID, but it occupies
        /// the same second position as in the craft delete message.
        /// </summary>
        public static void _WriteNTS_BuildComponentRecouceBurnDeleteRBJob_None(NetworkWriter writer, NTS_BuildComponentRecouceBurnDeleteRBJob value)
        {
            writer.WritePackedUInt32((uint) value.NTIdentityIDBuildComponent);
            writer.WritePackedUInt32((uint) value.RecourceBurnJobID);
        }

        /// <summary>
        /// Reads component ID and resource-burn job ID in writer order.
        /// </summary>
        public static NTS_BuildComponentRecouceBurnDeleteRBJob _ReadNTS_BuildComponentRecouceBurnDeleteRBJob_None(NetworkReader reader)
        {
            NTS_BuildComponentRecouceBurnDeleteRBJob job = new NTS_BuildComponentRecouceBurnDeleteRBJob();
            job.NTIdentityIDBuildComponent = (int) reader.ReadPackedUInt32();
            job.RecourceBurnJobID = (int) reader.ReadPackedUInt32();
            return job;
        }

        /// <summary>
        /// Writes the edit message's burn item array. For the same input its output is
        /// byte-for-byte the same as _WriteArrayBurnItemInfo_None, which is why one reader serves
        /// both.
        /// </summary>
        public static void WriteBurnItemInfoArrayForEdit(NetworkWriter writer, ResourceBurnInfo.BurnItemInfo[] value)
        {
            if (value == null)
            {
                writer.Write((ushort) 0);
            }
            else
            {
                ushort count = (ushort) value.Length;
                writer.Write(count);
                ushort index = 0;
                while (index < value.Length)
                {
                    _WriteBurnItemInfo_ResourceBurnInfo(writer, value[index]);
                    index = (ushort) (index + 1);
                }
            }
        }

        /// <summary>
        /// Keeps CraftItemID, unlike the craft edit message, but drops IsSpecial compared with the
        /// resource-burn add message.
        /// </summary>
        public static void _WriteNTS_BuildComponentRecouceBurnEditRBJob_None(NetworkWriter writer, NTS_BuildComponentRecouceBurnEditRBJob value)
        {
            writer.WritePackedUInt32((uint) value.NTIdentityIDBuildComponent);
            writer.WritePackedUInt32((uint) value.CraftJobID);
            writer.WritePackedUInt32((uint) value.CraftItemID);
            writer.WritePackedUInt32((uint) value.Count);
            writer.Write(value.IsInfinity);
            _WriteVector2Byte_None(writer, value.QualityRange);
            WriteBurnItemInfoArrayForEdit(writer, value.ItemInfos);
        }

        /// <summary>
        /// IsSpecial is not read, so the edit and add readers cannot be swapped even though they
        /// share most leading fields.
        /// </summary>
        public static NTS_BuildComponentRecouceBurnEditRBJob _ReadNTS_BuildComponentRecouceBurnEditRBJob_None(NetworkReader reader)
        {
            NTS_BuildComponentRecouceBurnEditRBJob job = new NTS_BuildComponentRecouceBurnEditRBJob();
            job.NTIdentityIDBuildComponent = (int) reader.ReadPackedUInt32();
            job.CraftJobID = (int) reader.ReadPackedUInt32();
            job.CraftItemID = (int) reader.ReadPackedUInt32();
            job.Count = (int) reader.ReadPackedUInt32();
            job.IsInfinity = reader.ReadBoolean();
            job.QualityRange = _ReadVector2Byte_None(reader);
            job.ItemInfos = _ReadArrayBurnItemInfo_None(reader);
            return job;
        }

        /// <summary>
        /// Same three-field layout as the craft swap message: component ID, then the two job IDs in
        /// order.
        /// </summary>
        public static void _WriteNTS_BuildComponentRecouceBurnSwapRBJob_None(NetworkWriter writer, NTS_BuildComponentRecouceBurnSwapRBJob value)
        {
            writer.WritePackedUInt32((uint) value.NTIdentityIDBuildComponent);
            writer.WritePackedUInt32((uint) value.CraftJobID0);
            writer.WritePackedUInt32((uint) value.CraftJobID1);
        }

        /// <summary>
        /// Reads the two resource-burn job IDs in the order they were written.
        /// </summary>
        public static NTS_BuildComponentRecouceBurnSwapRBJob _ReadNTS_BuildComponentRecouceBurnSwapRBJob_None(NetworkReader reader)
        {
            NTS_BuildComponentRecouceBurnSwapRBJob job = new NTS_BuildComponentRecouceBurnSwapRBJob();
            job.NTIdentityIDBuildComponent = (int) reader.ReadPackedUInt32();
            job.CraftJobID0 = (int) reader.ReadPackedUInt32();
            job.CraftJobID1 = (int) reader.ReadPackedUInt32();
            return job;
        }

        /// <summary>
        /// Layout identical to the resource-burn delete message: component ID then
        /// RecourceBurnJobID.
        /// </summary>
        public static void _WriteNTS_BuildComponentRecouceBurnCancelRBJob_None(NetworkWriter writer, NTS_BuildComponentRecouceBurnCancelRBJob value)
        {
            writer.WritePackedUInt32((uint) value.NTIdentityIDBuildComponent);
            writer.WritePackedUInt32((uint) value.RecourceBurnJobID);
        }

        public static NTS_BuildComponentRecouceBurnCancelRBJob _ReadNTS_BuildComponentRecouceBurnCancelRBJob_None(NetworkReader reader)
        {
            NTS_BuildComponentRecouceBurnCancelRBJob job = new NTS_BuildComponentRecouceBurnCancelRBJob();
            job.NTIdentityIDBuildComponent = (int) reader.ReadPackedUInt32();
            job.RecourceBurnJobID = (int) reader.ReadPackedUInt32();
            return job;
        }

        /// <summary>
        /// Carries the component ID and the resource-burn job to make current.
        /// </summary>
        public static void _WriteNTS_BuildComponentRecouceBurnSwitchCurrentJob_None(NetworkWriter writer, NTS_BuildComponentRecouceBurnSwitchCurrentJob value)
        {
            writer.WritePackedUInt32((uint) value.NTIdentityIDBuildComponent);
            writer.WritePackedUInt32((uint) value.RecourceBurnJobID);
        }

        public static NTS_BuildComponentRecouceBurnSwitchCurrentJob _ReadNTS_BuildComponentRecouceBurnSwitchCurrentJob_None(NetworkReader reader)
        {
            NTS_BuildComponentRecouceBurnSwitchCurrentJob job = new NTS_BuildComponentRecouceBurnSwitchCurrentJob();
            job.NTIdentityIDBuildComponent = (int) reader.ReadPackedUInt32();
            job.RecourceBurnJobID = (int) reader.ReadPackedUInt32();
            return job;
        }

        /// <summary>
        /// Rejection reply for resource-burn commands, with the same layout as the craft rejection.
        /// </summary>
        public static void _WriteNTS_BuildComponentRecouceBurnJobActionInvalid_None(NetworkWriter writer, NTS_BuildComponentRecouceBurnJobActionInvalid value)
        {
            writer.WritePackedUInt32((uint) value.NTIdentityIDBuildComponent);
            writer.WritePackedUInt32((uint) value.Reason);
        }

        public static NTS_BuildComponentRecouceBurnJobActionInvalid _ReadNTS_BuildComponentRecouceBurnJobActionInvalid_None(NetworkReader reader)
        {
            NTS_BuildComponentRecouceBurnJobActionInvalid invalid = new NTS_BuildComponentRecouceBurnJobActionInvalid();
            invalid.NTIdentityIDBuildComponent = (int) reader.ReadPackedUInt32();
            invalid.Reason = (int) reader.ReadPackedUInt32();
            return invalid;
        }

        /// <summary>
        /// Writes the slot index followed by the item unit through _WriteNTS_ItemUnitResource_None.
        /// Both AddItem and RemoveItem embed this block, so a change here alters both message
        /// layouts.
        /// </summary>
        public static void _WriteNTS_BuildComponentItemSlot_None(NetworkWriter writer, NTS_BuildComponentItemSlot value)
        {
            writer.WritePackedUInt32((uint) value.Index);
            _WriteNTS_ItemUnitResource_None(writer, value.NTS_ItemUnit);
        }

        /// <summary>
        /// Leads with a packed 64-bit TimeStamp. The long is cast to ulong with its bit pattern
        /// kept, and the reader casts it back to long.
        /// </summary>
        public static void _WriteNTS_BuildComponentAddItem_None(NetworkWriter writer, NTS_BuildComponentAddItem value)
        {
            writer.WritePackedUInt64((ulong) value.TimeStamp);
            writer.WritePackedUInt32((uint) value.NTIdentityIDBuildComponent);
            writer.Write(value.IsSpecial);
            _WriteNTS_BuildComponentItemSlot_None(writer, value.NTS_BuildComponentItemSlot);
        }

        /// <summary>
        /// Reads index then item unit, matching _WriteNTS_BuildComponentItemSlot_None.
        /// </summary>
        public static NTS_BuildComponentItemSlot _ReadNTS_BuildComponentItemSlot_None(NetworkReader reader)
        {
            NTS_BuildComponentItemSlot slot = new NTS_BuildComponentItemSlot();
            slot.Index = (int) reader.ReadPackedUInt32();
            slot.NTS_ItemUnit = _ReadNTS_ItemUnitResource_None(reader);
            return slot;
        }

        /// <summary>
        /// Reads TimeStamp, component ID, IsSpecial and then the nested slot block, in writer
        /// order.
        /// </summary>
        public static NTS_BuildComponentAddItem _ReadNTS_BuildComponentAddItem_None(NetworkReader reader)
        {
            NTS_BuildComponentAddItem item = new NTS_BuildComponentAddItem();
            item.TimeStamp = (long) reader.ReadPackedUInt64();
            item.NTIdentityIDBuildComponent = (int) reader.ReadPackedUInt32();
            item.IsSpecial = reader.ReadBoolean();
            item.NTS_BuildComponentItemSlot = _ReadNTS_BuildComponentItemSlot_None(reader);
            return item;
        }

        /// <summary>
        /// Same layout as the add-item message; only the message type separates them.
        /// </summary>
        public static void _WriteNTS_BuildComponentRemoveItem_None(NetworkWriter writer, NTS_BuildComponentRemoveItem value)
        {
            writer.WritePackedUInt64((ulong) value.TimeStamp);
            writer.WritePackedUInt32((uint) value.NTIdentityIDBuildComponent);
            writer.Write(value.IsSpecial);
            _WriteNTS_BuildComponentItemSlot_None(writer, value.NTS_BuildComponentItemSlot);
        }

        /// <summary>
        /// Field-for-field the same as the add-item reader, producing a remove-item object.
        /// </summary>
        public static NTS_BuildComponentRemoveItem _ReadNTS_BuildComponentRemoveItem_None(NetworkReader reader)
        {
            NTS_BuildComponentRemoveItem item = new NTS_BuildComponentRemoveItem();
            item.TimeStamp = (long) reader.ReadPackedUInt64();
            item.NTIdentityIDBuildComponent = (int) reader.ReadPackedUInt32();
            item.IsSpecial = reader.ReadBoolean();
            item.NTS_BuildComponentItemSlot = _ReadNTS_BuildComponentItemSlot_None(reader);
            return item;
        }

        /// <summary>
        /// Sends TimeStamp, component ID and an NPC skill block written by
        /// _WriteNTS_NpcSkillSyncInfo_None. The resource-burn finish message below uses the same
        /// layout.
        /// </summary>
        public static void _WriteNTS_BuildComponentCraftFinishCraftJob_None(NetworkWriter writer, NTS_BuildComponentCraftFinishCraftJob value)
        {
            writer.WritePackedUInt64((ulong) value.TimeStamp);
            writer.WritePackedUInt32((uint) value.NTIdentityIDBuildComponent);
            _WriteNTS_NpcSkillSyncInfo_None(writer, value.NTS_NpcSkillSyncInfo);
        }

        /// <summary>
        /// The skill block is read last because its length is decided by
        /// _ReadNTS_NpcSkillSyncInfo_None, not by a prefix here.
        /// </summary>
        public static NTS_BuildComponentCraftFinishCraftJob _ReadNTS_BuildComponentCraftFinishCraftJob_None(NetworkReader reader)
        {
            NTS_BuildComponentCraftFinishCraftJob job = new NTS_BuildComponentCraftFinishCraftJob();
            job.TimeStamp = (long) reader.ReadPackedUInt64();
            job.NTIdentityIDBuildComponent = (int) reader.ReadPackedUInt32();
            job.NTS_NpcSkillSyncInfo = _ReadNTS_NpcSkillSyncInfo_None(reader);
            return job;
        }

        /// <summary>
        /// Layout identical to the craft finish message.
        /// </summary>
        public static void _WriteNTS_BuildComponentRecouceBurnFinishRBJob_None(NetworkWriter writer, NTS_BuildComponentRecouceBurnFinishRBJob value)
        {
            writer.WritePackedUInt64((ulong) value.TimeStamp);
            writer.WritePackedUInt32((uint) value.NTIdentityIDBuildComponent);
            _WriteNTS_NpcSkillSyncInfo_None(writer, value.NTS_NpcSkillSyncInfo);
        }

        public static NTS_BuildComponentRecouceBurnFinishRBJob _ReadNTS_BuildComponentRecouceBurnFinishRBJob_None(NetworkReader reader)
        {
            NTS_BuildComponentRecouceBurnFinishRBJob job = new NTS_BuildComponentRecouceBurnFinishRBJob();
            job.TimeStamp = (long) reader.ReadPackedUInt64();
            job.NTIdentityIDBuildComponent = (int) reader.ReadPackedUInt32();
            job.NTS_NpcSkillSyncInfo = _ReadNTS_NpcSkillSyncInfo_None(reader);
            return job;
        }

        /// <summary>
        /// Links an NPC to a slot. AutoAssignType goes last and is narrowed to byte by the reader.
        /// </summary>
        public static void _WriteNTS_BuildComponentLinkNpc_None(NetworkWriter writer, NTS_BuildComponentLinkNpc value)
        {
            writer.WritePackedUInt64((ulong) value.TimeStamp);
            writer.WritePackedUInt32((uint) value.NTIdentityIDBuildComponent);
            writer.WritePackedUInt32((uint) value.NTIdentityIDNpc);
            writer.WritePackedUInt32((uint) value.SlotIndex);
            writer.WritePackedUInt32((uint) value.AutoAssignType);
        }

        public static NTS_BuildComponentLinkNpc _ReadNTS_BuildComponentLinkNpc_None(NetworkReader reader)
        {
            NTS_BuildComponentLinkNpc npc = new NTS_BuildComponentLinkNpc();
            npc.TimeStamp = (long) reader.ReadPackedUInt64();
            npc.NTIdentityIDBuildComponent = (int) reader.ReadPackedUInt32();
            npc.NTIdentityIDNpc = (int) reader.ReadPackedUInt32();
            npc.SlotIndex = (int) reader.ReadPackedUInt32();
            // Only the low 8 bits of the packed value are kept.
            npc.AutoAssignType = (byte) reader.ReadPackedUInt32();
            return npc;
        }

        /// <summary>
        /// Bed link rejection: component ID and packed Reason, like the other invalid replies.
        /// </summary>
        public static void _WriteNTS_BuildComponentBedLinkNpcInvalid_None(NetworkWriter writer, NTS_BuildComponentBedLinkNpcInvalid value)
        {
            writer.WritePackedUInt32((uint) value.NTIdentityIDBuildComponent);
            writer.WritePackedUInt32((uint) value.Reason);
        }

        public static NTS_BuildComponentBedLinkNpcInvalid _ReadNTS_BuildComponentBedLinkNpcInvalid_None(NetworkReader reader)
        {
            NTS_BuildComponentBedLinkNpcInvalid invalid = new NTS_BuildComponentBedLinkNpcInvalid();
            invalid.NTIdentityIDBuildComponent = (int) reader.ReadPackedUInt32();
            invalid.Reason = (int) reader.ReadPackedUInt32();
            return invalid;
        }

        /// <summary>
        /// Carries no TimeStamp, unlike the link message: just component, NPC and slot index.
        /// </summary>
        public static void _WriteNTS_BuildComponentBedUnlinkNpcOnSlot_None(NetworkWriter writer, NTS_BuildComponentBedUnlinkNpcOnSlot value)
        {
            writer.WritePackedUInt32((uint) value.NTIdentityIDBuildComponent);
            writer.WritePackedUInt32((uint) value.NTIdentityIDNpc);
            writer.WritePackedUInt32((uint) value.SlotIndex);
        }

        public static NTS_BuildComponentBedUnlinkNpcOnSlot _ReadNTS_BuildComponentBedUnlinkNpcOnSlot_None(NetworkReader reader)
        {
            NTS_BuildComponentBedUnlinkNpcOnSlot slot = new NTS_BuildComponentBedUnlinkNpcOnSlot();
            slot.NTIdentityIDBuildComponent = (int) reader.ReadPackedUInt32();
            slot.NTIdentityIDNpc = (int) reader.ReadPackedUInt32();
            slot.SlotIndex = (int) reader.ReadPackedUInt32();
            return slot;
        }

        /// <summary>
        /// TimeStamp, component ID, Type widened from a byte, then the IsInvalid flag last.
        /// </summary>
        public static void _WriteNTS_BuildComponentBedChangeType_None(NetworkWriter writer, NTS_BuildComponentBedChangeType value)
        {
            writer.WritePackedUInt64((ulong) value.TimeStamp);
            writer.WritePackedUInt32((uint) value.NTIdentityIDBuildComponent);
            writer.WritePackedUInt32((uint) value.Type);
            writer.Write(value.IsInvalid);
        }

        public static NTS_BuildComponentBedChangeType _ReadNTS_BuildComponentBedChangeType_None(NetworkReader reader)
        {
            NTS_BuildComponentBedChangeType type = new NTS_BuildComponentBedChangeType();
            type.TimeStamp = (long) reader.ReadPackedUInt64();
            type.NTIdentityIDBuildComponent = (int) reader.ReadPackedUInt32();
            // Narrowed back to byte; lossless for values written from a byte field.
            type.Type = (byte) reader.ReadPackedUInt32();
            type.IsInvalid = reader.ReadBoolean();
            return type;
        }

        /// <summary>
        /// Writes a ushort count and then each int as a packed uint; the power switch message pairs
        /// it with _ReadArrayInt32_None. Negative entries are carried by bit pattern, so -5 goes
        /// out as 4294967291. A null array is written as count 0.
        /// </summary>
        public static void WriteInt32Array(NetworkWriter writer, int[] value)
        {
            if (value == null)
            {
                writer.Write((ushort) 0);
            }
            else
            {
                ushort count = (ushort) value.Length;
                writer.Write(count);
                ushort index = 0;
                while (index < value.Length)
                {
                    writer.WritePackedUInt32((uint) value[index]);
                    index = (ushort) (index + 1);
                }
            }
        }

        /// <summary>
        /// The schedule array has a variable length, so the power state changes block that follows
        /// starts at an offset the reader only learns after consuming the whole array. These two
        /// must stay in this order on both sides.
        /// </summary>
        public static void _WriteNTS_BuildComponentPowerSwitchSetUpdateState_None(NetworkWriter writer, NTS_BuildComponentPowerSwitchSetUpdateState value)
        {
            writer.WritePackedUInt64((ulong) value.TimeStamp);
            writer.WritePackedUInt32((uint) value.NTIdentityIDBuildComponent);
            writer.WritePackedUInt32((uint) value.State);
            WriteInt32Array(writer, value.TimeSchedule);
            _WriteNTS_PowerSystemStateChanges_None(writer, value.NTS_PowerSystemStateChanges);
        }

        public static NTS_BuildComponentPowerSwitchSetUpdateState _ReadNTS_BuildComponentPowerSwitchSetUpdateState_None(NetworkReader reader)
        {
            NTS_BuildComponentPowerSwitchSetUpdateState state = new NTS_BuildComponentPowerSwitchSetUpdateState();
            state.TimeStamp = (long) reader.ReadPackedUInt64();
            state.NTIdentityIDBuildComponent = (int) reader.ReadPackedUInt32();
            state.State = (int) reader.ReadPackedUInt32();
            // Must consume exactly what WriteInt32Array produced, or the state changes read next
            // will start mid-array.
            state.TimeSchedule = _ReadArrayInt32_None(reader);
            state.NTS_PowerSystemStateChanges = _ReadNTS_PowerSystemStateChanges_None(reader);
            return state;
        }

        /// <summary>
        /// Scanner update: TimeStamp, component ID and Radius as a packed int.
        /// </summary>
        public static void _WriteNTS_BuildComponentResourceScannerUpdate_None(NetworkWriter writer, NTS_BuildComponentResourceScannerUpdate value)
        {
            writer.WritePackedUInt64((ulong) value.TimeStamp);
            writer.WritePackedUInt32((uint) value.NTIdentityIDBuildComponent);
            writer.WritePackedUInt32((uint) value.Radius);
        }

        public static NTS_BuildComponentResourceScannerUpdate _ReadNTS_BuildComponentResourceScannerUpdate_None(NetworkReader reader)
        {
            NTS_BuildComponentResourceScannerUpdate update = new NTS_BuildComponentResourceScannerUpdate();
            update.TimeStamp = (long) reader.ReadPackedUInt64();
            update.NTIdentityIDBuildComponent = (int) reader.ReadPackedUInt32();
            update.Radius = (int) reader.ReadPackedUInt32();
            return update;
        }

        /// <summary>
        /// Same shape as the radius update, but the third field is a speed index.
        /// </summary>
        public static void _WriteNTS_BuildComponentResourceScannerSetStateUpdate_None(NetworkWriter writer, NTS_BuildComponentResourceScannerSetStateUpdate value)
        {
            writer.WritePackedUInt64((ulong) value.TimeStamp);
            writer.WritePackedUInt32((uint) value.NTIdentityIDBuildComponent);
            writer.WritePackedUInt32((uint) value.SpeedIndex);
        }

        public static NTS_BuildComponentResourceScannerSetStateUpdate _ReadNTS_BuildComponentResourceScannerSetStateUpdate_None(NetworkReader reader)
        {
            NTS_BuildComponentResourceScannerSetStateUpdate update = new NTS_BuildComponentResourceScannerSetStateUpdate();
            update.TimeStamp = (long) reader.ReadPackedUInt64();
            update.NTIdentityIDBuildComponent = (int) reader.ReadPackedUInt32();
            update.SpeedIndex = (int) reader.ReadPackedUInt32();
            return update;
        }

        /// <summary>
        /// TimeStamp, component ID, the new Count, then a flag telling the receiver whether to
        /// reset the drilling controller.
        /// </summary>
        public static void _WriteNTS_BuildComponentDeepDrillingChangeItemCount_None(NetworkWriter writer, NTS_BuildComponentDeepDrillingChangeItemCount value)
        {
            writer.WritePackedUInt64((ulong) value.TimeStamp);
            writer.WritePackedUInt32((uint) value.NTIdentityIDBuildComponent);
            writer.WritePackedUInt32((uint) value.Count);
            writer.Write(value.IsResetDeepDrillingController);
        }

        public static NTS_BuildComponentDeepDrillingChangeItemCount _ReadNTS_BuildComponentDeepDrillingChangeItemCount_None(NetworkReader reader)
        {
            NTS_BuildComponentDeepDrillingChangeItemCount count = new NTS_BuildComponentDeepDrillingChangeItemCount();
            count.TimeStamp = (long) reader.ReadPackedUInt64();
            count.NTIdentityIDBuildComponent = (int) reader.ReadPackedUInt32();
            count.Count = (int) reader.ReadPackedUInt32();
            count.IsResetDeepDrillingController = reader.ReadBoolean();
            return count;
        }

        /// <summary>
        /// HitPosition is written with the writer's own overload for its type and read back with
        /// ReadVector3, so it must remain a Vector3.
        /// </summary>
        public static void _WriteNTS_BuildComponentArtillerySetSettingsServer_None(NetworkWriter writer, NTS_BuildComponentArtillerySetSettingsServer value)
        {
            writer.WritePackedUInt64((ulong) value.TimeStamp);
            writer.WritePackedUInt32((uint) value.NTIdentityIDBuildComponent);
            writer.Write(value.HitPosition);
        }

        public static NTS_BuildComponentArtillerySetSettingsServer _ReadNTS_BuildComponentArtillerySetSettingsServer_None(NetworkReader reader)
        {
            NTS_BuildComponentArtillerySetSettingsServer server = new NTS_BuildComponentArtillerySetSettingsServer();
            server.TimeStamp = (long) reader.ReadPackedUInt64();
            server.NTIdentityIDBuildComponent = (int) reader.ReadPackedUInt32();
            server.HitPosition = reader.ReadVector3();
            return server;
        }

        /// <summary>
        /// Unlike most timestamped messages here, the component ID comes before the TimeStamp. The
        /// reader follows this order, so neither side may be reordered alone.
        /// </summary>
        public static void _WriteNTS_BuildComponentArtilleryChangeOrientation_None(NetworkWriter writer, NTS_BuildComponentArtilleryChangeOrientation value)
        {
            writer.WritePackedUInt32((uint) value.NTIdentityIDBuildComponent);
            writer.WritePackedUInt64((ulong) value.TimeStamp);
            writer.Write(value.IsActive);
        }

        /// <summary>
        /// Reads ID first, then TimeStamp, then IsActive, matching the writer's unusual order.
        /// </summary>
        public static NTS_BuildComponentArtilleryChangeOrientation _ReadNTS_BuildComponentArtilleryChangeOrientation_None(NetworkReader reader)
        {
            NTS_BuildComponentArtilleryChangeOrientation orientation = new NTS_BuildComponentArtilleryChangeOrientation();
            orientation.NTIdentityIDBuildComponent = (int) reader.ReadPackedUInt32();
            orientation.TimeStamp = (long) reader.ReadPackedUInt64();
            orientation.IsActive = reader.ReadBoolean();
            return orientation;
        }

        /// <summary>
        /// Also ID-first, then TimeStamp, with no further fields.
        /// </summary>
        public static void _WriteNTS_BuildComponentArtilleryStartUsing_None(NetworkWriter writer, NTS_BuildComponentArtilleryStartUsing value)
        {
            writer.WritePackedUInt32((uint) value.NTIdentityIDBuildComponent);
            writer.WritePackedUInt64((ulong) value.TimeStamp);
        }

        public static NTS_BuildComponentArtilleryStartUsing _ReadNTS_BuildComponentArtilleryStartUsing_None(NetworkReader reader)
        {
            NTS_BuildComponentArtilleryStartUsing startUsing = new NTS_BuildComponentArtilleryStartUsing();
            startUsing.NTIdentityIDBuildComponent = (int) reader.ReadPackedUInt32();
            startUsing.TimeStamp = (long) reader.ReadPackedUInt64();
            return startUsing;
        }

        /// <summary>
        /// Generic rejection reply with the same layout as the other invalid messages: component ID
        /// then packed Reason.
        /// </summary>
        public static void _WriteNTS_BuildComponentActionInValid_None(NetworkWriter writer, NTS_BuildComponentActionInValid value)
        {
            writer.WritePackedUInt32((uint) value.NTIdentityIDBuildComponent);
            writer.WritePackedUInt32((uint) value.Reason);
        }
    }
}
