// J10, J11: a second player process on this machine joins the test's direct host over loopback TCP, readies up
// and chats; the host (this test process) sees it through the game's own network handlers. J11 co-op settings: CoopWorldTests.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;
using Xunit;

[Collection(GameCollection.NAME)]
public class CoopTests
{
	const int MAX_SECONDS = 60;
	const int CHILD_FRAMES = 20000;
	const string NETWORK = "MainManager.UIManager.UIMainPanelScript.UINetworkPanelScript";
	const string DIRECT = NETWORK + ".UINetworkDirectPanelScript";
	const string LOG = "MainManager.UIManager.UILogPanelScript";

	readonly GameFixture game;

	public CoopTests(GameFixture game) { this.game = game; }

	// The client's network menu as a user drives it: Online co-op -> Direct -> IP, port, name -> Connect,
	// then what the test wants the client to do once both players are listed.
	static string ClientInput(int port, params string[] then) => string.Join("\n", new[] {
		"until MainManager.IS_MAIN_LOADED True 5000",
		"click MainManager.UIManager.UIMainPanelScript.ButtonActionNewGame",
		"click MainManager.UIManager.UIMainPanelScript.UINetworkSelectPanelScript.ButtonActionOnlineCoop",
		"wait 5",
		"click " + NETWORK + ".ButtonActionSelectDirect",
		"type " + DIRECT + ".uiInputFieldIP.InputField 127.0.0.1",
		"click " + DIRECT + ".InputFieldActionIP",
		"type " + DIRECT + ".uiInputFieldPort.InputField " + port,
		"click " + DIRECT + ".InputFieldActionPort",
		"type " + DIRECT + ".uiInputFieldName.InputField CoopTester",
		"click " + DIRECT + ".InputFieldActionName",
		"click " + DIRECT + ".ButtonActionConnect",
		"until NetworkMainManager.ConnectionState CONNECTED 5000",
		"until MainManager.NetworkMainManager.NetworkMainClient.NTClientPool.NTClients.Count 2 5000",
	}.Concat(then).Concat(new[] { "wait " + CHILD_FRAMES })) + "\n";

