/*
 * Serializes state-update messages for NPCs, the UI top panel, AI squads and many build
 * components. Each message has a static _Write…_None method that pushes its fields onto a UNET
 * NetworkWriter, and usually a _Read…_None method that pulls them back from a NetworkReader in the
 * same order. Integer ids and small enum-like values use packed unsigned 32-bit encoding. Flags,
 * floats, strings and colours use the writer's plain overloads. Arrays go through small helpers
 * that write a ushort count followed by the elements. Nothing is shared between calls; the only
 * ordering rule is that every read sequence mirrors its write sequence exactly.
 */
using System;
using UnityEngine;
using UnityEngine.Networking;

namespace Unity
{
	public partial class GeneratedNetworkCode
	{
		/// <summary>
		/// Writes a bool array as a ushort element count, then each element through the bool
		/// overload of Write. For example {true, false, true} becomes count 3 followed by three
		/// bool writes. The job-sections reader reads this field with _ReadArrayBoolean_None, so
		/// this count-then-elements layout has to stay in step with that reader.
		/// </summary>
		public static void WriteJobSectionsIsOn(NetworkWriter writer, bool[] value)
		{
			// A null array is written as count 0, the same bytes as an empty array, so the
			// receiving side cannot tell the two apart and callers may leave the field unset.
			if (value == null)
			{
				writer.Write((ushort)0);
				return;
			}
			// The count goes out as two bytes, matching the ReadUInt16 that array readers such as
			// _ReadArraySingle_None use to take it back.
			ushort count = (ushort)value.Length;
			writer.Write(count);
			// Elements are written in index order, and the reader fills its array in the same
			// order.
			for (ushort index = 0; index < value.Length; index += 1)
			{
				writer.Write(value[(int)index]);
			}
		}

		/// <summary>
		/// Uses the same count-then-bools layout as WriteJobSectionsIsOn, for the IsOnSubDoctor
		/// array, so all three flag arrays in the job-sections message are encoded alike.
		/// </summary>
		public static void WriteJobSectionsIsOnSubDoctor(NetworkWriter writer, bool[] value)
		{
			if (value == null)
			{
				writer.Write((ushort)0);
				return;
			}
			ushort count = (ushort)value.Length;
			writer.Write(count);
			for (ushort index = 0; index < value.Length; index += 1)
			{
				writer.Write(value[(int)index]);
			}
		}

		/// <summary>
		/// Uses the same count-then-bools layout again, for the IsOnSubPrisonGuard array.
		/// </summary>
		public static void WriteJobSectionsIsOnSubPrisonGuard(NetworkWriter writer, bool[] value)
		{
			if (value == null)
			{
				writer.Write((ushort)0);
				return;
			}
			ushort count = (ushort)value.Length;
			writer.Write(count);
			for (ushort index = 0; index < value.Length; index += 1)
			{
				writer.Write(value[(int)index]);
			}
		}

		/// <summary>
		/// Writes the packed NPC id, then three pairs of a priority byte array and its flag array:
		/// main, sub-doctor, sub-prison-guard. WriteBytesFull writes a length prefix ahead of the
		/// bytes, and ReadBytesAndSize in the reader uses that prefix. The order of these pairs is
		/// the wire order, so moving a line here means moving the matching initializer line in the
		/// reader.
		/// </summary>
		public static void _WriteNTS_StateUpdateNpcJobSections_None(NetworkWriter writer, NTS_StateUpdateNpcJobSections value)
		{
			// The id is cast to uint before packing. A negative id becomes a large unsigned value
			// and takes the most packed bytes; the reader's cast back to int restores the original
			// value.
			writer.WritePackedUInt32((uint)value.NpcID);
			writer.WriteBytesFull(value.Priorities);
			GeneratedNetworkCode.WriteJobSectionsIsOn(writer, value.IsOn);
			writer.WriteBytesFull(value.PrioritiesSubDoctor);
			GeneratedNetworkCode.WriteJobSectionsIsOnSubDoctor(writer, value.IsOnSubDoctor);
			writer.WriteBytesFull(value.PrioritiesSubPrisonGuard);
			GeneratedNetworkCode.WriteJobSectionsIsOnSubPrisonGuard(writer, value.IsOnSubPrisonGuard);
		}

		/// <summary>
		/// C# runs object-initializer assignments in source order, so the reader calls below happen
		/// exactly as listed. That order must match the write method line for line; swapping two
		/// lines would misalign every field after them.
		/// </summary>
		public static NTS_StateUpdateNpcJobSections _ReadNTS_StateUpdateNpcJobSections_None(NetworkReader reader)
		{
			return new NTS_StateUpdateNpcJobSections
			{
				NpcID = (int)reader.ReadPackedUInt32(),
				Priorities = reader.ReadBytesAndSize(),
				IsOn = GeneratedNetworkCode._ReadArrayBoolean_None(reader),
				PrioritiesSubDoctor = reader.ReadBytesAndSize(),
				IsOnSubDoctor = GeneratedNetworkCode._ReadArrayBoolean_None(reader),
				PrioritiesSubPrisonGuard = reader.ReadBytesAndSize(),
				IsOnSubPrisonGuard = GeneratedNetworkCode._ReadArrayBoolean_None(reader)
			};
		}

