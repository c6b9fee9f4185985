/*
 * Adds extension methods to NetworkWriter and NetworkReader for the game's NTS_ message types and
 * for int arrays, so serialising code can call writer.Write(value) or reader.ReadNTS_X() directly.
 * Every method is one forwarding call: the writer or reader, plus the value, goes straight to the
 * matching static _Write…_None or _Read…_None method in GeneratedNetworkCode, which does the
 * encoding. No state is kept here. Two naming styles sit side by side:
 * WriteNTS_X_None/ReadNTS_X_None pairs for some types, and Write overloads with ReadNTS_X readers
 * for the rest, with TerrainMap offered in both.
 */
using Unity;
using UnityEngine.Networking;

// reader.ReadNTS_X() / writer.Write(NTS_X) forms the messages call, handed to the GeneratedNetworkCode pairs.
public static class GeneratedNetworkCodeExtensions
{
	/// <summary>
	/// Each _None method takes the generated method's name without its leading underscore.
	/// NTS_NTPlayerMovement, like the other types in the _None block except TerrainMap, has no
	/// Write overload below, so callers must use this name.
	/// </summary>
	public static void WriteNTS_NTPlayerMovement_None(this NetworkWriter writer, NTS_NTPlayerMovement value)
	{
		GeneratedNetworkCode._WriteNTS_NTPlayerMovement_None(writer, value);
	}

	/// <summary>
	/// Reads have to mirror writes: the reader takes bytes in the order they were written. A
	/// message must call this at the same point where it called WriteNTS_NTPlayerMovement_None, or
	/// every field read after it comes out shifted.
	/// </summary>
	public static NTS_NTPlayerMovement ReadNTS_NTPlayerMovement_None(this NetworkReader reader)
	{
		return GeneratedNetworkCode._ReadNTS_NTPlayerMovement_None(reader);
	}

	public static void WriteNTS_TerrainMap_None(this NetworkWriter writer, NTS_TerrainMap value)
	{
		GeneratedNetworkCode._WriteNTS_TerrainMap_None(writer, value);
	}

	public static NTS_TerrainMap ReadNTS_TerrainMap_None(this NetworkReader reader)
	{
		return GeneratedNetworkCode._ReadNTS_TerrainMap_None(reader);
	}

	public static void WriteNTS_LoadNTSettings_None(this NetworkWriter writer, NTS_LoadNTSettings value)
	{
		GeneratedNetworkCode._WriteNTS_LoadNTSettings_None(writer, value);
	}

	public static NTS_LoadNTSettings ReadNTS_LoadNTSettings_None(this NetworkReader reader)
	{
		return GeneratedNetworkCode._ReadNTS_LoadNTSettings_None(reader);
	}

	public static void WriteNTS_LargeDataHead_None(this NetworkWriter writer, NTS_LargeDataHead value)
	{
		GeneratedNetworkCode._WriteNTS_LargeDataHead_None(writer, value);
	}

	public static NTS_LargeDataHead ReadNTS_LargeDataHead_None(this NetworkReader reader)
	{
		return GeneratedNetworkCode._ReadNTS_LargeDataHead_None(reader);
	}

	/// <summary>
	/// To add a type in this style, write a Write and a Read method that forward to the same
	/// generated type name, so the bytes written and the bytes read agree.
	/// </summary>
	public static void WriteNTS_LoadOwnerIDMappersB_None(this NetworkWriter writer, NTS_LoadOwnerIDMappersB value)
	{
		GeneratedNetworkCode._WriteNTS_LoadOwnerIDMappersB_None(writer, value);
	}

	public static NTS_LoadOwnerIDMappersB ReadNTS_LoadOwnerIDMappersB_None(this NetworkReader reader)
	{
		return GeneratedNetworkCode._ReadNTS_LoadOwnerIDMappersB_None(reader);
	}

	public static void WriteNTS_LargeDataData_None(this NetworkWriter writer, NTS_LargeDataData value)
	{
		GeneratedNetworkCode._WriteNTS_LargeDataData_None(writer, value);
	}

	public static NTS_LargeDataData ReadNTS_LargeDataData_None(this NetworkReader reader)
	{
		return GeneratedNetworkCode._ReadNTS_LargeDataData_None(reader);
	}

	/// <summary>
	/// This calls the same generated writer as WriteNTS_TerrainMap_None, so both forms write
	/// identical bytes, and either TerrainMap reader can read what either writer wrote.
	/// </summary>
	public static void Write(this NetworkWriter writer, NTS_TerrainMap value)
	{
		GeneratedNetworkCode._WriteNTS_TerrainMap_None(writer, value);
	}

	public static NTS_TerrainMap ReadNTS_TerrainMap(this NetworkReader reader)
	{
		return GeneratedNetworkCode._ReadNTS_TerrainMap_None(reader);
	}

	/// <summary>
	/// From here on, the compiler picks a Write overload by the compile-time type of value. Each
	/// new message type needs its own overload plus a ReadNTS_X method, both forwarding to that
	/// type's generated pair.
	/// </summary>
	public static void Write(this NetworkWriter writer, NTS_NpcInitInfosSequenz value)
	{
		GeneratedNetworkCode._WriteNTS_NpcInitInfosSequenz_None(writer, value);
	}

	/// <summary>
	/// The reader is named after the type because a return type alone cannot tell overloads apart;
	/// only the writer can share the name Write.
	/// </summary>
	public static NTS_NpcInitInfosSequenz ReadNTS_NpcInitInfosSequenz(this NetworkReader reader)
	{
		return GeneratedNetworkCode._ReadNTS_NpcInitInfosSequenz_None(reader);
	}

