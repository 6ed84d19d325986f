// The game page (gamePage) and the non-game book page (bookCover): BBMasterLayout and all it is wired to.
// Both scenes held the same page machinery; bookCover shows a non-game book (the difficulty book) in it.
//
// Where things are (portrait 768x1024, a world unit a pixel):
// - the pages around the origin (a page every 1000 to the right; parked pages and links at y -1000),
//   seen by the page camera, which BBPageFlipper moves a page at a time;
// - the header, page markers and page buttons around (0, 3000), seen by the main camera;
// - the overlay camera (BBCameraPageFlipper slides it while the snapshot of the old page leaves), far below.
// Parts added through AddPageParts should keep clear of these places.
using System;
using UnityEngine;

public static partial class Scenes
{
	// Each part of the game adds what it brings to the game page (see its own file).
	static partial void AddRolls(BBRollDispatch dispatch);
	static partial void AddLinkPopups(BBRollDispatch dispatch);
	static partial void AddPageParts(GameObject page, GameObject popupController);

	const float pageUIY = 3000f;
	const float overlayY = -6000f;
	const float wordSize = 1.6f;

	static GameObject wordPrefab, pagePrefab, placeholderPagePrefab, linkButtonPrefab, inlineImagePrefab, spacerPrefab, markerPrefab;

	static void GamePage()
	{
		PageScene();
	}

	static void BookCover()
	{
		PageScene();
	}

	// The parts other helpers add to the page scenes (page: the PageUI object, around (0, 3000)).
	static partial void AddPageParts(GameObject page, GameObject popupController)
	{
		InventoryPageParts(page);
		BookmarkPageParts(page);
		SettingsPageParts(page);
	}

	static void MakePagePrefabs()
	{
		if (pagePrefab != null) return;

		// a word of the page: a TextMesh hanging from its top left corner
		wordPrefab = Engine.CreatePrefab("word");
		TextMesh word = Build.Add<TextMesh>(wordPrefab);
		word.font = Build.regularFont;
		word.anchor = TextAnchor.UpperLeft;
		word.characterSize = wordSize;
		Build.Add<BBLayoutWord>(wordPrefab);

		pagePrefab = Engine.CreatePrefab("page");
		BBLayoutPage page = Build.Add<BBLayoutPage>(pagePrefab);
		page.wordPrefab = wordPrefab;
		page.pageHeight = 720;

		placeholderPagePrefab = Engine.CreatePrefab("placeholderPage");
		Build.Add<BBLayoutPage>(placeholderPagePrefab).pageHeight = 720;

		// a link button: BBLayoutLinkManager gives it its link, name and atlas keys
		linkButtonPrefab = Engine.CreatePrefab("linkButton");
		Build.Add<BBSpriteController>(linkButtonPrefab);
		Build.Add<BoxCollider>(linkButtonPrefab);
		linkButtonPrefab.tag = "touchable";
		Build.Add<BBSpriteButton>(linkButtonPrefab);
		// the sound action comes first: the link action lays the page out again and hands this button the next link
		BBLinkButtonSoundAction sound = Build.Add<BBLinkButtonSoundAction>(linkButtonPrefab);
		sound.linkSound = (AudioClip)Resources.Load("Media/soundFX/linkClick");
		sound.combatSound = (AudioClip)Resources.Load("Media/soundFX/combatStart");
		sound.rollSound = (AudioClip)Resources.Load("Media/soundFX/diceThrow");
		sound.skillSound = sound.rollSound;
		sound.tradeSound = (AudioClip)Resources.Load("Media/soundFX/buttonClick");
		Build.Add<BBStoryLinkAction>(linkButtonPrefab);
		Build.Add<BBPressDownState>(linkButtonPrefab);

		inlineImagePrefab = Engine.CreatePrefab("inlineImage");
		Build.Add<MeshRenderer>(inlineImagePrefab);
		Build.Add<BoxCollider>(inlineImagePrefab);
		Build.Add<BBInlineImage>(inlineImagePrefab);

		spacerPrefab = Engine.CreatePrefab("spacer");
		Build.Add<MeshRenderer>(spacerPrefab);

		markerPrefab = Engine.CreatePrefab("pageMarker");
		Build.Add<BBPageMarker>(markerPrefab);
	}