		/// <summary>
		/// Writes an int array as a ushort count, then each element packed as uint; null writes
		/// count 0. For {3, 300}, that is count 2, then 3 and 300 in packed form, where the smaller
		/// value needs fewer bytes. The data is read back with _ReadArrayInt32_None.
		/// </summary>
		public static void WriteTopPanelIdentityIDs(NetworkWriter writer, int[] value)
		{
			if (value == null)
			{
				writer.Write((ushort)0);
				return;
			}
			ushort count = (ushort)value.Length;
			writer.Write(count);
			for (ushort index = 0; index < value.Length; index += 1)
			{
				writer.WritePackedUInt32((uint)value[(int)index]);
			}
		}

		/// <summary>
		/// Uses the same layout as WriteTopPanelIdentityIDs, kept as its own helper for the
		/// UITopIndices field.
		/// </summary>
		public static void WriteTopPanelIndices(NetworkWriter writer, int[] value)
		{
			if (value == null)
			{
				writer.Write((ushort)0);
				return;
			}
			ushort count = (ushort)value.Length;
			writer.Write(count);
			for (ushort index = 0; index < value.Length; index += 1)
			{
				writer.WritePackedUInt32((uint)value[(int)index]);
			}
		}

		/// <summary>
		/// Writes the panel type, then the identity-id array, then the index array. Each array
		/// carries its own count, so the reader must finish the first array before it can find
		/// where the second one starts.
		/// </summary>
		public static void _WriteNTS_StateUpdateUITopPanelIndices_None(NetworkWriter writer, NTS_StateUpdateUITopPanelIndices value)
		{
			writer.WritePackedUInt32((uint)value.Type);
			GeneratedNetworkCode.WriteTopPanelIdentityIDs(writer, value.NTidentitdyIDsIDs);
			GeneratedNetworkCode.WriteTopPanelIndices(writer, value.UITopIndices);
		}

		/// <summary>
		/// Mirrors the write: the type first, then the two int arrays in the same order.
		/// </summary>
		public static NTS_StateUpdateUITopPanelIndices _ReadNTS_StateUpdateUITopPanelIndices_None(NetworkReader reader)
		{
			return new NTS_StateUpdateUITopPanelIndices
			{
				Type = (int)reader.ReadPackedUInt32(),
				NTidentitdyIDsIDs = GeneratedNetworkCode._ReadArrayInt32_None(reader),
				UITopIndices = GeneratedNetworkCode._ReadArrayInt32_None(reader)
			};
		}

		/// <summary>
		/// The value is widened to uint for packing, and the reader narrows it back with a byte
		/// cast, so 0 to 255 round-trip unchanged.
		/// </summary>
		public static void _WriteNTS_StateUpdateNpcJobSectionType_None(NetworkWriter writer, NTS_StateUpdateNpcJobSectionType value)
		{
			writer.WritePackedUInt32((uint)value.Value);
		}

		public static NTS_StateUpdateNpcJobSectionType _ReadNTS_StateUpdateNpcJobSectionType_None(NetworkReader reader)
		{
			return new NTS_StateUpdateNpcJobSectionType
			{
				Value = (byte)reader.ReadPackedUInt32()
			};
		}

		/// <summary>
		/// Writes the packed NPC id, then the hour types as a length-prefixed byte array.
		/// </summary>
		public static void _WriteNTS_StateUpdateNpcSchedule_None(NetworkWriter writer, NTS_StateUpdateNpcSchedule value)
		{
			writer.WritePackedUInt32((uint)value.NpcID);
			writer.WriteBytesFull(value.HourTypes);
		}

		/// <summary>
		/// HourTypes takes its length from the stream's prefix, not from a fixed count in this
		/// code.
		/// </summary>
		public static NTS_StateUpdateNpcSchedule _ReadNTS_StateUpdateNpcSchedule_None(NetworkReader reader)
		{
			return new NTS_StateUpdateNpcSchedule
			{
				NpcID = (int)reader.ReadPackedUInt32(),
				HourTypes = reader.ReadBytesAndSize()
			};
		}

		/// <summary>
		/// Writes the NPC identity, the hair set id, the hair colour, then hands the rest to the
		/// nested clothes-set writer. That writer's bytes follow directly in the same stream.
		/// </summary>
		public static void _WriteNTS_StateUpdateNpcClothesSet_None(NetworkWriter writer, NTS_StateUpdateNpcClothesSet value)
		{
			writer.WritePackedUInt32((uint)value.NTIdentityIDNpc);
			writer.WritePackedUInt32((uint)value.HairSetID);
			// The colour goes through the Color32 overload and comes back through ReadColor32.
			writer.Write(value.HairSetColor);
			GeneratedNetworkCode._WriteNTS_NpcClothesSetInfo_None(writer, value.NTS_NpcClothesSetInfo);
		}

		/// <summary>
		/// The nested info is read last, matching where the writer appended it. Reading it earlier
		/// would shift every field after the hair colour.
		/// </summary>
		public static NTS_StateUpdateNpcClothesSet _ReadNTS_StateUpdateNpcClothesSet_None(NetworkReader reader)
		{
			return new NTS_StateUpdateNpcClothesSet
			{
				NTIdentityIDNpc = (int)reader.ReadPackedUInt32(),
				HairSetID = (int)reader.ReadPackedUInt32(),
				HairSetColor = reader.ReadColor32(),
				NTS_NpcClothesSetInfo = GeneratedNetworkCode._ReadNTS_NpcClothesSetInfo_None(reader)
			};
		}

