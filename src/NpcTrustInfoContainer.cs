/*
 * Plain data for trust levels, with no behaviour. A container identified by KeyThis holds
 * NpcTrustInfo entries. Each entry has bonus values, a required trust value and its own list of
 * NpcTrustAction entries, and each action carries a type, ranges, messages, Unity sprites,
 * corpse-eating rules and attribute changes.
 */
using System.Collections.Generic;

using UnityEngine;

public class NpcTrustInfoContainer
{
	public string KeyThis = "default";

	public List<NpcTrustInfo> NpcTrustInfos = new List<NpcTrustInfo>();
}

public class NpcTrustInfo
{
    public string Title;

    public float EquipmentPoints;
	public float ColonyDefence;
	public float CurrencyPlus;

	/// <summary>
	/// Defaults to 100 when not configured.
	/// </summary>
	public float TrustValueRequired = 100f;

    public List<NpcTrustAction> NpcTrustActions = new List<NpcTrustAction>();
}

public class NpcTrustAction
{
    public AITameManager.TRUST_ACTION_TYPE TrustActionType;

    public float RequiredActionPoints;
    public float RangeToColonistsStart;
    public float RangeToColonistsEnd;
    public float Time;

    public string DescriptionMsg;
    public string CommandMsg;

    public Sprite IconCommandValid;
    public Sprite IconCommandInvalid;
    public Sprite IconNamePanel;
    public Sprite SpriteIcon;

    public bool IsCreateAnimalAttributeCommandInfo;
    public bool IsAllowedEatDecompisongCorspe;
    /// <summary>
    /// Defaults to 690, and the list of corpse types starts empty.
    /// </summary>
    public float TimeWaitEatCorpse = 690f;

    public List<ItemFoodManager.BUTCHER_TYPE> CorpsesTypesAllowedToEat = new List<ItemFoodManager.BUTCHER_TYPE>();
    public List<NpcAttributeInfo> NpcAttributeInfos = new List<NpcAttributeInfo>();
}
