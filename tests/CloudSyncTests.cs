// J08: patterns travel between the local pattern folder and the cloud (the Steam stand-in's folder) as the game syncs them.
using System;
using System.Collections;
using System.IO;
using System.Linq;
using Steamworks;
using UnityEngine;
using Xunit;

[Collection(GameCollection.NAME)]
public class CloudSyncTests
{
	const int MAX_SYNC_FRAMES = 100;

	readonly GameFixture game;

	public CloudSyncTests(GameFixture game) { this.game = game; }

	static string LocalFile(string name) => Application.dataPath + SaveAndLoadManager.LOC_SAVE_PATTERNS + name + SaveAndLoadManager.END_PCOLONISTS;

	// The cloud part of MainManager.LoadMain, run as the boot runs it.
	static IEnumerator SyncOnStart(Action done)
	{
		yield return STCloudManager.InitSTCloudManagerOnStart();
		yield return SaveAndLoadManager.FinishSaveAndLoadManagerOnStart();
		done();
	}

	static void DeleteColonistPattern(string name)
	{
		SaveAndLoadManager.CurrentSavePatternIndex = SaveAndLoadManager.SavePatternsColonists.FindIndex(p => p.Name == name);
		SaveAndLoadManager.DeleteSavePatternColonists();
	}

	// A pattern another machine put into the cloud is written to the local pattern folder and listed as synced.
	[Fact]
	public void CloudPatternIsSyncedToLocalOnStart()
	{
		Assert.True(STCloudManager.IsCloudEnabled(), "the cloud is not on after the boot");
		const string NAME = "jsteam cloud crew";
		SavePattern pattern = new SavePattern() { Name = NAME, SaveTime = DateTime.Now.Ticks, SaveNpcInitInfos = new[] { NpcMainManager.NpcMainMenuInitInfos[0].NpcInitInfo.Save() } };
		string packed = Path.GetTempFileName();
		byte[] data = null;
		SaveAndLoadManager.SaveT(pattern, packed, ref data);
		File.Delete(packed);
		Assert.True(SteamRemoteStorage.FileWrite(NAME + SaveAndLoadManager.END_PCOLONISTS, data, data.Length));

		bool synced = false;
		MainManager.UIManager.StartCoroutine(SyncOnStart(() => synced = true));
		for (int i = 0; i < MAX_SYNC_FRAMES && !synced; i++) { HeadlessPlayer.RunFrame(); }
		Assert.True(synced);

		SavePattern local = SaveAndLoadManager.SavePatternsColonists.Single(p => p.Name == NAME);
		Assert.True(local.IsCloudSync);
		Assert.Equal(JsonUtility.ToJson(pattern.SaveNpcInitInfos[0]), JsonUtility.ToJson(SaveAndLoadManager.LoadT<SavePattern>(LocalFile(NAME)).SaveNpcInitInfos[0]));

		DeleteColonistPattern(NAME);
		Assert.False(SteamRemoteStorage.FilePersisted(NAME + SaveAndLoadManager.END_PCOLONISTS));
	}

	// A pattern saved while the cloud is on goes to the cloud with the local file's bytes and is marked synced.
	[Fact]
	public void SavedPatternIsWrittenToCloud()
	{
		Assert.True(STCloudManager.IsCloudEnabled(), "the cloud is not on after the boot");
		const string NAME = "jsteam saved crew";
		string cloudName = NAME + SaveAndLoadManager.END_PCOLONISTS;

		SaveAndLoadManager.CurrentSavePatternName = NAME;
		SaveAndLoadManager.SaveSavePatternColonists();

		Assert.True(SteamRemoteStorage.FilePersisted(cloudName));
		Assert.Equal(File.ReadAllBytes(LocalFile(NAME)), File.ReadAllBytes(Path.Combine(GameFixture.CloudDir, cloudName)));
		Assert.True(SaveAndLoadManager.SavePatternsColonists.Single(p => p.Name == NAME).IsCloudSync);

		DeleteColonistPattern(NAME);
		Assert.False(SteamRemoteStorage.FilePersisted(cloudName));
	}
}