		/// <summary>
		/// Writes the NPC identity, three stay-in-bed floats, seven medicine and meal flags, the
		/// packed food focus, and the cannibal flag. The floats use the fixed-size float overload
		/// and ReadSingle, so they are not packed and keep their exact value.
		/// </summary>
		public static void _WriteNTS_StateUpdateNpcStatusSettings_None(NetworkWriter writer, NTS_StateUpdateNpcStatusSettings value)
		{
			writer.WritePackedUInt32((uint)value.NTIdentityIDNpc);
			writer.Write(value.StayInBedUntilInjuryHealthOver);
			writer.Write(value.StayInBedUntilDiseaseHealthOver);
			writer.Write(value.StayInBedUntilPoisoningHealthOver);
			writer.Write(value.IsMedicateRadiation);
			writer.Write(value.MedicinLevelAllowed0);
			writer.Write(value.MedicinLevelAllowed1);
			writer.Write(value.MedicinLevelAllowed2);
			writer.Write(value.MealLevelAllowed0);
			writer.Write(value.MealLevelAllowed1);
			writer.Write(value.MealLevelAllowed2);
			// FoodFocus is read back through a byte cast. On the wire it sits between the meal
			// flags and the cannibal flag.
			writer.WritePackedUInt32((uint)value.FoodFocus);
			writer.Write(value.FoodFocusCannibal);
		}

		/// <summary>
		/// Reads the fields in the writer's order. The medicine and meal flags match the prisoner
		/// message's layout, but the two messages differ before and after that run, so their
		/// readers are not interchangeable.
		/// </summary>
		public static NTS_StateUpdateNpcStatusSettings _ReadNTS_StateUpdateNpcStatusSettings_None(NetworkReader reader)
		{
			return new NTS_StateUpdateNpcStatusSettings
			{
				NTIdentityIDNpc = (int)reader.ReadPackedUInt32(),
				StayInBedUntilInjuryHealthOver = reader.ReadSingle(),
				StayInBedUntilDiseaseHealthOver = reader.ReadSingle(),
				StayInBedUntilPoisoningHealthOver = reader.ReadSingle(),
				IsMedicateRadiation = reader.ReadBoolean(),
				MedicinLevelAllowed0 = reader.ReadBoolean(),
				MedicinLevelAllowed1 = reader.ReadBoolean(),
				MedicinLevelAllowed2 = reader.ReadBoolean(),
				MealLevelAllowed0 = reader.ReadBoolean(),
				MealLevelAllowed1 = reader.ReadBoolean(),
				MealLevelAllowed2 = reader.ReadBoolean(),
				FoodFocus = (byte)reader.ReadPackedUInt32(),
				FoodFocusCannibal = reader.ReadBoolean()
			};
		}

		/// <summary>
		/// Shares the medicine, meal and food-focus fields with the status message but has no
		/// stay-in-bed floats. It adds two food time slots, medicate and feed flags, and an
		/// interaction type.
		/// </summary>
		public static void _WriteNTS_StateUpdateNpcPrisonerSettings_None(NetworkWriter writer, NTS_StateUpdateNpcPrisonerSettings value)
		{
			writer.WritePackedUInt32((uint)value.NTIdentityIDNpc);
			writer.Write(value.IsMedicateRadiation);
			writer.Write(value.MedicinLevelAllowed0);
			writer.Write(value.MedicinLevelAllowed1);
			writer.Write(value.MedicinLevelAllowed2);
			writer.Write(value.MealLevelAllowed0);
			writer.Write(value.MealLevelAllowed1);
			writer.Write(value.MealLevelAllowed2);
			writer.WritePackedUInt32((uint)value.FoodFocus);
			// Both enabled flags are written before both indices, grouped by kind rather than per
			// slot. The reader follows this grouping.
			writer.Write(value.FoodTime0Enabled);
			writer.Write(value.FoodTime1Enabled);
			// The time indices and the interaction type are packed here and narrowed back with
			// byte casts in the reader.
			writer.WritePackedUInt32((uint)value.FoodTime0Index);
			writer.WritePackedUInt32((uint)value.FoodTime1Index);
			writer.Write(value.IsToMedicate);
			writer.Write(value.IsToFeed);
			writer.WritePackedUInt32((uint)value.InteractionType);
		}

		/// <summary>
		/// Reads the sixteen fields in the order the writer produced them.
		/// </summary>
		public static NTS_StateUpdateNpcPrisonerSettings _ReadNTS_StateUpdateNpcPrisonerSettings_None(NetworkReader reader)
		{
			return new NTS_StateUpdateNpcPrisonerSettings
			{
				NTIdentityIDNpc = (int)reader.ReadPackedUInt32(),
				IsMedicateRadiation = reader.ReadBoolean(),
				MedicinLevelAllowed0 = reader.ReadBoolean(),
				MedicinLevelAllowed1 = reader.ReadBoolean(),
				MedicinLevelAllowed2 = reader.ReadBoolean(),
				MealLevelAllowed0 = reader.ReadBoolean(),
				MealLevelAllowed1 = reader.ReadBoolean(),
				MealLevelAllowed2 = reader.ReadBoolean(),
				FoodFocus = (byte)reader.ReadPackedUInt32(),
				FoodTime0Enabled = reader.ReadBoolean(),
				FoodTime1Enabled = reader.ReadBoolean(),
				FoodTime0Index = (byte)reader.ReadPackedUInt32(),
				FoodTime1Index = (byte)reader.ReadPackedUInt32(),
				IsToMedicate = reader.ReadBoolean(),
				IsToFeed = reader.ReadBoolean(),
				InteractionType = (byte)reader.ReadPackedUInt32()
			};
		}

