/*
 * Defines network messages that carry AI state, such as radio updates, spawn completion and
 * tame-owner links, along with the payload types they wrap and converters between game-side init
 * data and those payloads. Each message class writes its payload through
 * Unity.GeneratedNetworkCode helpers in Serialize and reads it back in the same order in
 * Deserialize, so the two methods must change together. The NTS_ payload types hold plain fields,
 * and their ConvertFrom/ConvertTo pairs copy field by field between game types and payloads, with
 * the NPC converters building new arrays.
 */
using System;
using System.Collections.Generic;
using UnityEngine.Networking;
using UnityEngine;


/// <summary>
/// Variant of the radio update that puts a sequence number ahead of the payload on the wire.
/// </summary>
public class NTMS_AIRadioMessageUpdate : NTMessageBase {
	public int SequenzID;
	public NTS_AIRadioMessageUpdate NTS_AIRadioMessageUpdate;


	public NTMS_AIRadioMessageUpdate() { }


	public override void Serialize(NetworkWriter writer) {
		// SequenzID goes out first and Deserialize reads it first, so the field order here is part
		// of the wire format. A negative value survives the trip because both unchecked casts
		// wrap: -1 becomes 4294967295 and comes back as -1.
		writer.WritePackedUInt32((uint)SequenzID);
		Unity.GeneratedNetworkCode._WriteNTS_AIRadioMessageUpdate_None( writer, NTS_AIRadioMessageUpdate );
	}

	public override void Deserialize(NetworkReader reader) {
		SequenzID = (int)reader.ReadPackedUInt32();
		NTS_AIRadioMessageUpdate = Unity.GeneratedNetworkCode._ReadNTS_AIRadioMessageUpdate_None(reader);
	}
}

public class NTMC_AISpawnCreaturesFinished : NTMessageBase {
	public NTS_AISpawnCreaturesFinished NTS_AISpawnCreaturesFinished;


	public NTMC_AISpawnCreaturesFinished() { }


	public override void Serialize(NetworkWriter writer) {
		Unity.GeneratedNetworkCode._WriteNTS_AISpawnCreaturesFinished_None( writer, NTS_AISpawnCreaturesFinished );
	}

	public override void Deserialize(NetworkReader reader) {
		NTS_AISpawnCreaturesFinished = Unity.GeneratedNetworkCode._ReadNTS_AISpawnCreaturesFinished_None(reader);
	}
}

public class NTMC_AIRadioMessageUpdate : NTMessageBase {
	public NTS_AIRadioMessageUpdate NTS_AIRadioMessageUpdate;


	public NTMC_AIRadioMessageUpdate() { }


	public override void Serialize(NetworkWriter writer) {
		Unity.GeneratedNetworkCode._WriteNTS_AIRadioMessageUpdate_None( writer, NTS_AIRadioMessageUpdate );
	}

	public override void Deserialize(NetworkReader reader) {
		NTS_AIRadioMessageUpdate = Unity.GeneratedNetworkCode._ReadNTS_AIRadioMessageUpdate_None(reader);
	}
}

/// <summary>
/// Wraps only the tame-owner link payload, so Serialize and Deserialize each make a single
/// generated-helper call.
/// </summary>
public class NTMC_AITameLinkOwner : NTMessageBase {
	public NTS_AITameLinkOwner NTS_AITameLinkOwner;

	public NTMC_AITameLinkOwner() { }

	public override void Serialize(NetworkWriter writer) {
		Unity.GeneratedNetworkCode._WriteNTS_AITameLinkOwner_None(writer, NTS_AITameLinkOwner);
	}

	public override void Deserialize(NetworkReader reader) {
		NTS_AITameLinkOwner = Unity.GeneratedNetworkCode._ReadNTS_AITameLinkOwner_None(reader);
	}
}

/// <summary>
/// Payload for switching an animal herd's sleep mode. It carries the affected AI controller IDs as
/// an array so it can be sent as a flat value.
/// </summary>
public struct NTS_AIAnimalHerdUpdateSleepMode {
	public long TimeStamp;
	public byte Type;
	public int RandomSeem;
	public int[] AIControllerIDs;

