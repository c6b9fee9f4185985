// J40: the debug console refuses locked commands until "uc1234" unlocks it, and "lc" locks it again.
using UnityEngine;
using Xunit;

[Collection(GameCollection.NAME)]
public class ConsoleTests
{
	readonly GameFixture game;

	public ConsoleTests(GameFixture game) { this.game = game; }

	[Fact]
	public void UnlockCodeGatesLockedCommands()
	{
		Assert.True(MainManager.IS_MAIN_LOADED);
		// The test assumes the shared game starts loaded and locked; the finally block relocks it
		// so later tests in the collection see the same state.
		Assert.True(MainCommandManager.IS_CONSOLE_LOCKED);
		// Saved so the checks compare against a toggle of the starting value rather than a fixed
		// one, and so it can be restored afterwards.
		bool cursorInfo = DebugSettings.IS_SHOW_CURSORINFO;
		try
		{
			MainCommandManager.TryApplyCommand("debug cursorinfo");
			// While locked, the command is refused and the flag stays as it was.
			Assert.Equal(cursorInfo, DebugSettings.IS_SHOW_CURSORINFO);

			// the whole line must be the code
			MainCommandManager.TryApplyCommand("uc1234 x");
			Assert.True(MainCommandManager.IS_CONSOLE_LOCKED);

			MainCommandManager.TryApplyCommand("uc1234");
			Assert.False(MainCommandManager.IS_CONSOLE_LOCKED);
			MainCommandManager.TryApplyCommand("debug cursorinfo");
			// Once unlocked, the same command flips the flag.
			Assert.Equal(!cursorInfo, DebugSettings.IS_SHOW_CURSORINFO);

			// an unknown command is logged as failed, not thrown
			MainCommandManager.TryApplyCommand("nosuchcommand");

			MainCommandManager.TryApplyCommand("lc");
			Assert.True(MainCommandManager.IS_CONSOLE_LOCKED);
		}
		finally
		{
			// Restored even when an assertion above fails.
			MainCommandManager.IS_CONSOLE_LOCKED = true;
			DebugSettings.IS_SHOW_CURSORINFO = cursorInfo;
		}
	}

	[Fact]
	public void TargetFrameRateWorksWhileLocked()
	{
		Assert.True(MainCommandManager.IS_CONSOLE_LOCKED);
		int before = Application.targetFrameRate;
		try
		{
			MainCommandManager.TryApplyCommand("targetframerate 37");
			Assert.Equal(37, Application.targetFrameRate);

			// A non-numeric argument leaves the earlier rate of 37 in place.
			MainCommandManager.TryApplyCommand("targetframerate fast");
			Assert.Equal(37, Application.targetFrameRate);
		}
		finally
		{
			Application.targetFrameRate = before;
		}
	}
}
