// J10: a second player process on this machine joins the test's direct host over loopback TCP and readies up.
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;

[Collection(GameCollection.NAME)]
public class CoopTests
{
	const int MAX_SECONDS = 60;
	const int CHILD_FRAMES = 20000;
	const string DIRECT = "MainManager.UIManager.UIMainPanelScript.UINetworkPanelScript.UINetworkDirectPanelScript";

	readonly GameFixture game;

	public CoopTests(GameFixture game) { this.game = game; }

	// The client's network menu as a user drives it: Online co-op -> Direct -> IP, port, name -> Connect,
	// then the network ready panel's Ready (READY_NETWORK: NTMC_NTClientStatusReadyChange to the host).
	static string ClientInput(int port) => string.Join("\n",
		"until MainManager.IS_MAIN_LOADED True 5000",
		"click MainManager.UIManager.UIMainPanelScript.ButtonActionNewGame",
		"click MainManager.UIManager.UIMainPanelScript.UINetworkSelectPanelScript.ButtonActionOnlineCoop",
		"wait 5",
		"click MainManager.UIManager.UIMainPanelScript.UINetworkPanelScript.ButtonActionSelectDirect",
		"type " + DIRECT + ".uiInputFieldIP.InputField 127.0.0.1",
		"click " + DIRECT + ".InputFieldActionIP",
		"type " + DIRECT + ".uiInputFieldPort.InputField " + port,
		"click " + DIRECT + ".InputFieldActionPort",
		"type " + DIRECT + ".uiInputFieldName.InputField CoopTester",
		"click " + DIRECT + ".InputFieldActionName",
		"click " + DIRECT + ".ButtonActionConnect",
		"until NetworkMainManager.ConnectionState CONNECTED 5000",
		"until MainManager.NetworkMainManager.NetworkMainClient.NTClientPool.NTClients.Count 2 5000",
		"click MainManager.UIManager.UIMainPanelScript.UINetworkPanelScript.UINetworkReadyPanelScript.ButtonActionReady",
		"wait " + CHILD_FRAMES) + "\n";

	[Fact]
	public void J10_SecondPlayerConnectsToDirectHostAndReadies()
	{
		game.EnsureHost();
		NTClientPool server = MainManager.NetworkMainManager.NetworkMainServer.NTClientPool;
		int port = MainManager.NetworkMainManager.networkPort;
		string dir = Path.Combine(Path.GetTempPath(), "game-tests-coop-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dir);
		string input = Path.Combine(dir, "client.txt");
		File.WriteAllText(input, ClientInput(port));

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
		NTClient remote = null;
		Process child = Process.Start(start);
		try
		{
			child.OutputDataReceived += (s, e) => { if (e.Data != null) { output.Enqueue(e.Data); } };
			child.ErrorDataReceived += (s, e) => { if (e.Data != null) { output.Enqueue(e.Data); } };
			child.BeginOutputReadLine();
			child.BeginErrorReadLine();

			Stopwatch watch = Stopwatch.StartNew();
			while (watch.Elapsed.TotalSeconds < MAX_SECONDS && !child.HasExited)
			{
				HeadlessPlayer.RunFrame();
				remote = server.NTClients.Values.FirstOrDefault(c => c != server.MainNTClient);
				if (remote?.StatusReady == NTClient.STATUS_READY.READY_NETWORK) { break; }
				Thread.Sleep(20);
			}

			string log = string.Join("\n", output.Where(l => l.StartsWith("[INPUT]") || l.Contains("[NTWORK]") || l.Contains("Exception")).TakeLast(30));
			Assert.True(remote != null, "no second client reached the host on port " + port + ":\n" + log);
			Assert.Equal(2, server.NTClients.Count);
			Assert.Equal("CoopTester", remote.Name);
			Assert.Equal(NTClient.STATUS.CONNECTED, remote.Status);
			Assert.True(remote.StatusReady == NTClient.STATUS_READY.READY_NETWORK, "the second client is not READY_NETWORK on the host (" + remote.StatusReady + "):\n" + log);
			Assert.True(MainManager.NetworkMainManager.NetworkMainClient.NTClientPool.NTClients.Count == 2, "the host's own client does not list the second player");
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
}
