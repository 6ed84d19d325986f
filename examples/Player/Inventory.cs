// The inventory (J9): BBInventoryCreator on the game page brings in the inventory sheet on BBShowInventory,
// and the combat options popup that BBPopupController opens during a fight.
//
// Where things are: the sheets stand at (-8000, 6000), clear of the page, its UI and the popups. A sheet's camera
// hangs from a rig placed so that the end position BBInventorySheet gives it (worked out from the main camera's
// width, for the Player's 768x1024 screen, or 1024x768 turned) looks at the sheet's middle; it slides in from
// the left. Stats, categories and the paper strips (roll base add-ons) are laid out by the sheet's own code.
using System;
using UnityEngine;

public static partial class Scenes
{
	const float inventoryX = -8000f;
	const float inventoryY = 6000f;

	static GameObject inventoryLandscapePrefab, inventoryPortraitPrefab, inventoryItemPrefab, inventoryNotePrefab,
		statDisplayPrefab, rollBaseAddonPrefab, strikeThroughPrefab, combatOptionsPrefab;

	// BBInventoryCreator on the game page: on BBShowInventory it brings in the sheet for the screen's shape
	// and goes; the sheet then answers BBShowInventory itself and hides when it closes.
	static void InventoryPageParts(GameObject page)
	{
		MakeInventoryPrefabs();
		BBInventoryCreator creator = Build.Add<BBInventoryCreator>(Build.Obj("InventoryCreator", page, 0, 0));
		creator.landscapePrefab = inventoryLandscapePrefab;
		creator.portraitPrefab = inventoryPortraitPrefab;
	}

	// The combat options popup: a BBCombatOptionsList (stats, equipped and healing items, a close button) in a frame.
	static void CombatOptionsPopup(BBPopupController popups)
	{
		MakeInventoryPrefabs();
		popups.combatOptionsPopupPrefab = combatOptionsPrefab;
	}

	static void MakeInventoryPrefabs()
	{
		if (inventoryPortraitPrefab != null) return;

		strikeThroughPrefab = Engine.CreatePrefab("StrikeThrough");
		Build.Add<BBSpriteController>(strikeThroughPrefab).atlasKey = "strikeThrough";

		// an item line: its text and the use button shown when the category's items can be used
		inventoryItemPrefab = Engine.CreatePrefab("InventoryItem");
		BBInventoryItemDisplay item = Build.Add<BBInventoryItemDisplay>(inventoryItemPrefab);
		item.theText = AutoSizeText("ItemText", inventoryItemPrefab, 0, 0, 260, 8, TextAnchor.MiddleLeft);
		GameObject use = Build.Button("UseItemButton", inventoryItemPrefab, "useItemButton", 0, 0, -2);
		BBDelegateAction useAction = Build.Add<BBDelegateAction>(use);
		useAction.delegateObject = inventoryItemPrefab;
		useAction.delegateAction = "showUseItemPopup";
		useAction.disallowDelegateChange = true;
		item.button = (BBSpriteController)use.GetComponent(typeof(BBSpriteController));
		item.button.hidden = true;
		item.strikeThroughPrefab = strikeThroughPrefab;

		// the note an empty category shows
		inventoryNotePrefab = Engine.CreatePrefab("InventoryNote");
		BBInventoryNoteDisplay note = Build.Add<BBInventoryNoteDisplay>(inventoryNotePrefab);
		TextMesh noteText = Build.Text("NoteText", inventoryNotePrefab, "", 0, 0, 14, TextAnchor.MiddleLeft);
		note.multiLineText = Build.Add<BBMultiLineText>(noteText.gameObject);
		note.multiLineText.width = 260;

		// a stat: its name on the left, quantity/slots on the right
		statDisplayPrefab = Engine.CreatePrefab("StatDisplay");
		BBStatDisplay stat = Build.Add<BBStatDisplay>(statDisplayPrefab);
		stat.statName = AutoSizeText("StatName", statDisplayPrefab, -130, 0, 180, 8, TextAnchor.MiddleLeft);
		stat.statValue = AutoSizeText("StatValue", statDisplayPrefab, 130, 0, 100, 8, TextAnchor.MiddleRight);

		// a strip of the sheet's paper, added below the base as the sheet scrolls
		rollBaseAddonPrefab = Engine.CreatePrefab("InventoryAddon");
		Build.Add<BBSpriteController>(rollBaseAddonPrefab).atlasKey = "inventoryAddon";

		inventoryPortraitPrefab = InventorySheetPrefab(true);
		inventoryLandscapePrefab = InventorySheetPrefab(false);
		combatOptionsPrefab = CombatOptionsPrefab();
	}

