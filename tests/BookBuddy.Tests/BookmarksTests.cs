using System.Collections;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;
using static PlayerRun;

// J10 (bookmarks and saves) and J11 (achievements and gallery) through the Player.
public class BookmarksTests
{
	// An autosave holding a created character with vitality and fitness at the section (not yet visited), with one more item.
	static PlayerRun Seed(PlayerRun run, int section, string item)
	{
		// Returns the run so one test can re-seed the same saves between plays, as the
		// achievements test does at section 14.
		return run.AutosaveCharacter("Tester", section, Item("vitality", "lifeStat", "Vitality", 20, 20, 3), Item("fitness", "talentStat", "Fitness", 10, 10, 4), item);
	}

	// J10: a bookmark placed at section 1 is saved as "Section 1" and spends one of the two bookmarks; after
	// moving on, the bookmarks popup lists it and loading it brings the character back to section 1. A restarted
	// Player continues from the autosave (section 2, shown as 27); when that character is dead, Continue offers
	// the last bookmark or a restart, and the last bookmark opens section 1 again.
	[Fact]
	public void BookmarksSaveTheCharacterAndBringItBack()
	{
		// Holding 2 bookmarks gives the "2 left" popup; placing one leaves 1 unused, as the
		// PlayerPrefs check below expects.
		PlayerRun run = Seed(new PlayerRun(), 1, Item("bookmark", "bookmark", "Bookmark", 2, 0, 5));
		// Alpha1 moves away from section 1 first, so loading the bookmark has to bring the
		// character back there.
		string output = run.Play(Continue + "tap BookmarkButton\nwait 1.5\nscreen\ntap Place it\nwait 3\nkey Alpha1\nwait 3\n"
			+ "key Menu\nwait 1\ntap BookmarksButton\nwait 1.5\nscreen\ntap LoadBookmarkButton\nwait 1.5\ntap Yes\nwait 3\nscreen\n"
			+ "key Alpha1\nwait 3");

		// The asserts take the screens in the order of the script's screen commands: the popup,
		// the bookmarks list, then the section after loading.
		string[] screens = Screens(output);
		Assert.Contains("\nPlace a bookmark here? You have 2 left. [frameFancyNE]\n[popupButton] Place it\n", screens[0]);
		Assert.Contains("\nBookmarks\n[bookmarkButton] Bookmark\nPlaced Bookmarks\n1. Section 1 [useItemButton]\n", screens[1]);
		Assert.Contains("\nThe road has been long", screens[2]);
		Assert.Contains("BBUnusedBookmarkCount\tint\t1\n", File.ReadAllText(Path.Combine(run.saves, "PlayerPrefs.txt")));
		// The save is stored under the bookmark's name, so its file name carries "Section 1".
		Assert.Equal(1, new BBCharacter((Hashtable)BBJSONParser.JsonDecode(File.ReadAllText(Path.Combine(run.saves, "savegames_Section 1")))).currentSectionID);

		// A second Play stands for a restarted Player on the same saves; the first run ended one
		// Alpha1 past the loaded section 1.
		Assert.Contains("\nThe village square is muddy", Screens(run.Play(Continue + "screen")).Last());

		// Inserts a hidden death marker at the head of the inventory; "$0" keeps the matched text,
		// and the trailing comma relies on Seed always leaving items after it.
		File.WriteAllText(run.autosaveFile, new Regex("\"inventory\":\\s*\\[").Replace(File.ReadAllText(run.autosaveFile),
			"$0{\"gameID\":\"BBCharacterIsDead\",\"type\":\"hidden\",\"quantity\":1,\"preBonusQuantity\":1},", 1));
		output = run.Play(Continue + "screen\ntap Last bookmark\nwait 4\nscreen");

		// Searched in the whole output because the popup comes before the first screen command.
		Assert.Contains("\nYou have died. Go back to your last bookmark or start again? [frameFancyNE]\n[popupButton] Last bookmark\n", output);
		Assert.Contains("\n[popupButton] Start again\n", output);
		Assert.Contains("\nThe road has been long", Screens(output).Last());
	}

	// J10: quitting autosaves the character: a balm used (section 1 gives two more) just before quitting stays spent and its healing kept.
	[Fact]
	public void QuittingAutosavesTheCharacter()
	{
		// Vitality 14 of 20 plus the balm's 4 gives 18; one balm held, two given by section 1, one
		// used leaves 2.
		PlayerRun run = new PlayerRun().AutosaveCharacter("Tester", 1, Item("vitality", "lifeStat", "Vitality", 14, 20, 3),
			Item("HealingBalm", "healing", "Healing Balm", 1, 0, 4, ",\"statID\":\"vitality\",\"statValue\":4"));
		// The script ends right after the balm is used, so the quantities checked next must have
		// been saved on quitting.
		run.Play(Continue + "tap InventoryButton\nwait 2\ntap UseItemButton\nwait 2\ntap Yes\nwait 2");
		Assert.Equal(new[] { 18, 2 }, new[] { run.Quantity("vitality"), run.Quantity("HealingBalm") });
	}

