// Bookmarks, saves, achievements and the gallery: the bookmarks popup (the bookmarks left, with the button that
// places one, and the placed bookmarks, each with a button that loads it), the achievements popup (the
// achievements, then the gallery of image achievements), the full screen image a gallery picture opens, and
// the game page's bookmark parts. The other parts' hooks call the methods below:
//   BookmarkPopups, AchievementPopup (AddPopupPrefabs), BookmarkMenuButtons (AddMenuButtons),
//   BookmarkPageParts (AddPageParts).
//
// The prefabs and their parts are made once, in Saves.
//
// Where things are: the popup lists stand at the popups' popupPlacement1 (Popups.cs) and are seen by the popups'
// camera; the full screen image stands far right (x 20000) with its own camera (depth 20) in front of them.
using System;
using UnityEngine;

public static partial class Scenes
{
	static void BookmarkPopups(BBPopupController popups)
	{
		Saves.Make();
		popups.bookmarksPopupPrefab = Saves.bookmarksPopup;
	}

	static void AchievementPopup(BBPopupController popups)
	{
		Saves.Make();
		popups.achievementPopupPrefab = Saves.achievementPopup;
	}

	// The main menu's Achievements button: the achievements popup holds the gallery too. The bookmarks popup is
	// the game page's (BBBookmarkLoader reflows the page's BBMasterLayout); on the cover, Continue offers a dead
	// character the last bookmark.
	static void BookmarkMenuButtons(GameObject menu, GameObject popupController)
	{
		Build.DelegateButton("AchievementsButton", null, "menuButton", 0, -250, popupController, "popupAchievementsWindow");
		Build.Label("AchievementsText", null, "menu achievements", 0, -250, 14);
	}

	// The game page: what BBBookmarkController shows when a bookmark is placed (by the page buttons), and the
	// Bookmarks button beside the page helper's bookmark button, opening the bookmarks popup; like the bookmark
	// button it needs a character, so the button slider leaves it out of a non-game book.
	static void BookmarkPageParts(GameObject page)
	{
		Saves.Make();
		BBBookmarkController bookmarks = (BBBookmarkController)GameObject.Find("BookmarkController").GetComponent(typeof(BBBookmarkController));
		bookmarks.placeBookmarkPrefab = Saves.placedBookmark;
		Saves.placedBookmark.transform.position = page.transform.position + new Vector3(50, -400, -5);

		GameObject pageButtons = GameObject.Find("PageButtons");
		GameObject list = Build.DelegateButton("BookmarksButton", pageButtons, "bookmarksButton", 250, 0, GameObject.Find("PopupController"), "popupBookmarksWindow");
		BBButtonSlider slider = (BBButtonSlider)GameObject.Find("ButtonSlider").GetComponent(typeof(BBButtonSlider));
		GameObject[] gameBookButtons = new GameObject[slider.gameBookButtons.Length + 1];
		slider.gameBookButtons.CopyTo(gameBookButtons, 0);
		gameBookButtons[gameBookButtons.Length - 1] = list;
		slider.gameBookButtons = gameBookButtons;
	}
}

public static class Saves
{
	const float fullScreenX = 20000f;

	public static GameObject bookmarksPopup, achievementPopup, bookmarkLoader, placedBookmark, bigImage;