	// A one-line text that shrinks to its width (BBAutoSizeText); scale is its largest size.
	static BBAutoSizeText AutoSizeText(string name, GameObject parent, float x, float y, int width, float scale, TextAnchor anchor)
	{
		TextMesh mesh = Build.Text(name, parent, "", x, y, 2, anchor);
		mesh.transform.localScale = new Vector3(scale, scale, scale);
		BBAutoSizeText text = Build.Add<BBAutoSizeText>(mesh.gameObject);
		text.theMesh = mesh;
		text.width = width;
		return text;
	}

	// A category of the sheet or the combat options: header (label between two hands), its items or a note.
	static GameObject InventoryCategoryPrefab(string categoryKey, bool showsWhenEmpty, bool useableItems, bool combatOptions)
	{
		GameObject go = Engine.CreatePrefab((combatOptions ? "OptionsCategory " : "InventoryCategory ") + categoryKey);
		BBInventoryCategoryDisplay category;
		if (combatOptions) category = Build.Add<BBCombatOptionsCategory>(go);
		else category = Build.Add<BBInventoryCategoryDisplay>(go);
		category.categoryKey = categoryKey;
		category.emptyKey = "inventory no " + categoryKey;
		category.showsWhenEmpty = showsWhenEmpty;
		category.useableItems = useableItems;
		category.displayPrefab = inventoryItemPrefab;
		category.notePrefab = inventoryNotePrefab;
		TextMesh label = Build.Text("CategoryLabel", go, "", 0, 0, 2, TextAnchor.MiddleLeft);
		Build.Add<BBLocalizedTextMesh>(label.gameObject).key = "inventory " + categoryKey;
		category.labelMesh = label;
		category.leftHand = Build.Sprite("HeaderLeft", go, "headerLeft", 0, 0);
		category.rightHand = Build.Sprite("HeaderRight", go, "headerRight", 0, 0);
		return go;
	}

	static GameObject[] InventoryCategories(params string[] keys)
	{
		GameObject[] prefabs = new GameObject[keys.Length];
		for (int i = 0; i < keys.Length; i++)
		{
			string key = keys[i];
			bool always = key == "equipped" || key == "misc" || key == "healing";
			prefabs[i] = InventoryCategoryPrefab(key, always, key == "healing", false);
		}
		return prefabs;
	}

	static GameObject InventorySheetPrefab(bool portrait)
	{
		GameObject go = Engine.CreatePrefab(portrait ? "InventoryPortrait" : "InventoryLandscape");
		go.transform.position = new Vector3(inventoryX, inventoryY, 0);
		BBCameraAnimator animator = Build.Add<BBCameraAnimator>(go);
		BBInventorySheet sheet = Build.Add<BBInventorySheet>(go);
		sheet.portraitMode = portrait;
		sheet.showOnStart = true;

		// the end x BBInventorySheet.slideIn works out from the main camera's width (768 wide, or 1365 turned)
		float endX = portrait ? -768f / 2 - 7 : -(1365.33f - 320) / 2;
		GameObject rig = Build.Obj("InventoryRig", go, -endX, 0);
		Camera camera = Build.Camera("InventoryCamera", rig, 1000, 0, 512, 3);
		animator.cameraToAnimate = camera;
		animator.positionsInWorldSpace = false;
		animator.startPosition = new Vector3(1000, 0, -100);
		animator.endPosition = new Vector3(endX, 0, -100);
		animator.endPositionPortrait = animator.endPosition;
		sheet.inventoryCamera = camera;
		sheet.cameraAnimator = animator;

		// dragging moves the camera down the sheet; pulling it down past the top closes the sheet
		BBScrollController scroller = Build.Add<BBScrollController>(camera.gameObject);
		scroller.objectToScroll = camera.gameObject;
		scroller.direction = -1;
		scroller.delegateObject = go;
		scroller.delegateAction = "sheetDidScroll";
		sheet.scrollController = scroller;

		Build.Sprite("InventoryBase", go, "inventoryBase", 0, 0, 350);
		Build.Label("InventoryTitle", go, "inventory title", 0, 300, 2);
		sheet.characterNameField = AutoSizeText("CharacterName", go, 0, 250, 280, 12, TextAnchor.MiddleCenter);

		sheet.rollBaseAddonPrefab = rollBaseAddonPrefab;
		sheet.itemDisplayPrefab = inventoryItemPrefab;
		sheet.noteDisplayPrefab = inventoryNotePrefab;
		sheet.statDisplayPrefab = statDisplayPrefab;
		sheet.debugPrefabs = InventoryCategories("hidden", "bookmarks");
		if (portrait)
		{
			sheet.leftSidePlacement = new Vector3(0, -10, 0);
			sheet.singleColumnPrefabs = InventoryCategories("equipped", "misc", "healing", "cash", "secondaryStats",
				"proxies", "feats", "ailments", "perks", "knowledge", "awards", "extras");
			sheet.leftHandPrefabs = new GameObject[0];
			sheet.rightHandPrefabs = new GameObject[0];
		}
		else
		{
			sheet.leftSidePlacement = new Vector3(-160, -10, 0);
			sheet.rightSidePlacement = new Vector3(200, 150, 0);
			sheet.leftHandPrefabs = InventoryCategories("equipped", "misc", "healing", "cash", "secondaryStats");
			sheet.rightHandPrefabs = InventoryCategories("proxies", "feats", "ailments", "perks", "knowledge", "awards", "extras");
			sheet.singleColumnPrefabs = new GameObject[0];
		}
		return go;
	}