		/// <summary>
		/// Uses the same ushort-count plus packed-int layout as the other int array writers, here
		/// for the creature identity ids of a squad.
		/// </summary>
		public static void WriteSquadCreatureIDs(NetworkWriter writer, int[] value)
		{
			if (value == null)
			{
				writer.Write((ushort)0);
				return;
			}
			ushort count = (ushort)value.Length;
			writer.Write(count);
			for (ushort index = 0; index < value.Length; index += 1)
			{
				writer.WritePackedUInt32((uint)value[(int)index]);
			}
		}

		/// <summary>
		/// Writes the squad id, then the name through the string overload (read back with
		/// ReadString), then the member identity ids.
		/// </summary>
		public static void _WriteNTS_StateUpdateAISquad_None(NetworkWriter writer, NTS_StateUpdateAISquad value)
		{
			writer.WritePackedUInt32((uint)value.ID);
			writer.Write(value.Name);
			GeneratedNetworkCode.WriteSquadCreatureIDs(writer, value.NTIdentityIDsCreatures);
		}

		/// <summary>
		/// Reads id, name and the creature id array in write order.
		/// </summary>
		public static NTS_StateUpdateAISquad _ReadNTS_StateUpdateAISquad_None(NetworkReader reader)
		{
			return new NTS_StateUpdateAISquad
			{
				ID = (int)reader.ReadPackedUInt32(),
				Name = reader.ReadString(),
				NTIdentityIDsCreatures = GeneratedNetworkCode._ReadArrayInt32_None(reader)
			};
		}

		/// <summary>
		/// Like the other build-component messages here, this one starts with the component's
		/// packed identity id, followed by its own settings.
		/// </summary>
		public static void _WriteNTS_StateUpdateBuildComponentDeepDrilling_None(NetworkWriter writer, NTS_StateUpdateBuildComponentDeepDrilling value)
		{
			writer.WritePackedUInt32((uint)value.NTIdentityIDBuildComponent);
			writer.WritePackedUInt32((uint)value.Value);
		}

		public static NTS_StateUpdateBuildComponentDeepDrilling _ReadNTS_StateUpdateBuildComponentDeepDrilling_None(NetworkReader reader)
		{
			return new NTS_StateUpdateBuildComponentDeepDrilling
			{
				NTIdentityIDBuildComponent = (int)reader.ReadPackedUInt32(),
				Value = (int)reader.ReadPackedUInt32()
			};
		}

		/// <summary>
		/// The speed index is an int sent packed; the reader casts it back to int.
		/// </summary>
		public static void _WriteNTS_StateUpdateBuildComponentResourceScanner_None(NetworkWriter writer, NTS_StateUpdateBuildComponentResourceScanner value)
		{
			writer.WritePackedUInt32((uint)value.NTIdentityIDBuildComponent);
			writer.WritePackedUInt32((uint)value.SpeedIndex);
		}

		public static NTS_StateUpdateBuildComponentResourceScanner _ReadNTS_StateUpdateBuildComponentResourceScanner_None(NetworkReader reader)
		{
			return new NTS_StateUpdateBuildComponentResourceScanner
			{
				NTIdentityIDBuildComponent = (int)reader.ReadPackedUInt32(),
				SpeedIndex = (int)reader.ReadPackedUInt32()
			};
		}

		/// <summary>
		/// Writes the switch's time schedule as a ushort count and packed ints; null writes count
		/// 0.
		/// </summary>
		public static void WritePowerSwitchTimeSchedule(NetworkWriter writer, int[] value)
		{
			if (value == null)
			{
				writer.Write((ushort)0);
				return;
			}
			ushort count = (ushort)value.Length;
			writer.Write(count);
			for (ushort index = 0; index < value.Length; index += 1)
			{
				writer.WritePackedUInt32((uint)value[(int)index]);
			}
		}

		/// <summary>
		/// The schedule sits between the identity and the state, so the reader must consume the
		/// whole array, count included, before State.
		/// </summary>
		public static void _WriteNTS_StateUpdateBuildComponentPowerSwitch_None(NetworkWriter writer, NTS_StateUpdateBuildComponentPowerSwitch value)
		{
			writer.WritePackedUInt32((uint)value.NTIdentityIDBuildComponent);
			GeneratedNetworkCode.WritePowerSwitchTimeSchedule(writer, value.TimeSchedule);
			// Sent packed; negative states would round-trip through the casts but use the longest
			// packed form.
			writer.WritePackedUInt32((uint)value.State);
		}

		public static NTS_StateUpdateBuildComponentPowerSwitch _ReadNTS_StateUpdateBuildComponentPowerSwitch_None(NetworkReader reader)
		{
			return new NTS_StateUpdateBuildComponentPowerSwitch
			{
				NTIdentityIDBuildComponent = (int)reader.ReadPackedUInt32(),
				TimeSchedule = GeneratedNetworkCode._ReadArrayInt32_None(reader),
				State = (int)reader.ReadPackedUInt32()
			};
		}

		/// <summary>
		/// Writes four targeting flags in a fixed order: NPC main, NPC hostile, animal main, animal
		/// hostile.
		/// </summary>
		public static void _WriteNTS_StateUpdateBuildComponentTurret_None(NetworkWriter writer, NTS_StateUpdateBuildComponentTurret value)
		{
			writer.WritePackedUInt32((uint)value.NTIdentityIDBuildComponent);
			writer.Write(value.IsSearchNpcsMain);
			writer.Write(value.IsSearchNpcsHostile);
			writer.Write(value.IsSearchAnimalMain);
			writer.Write(value.IsSearchAnimalsHostile);
		}

