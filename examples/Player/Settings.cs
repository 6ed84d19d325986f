// The settings: the main menu's settings button and intro, the settings popup (a BBPopupBacking list of rows:
// a toggle for each PlayerPrefs setting, the font size, credits, restart, news, close, and jump to section
// when the config allows tester cheats), and the links tab of the game page.
//
// Where things are: the settings popup opens at the popup controller's popupPlacement1 and brings its own
// popup camera (Popups.popupCamera); on the game page the links tab hangs above the header (PageUI) and
// slides down when its handle is tapped.
using System;
using UnityEngine;

public static partial class Scenes
{
	static partial void AddMenuButtons(GameObject menu, GameObject popupController)
	{
		SettingsMenuButton(popupController);
		BookmarkMenuButtons(menu, popupController);
	}

	// The settings popup prefab BBPopupController.pupupSettingsWindow instantiates.
	static void SettingsPopup(BBPopupController popups)
	{
		SettingsParts.Make();
		popups.settingsPopupPrefab = SettingsParts.settingsPopup;
	}

	// The game page's links tab (support, more books), slid in and out by its handle (BBTabSlider).
	static void SettingsPageParts(GameObject page)
	{
		SettingsParts.Make();
		GameObject tab = Build.Obj("LinksTab", page, 250, 380);
		LinkButton("SupportLink", tab, "settings support", "supportLink", 0, 0);
		LinkButton("MoreBooksLink", tab, "settings more books", "moreBooksLink", 0, -50);
		BBTabSlider slider = Build.Add<BBTabSlider>(Build.Obj("LinksTabSlider", page, 0, 0));
		slider.tabButton = tab;
		slider.movementDistance = 200;
		GameObject handle = Build.NotificationButton("LinksTabHandle", page, "linksTab", 340, 470, "BBToggleTabButtons");
		((BBSpriteButton)handle.GetComponent(typeof(BBSpriteButton))).playButtonSound = false;
		Build.Add<BBPlaySoundAction>(handle).soundNotification = "BBPlayPageFlip";
	}

	// The main menu's settings button: a book animation plays over its icon while the popup opens;
	// and the intro (gone when BBSkipIntro is on).
	static void SettingsMenuButton(GameObject popupController)
	{
		SettingsParts.Make();
		GameObject button = Build.DelegateButton("SettingsButton", null, "menuButton", 0, -350, popupController, "pupupSettingsWindow");
		Build.Add<BBMakeDarkOnPress>(button);
		BBSpriteController icon = Build.Sprite("SettingsIcon", null, "settingsButton", -70, -350, -1);
		icon.scaleFactor = 0.6f;
		BBAnimatedMenuButton animated = Build.Add<BBAnimatedMenuButton>(button);
		animated.spriteToHide = icon;
		animated.animationPrefab = SettingsParts.settingsAnimation;
		SettingsParts.settingsAnimation.transform.position = new Vector3(-70, -350, -2);
		Build.Label("SettingsText", null, "menu settings", 0, -350, 14);

		GameObject intro = Build.Obj("Intro", null, 0, 240);
		Build.Add<BBSkipIntroDestroyer>(intro);
		BBAnimatedSpriteController introBook = (BBAnimatedSpriteController)Build.Obj("IntroBook", intro, 0, 0).AddComponent(typeof(BBAnimatedSpriteController));
		introBook.atlasKeyPrefix = "bookAnim";
		introBook.frames = 5;
		introBook.frameTime = 0.5f;

		// the book by the title: its neutral frame (nothing turns it in these scenes)
		BBDirectionalSpriteAnimation cover = (BBDirectionalSpriteAnimation)Build.Obj("CoverBook", null, -180, 380).AddComponent(typeof(BBDirectionalSpriteAnimation));
		cover.neutralPrefix = "bookAnim";
		cover.neutralFrameCount = 1;
		cover.forwardPrefix = "bookAnim";
		cover.forwardFrameCount = 5;
		cover.reversePrefix = "bookAnim";
		cover.reverseFrameCount = 5;
	}

	// A button opening a configured URL (BBLoadExternalURLAction) and logging it (BBLogEventAction).
	static GameObject LinkButton(string name, GameObject parent, string labelKey, string urlKey, float x, float y)
	{
		GameObject button = Build.Button(name, parent, "popupButton", x, y, -1);
		Build.Add<BBMakeDarkOnPress>(button);
		Build.Add<BBLoadExternalURLAction>(button).urlKey = urlKey;
		Build.Add<BBLogEventAction>(button).param = urlKey;
		TextMesh label = Build.Text(name + "Text", parent, "", x, y, 14);
		Build.Add<BBLocalizedTextMesh>(label.gameObject).key = labelKey;
		return button;
	}
}

public static class SettingsParts
{
	public const float listWidth = 400;
	public const float listHeight = 720;
	const float labelSize = 2;   // BBMenuButtonLayoutController scales labels by unityMenuLabelFontScale

	public static GameObject settingsPopup, settingsAnimation;