	/// <summary>
	/// ToArray copies the list, so later changes to ids do not reach the payload. A null list
	/// throws here.
	/// </summary>
	public static NTS_AIAnimalHerdUpdateSleepMode Convert( List<int> ids, byte type, int randomSeed, long timeStamp ) {

		NTS_AIAnimalHerdUpdateSleepMode ntsHerdSleep = new NTS_AIAnimalHerdUpdateSleepMode() {
			TimeStamp = timeStamp,
			AIControllerIDs = ids.ToArray(),
			Type = type,
			RandomSeem = randomSeed,
		};

		return ntsHerdSleep;
	}
}

public partial class NTS_AnimalInitInfo {
	public int ItemID;
	public string FirstName;
	public float Age;
	public Creature.GENDER Gender;
	public int CreatureOwnerID;
	public NTS_AnimalColorSetInfo NTS_AnimalColorSetInfo;
	/// <summary>
	/// Owner -1 is the default for payloads built directly. ConvertFrom's initializer runs after
	/// this constructor and overwrites it with the source owner.
	/// </summary>
	public NTS_AnimalInitInfo() {
		CreatureOwnerID = -1;
		NTS_AnimalColorSetInfo = default(NTS_AnimalColorSetInfo);
	}


	/// <summary>
	/// Maps an AnimalInitInfo field by field. The global:: prefix is needed because the field
	/// NTS_AnimalColorSetInfo has the same name as its type, so the bare name would resolve to the
	/// field rather than the type's static ConvertFrom.
	/// </summary>
	public static NTS_AnimalInitInfo ConvertFrom( AnimalInitInfo animalInitInfo ) {
		NTS_AnimalInitInfo nts = new NTS_AnimalInitInfo() {
			ItemID = animalInitInfo.ItemID,
			Age = animalInitInfo.Age,
			FirstName = animalInitInfo.FirstName,
			Gender = animalInitInfo.Gender,
			NTS_AnimalColorSetInfo = global::NTS_AnimalColorSetInfo.ConvertFrom(animalInitInfo.AnimalColorSetInitInfo),
			CreatureOwnerID = animalInitInfo.CreatureOwnerID,
		};
		return nts;
	}

	/// <summary>
	/// Inverse of ConvertFrom, covering the same six fields, and it again uses global:: to reach
	/// the color-set type past the same-named field.
	/// </summary>
	public static AnimalInitInfo ConvertTo( NTS_AnimalInitInfo nts ) {
		AnimalInitInfo animalInitInfo = new AnimalInitInfo() {
			ItemID = nts.ItemID,
			Age = nts.Age, FirstName = nts.FirstName,
			Gender = nts.Gender,
			AnimalColorSetInitInfo = global::NTS_AnimalColorSetInfo.ConvertTo(nts.NTS_AnimalColorSetInfo),
			CreatureOwnerID = nts.CreatureOwnerID,
		};

		return animalInitInfo;
	}
}

public partial class NTS_NpcInitInfo {
	public string 								FirstName;
	public string 								LastName;
	public float 								Age;
	public Vector3 								StartPosition;
	public Color32 								ColorSkin;
	public Color32 								ColorSkinDiseased;
	public Color32 								ColorSkinDead;
	public Color32 								ColorHeadHair;
	public int 									NpcAppearanceID;
	public int 									NpcHairSetID;
	public int 									NpcFaceSetID;
	public NTS_NpcClothesSetInfo 				NTS_NpcClothesSetInitInfo;
	public Creature.GENDER 						Gender;
	public int[]								MentalValues;
	public NTS_NpcSkillSetInfo[] 				SkillValues;
	public int[] 								Traits;

	public NTS_NpcInitInfo() { }

