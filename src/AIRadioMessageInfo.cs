/*
 * Holds the data for one AI radio message, including its sprites, title, prices, timing values and
 * option lists grouped under a faction key, with no behaviour of its own.
 */
using System.Collections.Generic;
using UnityEngine;
public class AIRadioMessageInfo
{
	public string KeyThis;
	public AIRadioMessageManager.MESSAGE_TYPE MessageType;
	public Sprite Sprite;
	public Sprite SpriteInvalid;
	public string Title;
	public decimal TimePrice;
	public decimal PriceGeneral = 1;
	public float Time = 2880;
	public float TimeDown = 360;
	public int TimeSteps = 4;
	public float TimeCall = 10;
	/// <summary>
	/// Starts as an empty list, not null, so a new instance can be added to or iterated without a
	/// null check.
	/// </summary>
	public List<decimal> PerSlotPrices = new List<decimal>();
	public int AIEventIDReleated = -1;
	public float AIEventCoolDownTime = 100f;
	public List<AIRadioMessageOptionController> AIRadioMessageOptionControllers = new List<AIRadioMessageOptionController>();


	/// <summary>
	/// Pairs one faction key string with its own list of options.
	/// </summary>
	public class AIRadioMessageOptionController
	{
		public string KeyFaction;
		public List<AIRadioMessageOption> AIRadioMessageOptions = new List<AIRadioMessageOption>();
	}

	public class AIRadioMessageOption
	{
		public Sprite Sprite;
		public string Title;
		public decimal Price;
		public string TradeIcon;
		public bool IsForced;
	}

}