		/// <summary>
		/// Reads the flags in the same order as the writer.
		/// </summary>
		public static NTS_StateUpdateBuildComponentTurret _ReadNTS_StateUpdateBuildComponentTurret_None(NetworkReader reader)
		{
			return new NTS_StateUpdateBuildComponentTurret
			{
				NTIdentityIDBuildComponent = (int)reader.ReadPackedUInt32(),
				IsSearchNpcsMain = reader.ReadBoolean(),
				IsSearchNpcsHostile = reader.ReadBoolean(),
				IsSearchAnimalMain = reader.ReadBoolean(),
				IsSearchAnimalsHostile = reader.ReadBoolean()
			};
		}

		/// <summary>
		/// Writes the cage's identity and one flag.
		/// </summary>
		public static void _WriteNTS_StateUpdateBuildComponentAnimalCage_None(NetworkWriter writer, NTS_StateUpdateBuildComponentAnimalCage value)
		{
			writer.WritePackedUInt32((uint)value.NTIdentityIDBuildComponent);
			writer.Write(value.IsTenseMechanism);
		}

		public static NTS_StateUpdateBuildComponentAnimalCage _ReadNTS_StateUpdateBuildComponentAnimalCage_None(NetworkReader reader)
		{
			return new NTS_StateUpdateBuildComponentAnimalCage
			{
				NTIdentityIDBuildComponent = (int)reader.ReadPackedUInt32(),
				IsTenseMechanism = reader.ReadBoolean()
			};
		}

		/// <summary>
		/// The bed type is a byte widened for packing and narrowed back in the reader.
		/// </summary>
		public static void _WriteNTS_StateUpdateBuildComponentBed_None(NetworkWriter writer, NTS_StateUpdateBuildComponentBed value)
		{
			writer.WritePackedUInt32((uint)value.NTIdentityIDBuildComponent);
			writer.WritePackedUInt32((uint)value.Type);
		}

		public static NTS_StateUpdateBuildComponentBed _ReadNTS_StateUpdateBuildComponentBed_None(NetworkReader reader)
		{
			return new NTS_StateUpdateBuildComponentBed
			{
				NTIdentityIDBuildComponent = (int)reader.ReadPackedUInt32(),
				Type = (byte)reader.ReadPackedUInt32()
			};
		}

		/// <summary>
		/// Writes the identity, food item id, refill count and max count, all packed ints in this
		/// order.
		/// </summary>
		public static void _WriteNTS_StateUpdateBuildComponentFeeder_None(NetworkWriter writer, NTS_StateUpdateBuildComponentFeeder value)
		{
			writer.WritePackedUInt32((uint)value.NTIdentityIDBuildComponent);
			writer.WritePackedUInt32((uint)value.ItemFoodID);
			writer.WritePackedUInt32((uint)value.RefillCount);
			writer.WritePackedUInt32((uint)value.MaxCount);
		}

		public static NTS_StateUpdateBuildComponentFeeder _ReadNTS_StateUpdateBuildComponentFeeder_None(NetworkReader reader)
		{
			return new NTS_StateUpdateBuildComponentFeeder
			{
				NTIdentityIDBuildComponent = (int)reader.ReadPackedUInt32(),
				ItemFoodID = (int)reader.ReadPackedUInt32(),
				RefillCount = (int)reader.ReadPackedUInt32(),
				MaxCount = (int)reader.ReadPackedUInt32()
			};
		}

		/// <summary>
		/// Writes the fuel module's maximum fill counts as a ushort count and packed ints.
		/// </summary>
		public static void WriteFuelMaxFillCounts(NetworkWriter writer, int[] value)
		{
			if (value == null)
			{
				writer.Write((ushort)0);
				return;
			}
			ushort count = (ushort)value.Length;
			writer.Write(count);
			for (ushort index = 0; index < value.Length; index += 1)
			{
				writer.WritePackedUInt32((uint)value[(int)index]);
			}
		}

		/// <summary>
		/// Uses the same layout for the refuel limit counts.
		/// </summary>
		public static void WriteFuelRefuelLimitCounts(NetworkWriter writer, int[] value)
		{
			if (value == null)
			{
				writer.Write((ushort)0);
				return;
			}
			ushort count = (ushort)value.Length;
			writer.Write(count);
			for (ushort index = 0; index < value.Length; index += 1)
			{
				writer.WritePackedUInt32((uint)value[(int)index]);
			}
		}

		/// <summary>
		/// The two int arrays are written back to back, each with its own count, so their lengths
		/// may differ on the wire.
		/// </summary>
		public static void _WriteNTS_StateUpdateBuildFuelModule_None(NetworkWriter writer, NTS_StateUpdateBuildFuelModule value)
		{
			writer.WritePackedUInt32((uint)value.NTIdentityIDBuildComponent);
			GeneratedNetworkCode.WriteFuelMaxFillCounts(writer, value.CurrentMaxFillCount);
			GeneratedNetworkCode.WriteFuelRefuelLimitCounts(writer, value.CurrentRefuelLimitCount);
		}

		public static NTS_StateUpdateBuildFuelModule _ReadNTS_StateUpdateBuildFuelModule_None(NetworkReader reader)
		{
			return new NTS_StateUpdateBuildFuelModule
			{
				NTIdentityIDBuildComponent = (int)reader.ReadPackedUInt32(),
				CurrentMaxFillCount = GeneratedNetworkCode._ReadArrayInt32_None(reader),
				CurrentRefuelLimitCount = GeneratedNetworkCode._ReadArrayInt32_None(reader)
			};
		}

