// A setting changed through NetworkStateUpdateManager travels through the host and is applied.
using UnityEngine;
using Xunit;

[Collection(GameCollection.NAME)]
public class StateUpdateTests
{
	readonly GameFixture game;

	public StateUpdateTests(GameFixture game) { this.game = game; }

	// The queued marker change is sent in the next frame (NetworkMainManager.Update); the host's handler
	// finds the Npc by its NTIdentity and sets the marker.
	[Fact]
	public void QueuedNpcMarkerChangeIsApplied()
	{
		game.EnsureHost();
		Npc npc = new GameObject("npc").AddComponent<Npc>();
		npc.NpcOverviewInfo = new NpcOverviewInfo();
		npc.NTIdentity = NTIdentityManager.CreateNEWNTIdentity(npc, NTSettings.MAIN_OWNER_ID);
		int id = npc.NTIdentity.ID;
		try
		{
			NetworkStateUpdateManager m = MainManager.NetworkMainManager.NetworkStateUpdateManager;
			m.NTStateUpdateContollerNpcOverviewInfo.AddStateUpdate(id, new NTS_StateUpdateNpcOverviewInfo() { NpcID = id, MarkerSpriteID = 3, MarkerColorID = 2 });
			Assert.Equal(0, npc.NpcOverviewInfo.MarkerSpriteID);
			HeadlessPlayer.RunFrame();

			Assert.Equal(3, npc.NpcOverviewInfo.MarkerSpriteID);
			Assert.Equal(2, npc.NpcOverviewInfo.MarkerColorID);
		}
		finally
		{
			NTIdentityManager.DestroyNTIdentity(id);
			Object.DestroyImmediate(npc.gameObject);
		}
	}
}