	public static void Make()
	{
		if (bookmarksPopup != null) return;
		Popups.Make();

		// loads a placed bookmark behind a fade (BBPlacedBookmarksList instantiates it)
		bookmarkLoader = Engine.CreatePrefab("BookmarkLoader");
		BBBookmarkLoader loader = Build.Add<BBBookmarkLoader>(bookmarkLoader);
		GameObject fade = Build.Obj("Fader", bookmarkLoader, 0, 0, -50);
		Build.Add<MeshRenderer>(fade);
		loader.fader = Build.Add<BBFader>(fade);

		// a bookmark dropping into the book by the page buttons when one is placed; it goes when it has played
		placedBookmark = Engine.CreatePrefab("PlacedBookmark");
		BBAnimatedSpriteController drop = Build.Add<BBAnimatedSpriteController>(placedBookmark);
		drop.atlasKeyPrefix = "bookAnim";
		drop.frames = 5;

		// the bookmarks popup: the bookmarks left (with the button that places one), then the placed bookmarks
		GameObject unused = Engine.CreatePrefab("UnusedBookmarks");
		BBUnusedBookmarksItem unusedItem = Build.Add<BBUnusedBookmarksItem>(unused);
		unusedItem.buttonHeight = 60;
		GameObject place = Build.Button("PlaceBookmarkButton", unused, "bookmarkButton", -150, 0);
		Build.Add<BBUseBookmarkAction>(place);
		unusedItem.button = (BBSpriteController)place.GetComponent(typeof(BBSpriteController));
		unusedItem.label = AutoSizeText("BookmarksLeft", unused, -100, 0, 16, TextAnchor.MiddleLeft, 300);
		unusedItem.wideLabel = AutoSizeText("NoBookmarksLeft", unused, 0, 0, 16, TextAnchor.MiddleCenter, 400);

		GameObject listItem = Engine.CreatePrefab("BookmarkItem");
		BBListItemButton item = Build.Add<BBListItemButton>(listItem);
		item.buttonLabel = AutoSizeText("Label", listItem, -180, 0, 16, TextAnchor.MiddleLeft, 280);
		GameObject load = Build.DelegateButton("LoadBookmarkButton", listItem, "useItemButton", 0, 0, listItem, "notifyDelegate");
		((BBDelegateAction)load.GetComponent(typeof(BBDelegateAction))).disallowDelegateChange = true;
		item.button = (BBSpriteController)load.GetComponent(typeof(BBSpriteController));

		GameObject placed = Engine.CreatePrefab("PlacedBookmarks");
		BBPlacedBookmarksList placedList = Build.Add<BBPlacedBookmarksList>(placed);
		placedList.listItemButtonPrefab = listItem;
		placedList.bookmarkLoaderPrefab = bookmarkLoader;

		bookmarksPopup = Engine.CreatePrefab("BookmarksPopup");
		PopupList(bookmarksPopup, 520, 600, 260,
			Heading("bookmarks title", 20), unused, Heading("bookmarks placed", 16), placed, CloseItem("BookmarksCloseButton"));

		// the achievements popup: the achievements, then the gallery
		GameObject achievementItem = Engine.CreatePrefab("AchievementItem");
		BBAchievementItem achievement = Build.Add<BBAchievementItem>(achievementItem);
		achievement.icon = Build.Sprite("AchievementIcon", achievementItem, "achievementBlank", -260, 10);
		achievement.title = AutoSizeText("Title", achievementItem, -210, 10, 16, TextAnchor.MiddleLeft, 460);
		TextMesh description = Build.Text("Description", achievementItem, "", -210, -4, 12, TextAnchor.UpperLeft);
		achievement.description = Build.Add<BBMultiLineText>(description.gameObject);
		achievement.description.width = 460;

		GameObject achievements = Engine.CreatePrefab("AchievementList");
		BBAchievementList achievementList = Build.Add<BBAchievementList>(achievements);
		achievementList.achievementItemPrefab = achievementItem;
		achievementList.minimumHeight = 75;

		GameObject galleryItem = Engine.CreatePrefab("GalleryItem");
		BBGalleryItem gallery = Build.Add<BBGalleryItem>(galleryItem);
		GameObject picture = Build.Button("GalleryPicture", galleryItem, "galleryImageBlank", -230, 0);
		gallery.icon = (BBSpriteController)picture.GetComponent(typeof(BBSpriteController));
		gallery.icon.scaleFactor = 0.75f;
		Build.Add<BBImageBigifier>(picture).bigImagePrefab = BigImage();
		gallery.title = AutoSizeText("Title", galleryItem, -170, 0, 16, TextAnchor.MiddleLeft, 430);

		GameObject galleryList = Engine.CreatePrefab("ArtGalleryList");
		BBArtGalleryList artGallery = Build.Add<BBArtGalleryList>(galleryList);
		artGallery.achievementItemPrefab = galleryItem;
		artGallery.minimumHeight = 75;

		achievementPopup = Engine.CreatePrefab("AchievementsPopup");
		PopupList(achievementPopup, 700, 1000, 480,
			Heading("achievements title", 20), achievements, Heading("gallery title", 20), galleryList, CloseItem("AchievementsCloseButton"));
	}

