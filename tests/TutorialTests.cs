// J39: the tutorial panel pages through a section into the next one and back; the settings reset clears progress.
using Xunit;

[Collection(GameCollection.NAME)]
public class TutorialTests
{
	readonly GameFixture game;

	public TutorialTests(GameFixture game) { this.game = game; }

	[Fact]
	public void NextAndPrevCrossSectionsAndResetClearsProgress()
	{
		Assert.True(MainManager.IS_MAIN_LOADED);
		UITutorialPanelScript panel = MainManager.UIManager.UITutorialPanelScript;
		TutorialManager.TutorialSection start = TutorialManager.GetTutorialSectionByKey("tutorial_start");
		Assert.NotNull(start);
		TutorialManager.TutorialSection next = TutorialManager.TutorialSections[TutorialManager.TutorialSections.IndexOf(start) + 1];
		try
		{
			TutorialManager.SetCurrentTutorialSection(start);
			Assert.Equal(0, panel.CurrentPageIndex);

			for (int page = 1; page < start.Pages; page++) { panel.ButtonActionNext(); }
			Assert.Same(start, TutorialManager.CurrentTutorialSection);
			Assert.Equal(start.Pages - 1, panel.CurrentPageIndex);

			// past the last page: the next section opens at its first page and counts as read
			panel.ButtonActionNext();
			Assert.Same(next, TutorialManager.CurrentTutorialSection);
			Assert.Equal(0, panel.CurrentPageIndex);
			Assert.True(TutorialManager.IsTutorialSectionAlreadyRead(next));

			// before the first page: back to the previous section's last page
			panel.ButtonActionPrev();
			Assert.Same(start, TutorialManager.CurrentTutorialSection);
			Assert.Equal(start.Pages - 1, panel.CurrentPageIndex);

			MainManager.UIManager.UITopMainPanelScript.UITopSettingsPanelScript.UITopSettingsGeneralPanelScript.ButtonActionResetTutorial();
			Assert.False(TutorialManager.IsTutorialSectionAlreadyRead(next));
			Assert.Equal(new[] { "tutorial_start" }, TutorialManager.AlreadyReadTutorialSections);
		}
		finally
		{
			panel.SetNull();
		}
	}
}