		/// <summary>
		/// Writes a float array as a ushort count, then each element through the four-byte float
		/// overload; null writes count 0. _ReadArraySingle_None reads this layout and returns an
		/// empty array for count 0, so a null array arrives as an empty one.
		/// </summary>
		public static void _WriteArraySingle_None(NetworkWriter writer, float[] value)
		{
			if (value == null)
			{
				writer.Write((ushort)0);
				return;
			}
			ushort count = (ushort)value.Length;
			writer.Write(count);
			for (ushort index = 0; index < value.Length; index += 1)
			{
				writer.Write(value[(int)index]);
			}
		}

		/// <summary>
		/// Writes the fuel rod module's enabled flags as a ushort count and bools, in the same
		/// layout as the other bool array writers.
		/// </summary>
		public static void WriteFuelRodEnabledFlags(NetworkWriter writer, bool[] value)
		{
			if (value == null)
			{
				writer.Write((ushort)0);
				return;
			}
			ushort count = (ushort)value.Length;
			writer.Write(count);
			for (ushort index = 0; index < value.Length; index += 1)
			{
				writer.Write(value[(int)index]);
			}
		}

		/// <summary>
		/// Here CurrentRefuelLimitCount is a float array, unlike the int arrays of the fuel module.
		/// It goes through the float helper and is read with _ReadArraySingle_None.
		/// </summary>
		public static void _WriteNTS_StateUpdateBuildFuelRodModule_None(NetworkWriter writer, NTS_StateUpdateBuildFuelRodModule value)
		{
			writer.WritePackedUInt32((uint)value.NTIdentityIDBuildComponent);
			GeneratedNetworkCode._WriteArraySingle_None(writer, value.CurrentRefuelLimitCount);
			GeneratedNetworkCode.WriteFuelRodEnabledFlags(writer, value.IsEnabled);
		}

		/// <summary>
		/// Reads a ushort count, then that many floats. For count 3, it consumes the two count
		/// bytes and three four-byte floats. The result is never null, so callers can iterate it
		/// without a null check.
		/// </summary>
		public static float[] _ReadArraySingle_None(NetworkReader reader)
		{
			int count = (int)reader.ReadUInt16();
			// A zero count, which is what a null or empty array writes, yields a fresh empty
			// array.
			if (count == 0)
			{
				return new float[0];
			}
			float[] result = new float[count];
			for (int i = 0; i < count; i++)
			{
				result[i] = reader.ReadSingle();
			}
			return result;
		}

		/// <summary>
		/// Reads the identity, the float limits, then the flags, in write order.
		/// </summary>
		public static NTS_StateUpdateBuildFuelRodModule _ReadNTS_StateUpdateBuildFuelRodModule_None(NetworkReader reader)
		{
			return new NTS_StateUpdateBuildFuelRodModule
			{
				NTIdentityIDBuildComponent = (int)reader.ReadPackedUInt32(),
				CurrentRefuelLimitCount = GeneratedNetworkCode._ReadArraySingle_None(reader),
				IsEnabled = GeneratedNetworkCode._ReadArrayBoolean_None(reader)
			};
		}

		/// <summary>
		/// Writes the component's identity and its forbid flag.
		/// </summary>
		public static void _WriteNTS_StateUpdateBuildForbidModule_None(NetworkWriter writer, NTS_StateUpdateBuildForbidModule value)
		{
			writer.WritePackedUInt32((uint)value.NTIdentityIDBuildComponent);
			writer.Write(value.IsForbid);
		}

		public static NTS_StateUpdateBuildForbidModule _ReadNTS_StateUpdateBuildForbidModule_None(NetworkReader reader)
		{
			return new NTS_StateUpdateBuildForbidModule
			{
				NTIdentityIDBuildComponent = (int)reader.ReadPackedUInt32(),
				IsForbid = reader.ReadBoolean()
			};
		}

		/// <summary>
		/// Writes the power module's on flags as a ushort count and bools.
		/// </summary>
		public static void WritePowerModuleIsOn(NetworkWriter writer, bool[] value)
		{
			if (value == null)
			{
				writer.Write((ushort)0);
				return;
			}
			ushort count = (ushort)value.Length;
			writer.Write(count);
			for (ushort index = 0; index < value.Length; index += 1)
			{
				writer.Write(value[(int)index]);
			}
		}

		/// <summary>
		/// The identity comes first, then the flag array, which the reader takes with
		/// _ReadArrayBoolean_None.
		/// </summary>
		public static void _WriteNTS_StateUpdateBuildPowerModule_None(NetworkWriter writer, NTS_StateUpdateBuildPowerModule value)
		{
			writer.WritePackedUInt32((uint)value.NTIdentityIDBuildComponent);
			GeneratedNetworkCode.WritePowerModuleIsOn(writer, value.IsOn);
		}

		public static NTS_StateUpdateBuildPowerModule _ReadNTS_StateUpdateBuildPowerModule_None(NetworkReader reader)
		{
			return new NTS_StateUpdateBuildPowerModule
			{
				NTIdentityIDBuildComponent = (int)reader.ReadPackedUInt32(),
				IsOn = GeneratedNetworkCode._ReadArrayBoolean_None(reader)
			};
		}