	// Starts the second player with that input, runs the host's frames until done() or MAX_SECONDS, checks,
	// then ends the child and lets the host drop its connection.
	void WithSecondPlayer(string[] clientLines, Func<bool> done, Action<string> check)
	{
		game.EnsureHost();
		NTClientPool server = MainManager.NetworkMainManager.NetworkMainServer.NTClientPool;
		string dir = Path.Combine(Path.GetTempPath(), "game-tests-coop-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dir);
		string input = Path.Combine(dir, "client.txt");
		// the host's port: the game's default (NetworkManager.networkPort), which EnsureHost listens on
		File.WriteAllText(input, ClientInput(MainManager.NetworkMainManager.networkPort, clientLines));

		ProcessStartInfo start = new ProcessStartInfo("dotnet")
		{
			WorkingDirectory = Directory.GetCurrentDirectory(),
			RedirectStandardOutput = true,
			RedirectStandardError = true,
			UseShellExecute = false,
		};
		start.ArgumentList.Add(typeof(HeadlessStart).Assembly.Location);
		start.ArgumentList.Add(CHILD_FRAMES.ToString());
		start.ArgumentList.Add(input);
		start.Environment["GAME_RUN_DIR"] = Path.Combine(dir, "run");
		start.Environment["STEAM_USER_NAME"] = "cooptester";
		start.Environment["STEAM_CLOUD_PATH"] = Path.Combine(dir, "cloud");
		start.Environment.Remove("GAME_INPUT");

		ConcurrentQueue<string> output = new ConcurrentQueue<string>();
		Process child = Process.Start(start);
		try
		{
			child.OutputDataReceived += (s, e) => { if (e.Data != null) { output.Enqueue(e.Data); } };
			child.ErrorDataReceived += (s, e) => { if (e.Data != null) { output.Enqueue(e.Data); } };
			child.BeginOutputReadLine();
			child.BeginErrorReadLine();

			Stopwatch watch = Stopwatch.StartNew();
			while (watch.Elapsed.TotalSeconds < MAX_SECONDS && !child.HasExited && !done())
			{
				HeadlessPlayer.RunFrame();
				Thread.Sleep(20);
			}
			check("the second player's run:\n" + string.Join("\n", output.Where(l => l.StartsWith("[INPUT]") || l.Contains("[NTWORK]") || l.Contains("Exception")).TakeLast(30)));
		}
		finally
		{
			if (!child.HasExited) { child.Kill(true); }
			child.WaitForExit(10000);
			child.Dispose();
			// the host drops the closed connection and goes on with its own client only
			for (int i = 0; i < 200 && server.NTClients.Count > 1; i++) { HeadlessPlayer.RunFrame(); Thread.Sleep(5); }
			try { Directory.Delete(dir, true); } catch (IOException) { }
		}
		Assert.Single(server.NTClients);
	}

	static NTClient SecondClient()
	{
		NTClientPool server = MainManager.NetworkMainManager.NetworkMainServer.NTClientPool;
		return server.NTClients.Values.FirstOrDefault(c => c != server.MainNTClient);
	}

	// J10: the Direct tab's port field shows the port the game hosts on, so confirming it as it stands keeps that port.
	[Fact]
	public void J10_DirectPortFieldShowsTheGamesPort()
	{
		UINetworkDirectPanelScript direct = MainManager.UIManager.UIMainPanelScript.UINetworkPanelScript.UINetworkDirectPanelScript;
		UIInputField field = (UIInputField)typeof(UINetworkDirectPanelScript).GetField("uiInputFieldPort", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(direct);
		int port = MainManager.NetworkMainManager.networkPort;
		Assert.Equal(port.ToString(), field.InputField.text);
		direct.InputFieldActionPort();
		Assert.Equal(port, MainManager.NetworkMainManager.networkPort);
	}

	// J10: the client connects to the direct host's port and clicks Ready on the network ready panel;
	// the host registers it under its typed name and sees it READY_NETWORK.
	[Fact]
	public void J10_SecondPlayerConnectsToDirectHostAndReadies()
	{
		WithSecondPlayer(
			new[] { "click " + NETWORK + ".UINetworkReadyPanelScript.ButtonActionReady" },
			() => SecondClient()?.StatusReady == NTClient.STATUS_READY.READY_NETWORK,
			log =>
			{
				NTClient remote = SecondClient();
				Assert.True(remote != null, "no second client reached the host on port " + MainManager.NetworkMainManager.networkPort + "\n" + log);
				Assert.Equal(2, MainManager.NetworkMainManager.NetworkMainServer.NTClientPool.NTClients.Count);
				Assert.Equal("CoopTester", remote.Name);
				Assert.Equal(NTClient.STATUS.CONNECTED, remote.Status);
				Assert.True(remote.StatusReady == NTClient.STATUS_READY.READY_NETWORK, "the second client is not READY_NETWORK on the host (" + remote.StatusReady + ")\n" + log);
				Assert.Equal(2, MainManager.NetworkMainManager.NetworkMainClient.NTClientPool.NTClients.Count);
			});
	}

	// J11 chat: the client types in the log panel's chat and presses Enter (Submit); the host relays
	// NTMC_ChatMsg and its own client shows the line, whitespace collapsed, under the sender's name.
	[Fact]
	public void J11_ChatFromSecondPlayerShowsInHostLogPanel()
	{
		UILogPanelScript logPanel = MainManager.UIManager.UILogPanelScript;
		if (logPanel.Mode != UILogPanelScript.MODE.CHAT) { logPanel.ButtonActionChat(); }
		UILogMsgPanelScript last = ((List<UILogMsgPanelScript>)typeof(UILogPanelScript).GetField("UILogChatMsgPanelScripts", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(logPanel)).Last();
		try
		{
			WithSecondPlayer(
				new[] {
					"click " + LOG + ".ButtonActionChat",
					"type " + LOG + ".inputFieldMsg   Hello   host,  wood is low ",
					"down Submit",
					"wait 1",
					"click " + LOG + ".InputFieldActionMsg",
					"up Submit",
				},
				() => last.textTitle.text == "CoopTester",
				log =>
				{
					Assert.True(last.textTitle.text == "CoopTester", "no chat line from the second player on the host\n" + log);
					Assert.Equal("Hello host, wood is low", last.textMsg.text);
				});
		}
		finally
		{
			if (logPanel.Mode == UILogPanelScript.MODE.CHAT) { logPanel.ButtonActionChat(); }
		}
	}
}

// J11 co-op settings in the shared world: the top settings' network tab opens the co-op panel, whose mode buttons and
// share check boxes change the local player's settings and send them through the host (NTMC_StateUpdateNTCoop).
[Collection(WorldCollection.NAME)]
public class CoopWorldTests
{
	public CoopWorldTests(WorldFixture world) { }

	[Fact]
	public void J11_CoopPanelSetsSharedModeAndTogglesShareEntry()
	{
		UIMainNTCoopPanelScript panel = MainManager.UIManager.UIMainNTCoopPanelScript;
		NTCoop.AIPlayerCoopSetting own = NTCoop.AIPlayerCoopSettings[NTSettings.MAIN_OWNER_ID];
		Dictionary<int, bool> building = own.ShareTypeSettings[NTCoop.SHARE_TYPE.BUILDING].Values;
		// the panel's first column: the first other entry, in the order the settings were made
		int partner = building.Keys.First();
		bool before = building[partner];
		MainManager.UIManager.UITopMainPanelScript.UITopSettingsPanelScript.UITopSettingsNetworkPanelScript.ButtonActionCoopSettings();
		try
		{
			panel.ButtonActionModeShared();
			panel.ButtonActionCheckBox(NTCoop.SHARE_TYPE.BUILDING, 0);
			WorldFixture.RunFrames(10);
			Assert.Equal(NTCoop.COOP_MODE.SHARED, own.CoopMode);
			Assert.Equal(!before, building[partner]);
			Assert.Equal(before, own.ShareTypeSettings[NTCoop.SHARE_TYPE.TERRAINZONE_PLANTS].Values[partner]);
		}
		finally
		{
			panel.ButtonActionModeSeparate();
			if (building[partner] != before) { panel.ButtonActionCheckBox(NTCoop.SHARE_TYPE.BUILDING, 0); }
			panel.ButtonActionClose();
			WorldFixture.RunFrames(5);
		}
		Assert.Equal(NTCoop.COOP_MODE.SEPARATE, own.CoopMode);
		Assert.Equal(before, building[partner]);
	}
}
