using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public static partial class ItemLoader
{
	// Token: 0x02000B77 RID: 2935
	public partial class JsonPSI
	{
		// Token: 0x02000B78 RID: 2936
		public partial class JsonPSIBuildComponentReactorComponent
		{
			// Token: 0x04003D17 RID: 15639
			public ItemLoader.JsonPSI.JsonPSIExplosion PSIExplosionDamaged = new ItemLoader.JsonPSI.JsonPSIExplosion();

			// Token: 0x04003D18 RID: 15640
			public ItemLoader.JsonPSI.JsonPSIRadiationSource PSIRadiationSourceDamaged = new ItemLoader.JsonPSI.JsonPSIRadiationSource();

			// Token: 0x04003D19 RID: 15641
			public ItemLoader.JsonPSI.JsonPSIRadiationExplosion PSIRadiationExplosionDamaged = new ItemLoader.JsonPSI.JsonPSIRadiationExplosion();

			// Token: 0x04003D1A RID: 15642
			public ItemLoader.JsonPSI.JsonPSIExplosion PSIExplosionExploded = new ItemLoader.JsonPSI.JsonPSIExplosion();

			// Token: 0x04003D1B RID: 15643
			public ItemLoader.JsonPSI.JsonPSIRadiationSource PSIRadiationSourceExploded = new ItemLoader.JsonPSI.JsonPSIRadiationSource();

			// Token: 0x04003D1C RID: 15644
			public ItemLoader.JsonPSI.JsonPSIRadiationExplosion PSIRadiationExplosionExploded = new ItemLoader.JsonPSI.JsonPSIRadiationExplosion();

			// Token: 0x04003D1D RID: 15645
			public float DamageWhenHealthUnder = 0.5f;

			// Token: 0x04003D1E RID: 15646
			public float TemperatueByDamageFactor = 1200f;

			// Token: 0x04003D1F RID: 15647
			public ItemLoader.JsonPSI.JsonPSIReactorCore PSIReactorCore = new ItemLoader.JsonPSI.JsonPSIReactorCore();

			// Token: 0x04003D20 RID: 15648
			public ItemLoader.JsonPSI.JsonPSIFuelRodInfo PSIFuelRodInfo = new ItemLoader.JsonPSI.JsonPSIFuelRodInfo();
		}

		// Token: 0x02000B79 RID: 2937
		[Serializable]
		public class JsonPSIReactorCore
		{
			// Token: 0x04003D21 RID: 15649
			public float TemperatureMax = 2000f;

			// Token: 0x04003D22 RID: 15650
			public float TemperatureWork = 500f;

			// Token: 0x04003D23 RID: 15651
			public float TemperatureCoolingRequired = 300f;

			// Token: 0x04003D24 RID: 15652
			public float TemperatureAlarmOn = 1000f;

			// Token: 0x04003D25 RID: 15653
			public float TemperatureAlarmFastOn = 1700f;

			// Token: 0x04003D26 RID: 15654
			public float TemperatureMeltdownImminent = 1700f;

			// Token: 0x04003D27 RID: 15655
			public float TemperatureTooHotToRefill = 700f;

			// Token: 0x04003D28 RID: 15656
			public float SpeedCooling = 50f;

			// Token: 0x04003D29 RID: 15657
			public float SpeedHeatingUp = 100f;
		}

		// Token: 0x02000B7A RID: 2938
		[Serializable]
		public class JsonPSIFuelRodInfo
		{
			// Token: 0x04003D2A RID: 15658
			public int ItemIDDefault;

			// Token: 0x04003D2B RID: 15659
			public int ItemIDAfter;

			// Token: 0x04003D2C RID: 15660
			public float ConsumeTime;

			// Token: 0x04003D2D RID: 15661
			public float ChangeLimit;

			// Token: 0x04003D2E RID: 15662
			public float RefuelLimit;

			// Token: 0x04003D2F RID: 15663
			public float RefuelTime;

			// Token: 0x04003D30 RID: 15664
			public float PowerUnits;

			// Token: 0x04003D31 RID: 15665
			public float PowerUnitsDone;
		}

		// Token: 0x02000B7B RID: 2939
		[Serializable]
		public class JsonPSIBuildComponentArtillery
		{
		}

		// Token: 0x02000B7C RID: 2940
		[Serializable]
		public class JsonPSIWeaponArtilleryInfo
		{
			// Token: 0x04003D32 RID: 15666
			public float AimingTime;

			// Token: 0x04003D33 RID: 15667
			public float ReloadingTime;

			// Token: 0x04003D34 RID: 15668
			public float ShootAccuracy;

			// Token: 0x04003D35 RID: 15669
			public ItemLoader.JsonPSI.JsonPSIAudioInfo PSIAudioInfoShot = new ItemLoader.JsonPSI.JsonPSIAudioInfo();
		}

		// Token: 0x02000B7D RID: 2941
		[Serializable]
		public class JsonPSIBuildNoticeBoardInfo
		{
		}

		// Token: 0x02000B7E RID: 2942
		[Serializable]
		public class JsonPSIBuildEntertainmentInfo
		{
			/// <summary>
			/// Value fields are copied one to one. The sentinel -1 defaults for
			/// SMIDWhenFinishedDefault and EventItemID pass through unchanged, so the runtime side
			/// must treat -1 as "none configured."
			/// </summary>
			public static PSIBuildEntertainmentInfo.PSICardTableSlot Convert(ItemLoader.JsonPSI.JsonPSIBuildEntertainmentInfo.JsonPSICardTableSlot jsonSlot)
			{
				// This builds a new runtime slot from a configuration slot. The title goes through
				// LanguageManager, so Title holds a language key, not display text. The icon is
				// loaded here, once per conversion.
				return new PSIBuildEntertainmentInfo.PSICardTableSlot
				{
					Title = LanguageManager.GetEntry(jsonSlot.Title),
					ID = jsonSlot.ID,
					SpriteIcon = ItemLoader.LoadSprite(jsonSlot.SpriteIcon, false),
					IsDisableMeshWhenNpcLinked = jsonSlot.IsDisableMeshWhenNpcLinked,
					TimePlayDefault = jsonSlot.TimePlayDefault,
					SMIDWhenFinishedDefault = jsonSlot.SMIDWhenFinishedDefault,
					EventTriggerTime = jsonSlot.EventTriggerTime,
					EventAfterBlockedTime = jsonSlot.EventAfterBlockedTime,
					EventItemID = jsonSlot.EventItemID
				};
			}

			// Token: 0x04003D36 RID: 15670
			public string EntertainmentType = "default";

			// Token: 0x04003D37 RID: 15671
			public float EntertainmentValue = 1f;

			// Token: 0x04003D38 RID: 15672
			public List<ItemLoader.JsonPSI.JsonPSIBuildEntertainmentInfo.JsonPSICardTableSlot> PSICardTableSlots = new List<ItemLoader.JsonPSI.JsonPSIBuildEntertainmentInfo.JsonPSICardTableSlot>();

			// Token: 0x04003D39 RID: 15673
			public string SpriteJobValid;

			// Token: 0x04003D3A RID: 15674
			public string SpriteJobInvalid;

			// Token: 0x0200069C RID: 1692
			[Serializable]
			public class JsonPSICardTableSlot
			{
				// Token: 0x04003D3B RID: 15675
				public string Title;

				// Token: 0x04003D3C RID: 15676
				public int ID;

				// Token: 0x04003D3D RID: 15677
				public string SpriteIcon;

				// Token: 0x04003D3F RID: 15679
				public bool IsDisableMeshWhenNpcLinked;

				// Token: 0x04003D40 RID: 15680
				public float TimePlayDefault = 30f;

				// Token: 0x04003D41 RID: 15681
				public int SMIDWhenFinishedDefault = -1;

				// Token: 0x04003D42 RID: 15682
				public float EventTriggerTime = 10f;

				// Token: 0x04003D43 RID: 15683
				public float EventAfterBlockedTime = 10f;

				// Token: 0x04003D44 RID: 15684
				public int EventItemID = -1;
			}
		}

		// Token: 0x02000B7F RID: 2943
		[Serializable]
		public class JsonPSIBuildOnWallPictureInfo
		{
		}

		// Token: 0x02000B80 RID: 2944
		[Serializable]
		public class JsonPSIBuildGatheringPointInfo
		{
		}

		// Token: 0x02000B81 RID: 2945
		[Serializable]
		public class JsonPSIBuildInteractionInfo
		{
			// Token: 0x04003D45 RID: 15685
			public float PriceInfluence;
		}

		// Token: 0x02000B82 RID: 2946
		[Serializable]
		public class JsonPSIBuildRadioComponentInfo
		{
		}

		// Token: 0x02000B83 RID: 2947
		[Serializable]
		public class JsonPSIBuildSpaceProgramInfo
		{
			// Token: 0x04003D46 RID: 15686
			public ItemLoader.JsonPSI.JsonPSIBuildSpaceProgramBuildModuleInfo PSIBuildSpaceProgramBuildModuleInfoThrusters = new ItemLoader.JsonPSI.JsonPSIBuildSpaceProgramBuildModuleInfo();

			// Token: 0x04003D47 RID: 15687
			public ItemLoader.JsonPSI.JsonPSIBuildSpaceProgramBuildModuleInfo PSIBuildSpaceProgramBuildModuleInfoSupplyModule = new ItemLoader.JsonPSI.JsonPSIBuildSpaceProgramBuildModuleInfo();

			// Token: 0x04003D48 RID: 15688
			public ItemLoader.JsonPSI.JsonPSIBuildSpaceProgramBuildModuleInfo PSIBuildSpaceProgramBuildModuleInfoCockpit = new ItemLoader.JsonPSI.JsonPSIBuildSpaceProgramBuildModuleInfo();

			// Token: 0x04003D49 RID: 15689
			public ItemLoader.JsonPSI.JsonPSIBuildSpaceProgramRefuelInfo PSIBuildSpaceProgramRefuelUpInfo = new ItemLoader.JsonPSI.JsonPSIBuildSpaceProgramRefuelInfo();

			// Token: 0x04003D4A RID: 15690
			public ItemLoader.JsonPSI.JsonPSIBuildSpaceProgramTestPrepareInfo PSIBuildSpaceProgramTestPrepareInfo = new ItemLoader.JsonPSI.JsonPSIBuildSpaceProgramTestPrepareInfo();
		}

		// Token: 0x02000B84 RID: 2948
		[Serializable]
		public class JsonPSIBuildSpaceProgramBuildModuleInfo
		{
			// Token: 0x04003D4B RID: 15691
			public string Title;

			// Token: 0x04003D4C RID: 15692
			public string SpriteItem;

			// Token: 0x04003D4D RID: 15693
			public string SpriteJobIconValid;

			// Token: 0x04003D4E RID: 15694
			public string SpriteJobIconInvalid;

			// Token: 0x04003D4F RID: 15695
			public int RelatedTechID = 1;

			// Token: 0x04003D50 RID: 15696
			public List<PSIItemUnit> RequiredItemUnits = new List<PSIItemUnit>();

			// Token: 0x04003D51 RID: 15697
			public List<ItemLoader.JsonPSI.JsonPSIBuildSpaceProgramBuildModulePrefabInfo> PSIBuildSpaceProgramBuildModulePrefabInfos = new List<ItemLoader.JsonPSI.JsonPSIBuildSpaceProgramBuildModulePrefabInfo>();

			// Token: 0x04003D52 RID: 15698
			public int BuildSteps = 10;

			// Token: 0x04003D53 RID: 15699
			public float BuildTimePerStep = 120f;

			// Token: 0x04003D54 RID: 15700
			public int SkillPointsPerStep = 50;
		}

		// Token: 0x02000B85 RID: 2949
		[Serializable]
		public class JsonPSIBuildSpaceProgramBuildModulePrefabInfo
		{
			// Token: 0x04003D55 RID: 15701
			public string Prefab;

			// Token: 0x04003D56 RID: 15702
			public int RequiredBuildSteps;
		}

		// Token: 0x02000B86 RID: 2950
		[Serializable]
		public class JsonPSIBuildSpaceProgramRefuelInfo
		{
			// Token: 0x04003D57 RID: 15703
			public string SpriteJobIconValidThrusters;

			// Token: 0x04003D58 RID: 15704
			public string SpriteJobIconInvalidThrusters;

			// Token: 0x04003D59 RID: 15705
			public string SpriteJobIconValidSupplies;

			// Token: 0x04003D5A RID: 15706
			public string SpriteJobIconInvalidSupplies;

			// Token: 0x04003D5B RID: 15707
			public List<PSIItemUnit> RequiredItemUnitsThrusters = new List<PSIItemUnit>();

			// Token: 0x04003D5C RID: 15708
			public List<PSIItemUnit> RequiredItemUnitsSupplies = new List<PSIItemUnit>();
		}

		// Token: 0x02000B87 RID: 2951
		[Serializable]
		public class JsonPSIBuildSpaceProgramTestPrepareInfo
		{
			// Token: 0x04003D5D RID: 15709
			public int RelatedBuildComponentID = 1;

			// Token: 0x04003D5E RID: 15710
			public int RelatedTechID = 1;
		}

		// Token: 0x02000B88 RID: 2952
		[Serializable]
		public class JsonPSIBuildBedInfo
		{
			/// <summary>
			/// This turns one configured bed type into its runtime form. It is called once for each
			/// entry in PSIBedTypeInfos.
			/// </summary>
			public static PSIBuildBedInfo.PSIBedTypeInfo Convert(ItemLoader.JsonPSI.JsonPSIBuildBedInfo.JsonPSIBedTypeInfo jsonBedType)
			{
				// BedType arrives as a string key and is resolved here through BuildComponentBed.
				// The texture is loaded now. TextureTypeBurned stays a raw string and is not
				// loaded in this step.
				return new PSIBuildBedInfo.PSIBedTypeInfo
				{
					BedType = BuildComponentBed.GetBedTypeSectionByKey(jsonBedType.BedType),
					TextureBedType = ItemLoader.LoadTexture2D(jsonBedType.TextureBedType, false),
					TextureTypeBurned = jsonBedType.TextureTypeBurned
				};
			}

			// Token: 0x04003D5F RID: 15711
			public float HealingFactor;

			// Token: 0x04003D60 RID: 15712
			public int ComfortLevel;

			// Token: 0x04003D61 RID: 15713
			public List<ItemLoader.JsonPSI.JsonPSIBuildBedInfo.JsonPSIBedTypeInfo> PSIBedTypeInfos = new List<ItemLoader.JsonPSI.JsonPSIBuildBedInfo.JsonPSIBedTypeInfo>();

			// Token: 0x0200069D RID: 1693
			[Serializable]
			public class JsonPSIBedTypeInfo
			{
				// Token: 0x04003D62 RID: 15714
				public string BedType;

				// Token: 0x04003D63 RID: 15715
				public string TextureBedType;

				// Token: 0x04003D64 RID: 15716
				public string TextureTypeBurned;
			}
		}

		// Token: 0x02000B89 RID: 2953
		[Serializable]
		public partial class JsonPSIAudioInfo
		{
			public Vector2 Range;
			// Token: 0x06004A6A RID: 19050 RVA: 0x0026EC32 File Offset: 0x0026D032
			public JsonPSIAudioInfo()
			{
				// The clip list starts empty rather than null, so an audio entry with no clips can
				// be iterated safely. Such an entry simply has nothing to play.
				this.AudioClips = new List<string>();
				// Full volume is the default.
				this.Volume = 1f;
				// Range defaults to (5, 30): x is the near distance and y the far one. A
				// configuration that supplies only part of the vector may still leave the other
				// component in place, depending on the deserializer.
				this.Range = new Vector2(5f, 30f);
				// Speed reaction is on by default. IsGlobal and IsLoop are left at false.
				this.IsReactingToSpeed = true;
				// AMG defaults to the literal string "null", not a null reference. Code that
				// checks for "no group" must compare against this text.
				this.AMG = "null";
			}

			// Token: 0x04003D65 RID: 15717
			public List<string> AudioClips;

			// Token: 0x04003D66 RID: 15718
			public float Volume;

			// Token: 0x04003D67 RID: 15719
			public bool IsReactingToSpeed;

			// Token: 0x04003D68 RID: 15720
			public bool IsGlobal;

			// Token: 0x04003D69 RID: 15721
			public bool IsLoop;

			// Token: 0x04003D6A RID: 15722
			public string AMG;
		}

		// Token: 0x02000B8A RID: 2954
		[Serializable]
		public class JsonPSIBuildDoorInfo
		{
		}

		// Token: 0x02000B8B RID: 2955
		[Serializable]
		public class JsonPSIBuildWindowInfo
		{
		}

		// Token: 0x02000B8C RID: 2956
		[Serializable]
		public class JsonPSIBuildScienceInfo
		{
			// Token: 0x04003D6B RID: 15723
			public int ScienceTypeID;
		}

		// Token: 0x02000B8D RID: 2957
		[Serializable]
		public class JsonPSIBuildCraftInfo
		{
			// Token: 0x04003D6C RID: 15724
			public bool IsOnlySpoilingCreatureAllowed;

			// Token: 0x04003D6D RID: 15725
			public int SpawnItemSlotIndexOffSet;

			// Token: 0x04003D6E RID: 15726
			public float CraftSpeedAdd;

			// Token: 0x04003D6F RID: 15727
			public float CookingSpeedAdd;

			// Token: 0x04003D70 RID: 15728
			public int MaxUpgradeLevel;

			// Token: 0x04003D71 RID: 15729
			public List<int> ItemIdsToCraft = new List<int>();

			// Token: 0x04003D72 RID: 15730
			public List<int> ItemIdsToUpgrade = new List<int>();

			// Token: 0x04003D73 RID: 15731
			public List<int> ItemIdsToDismantle = new List<int>();
		}

		// Token: 0x02000B8E RID: 2958
		[Serializable]
		public class JsonPSIBuildResourceBurnInfo
		{
			// Token: 0x04003D74 RID: 15732
			public int Level = 1;
		}

		// Token: 0x02000B8F RID: 2959
		[Serializable]
		public class JsonPSIBuildComponentFence
		{
			// Token: 0x04003D75 RID: 15733
			public bool IsUsingMesh2;

			// Token: 0x04003D76 RID: 15734
			public string MeshKey;

			// Token: 0x04003D77 RID: 15735
			public string MeshKey2;

			// Token: 0x04003D78 RID: 15736
			public string MeshKeyBM;

			// Token: 0x04003D79 RID: 15737
			public int MaxFencesPerChunk = 1024;
		}

		// Token: 0x02000B90 RID: 2960
		[Serializable]
		public class JsonPSIBuildComponentBattlement
		{
			// Token: 0x04003D7A RID: 15738
			public bool IsUsingMesh2;

			// Token: 0x04003D7B RID: 15739
			public string MeshKey;

			// Token: 0x04003D7C RID: 15740
			public string MeshKey2;

			// Token: 0x04003D7D RID: 15741
			public string MeshKeyBM;

			// Token: 0x04003D7E RID: 15742
			public int MaxBattlementsPerChunk = 1024;
		}

		// Token: 0x02000B91 RID: 2961
		[Serializable]
		public class JsonPSIBuildComponentCoverInfo
		{
			// Token: 0x04003D7F RID: 15743
			public float DefenceValueRange = 75f;

			// Token: 0x04003D80 RID: 15744
			public float DamageReduction = 50f;

			// Token: 0x04003D81 RID: 15745
			public float MinDistBorder = 1.8f;

			// Token: 0x04003D82 RID: 15746
			public float MaxDistBorder = 3.8f;

			// Token: 0x04003D83 RID: 15747
			public float MinBlockProbability = 0.1f;

			// Token: 0x04003D84 RID: 15748
			public float MaxBlockProbability = 0.5f;
		}

		// Token: 0x02000B92 RID: 2962
		[Serializable]
		public class JsonPSIBuildModules
		{
			// Token: 0x04003D85 RID: 15749
			public ItemLoader.JsonPSI.JsonPSIMBuildPowerGeneratorInfo JsonPSIMBuildPowerGeneratorInfo;

			// Token: 0x04003D86 RID: 15750
			public ItemLoader.JsonPSI.JsonPSIMBuildPowerBatteryInfo JsonPSIMBuildPowerBatteryInfo;

			// Token: 0x04003D87 RID: 15751
			public ItemLoader.JsonPSI.JsonPSIMBuildPowerConsumerInfo JsonPSIMBuildPowerConsumerInfo;

			// Token: 0x04003D88 RID: 15752
			public bool IsOverLoadBlocked;

			// Token: 0x04003D89 RID: 15753
			public bool IsSwitchStatePossible;

			// Token: 0x04003D8A RID: 15754
			public bool IsCreateUIIconPanel;

			// Token: 0x04003D8B RID: 15755
			public bool IsForbidAllowed;

			// Token: 0x04003D8C RID: 15756
			public bool IsTurnOnOffOnBuildAccessPointsAllowed;

			// Token: 0x04003D8D RID: 15757
			public List<ItemLoader.JsonPSI.JsonPSIBuildFuelInfo> JsonPSIBuildFuelInfos = new List<ItemLoader.JsonPSI.JsonPSIBuildFuelInfo>();

			// Token: 0x04003D8E RID: 15758
			public List<ItemLoader.JsonPSI.JsonPSIProduceInfo> JsonPSIProduceInfos = new List<ItemLoader.JsonPSI.JsonPSIProduceInfo>();
		}

		// Token: 0x0200069E RID: 1694
		[Serializable]
		public class JsonPSIBuildFuelInfo
		{
			// Token: 0x04003D8F RID: 15759
			public int ItemID;

			// Token: 0x04003D90 RID: 15760
			public int MaxCount;

			// Token: 0x04003D91 RID: 15761
			public float FullConsumeTime;

			// Token: 0x04003D92 RID: 15762
			public string Type;

			// Token: 0x04003D93 RID: 15763
			public int RefillCountInit = -1;
		}

		// Token: 0x0200069F RID: 1695
		[Serializable]
		public class JsonPSIProduceInfo
		{
			// Token: 0x04003D94 RID: 15764
			public int ItemID;

			// Token: 0x04003D95 RID: 15765
			public int MaxCount;

			// Token: 0x04003D96 RID: 15766
			public float ProduceTime;

			// Token: 0x04003D97 RID: 15767
			public float LootTime;

			// Token: 0x04003D98 RID: 15768
			public string Type;

			// Token: 0x04003D99 RID: 15769
			public float ThresholdTriggerLootFactor;
		}

		// Token: 0x02000B93 RID: 2963
		[Serializable]
		public class JsonPSIMBuildPowerGeneratorInfo
		{
			// Token: 0x04003D9A RID: 15770
			public string Type;

			// Token: 0x04003D9B RID: 15771
			public float ProducingUnits;

			// Token: 0x04003D9C RID: 15772
			public bool IsPowerOnOffBlocked;
		}

		// Token: 0x02000B94 RID: 2964
		[Serializable]
		public class JsonPSIMBuildPowerBatteryInfo
		{
			// Token: 0x04003D9D RID: 15773
			public float MaxUnits;
		}

		// Token: 0x02000B95 RID: 2965
		[Serializable]
		public class JsonPSIMBuildPowerConsumerInfo
		{
			// Token: 0x04003D9E RID: 15774
			public float RequiredUnits;

			// Token: 0x04003D9F RID: 15775
			public bool IsPowerOnOffBlocked;
		}

		// Token: 0x02000B96 RID: 2966
		[Serializable]
		public class JsonPSIMBuildJobPreferInfo
		{
			// Token: 0x04003DA0 RID: 15776
			public int JobPreferCooking = 100;

			// Token: 0x04003DA1 RID: 15777
			public int JobPreferCrafting = 100;
		}

		// Token: 0x02000B97 RID: 2967
		[Serializable]
		public class JsonPSIFireBurnInfo
		{
			// Token: 0x04003DA2 RID: 15778
			public float BurnValue;

			// Token: 0x04003DA3 RID: 15779
			public float BlockFireSpreadProbability = 1f;
		}

		// Token: 0x02000B98 RID: 2968
		[Serializable]
		public class JsonPSIBCMBurnInfo
		{
			// Token: 0x04003DA4 RID: 15780
			public string MaterialBurned;

			// Token: 0x04003DA5 RID: 15781
			public string MaterialBurned2;

			// Token: 0x04003DA6 RID: 15782
			public string TexKey = "null";

			// Token: 0x04003DA7 RID: 15783
			public string TexKey2 = "null";

			// Token: 0x04003DA8 RID: 15784
			public float MaxFireDamageFactor;

			// Token: 0x04003DA9 RID: 15785
			public float BurnEffectFactor;

			// Token: 0x04003DAA RID: 15786
			public bool IsSetGroundOnFire;

			// Token: 0x04003DAB RID: 15787
			public float CleaningTime = 5f;

			// Token: 0x04003DAC RID: 15788
			public List<ItemLoader.JsonPSI.JsonPSIBuildDamageEffectInfo> PSIBCEffectTypeInfos = new List<ItemLoader.JsonPSI.JsonPSIBuildDamageEffectInfo>();
		}

		// Token: 0x02000B99 RID: 2969
		[Serializable]
		public partial class JsonPSITerrainPlant
		{
			public Vector3 MeshMultiplier;
			// Token: 0x06004A6B RID: 19051 RVA: 0x0026EC6C File Offset: 0x0026D06C
			public JsonPSITerrainPlant()
			{
				// These preparation, growth, harvest and fertilized durations are defaults that
				// any configured value replaces. With the defaults, TimeFertilized (1320) is 120
				// less than TimeGrow (1440).
				this.TimePrepare = 10f;
				this.TimeGrow = 1440f;
				this.TimeHarvest = 10f;
				this.TimeFertilized = 1320f;
				// The skill awarded for preparing (60) is lower than the skill awarded for
				// harvesting (100) unless the configuration says otherwise.
				this.SkillValuePrepare = 60;
				this.SkillValueHarvest = 100;
				// Random rotation and free growth both default to true. IsSeedable and IsBurned
				// default to false.
				this.IsRandomRotation = true;
				this.IsFreeGrowing = true;
				// All three lists start empty so that a plant without yield, meshes or objects can
				// still be read without null checks. PreparedMeshIndex defaults to 0 and indexes
				// into the mesh list, so that list needs at least one entry when the index is
				// used.
				this.PSIItemUnits = new List<SaveItemUnitResource>();
				this.JsonPSITerrainPlantMeshes = new List<ItemLoader.JsonPSI.JsonPSITerrainPlantMeshes>();
				this.JsonPSITerrainPlantObjects = new List<ItemLoader.JsonPSI.JsonPSITerrainPlantObject>();
				// The mesh multiplier defaults to a uniform 1.2 on every axis.
				this.MeshMultiplier = new Vector3(1.2f, 1.2f, 1.2f);
			}

			// Token: 0x04003DAD RID: 15789
			public bool IsSeedable;

			// Token: 0x04003DAE RID: 15790
			public float TimePrepare;

			// Token: 0x04003DAF RID: 15791
			public float TimeGrow;

			// Token: 0x04003DB0 RID: 15792
			public float TimeHarvest;

			// Token: 0x04003DB1 RID: 15793
			public float TimeFertilized;

			// Token: 0x04003DB2 RID: 15794
			public int SkillValuePrepare;

			// Token: 0x04003DB3 RID: 15795
			public int SkillValueHarvest;

			// Token: 0x04003DB4 RID: 15796
			public int PreparedMeshIndex;

			// Token: 0x04003DB5 RID: 15797
			public bool IsRandomRotation;

			// Token: 0x04003DB6 RID: 15798
			public bool IsFreeGrowing;

			// Token: 0x04003DB7 RID: 15799
			public bool IsBurned;

			// Token: 0x04003DB8 RID: 15800
			public List<SaveItemUnitResource> PSIItemUnits;

			// Token: 0x04003DB9 RID: 15801
			public List<ItemLoader.JsonPSI.JsonPSITerrainPlantMeshes> JsonPSITerrainPlantMeshes;

			// Token: 0x04003DBA RID: 15802
			public List<ItemLoader.JsonPSI.JsonPSITerrainPlantObject> JsonPSITerrainPlantObjects;

			// Token: 0x04003DBB RID: 15803
			public string Material;
		}

		// Token: 0x02000BA0 RID: 2976
		[Serializable]
		public class JsonPSITerrainPlantObject
		{
			// Token: 0x04003DC0 RID: 15808
			public List<ItemLoader.JsonPSI.JsonPSITerrainPlantObjectObjectGrowStage> JsonPSITerrainPlantObjectGrowStages = new List<ItemLoader.JsonPSI.JsonPSITerrainPlantObjectObjectGrowStage>();
		}

		// Token: 0x02000BA1 RID: 2977
		[Serializable]
		public class JsonPSITerrainPlantObjectObjectGrowStage
		{
			// Token: 0x04003DC1 RID: 15809
			public int MeshIndex;
		}

		// Token: 0x02000C2A RID: 3114
		[Serializable]
		public class JsonPSITerrainPlantMeshes
		{
			// Token: 0x04003E16 RID: 15894
			public string Mesh;
		}

		// Token: 0x02000BA2 RID: 2978
		[Serializable]
		public class JsonPSITerrainRock
		{
			// Token: 0x04003DC2 RID: 15810
			public string MatRock;

			// Token: 0x04003DC3 RID: 15811
			public List<string> Meshes = new List<string>();

			// Token: 0x04003DC4 RID: 15812
			public List<SaveItemUnitResource> PSIItemUnits = new List<SaveItemUnitResource>();

			// Token: 0x04003DC5 RID: 15813
			public float MineTime = 50f;

			// Token: 0x04003DC6 RID: 15814
			public int SkillValueMine = 100;

			// Token: 0x04003DC7 RID: 15815
			public string TitleBurned;

			// Token: 0x04003DC8 RID: 15816
			public string DescBurned;

			// Token: 0x04003DC9 RID: 15817
			public string SpriteBurned;
		}

		// Token: 0x02000BA3 RID: 2979
		[Serializable]
		public class JsonPSITerrainTree
		{
			// Token: 0x04003DCA RID: 15818
			public string Type;

			// Token: 0x04003DCB RID: 15819
			public string Material;

			// Token: 0x04003DCC RID: 15820
			public int ItemIDBurned;

			// Token: 0x04003DCD RID: 15821
			public List<ItemLoader.JsonPSI.JsonPSITerrainTreeMeshes> JsonPSITerrainTreeMeshes = new List<ItemLoader.JsonPSI.JsonPSITerrainTreeMeshes>();

			// Token: 0x04003DCE RID: 15822
			public List<ItemLoader.JsonPSI.JsonPSITerrainTreeObject> JsonPSITerrainTreeObjects = new List<ItemLoader.JsonPSI.JsonPSITerrainTreeObject>();
		}

		// Token: 0x02000BA4 RID: 2980
		[Serializable]
		public class JsonPSITerrainTreeObject
		{
			// Token: 0x04003DCF RID: 15823
			public float GrowTime = 5000f;

			// Token: 0x04003DD0 RID: 15824
			public List<ItemLoader.JsonPSI.JsonPSITerrainTreeObjectObjectGrowStage> JsonPSITerrainTreeObjectObjectGrowStages = new List<ItemLoader.JsonPSI.JsonPSITerrainTreeObjectObjectGrowStage>();
		}

		// Token: 0x02000BA5 RID: 2981
		[Serializable]
		public partial class JsonPSITerrainTreeObjectObjectGrowStage
		{
			public Vector3 AimPosition;
			public Vector3 LightningStrikePosition;
			// Token: 0x06004A6C RID: 19052 RVA: 0x0026ED1E File Offset: 0x0026D11E
			public JsonPSITerrainTreeObjectObjectGrowStage()
			{
				// The yield list starts empty, so a grow stage with no items is valid and yields
				// nothing. CutTime stays 0 unless configured.
				this.PSIItemUnits = new List<SaveItemUnitResource>();
				// Cutting defaults to 100 skill points.
				this.SkillValueCut = 100;
				// This offset starts 1.2 units above the stage's origin on y, with no x or z
				// offset.
				this.LightningStrikePosition = new Vector3(0f, 1.2f, 0f);
				// The fire scale defaults to 1, meaning no scaling.
				this.POFireScale = 1f;
			}

			// Token: 0x04003DD1 RID: 15825
			public int MeshIndex;

			// Token: 0x04003DD2 RID: 15826
			public List<SaveItemUnitResource> PSIItemUnits;

			// Token: 0x04003DD3 RID: 15827
			public float CutTime;

			// Token: 0x04003DD4 RID: 15828
			public int SkillValueCut;

			// Token: 0x04003DD5 RID: 15829
			public float POFireScale;
		}

		// Token: 0x02000BA6 RID: 2982
		[Serializable]
		public class JsonPSITerrainTreeMeshes
		{
			// Token: 0x04003DD6 RID: 15830
			public string Mesh;

			// Token: 0x04003DD7 RID: 15831
			public string MeshCTrunk;

			// Token: 0x04003DD8 RID: 15832
			public string MeshCLeafs;

			// Token: 0x04003DD9 RID: 15833
			public string MeshTrunkCut;
		}

		// Token: 0x02000BA7 RID: 2983
		[Serializable]
		public class JsonPSICreatureGenralInfo
		{
			// Token: 0x04003DDA RID: 15834
			public string PrefabCreature;
		}

		// Token: 0x02000BA8 RID: 2984
		[Serializable]
		public class JsonPSICreatureSpawnInfo
		{
			// Token: 0x04003DDB RID: 15835
			public float ProbabilityGenderMale = 1f;

			// Token: 0x04003DDC RID: 15836
			public float ProbabilityGenderFemale = 1f;

			// Token: 0x04003DDD RID: 15837
			public string SpecialNames = "default";

			// Token: 0x04003DDE RID: 15838
			public List<ItemLoader.JsonPSI.JsonPSICreatureAgeSpanProbability> PSICreatureAgeSpanProbabilitys = new List<ItemLoader.JsonPSI.JsonPSICreatureAgeSpanProbability>();
		}

		// Token: 0x020006FE RID: 1790
		[Serializable]
		public partial class JsonPSICreatureAgeSpanProbability
		{
			public Vector2 AgeSpan;
			// Token: 0x06004A6D RID: 19053 RVA: 0x0026ED53 File Offset: 0x0026D153
			public JsonPSICreatureAgeSpanProbability()
			{
				// Entries default to probability 1, so entries that omit it all carry equal
				// weight.
				this.Probability = 1f;
				// The age span is (min, max) and defaults to (1, 2).
				this.AgeSpan = new Vector2(1f, 2f);
			}

			// Token: 0x04003DDF RID: 15839
			public float Probability;
		}

		// Token: 0x02000BA9 RID: 2985
		[Serializable]
		public class JsonPSICreatureGroupInfo
		{
			// Token: 0x04003DE0 RID: 15840
			public float EquipmentPointsSpawn = 10f;

			// Token: 0x04003DE1 RID: 15841
			public float SpawnValue = 1f;
		}

		// Token: 0x02000BAA RID: 2986
		[Serializable]
		public class JsonPSICreatureLookInfo
		{
			// Token: 0x06004A6E RID: 19054 RVA: 0x0026ED84 File Offset: 0x0026D184
			public JsonPSICreatureLookInfo()
			{
				// DecomposeValue starts at 0.65. It is a fraction-style threshold next to the
				// normal and decompose materials and textures; the shown code only supplies the
				// default.
				this.DecomposeValue = 0.65f;
				this.ColorsCount = 1;
				this.AnimalColorSetIndexer = "default";
				// The key list starts with the single entry "default", matching
				// AnimalColorSetIndexer. A creature with no color configuration therefore still
				// resolves exactly one color set, which fits ColorsCount = 1.
				List<string> list = new List<string>();
				list.Add("default");
				// A key list given in the configuration replaces this list rather than adding to
				// it. A custom list that leaves out "default" drops that entry.
				this.AnimalColorSetKeys = list;
			}

			// Token: 0x04003DE2 RID: 15842
			public string SpriteInfoMenuNormal;

			// Token: 0x04003DE3 RID: 15843
			public string SpriteInfoMenuAngry;

			// Token: 0x04003DE4 RID: 15844
			public string SpriteInfoMenuSleep;

			// Token: 0x04003DE5 RID: 15845
			public string SpriteInfoMenuDead;

			// Token: 0x04003DE6 RID: 15846
			public string SpriteInfoMenuHurt;

			// Token: 0x04003DE7 RID: 15847
			public string SpriteInfoMenuHappy;

			// Token: 0x04003DE8 RID: 15848
			public string MaterialNormal;

			// Token: 0x04003DE9 RID: 15849
			public string MaterialDecompose;

			// Token: 0x04003DEA RID: 15850
			public string TextureNormal;

			// Token: 0x04003DEB RID: 15851
			public string TextureDecompose;

			// Token: 0x04003DEC RID: 15852
			public string AnimalFaceSet;

			// Token: 0x04003DED RID: 15853
			public float DecomposeValue;

			// Token: 0x04003DEE RID: 15854
			public bool IsUseFaceSprites;

			// Token: 0x04003DEF RID: 15855
			public bool IsUseMaskSprites;

			// Token: 0x04003DF0 RID: 15856
			public int ColorsCount;

			// Token: 0x04003DF1 RID: 15857
			public string AnimalColorSetIndexer;

			// Token: 0x04003DF2 RID: 15858
			public List<string> AnimalColorSetKeys;

			// Token: 0x04003DF3 RID: 15859
			public string SpriteColorMask0;

			// Token: 0x04003DF4 RID: 15860
			public string SpriteColorMask1;

			// Token: 0x04003DF5 RID: 15861
			public string SpriteMenuChoose;
		}

		// Token: 0x02000BAB RID: 2987
		[Serializable]
		public class JsonPSICreatureLockInfo
		{
			// Token: 0x04003DF6 RID: 15862
			public List<int> ItemIDsLocked = new List<int>();
		}

		// Token: 0x02000BAC RID: 2988
		[Serializable]
		public class JsonPSICreatureMoveInfo
		{
			// Token: 0x04003DF7 RID: 15863
			public float MoveSpeed;
		}

		// Token: 0x02000BAD RID: 2989
		[Serializable]
		public class JsonPSICreatureStatusInfo
		{
			public Vector3 PositionHealthPanel;
			// Token: 0x04003DF8 RID: 15864
			public float MaxAge = 100f;

			// Token: 0x04003DF9 RID: 15865
			public float MaxHealth;

			// Token: 0x04003DFA RID: 15866
			public float BuryTime = 25f;

			// Token: 0x04003DFB RID: 15867
			public float MedicateTime;

			// Token: 0x04003DFC RID: 15868
			public int SkillValueKill;

			// Token: 0x04003DFD RID: 15869
			public float RadiationResistance;

			// Token: 0x04003DFE RID: 15870
			public List<ItemLoader.JsonPSI.JsonPSICreatureBodyPartInfo> PJsonPSICreatureBodyPartInfos = new List<ItemLoader.JsonPSI.JsonPSICreatureBodyPartInfo>();

			// Token: 0x04003DFF RID: 15871
			public float SkillValueMeleeHitMultiplier = 1f;

			// Token: 0x04003E00 RID: 15872
			public float SkillValueRangeHitMultiplier = 1f;

			// Token: 0x04003E01 RID: 15873
			public List<byte> Schedules = new List<byte>();

			// Token: 0x04003E02 RID: 15874
			public float RadiationHealingTimeMultiplier = 1f;

			// Token: 0x04003E03 RID: 15875
			public float ImmobilizedHurtFactor = 0.3f;

			// Token: 0x04003E04 RID: 15876
			public List<int> SEsImmune = new List<int>();

			// Token: 0x04003E05 RID: 15877
			public string MaterialWhenBodyBlock = "tmaterial_blood";
		}

		// Token: 0x02000BAE RID: 2990
		[Serializable]
		public class JsonPSICreatureFireInfo
		{
			// Token: 0x04003E06 RID: 15878
			public float BurnTime = 15f;

			// Token: 0x04003E07 RID: 15879
			public float IngniteLimit = 15f;

			// Token: 0x04003E08 RID: 15880
			public float FireDamageSEBurn = 5f;
		}

		// Token: 0x02000BAF RID: 2991
		[Serializable]
		public partial class JsonPSITerrainTreeFireInfo
		{
			public Vector2 BurnTime;
			// Token: 0x06004A6F RID: 19055 RVA: 0x0026EE11 File Offset: 0x0026D211
			public JsonPSITerrainTreeFireInfo()
			{
				// Burn time is a (min, max) range, here 35 to 40.
				this.BurnTime = new Vector2(35f, 40f);
				// The ignite limit matches the creature default of 15. The plant default is 5.
				this.IngniteLimit = 15f;
			}

			// Token: 0x04003E09 RID: 15881
			public float IngniteLimit;
		}

		// Token: 0x02000BB0 RID: 2992
		[Serializable]
		public partial class JsonPSITerrainTreeBurnInfo
		{
			public Vector2 ToBurnedOffset;
			public Vector2 ToBurnedTime;
			public Vector2 ToDissolveTime;
			// Token: 0x06004A70 RID: 19056 RVA: 0x0026EE2E File Offset: 0x0026D22E
			public JsonPSITerrainTreeBurnInfo()
			{
				// Scale 1 keeps the burned version the same size as the main tree.
				this.ScaleToMain = 1f;
				// This fire effect key is used for every tree that does not set its own, whatever
				// the tree's Type.
				this.POFireKey = "fire_pinetree_0_2";
				// Both the offset and the time values are (min, max) ranges. With these defaults,
				// burning and dissolving each take 2.75 to 3.5. IsUseDissolve defaults to false,
				// so ToDissolveTime applies only when dissolve is enabled.
				this.ToBurnedOffset = new Vector2(1f, 3f);
				this.ToBurnedTime = new Vector2(2.75f, 3.5f);
				this.ToDissolveTime = new Vector2(2.75f, 3.5f);
				// The list starts empty so that trees with no extra fire points can be iterated
				// without a null check.
				this.JsonPOFireSingleInfos = new List<ItemLoader.JsonPSI.JsonPOFireSingleInfo>();
			}

			// Token: 0x04003E0A RID: 15882
			public int ItemIDBurned;

			// Token: 0x04003E0B RID: 15883
			public float ScaleToMain;

			// Token: 0x04003E0C RID: 15884
			public bool IsUseDissolve;

			// Token: 0x04003E0D RID: 15885
			public string POFireKey;

			// Token: 0x04003E0E RID: 15886
			public List<ItemLoader.JsonPSI.JsonPOFireSingleInfo> JsonPOFireSingleInfos;
		}

		// Token: 0x02000BB1 RID: 2993
		[Serializable]
		public class JsonPOFireSingleInfo
		{
		}

		// Token: 0x02000BB2 RID: 2994
		[Serializable]
		public class JsonPSITerrainPlantFireInfo
		{
			// Token: 0x04003E0F RID: 15887
			public float IngniteLimit = 5f;
		}

		// Token: 0x02000BB3 RID: 2995
		[Serializable]
		public class JsonPSITerrainPlantStatusInfo
		{
			// Token: 0x04003E10 RID: 15888
			public float MaxHealth = 50f;

			// Token: 0x04003E11 RID: 15889
			public float RecoverTime = 600f;
		}

		// Token: 0x02000BB4 RID: 2996
		[Serializable]
		public class JsonPSICreatureBodyPartInfo
		{
			// Token: 0x04003E12 RID: 15890
			public string Title;

			// Token: 0x04003E13 RID: 15891
			public float Probability;

			// Token: 0x04003E14 RID: 15892
			public float DamageMultiplier;

			// Token: 0x04003E15 RID: 15893
			public float BleedingSpeedMultiplier;

			// Token: 0x04003E17 RID: 15895
			public float BleedingTimeMultiplier;

			// Token: 0x04003E18 RID: 15896
			public float RevoverTimeMultiplier;

			// Token: 0x04003E19 RID: 15897
			public bool IsCritial;

			// Token: 0x04003E1A RID: 15898
			public float CriticalDifficultyMultiplier;

			// Token: 0x04003E1B RID: 15899
			public bool IsBCReactMelee;
		}

		// Token: 0x02000BB5 RID: 2997
		[Serializable]
		public class JsonPSICreatureCombatInfo
		{
			// Token: 0x04003E1C RID: 15900
			public ItemLoader.JsonPSI.JsonPSICreatureAIHitInfo JsonPSICreatureAIHitInfo = new ItemLoader.JsonPSI.JsonPSICreatureAIHitInfo();

			// Token: 0x04003E1D RID: 15901
			public ItemLoader.JsonPSI.JsonPSICombatInfoDefence JsonPSICombatInfoDefence = new ItemLoader.JsonPSI.JsonPSICombatInfoDefence();

			// Token: 0x04003E1E RID: 15902
			public ItemLoader.JsonPSI.JsonPSICombatInfoMelee JsonPSICombatInfoMelee = new ItemLoader.JsonPSI.JsonPSICombatInfoMelee();

			// Token: 0x04003E1F RID: 15903
			public ItemLoader.JsonPSI.JsonPSICombatInfoRange JsonPSICombatInfoRange = new ItemLoader.JsonPSI.JsonPSICombatInfoRange();

			// Token: 0x04003E20 RID: 15904
			public ItemLoader.JsonPSI.JsonPSIWeaponGunInfo JsonPSIWeaponGunInfo = new ItemLoader.JsonPSI.JsonPSIWeaponGunInfo();

			// Token: 0x04003E21 RID: 15905
			public ItemLoader.JsonPSI.JsonPSIRocket JsonPSIRocket = new ItemLoader.JsonPSI.JsonPSIRocket();

			// Token: 0x04003E22 RID: 15906
			public ItemLoader.JsonPSI.JsonPSIWeaponRPGInfo JsonPSIWeaponRPGInfo = new ItemLoader.JsonPSI.JsonPSIWeaponRPGInfo();

			// Token: 0x04003E23 RID: 15907
			public ItemLoader.JsonPSI.JsonPSIExplosion JsonPSIExplosion = new ItemLoader.JsonPSI.JsonPSIExplosion();

			// Token: 0x04003E24 RID: 15908
			public ItemLoader.JsonPSI.JsonPSIExplosion JsonPSIExplosionOnDeath = new ItemLoader.JsonPSI.JsonPSIExplosion();

			// Token: 0x04003E25 RID: 15909
			public bool IsRangeAttackValid;

			// Token: 0x04003E26 RID: 15910
			public bool IsRangeRocketAttackValid;

			// Token: 0x04003E27 RID: 15911
			public bool IsMeleeCombatStatic;

			// Token: 0x04003E28 RID: 15912
			public float ViewRangeDefault;

			// Token: 0x04003E29 RID: 15913
			public float ViewRangeSleep;

			// Token: 0x04003E2A RID: 15914
			public float ViewRangePetNonCombat = 6f;

			// Token: 0x04003E2B RID: 15915
			public bool IsExplosionOnDeath;

			// Token: 0x04003E2C RID: 15916
			public float ExplosionOnDeathOffsetTime = 4f;

			// Token: 0x04003E2D RID: 15917
			public float ExplosionOnDeathChance = 1f;

			// Token: 0x04003E2E RID: 15918
			public float ExplosionOnDeathBodyMassMin = 0.5f;

			// Token: 0x04003E2F RID: 15919
			public bool IsDefendOnEnemiesInNear;
		}

		// Token: 0x02000701 RID: 1793
		[Serializable]
		public class JsonPSICreatureAIHitInfo
		{
			// Token: 0x04003E30 RID: 15920
			public float ChanceHCDefaultAttackBackSingle;

			// Token: 0x04003E31 RID: 15921
			public float ChanceHCDefaultAttackBackGroup;
		}

		// Token: 0x02000BB6 RID: 2998
		[Serializable]
		public partial class JsonPSIAnimalFoodInfo
		{
			public Vector2 TimeRangeNextAnimalFeed;
			// Token: 0x06004A71 RID: 19057 RVA: 0x0026EE80 File Offset: 0x0026D280
			public JsonPSIAnimalFoodInfo()
			{
				// These defaults are set in the constructor rather than as field initializers. A
				// field missing from the configuration keeps them, but a field present in the file
				// replaces them outright, including a zero. ConsumeValueGround and
				// ConsumeValueFeeder both start at 2400, so ground feeding and feeder feeding give
				// the same value per meal unless one is overridden.
				this.ConsumeTimeGround = 10f;
				this.ConsumeValueGround = 2400f;
				this.ConsumeTimeFeeder = 15f;
				this.ConsumeValueFeeder = 2400f;
				this.ConsumeUnitsFeeder = 1;
				// The default feed is a fixed item ID. A creature whose entry omits
				// ItemIDAnimalFeed is tied to that item, so renumbering the item list changes what
				// every such creature eats.
				this.ItemIDAnimalFeed = 1295;
				// The range is given as (min, max). With the defaults, the next feeding comes 1320
				// to 1560 time units later, a spread of 240. Keep x at or below y so the range
				// does not invert.
				this.TimeRangeNextAnimalFeed = new Vector2(1320f, 1560f);
				// This starts as an empty list so that callers can iterate it without a null
				// check. An empty list means no predator targets are configured.
				this.PredatorTargetIDs = new List<int>();
			}

			// Token: 0x04003E32 RID: 15922
			public float ConsumeTimeGround;

			// Token: 0x04003E33 RID: 15923
			public float ConsumeValueGround;

			// Token: 0x04003E34 RID: 15924
			public float ConsumeTimeFeeder;

			// Token: 0x04003E35 RID: 15925
			public float ConsumeValueFeeder;

			// Token: 0x04003E36 RID: 15926
			public int ConsumeUnitsFeeder;

			// Token: 0x04003E37 RID: 15927
			public int ItemIDAnimalFeed;

			// Token: 0x04003E38 RID: 15928
			public List<int> PredatorTargetIDs;
		}

		// Token: 0x02000BB7 RID: 2999
		[Serializable]
		public partial class JsonPSIAnimalAnimationInfo
		{
			// Token: 0x04003E39 RID: 15929
			public bool IsUseItemLayerIndices;

			// Token: 0x04003E3A RID: 15930
			public int IndexSleep;

			// Token: 0x04003E3B RID: 15931
			public int IndexWounded;

			// Token: 0x04003E3C RID: 15932
			public int IndexDead;

			// Token: 0x04003E3D RID: 15933
			public int IndexHatch;

			// Token: 0x04003E3E RID: 15934
			public int IndexFromUnderGround;

			// Token: 0x04003E3F RID: 15935
			public int IndexToUnderGround;

			// Token: 0x04003E40 RID: 15936
			public int IndexEatGrass;

			// Token: 0x04003E41 RID: 15937
			public int IndexCage0;

			// Token: 0x04003E42 RID: 15938
			public int IndexPet0;

			// Token: 0x04003E43 RID: 15939
			public int IndexDeadExplode;
		}
	}
}