	public static void Make()
	{
		if (settingsPopup != null) return;
		Popups.Make();

		// what BBAnimatedMenuButton instantiates: the book frames played once, then the button's icon again
		settingsAnimation = Engine.CreatePrefab("SettingsAnimation");
		BBAnimatedSpriteController book = (BBAnimatedSpriteController)settingsAnimation.AddComponent(typeof(BBAnimatedSpriteController));
		book.atlasKeyPrefix = "bookAnim";
		book.frames = 5;
		book.frameTime = 0.1f;
		book.scaleFactor = 0.6f;

		settingsPopup = Engine.CreatePrefab("SettingsPopup");
		// the frame: corners, edges and a backdrop behind the rows
		BBFrameMaker frame = Popups.Frame(Build.Obj("SettingsFrame", settingsPopup, 0, 0), listWidth, listHeight, "popupBackdrop", true);
		GameObject listObject = Build.Obj("SettingsList", settingsPopup, 0, 0);
		BBPopupBacking list = Build.Add<BBPopupBacking>(listObject);
		list.popupCameraPrefab = Popups.popupCamera;
		list.theFrame = frame;
		list.theBackdrop = (BBSpriteController)frame.backdrop.GetComponent(typeof(BBSpriteController));
		list.itemList = listObject;
		list.placement = new Vector3(0, listHeight / 2 - 60, 0);
		list.buttonPrefabs = new GameObject[] {
			HeaderRow("SettingsHeader", "settings title"),
			ToggleRow("Sound", "settings sound", "BBSoundEffectsOn", true),
			ToggleRow("Music", "settings music", "BBMusicOn", true),
			ToggleRow("Quickdice", "settings quickdice", "BBQuickdiceOn", false),
			ToggleRow("RandomSections", "settings random sections", "BBRandomizeSectionNumbersKey", false),
			ToggleRow("BackButtons", "settings back buttons", "BBShowBackButtons", false),
			ToggleRow("SkipIntro", "settings skip intro", "BBSkipIntro", false),
			CheatModeRow(),
			FontSizeRow(),
			CreditsRow(),
			ButtonRow("RestartBook", "settings restart", "restartButton", "showRestartBookPopup"),
			NewsRow(),
			ButtonRow("CloseSettings", "menu close", "closeButton", "BBMenuButtonPressed"),
		};
		list.debugPrefabs = new GameObject[] { JumpRow() };

		// The restart question sends "restartBook" to the list: BBSettingsList loads the book cover scene,
		// and this action (the main menu's New Adventure) first puts the difficulty book in it.
		Build.Add<BBCheckPlayerStateAction>(listObject).forceRestart = true;
	}

	// The list's title between two header hands (BBMenuHeaderLayoutController).
	static GameObject HeaderRow(string name, string key)
	{
		GameObject row = Engine.CreatePrefab(name);
		BBMenuHeaderLayoutController header = Build.Add<BBMenuHeaderLayoutController>(row);
		header.labelMesh = Label(row, key, 0, TextAnchor.MiddleLeft);
		header.leftHand = Build.Sprite("LeftHand", row, "headerLeft", 0, 0);
		header.rightHand = Build.Sprite("RightHand", row, "headerRight", 0, 0);
		return row;
	}

	// A row: its label on the left (BBMenuButtonLayoutController moves it by unityMenuLabelOffset).
	static BBMenuButtonLayoutController Row(string name, string labelKey)
	{
		GameObject row = Engine.CreatePrefab(name + "Row");
		BBMenuButtonLayoutController layout = Build.Add<BBMenuButtonLayoutController>(row);
		layout.label = Label(row, labelKey, -60, TextAnchor.MiddleLeft).gameObject;
		return layout;
	}

	static TextMesh Label(GameObject row, string key, float x, TextAnchor anchor)
	{
		TextMesh text = Build.Text("Label", row, "", x, 0, labelSize, anchor);
		Build.Add<BBLocalizedTextMesh>(text.gameObject).key = key;
		return text;
	}

	// A switch for a PlayerPrefs setting (BBToggleButton); the sound switches tell BBSoundFX.
	static GameObject ToggleRow(string name, string labelKey, string prefKey, bool sound)
	{
		BBMenuButtonLayoutController layout = Row(name, labelKey);
		GameObject toggle = Build.Button(name + "Toggle", layout.gameObject, "toggleOn", 0, 0, -1);
		BBSpriteButton button = (BBSpriteButton)toggle.GetComponent(typeof(BBSpriteButton));
		button.playButtonSound = false;
		button.playCheckboxSound = true;
		BBToggleButton state = Build.Add<BBToggleButton>(toggle);
		state.prefKey = prefKey;
		state.upStateKeyOn = "toggleOn";
		state.downStateKeyOn = "toggleOnDown";
		state.upStateKeyOff = "toggleOff";
		state.downStateKeyOff = "toggleOffDown";
		if (sound) Build.Add<BBNotificationAction>(toggle).notification = "BBSoundSettingsChanged";
		layout.toggleSwitch = toggle;
		return layout.gameObject;
	}