	// J11: taking the crown (section 15, shown as 70) gains Victor with a popup, and seeing the tower's picture
	// gains its image achievement; with the cover (credits) and the forest (section 1) seen before, that gains
	// Art Lover with its popup too. After a restart the crown is taken again without a popup; the achievements
	// popup shows them, the gallery's tower picture opens full screen, zooms in and closes.
	[Fact]
	public void AchievementsAreGainedOnceAndShownWithTheGallery()
	{
		// The same extra item goes into every seed, so only the section changes between plays.
		string lantern = Item("Lantern", "misc", "Lantern", 1, 0, 5);
		PlayerRun run = Seed(new PlayerRun(), 1, lantern);
		// The credits show the cover and Continue shows the forest, but without the tower neither
		// achievement is gained yet.
		string output = run.Play("tap SettingsButton\nwait 2\ntap CreditsButton\nwait 4\nscreen\nkey Alpha2\nwait 3\n" + Continue + "screen");
		Assert.Contains("\n[image cover]\n", output);
		Assert.Contains("\n[image forest]\n", output);
		Assert.DoesNotContain("Achievement gained!", output);

		// Re-seeding replaces the character at section 14; the pictures seen in the first play
		// still count toward Art Lover.
		Seed(run, 14, lantern);
		// Two popups come at once, so PopupButton is tapped twice.
		output = run.Play(Continue + "key Alpha4\nwait 3\nscreen\ntap PopupButton\nwait 2\ntap PopupButton\nwait 2");

		Assert.Contains("Achievement gained! Victor: You brought down the crown of the Tin Tower ", output);
		Assert.Contains(" Achievement gained! Art Lover: You saw every picture ", output);
		Assert.Contains("\n[popupButton] Great! [popupButton] Great!\n", output);

		// Third play: Victor is already gained, so taking the crown again must show no popup.
		Seed(run, 14, lantern);
		output = run.Play(Continue + "key Alpha4\nwait 3\nkey Menu\nwait 1\ntap MenuButton\nwait 3\ntap AchievementsButton\nwait 1.5\nscreen\n"
			+ "tap GalleryPicture\nwait 1\nscreen\ntap ZoomInButton\nwait 1\nscreen\ntap FullScreenImage(Clone)\nwait 1.5\nscreen");

		Assert.DoesNotContain("Achievement gained!", output);
		string[] screens = Screens(output);
		// Classic Hero is shown blank because it was never gained.
		Assert.Contains("\nAchievements\n[achVictoryIcon] Victor\n You brought down the crown of the Tin Tower\n[achievementBlank] Classic Hero\n", screens[0]);
		Assert.Contains("\n[achArtLoverIcon] Art Lover\n You saw every picture\n", screens[0]);
		Assert.Contains("\n[thumbCover] The Cover\n[thumbForest] Ashby\n[thumbTower] The Tower\n", screens[0]);
		// Screens 1 to 3 are the opened picture, the picture zoomed by 1.5, and the screen after
		// it closes.
		Assert.StartsWith("mainMenu\n[image tower]\n[fontMinus] [fontPlus]\n", screens[1]);
		Assert.StartsWith("mainMenu\n[image tower x1.5]\n", screens[2]);
		Assert.DoesNotContain("[image tower", screens[3]);
	}
}

// The rules bookmarks and achievements rest on: BBSaveGamesController and BBSavedGame, BBAchievement and
// BBAchievementController (kept out of the scene, so only what the test calls runs).
[Collection("engine")]
public class BookmarkRulesTests
{
	public BookmarkRulesTests()
	{
		GameData.Use();
	}

