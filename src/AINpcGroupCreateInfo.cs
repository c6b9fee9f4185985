/*
 * Holds the settings used to create an NPC group: a tech key, two pairs of wait times, and one
 * settings object each for spawning, animal spawning, behavior, appearance, status, interaction,
 * equipment, clothes, SE chance, schedule, supply bag and attack. The constructor fills in
 * defaults, so a new instance can be read straight away.
 */
using UnityEngine;

public partial class AINpcGroupCreateInfo
{
	/// <summary>
	/// Starts as "start" unless a caller assigns another key.
	/// </summary>
	public string AITechKey = "start";
	public Vector2 WaitTimes;
	public Vector2 WaitTimesCaptive;

	//Spawn
	public AINpcGroupSpawnInfoKS AINpcGroupSpawnInfoKS;

	//AnimalSpawn
	public AINpcGroupAnimalSpawnInfoKS AINpcGroupAnimalSpawnInfoKS;

	//Behavior
	public AINpcGroupBehaviorInfoKS AINpcGroupBehaviorInfoKS;

	//Appearence
	public AINpcGroupAppearanceInfoKS AINpcGroupAppearanceInfoKS;

	//Status
	public AINpcGroupStatusInfo AINpcGroupStatusInfo;

    //Reaction
    public AINpcGroupInteractionInfoKS AINpcGroupInteractionInfoKS;

	//Equip
	public AINpcCreateEquipInfoKS AINpcCreateEquipInfoKS;

	//Clothes
	public AINpcCreateClothesInfoKS AINpcCreateClothesInfoKS;

	//SE
	public AINpcCreateSEChanceInfo AINpcCreateSEChanceInfo;

	//Schedule
	public AINpcCreateScheduleInfoKS AINpcCreateScheduleInfoKS;

	//SupplyBag
	public AINpcCreateSupplyBagInfoKS AINpcCreateSupplyBagInfoKS;

	//AttackInfo
	public AINpcGroupAttackInfoKS AINpcCreateAttackInfoKS;

	public AINpcGroupCreateInfo()
	{
		// Set in the constructor rather than inline; the pair is 30 and 60.
		WaitTimes = new Vector2(30.0f , 60.0f);
		// The captive pair is 20 and 35, lower on both values than WaitTimes.
		WaitTimesCaptive = new Vector2(20.0f , 35.0f);
		// Every sub-setting field gets a fresh object here, so none is null right after
		// construction.
		AINpcGroupSpawnInfoKS = new AINpcGroupSpawnInfoKS();
		AINpcGroupAnimalSpawnInfoKS = new AINpcGroupAnimalSpawnInfoKS();
		AINpcGroupBehaviorInfoKS = new AINpcGroupBehaviorInfoKS();
		AINpcGroupAppearanceInfoKS = new AINpcGroupAppearanceInfoKS();
		AINpcGroupStatusInfo = new AINpcGroupStatusInfo();
        AINpcGroupInteractionInfoKS = new AINpcGroupInteractionInfoKS();
		AINpcCreateEquipInfoKS = new AINpcCreateEquipInfoKS();
		AINpcCreateClothesInfoKS = new AINpcCreateClothesInfoKS();
		AINpcCreateSEChanceInfo = new AINpcCreateSEChanceInfo();
		AINpcCreateScheduleInfoKS = new AINpcCreateScheduleInfoKS();
		AINpcCreateSupplyBagInfoKS = new AINpcCreateSupplyBagInfoKS();
		AINpcCreateAttackInfoKS = new AINpcGroupAttackInfoKS();
	}
}
