// The popups: the prefabs BBPopupController instantiates (one-, multi-, no-button, text input, the backing
// panel) and the trade, item and riddle controllers BBRollDispatch instantiates for trade, itemLink and
// riddle links (input links go straight to the text input popup).
//
// Where things are: popups stand far left of everything else (popupPlacement1/2/3 at x -3000, -5000,
// -7000; the backing panel at -9000), each seen by its own popup camera (depth 10) that BBPopupPopper
// pops open and registers with BBTouchController, so touches go to the popup while it is up.
// The backing panel has its own camera (depth 5) showing a dimmed screen behind the popup lists.
using System;
using UnityEngine;

public static partial class Scenes
{
	static partial void AddPopupPrefabs(BBPopupController popups)
	{
		Popups.Make();
		popups.oneButtonPopupPrefab = Popups.oneButton;
		popups.multiButtonPopupPrefab = Popups.multiButton;
		popups.noButtonPopupPrefab = Popups.noButton;
		popups.textInputPopupPrefab = Popups.textInput;
		popups.backingDesktopPrefab = Popups.backingDesktop;
		popups.backingMobilePrefab = Popups.backingMobile;
		popups.popupPlacement1 = new Vector3(-3000, 0, 0);
		popups.popupPlacement2 = new Vector3(-5000, 0, 0);
		popups.popupPlacement3 = new Vector3(-7000, 0, 0);

		// the popups the other parts bring (their own files)
		SettingsPopup(popups);
		BookmarkPopups(popups);
		AchievementPopup(popups);
		CombatOptionsPopup(popups);
	}

	static partial void AddLinkPopups(BBRollDispatch dispatch)
	{
		Popups.Make();
		dispatch.tradePrefab = Popups.trade;
		dispatch.itemLinkPrefab = Popups.itemLink;
		dispatch.riddleLinkPrefab = Popups.riddleLink;
	}
}

public static class Popups
{
	public const float windowWidth = 420;
	public const float buttonWidth = 390;
	public const float textSize = 12;

	public static GameObject popupCamera, windowButton, oneButton, multiButton, noButton, textInput, backingDesktop, backingMobile;
	public static GameObject trade, itemLink, riddleLink;

	public static void Make()
	{
		if (popupCamera != null) return;

		popupCamera = PopupCamera("PopupCamera");

		// the buttons a multi-button popup adds after its first
		windowButton = Engine.CreatePrefab("PopupButton");
		WindowButton(windowButton);

		oneButton = Engine.CreatePrefab("OneButtonPopup");
		Window<BBOneButtonPopupWindow>(oneButton, true);

		multiButton = Engine.CreatePrefab("MultiButtonPopup");
		Window<BBMultiButtonPopupWindow>(multiButton, true).popupWindowButtonPrefab = windowButton;

		noButton = Engine.CreatePrefab("NoButtonPopup");
		Window<BBNoButtonPopup>(noButton, false);

		// the text input popup: the typed text in a box above its button, with a cursor after it
		textInput = Engine.CreatePrefab("TextInputPopup");
		BBTextInputPopup input = Window<BBTextInputPopup>(textInput, true);
		input.button.name = "InputButton";
		BBSpriteController box = Build.Sprite("InputBox", textInput, "popupBackdrop", 0, 0, 10);
		box.pixelWidth = buttonWidth;
		box.pixelHeight = input.inputFieldHeight;
		input.inputBox = box.gameObject;
		TextMesh typed = Build.Text("InputField", textInput, "", -buttonWidth / 2 + 10, 0, textSize + 4, TextAnchor.MiddleLeft);
		input.inputField = Build.Add<BBAutoSizeText>(typed.gameObject);
		input.inputField.width = (int)buttonWidth - 20;
		input.blinkingCursor = Build.Text("Cursor", textInput, "|", 0, 0, textSize + 4).gameObject;

		backingDesktop = Backing("BackingDesktop");
		backingMobile = Backing("BackingMobile");

		// what BBRollDispatch starts for trade, itemLink and riddle links: they ask through the popups above
		trade = Engine.CreatePrefab("TradeController");
		Build.Add<BBTradeController>(trade);
		itemLink = Engine.CreatePrefab("ItemLinkController");
		Build.Add<BBItemLinkController>(itemLink);
		riddleLink = Engine.CreatePrefab("RiddleLinkController");
		Build.Add<BBRiddleLinkController>(riddleLink);
	}