		/// <summary>
		/// TPNL is already unsigned, so it is packed without a cast and read back without one.
		/// </summary>
		public static void _WriteNTS_StateUpdateBuildDoorTPNL_None(NetworkWriter writer, NTS_StateUpdateBuildDoorTPNL value)
		{
			writer.WritePackedUInt32((uint)value.NTIdentityIDBuildComponent);
			writer.WritePackedUInt32(value.TPNL);
		}

		public static NTS_StateUpdateBuildDoorTPNL _ReadNTS_StateUpdateBuildDoorTPNL_None(NetworkReader reader)
		{
			return new NTS_StateUpdateBuildDoorTPNL
			{
				NTIdentityIDBuildComponent = (int)reader.ReadPackedUInt32(),
				TPNL = reader.ReadPackedUInt32()
			};
		}

		/// <summary>
		/// Writes the identity and a single flag for power-system connection.
		/// </summary>
		public static void _WriteNTS_StateUpdateBuildComponentLightningProtector_None(NetworkWriter writer, NTS_StateUpdateBuildComponentLightningProtector value)
		{
			writer.WritePackedUInt32((uint)value.NTIdentityIDBuildComponent);
			writer.Write(value.IsConnectedWithPowerSystem);
		}

		public static NTS_StateUpdateBuildComponentLightningProtector _ReadNTS_StateUpdateBuildComponentLightningProtector_None(NetworkReader reader)
		{
			return new NTS_StateUpdateBuildComponentLightningProtector
			{
				NTIdentityIDBuildComponent = (int)reader.ReadPackedUInt32(),
				IsConnectedWithPowerSystem = reader.ReadBoolean()
			};
		}

		/// <summary>
		/// Writes the NPC identity, then six flags in a fixed order that the reader follows.
		/// </summary>
		public static void _WriteNTS_StateUpdateNpcCS_None(NetworkWriter writer, NTS_StateUpdateNpcCS value)
		{
			writer.WritePackedUInt32((uint)value.NTIdentityIDNpc);
			writer.Write(value.IsTryPetAnimals);
			writer.Write(value.IsEquipLostWeapons);
			writer.Write(value.IsAttackingAnimals);
			writer.Write(value.IsAttackingOwnBCs);
			writer.Write(value.IsPetFollowOwner);
			writer.Write(value.IsPetDefendOnEnemiesInNear);
		}

		public static NTS_StateUpdateNpcCS _ReadNTS_StateUpdateNpcCS_None(NetworkReader reader)
		{
			return new NTS_StateUpdateNpcCS
			{
				NTIdentityIDNpc = (int)reader.ReadPackedUInt32(),
				IsTryPetAnimals = reader.ReadBoolean(),
				IsEquipLostWeapons = reader.ReadBoolean(),
				IsAttackingAnimals = reader.ReadBoolean(),
				IsAttackingOwnBCs = reader.ReadBoolean(),
				IsPetFollowOwner = reader.ReadBoolean(),
				IsPetDefendOnEnemiesInNear = reader.ReadBoolean()
			};
		}

		/// <summary>
		/// Priority is an int sent packed; a negative value round-trips through the uint and int
		/// casts but takes the longest packed form.
		/// </summary>
		public static void _WriteNTS_StateUpdateBCMPriority_None(NetworkWriter writer, NTS_StateUpdateBCMPriority value)
		{
			writer.WritePackedUInt32((uint)value.NTIdentityIDBuildComponent);
			writer.WritePackedUInt32((uint)value.Priority);
		}

		public static NTS_StateUpdateBCMPriority _ReadNTS_StateUpdateBCMPriority_None(NetworkReader reader)
		{
			return new NTS_StateUpdateBCMPriority
			{
				NTIdentityIDBuildComponent = (int)reader.ReadPackedUInt32(),
				Priority = (int)reader.ReadPackedUInt32()
			};
		}

		/// <summary>
		/// Writes the sprinkle time as a packed int after the identity.
		/// </summary>
		public static void _WriteNTS_StateUpdateBuildComponentSprinkler_None(NetworkWriter writer, NTS_StateUpdateBuildComponentSprinkler value)
		{
			writer.WritePackedUInt32((uint)value.NTIdentityIDBuildComponent);
			writer.WritePackedUInt32((uint)value.SprinkleTime);
		}

		public static NTS_StateUpdateBuildComponentSprinkler _ReadNTS_StateUpdateBuildComponentSprinkler_None(NetworkReader reader)
		{
			return new NTS_StateUpdateBuildComponentSprinkler
			{
				NTIdentityIDBuildComponent = (int)reader.ReadPackedUInt32(),
				SprinkleTime = (int)reader.ReadPackedUInt32()
			};
		}

		/// <summary>
		/// Writes the packed generation index, then the cooling and alarm flags.
		/// </summary>
		public static void _WriteNTS_StateUpdateBuildComponentReactorComponent_None(NetworkWriter writer, NTS_StateUpdateBuildComponentReactorComponent value)
		{
			writer.WritePackedUInt32((uint)value.NTIdentityIDBuildComponent);
			writer.WritePackedUInt32((uint)value.GenerationIndex);
			writer.Write(value.IsCoolingOn);
			writer.Write(value.IsAlarmOn);
		}

		public static NTS_StateUpdateBuildComponentReactorComponent _ReadNTS_StateUpdateBuildComponentReactorComponent_None(NetworkReader reader)
		{
			return new NTS_StateUpdateBuildComponentReactorComponent
			{
				NTIdentityIDBuildComponent = (int)reader.ReadPackedUInt32(),
				GenerationIndex = (int)reader.ReadPackedUInt32(),
				IsCoolingOn = reader.ReadBoolean(),
				IsAlarmOn = reader.ReadBoolean()
			};
		}