	// Cheat mode: its switch turns back off unless the classic win achievement was gained (BBCheatButtonCheckAction).
	static GameObject CheatModeRow()
	{
		GameObject row = ToggleRow("CheatMode", "settings cheat mode", "BBCheatModeOn", false);
		foreach (Transform child in row.transform)
		{
			if (child.gameObject.name == "CheatModeToggle") Build.Add<BBCheatButtonCheckAction>(child.gameObject);
		}
		return row;
	}

	// A button sending its message to the list (BBSettingsList sets itself as each row's delegate).
	static GameObject ButtonRow(string name, string labelKey, string atlasKey, string message)
	{
		BBMenuButtonLayoutController layout = Row(name, labelKey);
		GameObject button = RowButton(name + "Button", layout.gameObject, atlasKey);
		if (message != null) Build.Add<BBDelegateAction>(button).delegateAction = message;
		Build.Add<BBLogEventAction>(button).param = name;
		layout.button = button;
		return layout.gameObject;
	}

	static GameObject RowButton(string name, GameObject row, string atlasKey)
	{
		GameObject button = Build.Button(name, row, atlasKey, 0, 0, -1);
		if (atlasKey != "popupButton") ((BBSpriteController)button.GetComponent(typeof(BBSpriteController))).scaleFactor = 0.6f;
		else ((BBSpriteController)button.GetComponent(typeof(BBSpriteController))).scaleFactor = 0.5f;
		Build.Add<BBMakeDarkOnPress>(button);
		return button;
	}

	// Credits: section 0 of the game book as a non-game book; a book animates on the button meanwhile.
	static GameObject CreditsRow()
	{
		GameObject row = ButtonRow("Credits", "settings credits", "creditsButton", "showCredits");
		GameObject button = ((BBMenuButtonLayoutController)row.GetComponent(typeof(BBMenuButtonLayoutController))).button;
		// beside the button, not under it (a sprite's transform is scaled to its pixel size)
		BBSpriteController book = Build.Sprite("CreditsBook", row, "bookAnim00", 100 - 40, 0, -2);
		BBMenuButtonAnimation animation = Build.Add<BBMenuButtonAnimation>(button);
		animation.sprite = book;
		animation.atlasKeyPrefix = "bookAnim";
		animation.endFrame = 5;
		animation.staticFrameScale = 0.3f;
		animation.movingFrameScale = 0.6f;
		Build.Add<BBSpriteHiderAction>(button).spritesToHide = new BBSpriteController[] { (BBSpriteController)button.GetComponent(typeof(BBSpriteController)) };
		return row;
	}

	static GameObject NewsRow()
	{
		GameObject row = ButtonRow("News", "settings news", "popupButton", null);
		GameObject button = ((BBMenuButtonLayoutController)row.GetComponent(typeof(BBMenuButtonLayoutController))).button;
		Build.Add<BBLoadExternalURLAction>(button).urlKey = "newsLink";
		return row;
	}

	// Jump to section (tester cheats only: BBSettingsList shows debugPrefabs when allowTesterCheats is YES).
	static GameObject JumpRow()
	{
		GameObject row = ButtonRow("Jump", "settings jump", "popupButton", null);
		GameObject button = ((BBMenuButtonLayoutController)row.GetComponent(typeof(BBMenuButtonLayoutController))).button;
		Build.Add<BBJumpToSectionAction>(button);
		return row;
	}

	// Text size: minus, the size, plus (BBFontSizeControl; the page reflows on BBUpdateFont).
	static GameObject FontSizeRow()
	{
		GameObject row = Engine.CreatePrefab("FontSizeRow");
		BBFontSizeControl control = Build.Add<BBFontSizeControl>(row);
		TextMesh name = Build.Text("Label", row, "", -120, 0, labelSize, TextAnchor.MiddleLeft);
		control.nameLabel = Build.Add<BBAutoSizeText>(name.gameObject);
		control.nameLabel.width = 150;
		Build.Add<BBLocalizedTextMesh>(name.gameObject).key = "settings font size";
		TextMesh size = Build.Text("FontSize", row, "", 90, 0, labelSize);
		control.sizeLabel = Build.Add<BBAutoSizeText>(size.gameObject);
		control.sizeLabel.width = 40;
		FontButton("FontMinus", row, "fontMinus", 40, "minusSize");
		FontButton("FontPlus", row, "fontPlus", 140, "plusSize");
		return row;
	}

	static void FontButton(string name, GameObject row, string atlasKey, float x, string message)
	{
		GameObject button = Build.Button(name, row, atlasKey, x, 0, -1);
		Build.Add<BBMakeDarkOnPress>(button);
		BBDelegateAction action = Build.Add<BBDelegateAction>(button);
		action.delegateObject = row;
		action.delegateAction = message;
		action.disallowDelegateChange = true;
	}
}