	// The camera prefab each popup window instantiates and BBPopupPopper pops open around it.
	public static GameObject PopupCamera(string name)
	{
		GameObject go = Engine.CreatePrefab(name);
		go.transform.position = new Vector3(0, 0, -100);
		Camera camera = Build.Add<Camera>(go);
		camera.orthographic = true;
		camera.orthographicSize = 512;
		camera.depth = 10;
		Build.Add<BBPopupPopper>(go).cameraToPop = camera;
		return go;
	}

	// A popup window: its frame, the text (BBMultiLineText), and a button unless it has none.
	static T Window<T>(GameObject go, bool withButton) where T : BBOneButtonPopupWindow
	{
		T window = Build.Add<T>(go);
		window.windowFrame = Frame(Build.Obj("Frame", go, 0, 0), windowWidth, 200, "popupBackdrop", true);
		TextMesh text = Build.Text("Detail", go, "", 0, 0, textSize, TextAnchor.UpperCenter);
		window.detailLabel = Build.Add<BBMultiLineText>(text.gameObject);
		if (withButton) window.button = WindowButton(Build.Obj("PopupButton", go, 0, 0));
		window.popupCameraPrefab = popupCamera;
		return window;
	}

	// A popup button: its frame, a label that shrinks to fit (BBAutoSizeText), and the touchable collider
	// whose BBPopupButtonAction tells the window which button was pressed.
	static BBPopupWindowButton WindowButton(GameObject go)
	{
		BBPopupWindowButton button = Build.Add<BBPopupWindowButton>(go);
		button.buttonFrame = Frame(go, buttonWidth, 55, "popupButton", false);
		GameObject hit = Build.Obj("ButtonCollider", go, 0, 0);
		Build.Add<BoxCollider>(hit);
		hit.tag = "touchable";
		Build.Add<BBSpriteButton>(hit);
		Build.Add<BBPopupButtonAction>(hit);
		button.buttonCollider = hit;
		TextMesh label = Build.Text("Label", go, "", 0, 0, textSize + 2);
		button.buttonDetailLabel = Build.Add<BBAutoSizeText>(label.gameObject);
		return button;
	}

	// A BBFrameMaker round a backdrop sprite; window frames have corners and edges, button frames only the backdrop.
	public static BBFrameMaker Frame(GameObject go, float width, float height, string backdropKey, bool edges)
	{
		BBFrameMaker frame = Build.Add<BBFrameMaker>(go);
		frame.width = width;
		frame.height = height;
		frame.backdrop = Build.Sprite("Backdrop", go, backdropKey, 0, 0, 50).gameObject;
		if (!edges) return frame;
		frame.NE_Fancy = Build.Sprite("FancyNE", go, "frameFancyNE", 0, 0);
		frame.SW_Fancy = Build.Sprite("FancySW", go, "frameFancySW", 0, 0);
		frame.NE_Corner = Build.Sprite("CornerNE", go, "frameCornerNE", 0, 0);
		frame.NW_Corner = Build.Sprite("CornerNW", go, "frameCornerNW", 0, 0);
		frame.SE_Corner = Build.Sprite("CornerSE", go, "frameCornerSE", 0, 0);
		frame.SW_Corner = Build.Sprite("CornerSW", go, "frameCornerSW", 0, 0);
		frame.N_Edge = Build.Sprite("EdgeN", go, "frameEdgeN", 0, 0);
		frame.S_Edge = Build.Sprite("EdgeS", go, "frameEdgeS", 0, 0);
		frame.E_Edge = Build.Sprite("EdgeE", go, "frameEdgeE", 0, 0);
		frame.W_Edge = Build.Sprite("EdgeW", go, "frameEdgeW", 0, 0);
		return frame;
	}

	// The backing panel: a dimmed screen behind a popup list, with its own camera; gone on BBCloseBackingPanel.
	static GameObject Backing(string name)
	{
		GameObject go = Engine.CreatePrefab(name);
		go.transform.position = new Vector3(-9000, 0, 0);
		Build.Add<BBBackingPanel>(go);
		Build.Camera("BackingCamera", go, 0, 0, 512, 5);
		BBSpriteController dim = Build.Sprite("Dim", go, "dimBackdrop", 0, 0, 50);
		dim.pixelWidth = 768;
		dim.pixelHeight = 1024;
		return go;
	}
}