	// Saving moves the character's bookmarks to the unused count; each placed bookmark is a numbered save that
	// spends one, until none are left (unless unlimitedBookmarks); the saves come back in a new controller (a
	// restarted program) with the character as it was; a missing save loads nothing and keeps the other saves and bookmarks.
	[Fact]
	public void SavesKeepTheCharacterAndBookmarksAreSpent()
	{
		BBSaveGamesController saves = new BBSaveGamesController();
		BBCharacter character = new BBCharacter();
		character.currentSectionID = 7;
		character.pickupItem(new BBInventoryItem("vitality", "lifeStat", "Vitality", 12, 20));
		character.pickupItem(new BBInventoryItem("Rope", "misc", "Rope", 1, 0));
		character.pickupItem(new BBInventoryItem("bookmark", "bookmark", "Bookmark", 2, 0));
		// Dying before the autosave lets the loaded save be checked for the dead state later.
		character.die();

		// The autosave moves the 2 held bookmarks to the unused count, leaving the character none.
		saves.autosaveCharacter(character);
		Assert.Equal(2, saves.availableBookmarkCount());
		Assert.Empty(character.bookmarks());
		// Section 7, then section 9, then a third try with 0 left that saves nothing.
		saves.useNextBookmarkForCharacter(character);
		character.currentSectionID = 9;
		saves.useNextBookmarkForCharacter(character);
		saves.useNextBookmarkForCharacter(character);
		Assert.Equal(0, saves.availableBookmarkCount());

		// With unlimitedBookmarks two more saves at section 9 become "Section 9 #2" and "#3"; the
		// count reads 10 and stays 10 after the reset.
		BBConfigManager.instance.addTempConfigEntries((Hashtable)BBJSONParser.JsonDecode("{\"unlimitedBookmarks\": \"YES\"}"));
		saves.useNextBookmarkForCharacter(character);
		saves.useNextBookmarkForCharacter(character);
		Assert.Equal(10, saves.availableBookmarkCount());
		BBConfigManager.instance.resetTempConfig();
		character.currentSectionID = 11;
		// The autosave at 11 is kept apart from the numbered saves, which stay at 7 and 9.
		saves.autosaveCharacter(character);

		// A new controller reads everything back from storage, as a restarted program would.
		BBSaveGamesController restarted = new BBSaveGamesController();
		Assert.Equal(new ArrayList { "Section 7", "Section 9", "Section 9 #2", "Section 9 #3" }, restarted.saveGameNames());
		BBCharacter loaded = restarted.loadSavedCharacter("Section 7");
		Assert.Equal(7, loaded.currentSectionID);
		Assert.Equal(12, loaded.inventoryItemQuantity("vitality"));
		Assert.Equal(20, loaded.inventoryItem("vitality").slots);
		Assert.True(loaded.carryingItem("Rope"));
		Assert.True(loaded.isDead());
		Assert.Equal(11, restarted.loadAutosavedCharacter().currentSectionID);

		// A missing name gives null and leaves the 4 saves and 10 bookmarks alone.
		Assert.Null(restarted.loadSavedCharacter("Section 99"));
		Assert.Equal(4, restarted.saveGameNames().Count);
		Assert.Equal(10, restarted.availableBookmarkCount());
	}

	static BBAchievementController Achievements()
	{
		// Each call builds a fresh controller, so a second call stands for the next run and only
		// knows what was saved.
		BBAchievementController achievements = (BBAchievementController)Engine.CreatePrefab("GameController").AddComponent(typeof(BBAchievementController));
		achievements.theBook = new BBBook("GA1_160");
		achievements.loadItems();
		achievements.loadAchievements();
		return achievements;
	}

	// An item achievement needs every required item (one with none only by its own key); the classic win also
	// needs a character on Classic difficulty; an achievement is gained once and kept for the next run, as are
	// the image achievements seen.
	[Fact]
	public void AchievementsNeedTheirItemsAndAreKept()
	{
		BBAchievementController achievements = Achievements();
		BBAchievement victory = achievements.achievementWithGameID("achVictory");
		BBAchievement classicWin = achievements.achievementWithGameID("achClassicWin");
		BBMutableSet collected = new BBMutableSet();
		// The crown alone gains Victor, but not the classic win, which also needs the classic
		// difficulty item.
		collected.Add("Crown");
		Assert.True(victory.didGainAchievement(collected));
		Assert.False(classicWin.didGainAchievement(collected));
		Assert.False(achievements.achievementWithGameID("achArtLover").didGainAchievement(collected));
		// Art Lover needs no items, so of these only its own key gains it.
		collected.AddItemsFromArrayList(new ArrayList { "DifficultyLevelClassic", "ACH3" });
		Assert.True(classicWin.didGainAchievement(collected));
		Assert.True(achievements.achievementWithGameID("achArtLover").didGainAchievement(collected));

		BBCharacter novice = new BBCharacter();
		// A new character is not on Classic difficulty, so the classic win is refused.
		achievements.gainAchievement(classicWin, true, novice);
		Assert.False(achievements.hasGainedAchievement(classicWin));
		achievements.gainAchievement(victory, false, novice);
		achievements.gainAchievement(victory, true, novice);
		Assert.False(achievements.hasAchievementsToShow());
		achievements.gainAchievementWithImage("tower.png");

		// Victor and the tower image achievement come back in the next run; the refused classic
		// win does not.
		BBAchievementController nextRun = Achievements();
		Assert.True(nextRun.hasGainedAchievement(victory));
		Assert.True(nextRun.hasGainedAchievement("achVictory"));
		Assert.True(nextRun.hasGainedAchievement(nextRun.achievementWithGameID("achTower")));
		Assert.False(nextRun.hasGainedAchievement(classicWin));
		// Only item achievements are listed, in this fixed order; image achievements such as
		// achTower are not.
		Assert.Equal("achVictory achClassicWin achArtLover achLuckyRoller achUnluckyRoller",
			string.Join(" ", nextRun.itemAchievementList().Select(a => a.gameID)));
	}
}
