/*
 * Trading table component that shows goods meshes for the npc trader standing at it and shares
 * allied trade permissions over the network. SetUpFromNpcTrader hides every mesh, then shows those
 * matching the trader's interact type and trade options. Init and Load both call it with null, so
 * the table starts empty. A permission change is applied locally, queued as a state update and
 * refreshed in the UI, and the receiving side applies it in NTStateUpdateFromNTS. Two move helpers
 * return the trader spot (job action 0) and the customer spot (job action 1).
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class BuildComponentInteraction : BuildComponent 
{
	public enum TABLE_TYPE
	{
		MARKET,
		MP_TRADING
	}

	/// <summary>
	/// Only MP_TRADING tables react in CheckPlayerTradeOfferSign.
	/// </summary>
	public TABLE_TYPE TableType = TABLE_TYPE.MARKET;
	
	[SerializeField]
	public List <MTMeshInfo> MTMeshInfos = new List<MTMeshInfo>();

	[SerializeField]
	public List <MTMeshInfo> MTMeshInfosFood = new List<MTMeshInfo>();
	
	[SerializeField]
	public List <MTMeshInfo> MTMeshInfosMaterial = new List<MTMeshInfo>();
	
	[SerializeField]
	public List <MTMeshInfo> MTMeshInfosSpecial = new List<MTMeshInfo>();

	[SerializeField]
	public List <MTMeshInfo> MTMeshInfosTradeType = new List<MTMeshInfo>();
	
	/// <summary>
	/// A toggleable object. Entries in MTMeshInfosTradeType are matched by InteractType, and
	/// entries in the other lists by ItemID.
	/// </summary>
	[System.Serializable]
	public class MTMeshInfo 
	{
		public CreatureInteractController.INTERACT_TYPE InteractType;
		public GameObject GO;
		public int ItemID;

		public MTMeshInfo ()
		{

		}
	}
	
	public Npc NpcTrader = null;
	public CreatureInteractController.INTERACT_TYPE CurrentInteractType;

	public bool IsAlliedAllowedTrade = true;
	public bool IsAlliedAllowedOffers = true;
	public TProgressLock TProgressLockInteractionTrader = new TProgressLock ();
	public TProgressLock TProgressLockInteractionYou = new TProgressLock ();
	
	public BuildComponentInteraction ()
	{
		
	}
	
	public void InitBuildComponentInteraction ()
	{
		SetUpFromNpcTrader (null);
	}
	
	public void LoadBuildComponentInteraction (SaveBuildComponentInteraction save)
	{
		IsAlliedAllowedTrade = save.IsAlliedAllowedTrade;
		CurrentInteractType = save.CurrentInteractType; 
		SetUpFromNpcTrader (null);
	}
	
	public SaveBuildComponentInteraction SaveBuildComponentInteraction ()
	{
		SaveBuildComponentInteraction save = new SaveBuildComponentInteraction ();
		save.IsAlliedAllowedTrade = IsAlliedAllowedTrade;
		save.CurrentInteractType = CurrentInteractType;
		return save;
	}
	
	public override void DestroyBuildComponent (long timeStamp)
	{
		base.DestroyBuildComponent (timeStamp);

	}

	public void SetUpFromNpcTrader (Npc npc)
	{
		NpcTrader = npc;

		//Deactivate All
		foreach (MTMeshInfo mt in MTMeshInfosTradeType) {
			mt.GO.SetActive (false);
		}

		foreach (MTMeshInfo mt in MTMeshInfos) {
			mt.GO.SetActive (false);
		}
		
		foreach (MTMeshInfo mt in MTMeshInfosFood) {
			mt.GO.SetActive (false);
		}
		
		foreach (MTMeshInfo mt in MTMeshInfosMaterial) {
			mt.GO.SetActive (false);
		}
		
		foreach (MTMeshInfo mt in MTMeshInfosSpecial) {
			mt.GO.SetActive (false);
		}
		
		//Activate
		if (npc != null) {
			foreach (MTMeshInfo mt in MTMeshInfosTradeType) {
				if (mt.InteractType == npc.NpcInteractController.InteractType) {
					mt.GO.SetActive (true);
				}
			}

			foreach (NpcTradeOption nto in npc.NpcTradeController.NpcTradeOptions) {
				// Count caps how many matching meshes this option can show. The lists are searched
				// in order, main, food, material, special, and the search stops once the cap is
				// met. For example, with Count 3 and two matches in MTMeshInfos, the first food
				// match supplies the third. With Count 1, only the first main match is shown.
				int count = nto.Count; //For deciding how many gets show
				
				if (count <= 0) {
					continue;
				}

				foreach (MTMeshInfo mt in MTMeshInfos) {
					if (mt.ItemID == nto.ID) {
						mt.GO.SetActive (true);
						count--;
					}
					
					// Checked after each mesh so the loop stops right after the last mesh it
					// needs.
					if (count <= 0) {
						break;
					}
				}
				
				if (count <= 0) {
					continue;
				}
				
				foreach (MTMeshInfo mt in MTMeshInfosFood) {
					if (mt.ItemID == nto.ID) {
						mt.GO.SetActive (true);
						count--;
					}
					
					if (count <= 0) {
						break;
					}
				}
				
				if (count <= 0) {
					continue;
				}
				
				foreach (MTMeshInfo mt in MTMeshInfosMaterial) {
					if (mt.ItemID == nto.ID) {
						mt.GO.SetActive (true);
						count--;
					}
					
					if (count <= 0) {
						break;
					}
				}
				
				if (count <= 0) {
					continue;
				}
				
				foreach (MTMeshInfo mt in MTMeshInfosSpecial) {
					if (mt.ItemID == nto.ID) {
						mt.GO.SetActive (true);
						count--;
					}
					
					if (count <= 0) {
						break;
					}
				}
			}
		}
	}

	public void NTStateUpdateClientAlliedAllowedTrade (bool isAlliedAllowedTrade)
	{
		NTS_StateUpdateBuildComponentInteraction nts = new NTS_StateUpdateBuildComponentInteraction ();
		nts.NTIdentityIDBuildComponent = NTIdentity.ID;
		nts.IsAlliedAllowedTrade = isAlliedAllowedTrade;
		// Both flags go into every update. The one not being changed is copied from current state,
		// since the receiver overwrites both.
		nts.IsAlliedAllowedOffers = IsAlliedAllowedOffers;
		
		//Copy Local
		this.IsAlliedAllowedTrade = nts.IsAlliedAllowedTrade;
		
		//Add StateUpdate
		MainManager.NetworkMainManager.NetworkStateUpdateManager.NTStateUpdateContollerBuildComponentInteraction.AddStateUpdate (
			NTIdentity.ID, nts);
		
		//Update UI
		PlayerBuildComponentController.TryReInitBuildComponent (this);
	}


	public void NTStateUpdateClientAlliedAllowedOffers (bool isAlliedAllowedOffers)
	{
		NTS_StateUpdateBuildComponentInteraction nts = new NTS_StateUpdateBuildComponentInteraction ();
		nts.NTIdentityIDBuildComponent = NTIdentity.ID;
		nts.IsAlliedAllowedTrade = IsAlliedAllowedTrade;
		nts.IsAlliedAllowedOffers = isAlliedAllowedOffers;
		
		//Copy Local
		this.IsAlliedAllowedOffers = nts.IsAlliedAllowedOffers;
		
		//Add StateUpdate
		MainManager.NetworkMainManager.NetworkStateUpdateManager.NTStateUpdateContollerBuildComponentInteraction.AddStateUpdate (
			NTIdentity.ID, nts);
		
		//Update UI
		PlayerBuildComponentController.TryReInitBuildComponent (this);
	}


	public void NTStateUpdateFromNTS (NTS_StateUpdateBuildComponentInteraction nts)
	{
		// Takes both flags from the update, matching how the senders fill them.
		IsAlliedAllowedTrade = nts.IsAlliedAllowedTrade;
		IsAlliedAllowedOffers = nts.IsAlliedAllowedOffers;

		//Update UI
		PlayerBuildComponentController.TryReInitBuildComponent (this);
	}

	//Move
	public TerrainBlock GetValidTerrainBlockForNpcJobActionMarketTableTrader (MoveController moveController, ref float endRotation)
	{
		Vector3 destination = Vector3.zero; //Two Point
		
		TerrainBlock validTerrainBlock = null; 
		
		// Exactly two job action blocks are expected. Any other count returns null and leaves
		// endRotation unchanged.
		if (this.TerrainBlockBuildResultInfo.TerrainBlockNpcJobActionsDo.Count != 2) {
			return null;
		}

		validTerrainBlock = this.TerrainBlockBuildResultInfo.TerrainBlockNpcJobActionsDo [0].TerrainBlock;
		
		if (validTerrainBlock == null ||
		        validTerrainBlock.TerrainNavLevel == null) {
			return null;
		}

		// Turns the stored facing direction into a yaw angle in degrees.
		endRotation = Quaternion.LookRotation (this.TerrainBlockBuildResultInfo.TerrainBlockNpcJobActionsDo [0].EndRotation, Vector3.up).eulerAngles.y;
		return validTerrainBlock;
	}

	//Move You
	public TerrainBlock GetValidTerrainBlockForNpcJobActionMarketTableYou (MoveController moveController, ref float endRotation)
	{
		Vector3 destination = Vector3.zero; //Two Point
		
		TerrainBlock validTerrainBlock = null; 
		
		if (this.TerrainBlockBuildResultInfo.TerrainBlockNpcJobActionsDo.Count != 2) {
			return null;
		}

		// Index 1 is the customer side, and index 0 is the trader side.
		validTerrainBlock = this.TerrainBlockBuildResultInfo.TerrainBlockNpcJobActionsDo [1].TerrainBlock;
		
		if (validTerrainBlock == null ||
		        validTerrainBlock.TerrainNavLevel == null) {
			return null;
		}

		endRotation = Quaternion.LookRotation (this.TerrainBlockBuildResultInfo.TerrainBlockNpcJobActionsDo [1].EndRotation, Vector3.up).eulerAngles.y;
		return validTerrainBlock;
	}


	public void CheckPlayerTradeOfferSign ()
	{
		if (TableType != TABLE_TYPE.MP_TRADING) {
			return;
		}
		
		bool isOfferIncoming = false;
		
		// Any queued trade info whose receiver is this table's owner lights the offer sign.
		foreach (AIPlayerMPTradeInfo aipmptradeinfo in AITradeManager.AIPlayerMPTradeInfos) {
			if (aipmptradeinfo.AIPlayerReceive.OwnerID == NTIdentity.OwnerID) {
				isOfferIncoming = true;
				break;
			}
		}
		
		// The sign is only updated when the panel script exists.
		if (BCM.UIIconFuelRequiredPanelScript != null) {
			BCM.UIIconFuelRequiredPanelScript.SetIsPlayerTradeOffer (isOfferIncoming); 
		}
	}

}