	static GameObject CombatOptionsPrefab()
	{
		GameObject go = Engine.CreatePrefab("CombatOptionsPopup");

		// the popup's camera, made when the list first shows: it pops open and closed (BBPopupPopper)
		GameObject cameraPrefab = Popups.PopupCamera("CombatOptionsCamera");

		// a close button row: BBSettingsList.placeButton makes the list its delegate
		GameObject closeRow = Engine.CreatePrefab("CloseOptionsRow");
		BBMenuButtonLayoutController row = Build.Add<BBMenuButtonLayoutController>(closeRow);
		row.buttonHeight = 40;
		row.label = Build.Label("CloseLabel", closeRow, "menu close", 0, 0, 2).gameObject;
		row.button = Build.Button("CloseOptionsButton", closeRow, "closeButton", 0, 0);
		Build.Add<BBDelegateAction>(row.button).delegateAction = "BBMenuButtonPressed";

		GameObject listObject = Build.Obj("CombatOptionsList", go, 0, 0);
		BBCombatOptionsList list = Build.Add<BBCombatOptionsList>(listObject);
		list.popupCameraPrefab = cameraPrefab;
		list.placement = new Vector3(0, 320, 0);
		list.buttonPrefabs = new GameObject[] { closeRow };
		list.debugPrefabs = new GameObject[0];
		list.statDisplayPrefab = statDisplayPrefab;
		list.categoryPrefabs = new GameObject[] {
			InventoryCategoryPrefab("equipped", true, false, true),
			InventoryCategoryPrefab("healing", true, true, true)
		};
		list.itemList = Build.Obj("ItemList", listObject, 0, 0);
		list.theFrame = OptionsFrame(go, 380, 760);
		return go;
	}

	// BBFrameMaker: the backdrop and the four edges around the list.
	static BBFrameMaker OptionsFrame(GameObject parent, float width, float height)
	{
		GameObject go = Build.Obj("Frame", parent, 0, 0, 10);
		BBFrameMaker frame = Build.Add<BBFrameMaker>(go);
		frame.width = width;
		frame.height = height;
		frame.isNEFancy = false;
		frame.backdrop = Build.Sprite("Backdrop", go, "popupBackdrop", 0, 0).gameObject;
		frame.N_Edge = Build.Sprite("EdgeN", go, "frameEdgeN", 0, 0);
		frame.S_Edge = Build.Sprite("EdgeS", go, "frameEdgeS", 0, 0);
		frame.E_Edge = Build.Sprite("EdgeE", go, "frameEdgeE", 0, 0);
		frame.W_Edge = Build.Sprite("EdgeW", go, "frameEdgeW", 0, 0);
		return frame;
	}
}
