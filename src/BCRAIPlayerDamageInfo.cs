/*
 * Accumulates the damage each AI player deals to one build component, keeping one entry per
 * player, and reports each player's share of the total. Save writes each player's OwnerID. Load
 * maps saved ids through NTSettings.GetLoadMappedOwnerID and appends the entries to the existing
 * list.
 */
using System.Collections.Generic;

public class BCRAIPlayerDamageInfo
{
	public void Load(SaveBCRAIPlayerDamageInfo save)
	{
		// Entries are appended without clearing first, so loading into a filled list keeps the old
		// entries.
		foreach (SaveBCRAIPlayerDamageInfo.SaveAIPlayerDamageInfo saveAIPlayerDamageInfo in save.AIPlayerDamageInfos)
		{
			this.AIPlayerDamageInfos.Add(new BCRAIPlayerDamageInfo.AIPlayerDamageInfo
			{
				AIPlayer = AIPlayerManager.GetAIPlayer(NTSettings.GetLoadMappedOwnerID(saveAIPlayerDamageInfo.AIPlayerID)),
				Damage = saveAIPlayerDamageInfo.Damage
			});
		}
	}

	public SaveBCRAIPlayerDamageInfo Save()
	{
		SaveBCRAIPlayerDamageInfo saveBCRAIPlayerDamageInfo = new SaveBCRAIPlayerDamageInfo();
		foreach (BCRAIPlayerDamageInfo.AIPlayerDamageInfo aiplayerDamageInfo in this.AIPlayerDamageInfos)
		{
			saveBCRAIPlayerDamageInfo.AIPlayerDamageInfos.Add(new SaveBCRAIPlayerDamageInfo.SaveAIPlayerDamageInfo
			{
				AIPlayerID = aiplayerDamageInfo.AIPlayer.OwnerID,
				Damage = aiplayerDamageInfo.Damage
			});
		}
		return saveBCRAIPlayerDamageInfo;
	}

	public void AddAIPlayerDamageInfo(float damage, object referencedObject)
	{
		// The dealer is resolved to its AI player by owner id, so damage from any object owned by
		// the same player merges into one entry.
		AIPlayer aiplayer = AIPlayerManager.GetAIPlayer(NTIdentityManager.GetOwnerIDOfObject(referencedObject));
		foreach (BCRAIPlayerDamageInfo.AIPlayerDamageInfo aiplayerDamageInfo in this.AIPlayerDamageInfos)
		{
			if (aiplayerDamageInfo.AIPlayer == aiplayer)
			{
				// Entries are class instances, so this adds to the stored record in place.
				aiplayerDamageInfo.Damage += damage;
				return;
			}
		}
		this.AIPlayerDamageInfos.Add(new BCRAIPlayerDamageInfo.AIPlayerDamageInfo
		{
			AIPlayer = aiplayer,
			Damage = damage
		});
	}

	public List<BCRAIPlayerDamageInfo.AIPlayerDamageFactorInfo> GetAIPlayerDamageFactorInfos()
	{
		// The same list instance is reused on every call, so a later call overwrites what an
		// earlier caller still holds.
		this.aiPlayerDamageFactorInfos.Clear();
		float totalDamage = 0f;
		foreach (BCRAIPlayerDamageInfo.AIPlayerDamageInfo aiplayerDamageInfo in this.AIPlayerDamageInfos)
		{
			totalDamage += aiplayerDamageInfo.Damage;
		}
		foreach (BCRAIPlayerDamageInfo.AIPlayerDamageInfo aiplayerDamageInfo in this.AIPlayerDamageInfos)
		{
			BCRAIPlayerDamageInfo.AIPlayerDamageFactorInfo item = new BCRAIPlayerDamageInfo.AIPlayerDamageFactorInfo
			{
				AIPlayer = aiplayerDamageInfo.AIPlayer,
				Damage = aiplayerDamageInfo.Damage,
				Factor = ((totalDamage == 0f) ? 0f : (aiplayerDamageInfo.Damage / totalDamage))
			};
			this.aiPlayerDamageFactorInfos.Add(item);
		}
		return this.aiPlayerDamageFactorInfos;
	}

	public void Clear()
	{
		this.AIPlayerDamageInfos.Clear();
	}

	public List<BCRAIPlayerDamageInfo.AIPlayerDamageInfo> AIPlayerDamageInfos = new List<BCRAIPlayerDamageInfo.AIPlayerDamageInfo>();

	private List<BCRAIPlayerDamageInfo.AIPlayerDamageFactorInfo> aiPlayerDamageFactorInfos = new List<BCRAIPlayerDamageInfo.AIPlayerDamageFactorInfo>();

	public class AIPlayerDamageInfo
	{
		public AIPlayer AIPlayer;

		public float Damage;
	}

	public struct AIPlayerDamageFactorInfo
	{
		public AIPlayer AIPlayer;

		public float Damage;

		public float Factor;
	}
}