		/// <summary>
		/// Writes the disposal component's validity flags as a ushort count and bools.
		/// </summary>
		public static void WriteDisposalIsValids(NetworkWriter writer, bool[] value)
		{
			if (value == null)
			{
				writer.Write((ushort)0);
				return;
			}
			ushort count = (ushort)value.Length;
			writer.Write(count);
			for (ushort index = 0; index < value.Length; index += 1)
			{
				writer.Write(value[(int)index]);
			}
		}

		/// <summary>
		/// Writes the UnderValues floats as a ushort count and four-byte floats. This matches
		/// _WriteArraySingle_None, which is why the disposal reader can use _ReadArraySingle_None
		/// for this field.
		/// </summary>
		public static void WriteDisposalUnderValues(NetworkWriter writer, float[] value)
		{
			if (value == null)
			{
				writer.Write((ushort)0);
				return;
			}
			ushort count = (ushort)value.Length;
			writer.Write(count);
			for (ushort index = 0; index < value.Length; index += 1)
			{
				writer.Write(value[(int)index]);
			}
		}

		/// <summary>
		/// Writes the flags first, then the floats. Each array carries its own count, so their
		/// lengths are independent on the wire.
		/// </summary>
		public static void _WriteNTS_StateUpdateBuildComponentDisposal_None(NetworkWriter writer, NTS_StateUpdateBuildComponentDisposal value)
		{
			writer.WritePackedUInt32((uint)value.NTIdentityIDBuildComponent);
			GeneratedNetworkCode.WriteDisposalIsValids(writer, value.IsValids);
			GeneratedNetworkCode.WriteDisposalUnderValues(writer, value.UnderValues);
		}

		/// <summary>
		/// Reads the bool array and then the float array, matching the write order.
		/// </summary>
		public static NTS_StateUpdateBuildComponentDisposal _ReadNTS_StateUpdateBuildComponentDisposal_None(NetworkReader reader)
		{
			return new NTS_StateUpdateBuildComponentDisposal
			{
				NTIdentityIDBuildComponent = (int)reader.ReadPackedUInt32(),
				IsValids = GeneratedNetworkCode._ReadArrayBoolean_None(reader),
				UnderValues = GeneratedNetworkCode._ReadArraySingle_None(reader)
			};
		}

		/// <summary>
		/// KeyPicture is sent through the string overload and read with ReadString.
		/// </summary>
		public static void _WriteNTS_StateUpdateBuildComponentOnWall_None(NetworkWriter writer, NTS_StateUpdateBuildComponentOnWall value)
		{
			writer.WritePackedUInt32((uint)value.NTIdentityIDBuildComponent);
			writer.Write(value.KeyPicture);
		}

		public static NTS_StateUpdateBuildComponentOnWall _ReadNTS_StateUpdateBuildComponentOnWall_None(NetworkReader reader)
		{
			return new NTS_StateUpdateBuildComponentOnWall
			{
				NTIdentityIDBuildComponent = (int)reader.ReadPackedUInt32(),
				KeyPicture = reader.ReadString()
			};
		}

		/// <summary>
		/// Writes the identity, then the trade flag before the offers flag.
		/// </summary>
		public static void _WriteNTS_StateUpdateBuildComponentInteraction_None(NetworkWriter writer, NTS_StateUpdateBuildComponentInteraction value)
		{
			writer.WritePackedUInt32((uint)value.NTIdentityIDBuildComponent);
			writer.Write(value.IsAlliedAllowedTrade);
			writer.Write(value.IsAlliedAllowedOffers);
		}

		public static NTS_StateUpdateBuildComponentInteraction _ReadNTS_StateUpdateBuildComponentInteraction_None(NetworkReader reader)
		{
			return new NTS_StateUpdateBuildComponentInteraction
			{
				NTIdentityIDBuildComponent = (int)reader.ReadPackedUInt32(),
				IsAlliedAllowedTrade = reader.ReadBoolean(),
				IsAlliedAllowedOffers = reader.ReadBoolean()
			};
		}

		/// <summary>
		/// Writes the auto-reload flag, then the packed maximum ammo count.
		/// </summary>
		public static void _WriteNTS_StateUpdateBuildComponentArtillery_None(NetworkWriter writer, NTS_StateUpdateBuildComponentArtillery value)
		{
			writer.WritePackedUInt32((uint)value.NTIdentityIDBuildComponent);
			writer.Write(value.IsAutoReload);
			writer.WritePackedUInt32((uint)value.MaxAmmoCount);
		}

		public static NTS_StateUpdateBuildComponentArtillery _ReadNTS_StateUpdateBuildComponentArtillery_None(NetworkReader reader)
		{
			return new NTS_StateUpdateBuildComponentArtillery
			{
				NTIdentityIDBuildComponent = (int)reader.ReadPackedUInt32(),
				IsAutoReload = reader.ReadBoolean(),
				MaxAmmoCount = (int)reader.ReadPackedUInt32()
			};
		}

		/// <summary>
		/// Writes the component's identity, then the auto-switch flag.
		/// </summary>
		public static void _WriteNTS_StateUpdateBuildComponentCraft_None(NetworkWriter writer, NTS_StateUpdateBuildComponentCraft value)
		{
			writer.WritePackedUInt32((uint)value.NTIdentityIDBuildComponent);
			writer.Write(value.IsAutoSwitch);
		}
	}
}
