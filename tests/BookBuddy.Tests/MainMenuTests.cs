using System.IO;
using Xunit;

public class MainMenuTests
{
	// J1: the first scene loads the config and every file it lists, writes the PlayerPrefs defaults,
	// logs the Settings event and shows the menu's texts.
	[Fact]
	public void StartShowsTheMainMenu()
	{
		PlayerRun run = new PlayerRun();
		string output = run.Play("screen");

		Assert.Contains("Event Settings {BBCheatModeOn=0, BBSkipIntro=0, BBSoundEffectsOn=1, BBMusicOn=1, BBQuickdiceOn=0, BBFontSize=10}", output);
		Assert.Contains("== screen: mainMenu", output);
		Assert.Contains("Continue", output);
		Assert.Contains("New Adventure", output);
		// The defaults land in this run's own save folder, because Play points BOOKBUDDY_SAVES at
		// it. A fresh folder means no earlier prefs can stand in for them.
		string prefs = File.ReadAllText(Path.Combine(run.saves, "PlayerPrefs.txt"));
		Assert.Contains("BBRandomizeSectionNumbersKey", prefs);
		Assert.Contains("BBShowBackButtons", prefs);
	}
}