	public static void Write(this NetworkWriter writer, NTS_PetInitInfoSequenz value)
	{
		GeneratedNetworkCode._WriteNTS_PetInitInfoSequenz_None(writer, value);
	}

	public static NTS_PetInitInfoSequenz ReadNTS_PetInitInfoSequenz(this NetworkReader reader)
	{
		return GeneratedNetworkCode._ReadNTS_PetInitInfoSequenz_None(reader);
	}

	public static void Write(this NetworkWriter writer, NTS_ItemUnitSequenz value)
	{
		GeneratedNetworkCode._WriteNTS_ItemUnitSequenz_None(writer, value);
	}

	public static NTS_ItemUnitSequenz ReadNTS_ItemUnitSequenz(this NetworkReader reader)
	{
		return GeneratedNetworkCode._ReadNTS_ItemUnitSequenz_None(reader);
	}

	public static void Write(this NetworkWriter writer, NTS_NewGameStartPositionsUpdate value)
	{
		GeneratedNetworkCode._WriteNTS_NewGameStartPositionsUpdate_None(writer, value);
	}

	public static NTS_NewGameStartPositionsUpdate ReadNTS_NewGameStartPositionsUpdate(this NetworkReader reader)
	{
		return GeneratedNetworkCode._ReadNTS_NewGameStartPositionsUpdate_None(reader);
	}

	public static void Write(this NetworkWriter writer, NTS_CombatSpawnRocket value)
	{
		GeneratedNetworkCode._WriteNTS_CombatSpawnRocket_None(writer, value);
	}

	public static NTS_CombatSpawnRocket ReadNTS_CombatSpawnRocket(this NetworkReader reader)
	{
		return GeneratedNetworkCode._ReadNTS_CombatSpawnRocket_None(reader);
	}

	public static void Write(this NetworkWriter writer, NTS_RadiationShock value)
	{
		GeneratedNetworkCode._WriteNTS_RadiationShock_None(writer, value);
	}

	public static NTS_RadiationShock ReadNTS_RadiationShock(this NetworkReader reader)
	{
		return GeneratedNetworkCode._ReadNTS_RadiationShock_None(reader);
	}

	public static void Write(this NetworkWriter writer, NTS_CombatSpawnArtilleryProjectile value)
	{
		GeneratedNetworkCode._WriteNTS_CombatSpawnArtilleryProjectile_None(writer, value);
	}

	public static NTS_CombatSpawnArtilleryProjectile ReadNTS_CombatSpawnArtilleryProjectile(this NetworkReader reader)
	{
		return GeneratedNetworkCode._ReadNTS_CombatSpawnArtilleryProjectile_None(reader);
	}

	public static void Write(this NetworkWriter writer, NTS_CombatFlamethrowerEmpty value)
	{
		GeneratedNetworkCode._WriteNTS_CombatFlamethrowerEmpty_None(writer, value);
	}

	public static NTS_CombatFlamethrowerEmpty ReadNTS_CombatFlamethrowerEmpty(this NetworkReader reader)
	{
		return GeneratedNetworkCode._ReadNTS_CombatFlamethrowerEmpty_None(reader);
	}

	public static void Write(this NetworkWriter writer, NTS_CombatPOProjectileStay value)
	{
		GeneratedNetworkCode._WriteNTS_CombatPOProjectileStay_None(writer, value);
	}

	public static NTS_CombatPOProjectileStay ReadNTS_CombatPOProjectileStay(this NetworkReader reader)
	{
		return GeneratedNetworkCode._ReadNTS_CombatPOProjectileStay_None(reader);
	}

	public static void Write(this NetworkWriter writer, NTS_CombatSpawnThrow value)
	{
		GeneratedNetworkCode._WriteNTS_CombatSpawnThrow_None(writer, value);
	}

	public static NTS_CombatSpawnThrow ReadNTS_CombatSpawnThrow(this NetworkReader reader)
	{
		return GeneratedNetworkCode._ReadNTS_CombatSpawnThrow_None(reader);
	}

	public static void Write(this NetworkWriter writer, NTS_CombatSpawnExplosion value)
	{
		GeneratedNetworkCode._WriteNTS_CombatSpawnExplosion_None(writer, value);
	}

	public static NTS_CombatSpawnExplosion ReadNTS_CombatSpawnExplosion(this NetworkReader reader)
	{
		return GeneratedNetworkCode._ReadNTS_CombatSpawnExplosion_None(reader);
	}

	public static void Write(this NetworkWriter writer, NTS_CombatSetNpcAmmoUseControllerFuelInfo value)
	{
		GeneratedNetworkCode._WriteNTS_CombatSetNpcAmmoUseControllerFuelInfo_None(writer, value);
	}

	public static NTS_CombatSetNpcAmmoUseControllerFuelInfo ReadNTS_CombatSetNpcAmmoUseControllerFuelInfo(this NetworkReader reader)
	{
		return GeneratedNetworkCode._ReadNTS_CombatSetNpcAmmoUseControllerFuelInfo_None(reader);
	}

	/// <summary>
	/// An int array goes through the generated array writer as one value, so it must be read back
	/// with ReadArrayInt32 below, not element by element with other reads.
	/// </summary>
	public static void Write(this NetworkWriter writer, int[] value)
	{
		GeneratedNetworkCode._WriteArrayInt32_None(writer, value);
	}

	/// <summary>
	/// This returns whatever the generated array reader produces for the bytes written by
	/// Write(int[]), and it leaves the reader positioned at the next value.
	/// </summary>
	public static int[] ReadArrayInt32(this NetworkReader reader)
	{
		return GeneratedNetworkCode._ReadArrayInt32_None(reader);
	}
}