	/// <summary>
	/// Builds a payload whose arrays are new instances. MentalValues is cloned, Traits is turned
	/// from the source collection into an array, and SkillValues is sized here and filled below. A
	/// null MentalValues, Traits or SkillValues throws.
	/// </summary>
	public static NTS_NpcInitInfo ConvertFrom( NpcInitInfo npcInitInfo ) {
		NTS_NpcInitInfo nts = new NTS_NpcInitInfo() {
			FirstName = npcInitInfo.FirstName,
			LastName = npcInitInfo.LastName,
			Age = npcInitInfo.Age,
			StartPosition = npcInitInfo.StartPosition,
			ColorSkin = npcInitInfo.ColorSkin,
			ColorSkinDiseased = npcInitInfo.ColorSkinDiseased,
			ColorSkinDead = npcInitInfo.ColorSkinDead,
			ColorHeadHair = npcInitInfo.ColorHeadHair,
			NpcAppearanceID = npcInitInfo.NpcAppearanceID,
			NpcHairSetID = npcInitInfo.NpcHairSetID,
			NpcFaceSetID = npcInitInfo.NpcFaceSetID,
			NTS_NpcClothesSetInitInfo = NTS_NpcClothesSetInfo.ConvertFrom( npcInitInfo.NpcClothesSetInitInfo ),
			Gender = npcInitInfo.Gender,
			MentalValues = (int[])npcInitInfo.MentalValues.Clone(),
			SkillValues = new NTS_NpcSkillSetInfo[ npcInitInfo.SkillValues.Length ],
			Traits = npcInitInfo.Traits.ToArray(),
		};
		// Each skill entry is rebuilt as a new NTS_NpcSkillSetInfo, copying Value, TalentLevel and
		// Types, so the payload shares no skill objects with the source.
		for( int i = 0; i < npcInitInfo.SkillValues.Length; i++ ) {
			nts.SkillValues[i] = new NTS_NpcSkillSetInfo() {
				Value = npcInitInfo.SkillValues[i].Value,
				TalentLevel = npcInitInfo.SkillValues[i].TalentLevel,
				Types = npcInitInfo.SkillValues[i].Types,
			};
		}

		return nts;
	}
	/// <summary>
	/// Reverse mapping. Traits becomes a new List built from the array, and MentalValues is cloned,
	/// so the result does not alias the payload's arrays.
	/// </summary>
	public static NpcInitInfo ConvertTo( NTS_NpcInitInfo nts ) {
		NpcInitInfo npcInitInfo = new NpcInitInfo() {
			FirstName = nts.FirstName,
			LastName = nts.LastName,
			Age = nts.Age,
			StartPosition = nts.StartPosition,
			ColorSkin = nts.ColorSkin,
			ColorSkinDiseased = nts.ColorSkinDiseased,
			ColorSkinDead = nts.ColorSkinDead,
			ColorHeadHair = nts.ColorHeadHair,
			NpcAppearanceID = nts.NpcAppearanceID,
			NpcHairSetID = nts.NpcHairSetID,
			NpcFaceSetID = nts.NpcFaceSetID,
			NpcClothesSetInitInfo = NTS_NpcClothesSetInfo.ConvertTo( nts.NTS_NpcClothesSetInitInfo ),
			Gender = nts.Gender,
			MentalValues = (int[])nts.MentalValues.Clone(),
			SkillValues = new NpcSkillSetInfo[ nts.SkillValues.Length ],
			Traits = new List<int>( nts.Traits ),
		};
		// The bound is the freshly sized target array, which has the same length as
		// nts.SkillValues, so every index is valid on both sides.
		for( int i = 0; i < npcInitInfo.SkillValues.Length; i++ ) {
			npcInitInfo.SkillValues[i] = new NpcSkillSetInfo() {
				Value = nts.SkillValues[i].Value,
				TalentLevel = nts.SkillValues[i].TalentLevel,
				Types = nts.SkillValues[i].Types,
			};
		}

		return npcInitInfo;

	}
	/// <summary>
	/// Produces a copy by going through ConvertTo and back through ConvertFrom, which gives the
	/// result its own MentalValues, Traits and SkillValues arrays.
	/// </summary>
	public static NTS_NpcInitInfo GetCoyp( NTS_NpcInitInfo ntsOld ) {
		NpcInitInfo cnpc = ConvertTo( ntsOld );
		return ConvertFrom( cnpc );
	}
}