	// BBImageBigifier's picture over the whole screen: a tap on it closes it (BBFullScreenImage), the buttons
	// at the foot zoom it (BBZoomToucher on the picture's holder).
	static GameObject BigImage()
	{
		bigImage = Engine.CreatePrefab("FullScreenImage");
		bigImage.transform.position = new Vector3(fullScreenX, 0, 0);
		BBFullScreenImage view = Build.Add<BBFullScreenImage>(bigImage);
		Build.Add<BoxCollider>(bigImage).size = new Vector3(768, 1024, 1);
		bigImage.tag = "touchable";
		Build.Add<BBSpriteButton>(bigImage);
		view.popupCamera = Build.Camera("FullScreenCamera", bigImage, 0, 0, 512, 20);

		GameObject backdrop = Build.Obj("Backdrop", bigImage, 0, 0, 50);
		backdrop.transform.localScale = new Vector3(768, 1024, 1);
		Build.Add<MeshRenderer>(backdrop);
		view.blackBackdrop = Build.Add<BBFader>(backdrop);

		GameObject zoom = Build.Obj("Zoom", bigImage, 0, 0);
		BBZoomToucher toucher = Build.Add<BBZoomToucher>(zoom);
		toucher.minScale = 1;
		toucher.minViewScale = 1;
		toucher.maxScale = 4;
		GameObject picture = Build.Obj("Picture", zoom, 0, 0);
		Build.Add<MeshRenderer>(picture);
		view.image = Build.Add<BBInlineImage>(picture);
		view.image.imageWidth = 600;
		view.image.imageHeight = 600;
		view.image.maxWidth = 700;
		view.image.maxHeight = 900;
		view.imageFader = Build.Add<BBFader>(picture);
		view.imageFader.color = Color.white;

		// the zoom buttons stand in front of the view, whose own collider (a tap anywhere else) closes it
		Build.DelegateButton("ZoomOutButton", bigImage, "fontMinus", -100, -450, zoom, "zoomOut").transform.localPosition += new Vector3(0, 0, -10);
		Build.DelegateButton("ZoomInButton", bigImage, "fontPlus", 100, -450, zoom, "zoomIn").transform.localPosition += new Vector3(0, 0, -10);
		return bigImage;
	}

	// A popup list (BBPopupBacking) in its frame: BBSettingsList.Start places the items top down from the top.
	static void PopupList(GameObject popup, float width, float height, float top, params GameObject[] items)
	{
		GameObject go = Build.Obj("List", popup, 0, 0);
		BBPopupBacking list = Build.Add<BBPopupBacking>(go);
		list.popupCameraPrefab = Popups.popupCamera;
		list.placement = new Vector3(0, top, 0);
		list.buttonPrefabs = items;
		list.debugPrefabs = new GameObject[0];
		BBFrameMaker frame = Build.Add<BBFrameMaker>(Build.Obj("Frame", go, 0, 0));
		frame.width = width;
		frame.height = height;
		frame.backdrop = Build.Sprite("Backdrop", frame.gameObject, "popupBackdrop", 0, 0, 50).gameObject;
		list.theFrame = frame;
	}

	// A list item showing the config's text for a key.
	static GameObject Heading(string configKey, float characterSize)
	{
		GameObject go = Engine.CreatePrefab("Heading");
		Build.Add<BBMenuButton>(go).buttonHeight = 40;
		Build.Label("Text", go, configKey, 0, 0, characterSize);
		return go;
	}

	// A list item closing its popup: placing it gives its BBDelegateAction the list as delegate.
	static GameObject CloseItem(string name)
	{
		GameObject go = Engine.CreatePrefab("Close");
		Build.Add<BBMenuButton>(go).buttonHeight = 60;
		GameObject button = Build.Button(name, go, "closeButton", -60, 0);
		Build.Add<BBDelegateAction>(button).delegateAction = "closePopup";
		Build.Label("CloseText", go, "menu close", 20, 0, 16);
		return go;
	}

	static BBAutoSizeText AutoSizeText(string name, GameObject parent, float x, float y, float characterSize, TextAnchor anchor, int width)
	{
		TextMesh mesh = Build.Text(name, parent, "", x, y, characterSize, anchor);
		BBAutoSizeText text = Build.Add<BBAutoSizeText>(mesh.gameObject);
		text.width = width;
		return text;
	}
}