	static void PageScene()
	{
		MakePagePrefabs();

		GameObject ui = Build.Obj("PageUI", null, 0, pageUIY);
		Camera camera = Build.Camera("Main Camera", ui, 0, 0, 512, 1);
		camera.gameObject.tag = "MainCamera";
		Controllers(camera);
		Camera pageCamera = Build.Camera("PageCamera", null, 0, 0, 512, 0);
		Camera renderCamera = Build.Camera("RenderCamera", pageCamera.gameObject, 0, 0, 512, -1);
		renderCamera.enabled = false;
		Camera overlayCamera = Build.Camera("OverlayCamera", null, 0, overlayY, 512, 2);
		BBCameraPageFlipper flipAnimator = Build.Add<BBCameraPageFlipper>(overlayCamera.gameObject);

		// links are touched through the page camera, buttons through the main camera
		BBTouchController touch = (BBTouchController)GameObject.Find("TouchController").GetComponent(typeof(BBTouchController));
		touch.cameras = new Camera[] { camera, pageCamera };

		// the parts the layout calls while it lays a section out: they start before BBMasterLayout
		BBLayoutLinkManager linkManager = Build.Add<BBLayoutLinkManager>(Build.Obj("LinkManager"));
		linkManager.arrowButtonPrefab = linkButtonPrefab;
		touch.linkManager = linkManager;

		BBLayoutImageManager imageManager = Build.Add<BBLayoutImageManager>(Build.Obj("ImageManager"));
		imageManager.maskedImagePrefab = inlineImagePrefab;
		imageManager.nonMaskedImagePrefab = inlineImagePrefab;

		BBSpacerController spacers = Build.Add<BBSpacerController>(Build.Obj("SpacerController"));
		spacers.spacerPrefab = spacerPrefab;
		spacers.spacerTextures = new Texture2D[] { (Texture2D)Resources.Load("Media/spacer") };

		GameObject pageHolder = Build.Obj("PageHolder", null, 0, 0);
		TextMesh referenceWord = Build.Text("ReferenceWord", null, "Reference", 0, overlayY - 1000, wordSize, TextAnchor.UpperLeft);
		referenceWord.renderer.enabled = false;

		// the header: the book's title and the section number take turns as pages turn
		GameObject header = Build.Obj("Header", ui, 0, 470);
		BBPortraitHeader portraitHeader = Build.Add<BBPortraitHeader>(header);
		TextMesh title = Build.Text("TitleHeader", header, "", 0, 0, 16);
		BBConfigTextMesh titleText = Build.Add<BBConfigTextMesh>(title.gameObject);
		titleText.configKey = "bookTitle";
		titleText.textColor = Color.black;
		titleText.maxWidth = 600;
		portraitHeader.titleHeader = titleText;
		TextMesh sectionNumber = Build.Text("SectionNumber", header, "", 0, 0, 16);
		portraitHeader.sectionHeader = sectionNumber;

		BBPageMarkerController markers = Build.Add<BBPageMarkerController>(Build.Obj("PageMarkers", ui, 0, -430));
		markers.markerPrefab = markerPrefab;

		// page turning buttons at the sides; the menu buttons slide in and out (BBButtonSlider)
		Build.NotificationButton("PageBackButton", ui, "pageBackButton", -330, -480, "BBFlipBackward");
		Build.NotificationButton("PageForwardButton", ui, "pageForwardButton", 330, -480, "BBFlipForward");

		GameObject popupController = PopupController();
		GameObject bookmarks = Build.Obj("BookmarkController", ui, 0, 0);
		Build.Add<BBBookmarkController>(bookmarks);

		GameObject pageButtons = Build.Obj("PageButtons", ui, 0, -480);
		GameObject menuButton = Build.Button("MenuButton", pageButtons, "backButton", -150, 0);
		BBLoadBookAction toMenu = Build.Add<BBLoadBookAction>(menuButton);
		toMenu.sceneToLoad = "mainMenu";
		toMenu.bookPrefixKey = "gamebookPrefix";
		toMenu.isGameBook = true;
		GameObject inventoryButton = Build.NotificationButton("InventoryButton", pageButtons, "inventoryButton", -50, 0, "BBShowInventory");
		GameObject bookmarkButton = Build.DelegateButton("BookmarkButton", pageButtons, "bookmarkButton", 50, 0, bookmarks, "popupAddBookmarkWindow");
		Build.DelegateButton("SettingsButton", pageButtons, "settingsButton", 150, 0, popupController, "pupupSettingsWindow");
		BBButtonSlider slider = Build.Add<BBButtonSlider>(Build.Obj("ButtonSlider", ui, 0, 0));
		slider.pageButtons = pageButtons;
		slider.gameBookButtons = new GameObject[] { inventoryButton, bookmarkButton };

		BBRollDispatch dispatch = Build.Add<BBRollDispatch>(Build.Obj("RollDispatch"));
		AddRolls(dispatch);
		AddLinkPopups(dispatch);

		GameObject layoutObject = Build.Obj("MasterLayout");
		layoutObject.tag = "masterLayout";
		BBMasterLayout layout = Build.Add<BBMasterLayout>(layoutObject);
		layout.gameControllerPrefab = gameControllerPrefab;
		layout.configControllerPrefab = configPrefab;
		layout.rollDispatch = dispatch;
		layout.displayMesh = sectionNumber;
		layout.regularFont = Build.regularFont;
		layout.boldFont = Build.boldFont;
		layout.italicFont = Build.italicFont;
		layout.fontColor = Color.black;
		layout.pagePrefab = pagePrefab;
		layout.placeholderPagePrefab = placeholderPagePrefab;
		layout.pageHolder = pageHolder;
		layout.referenceWordMesh = referenceWord;
		layout.linkManager = linkManager;
		layout.imageManager = imageManager;
		layout.menuButtonSlider = slider;
		layout.pageLayoutDistance = 1000;
		layout.columnLayoutDistance = 500;

		// BBPageFlipper starts after the layout has counted the pages
		BBPageFlipper flipper = Build.Add<BBPageFlipper>(Build.Obj("PageFlipper"));
		flipper.overlayCamera = overlayCamera;
		flipper.pageCamera = pageCamera;
		flipper.renderCamera = renderCamera;
		flipper.flipAnimator = flipAnimator;
		flipper.buttonSlider = slider;
		flipper.markerController = markers;
		flipper.masterLayout = layout;
		layout.pageFlipper = flipper;

		AddPageParts(ui, popupController);
	}
}
