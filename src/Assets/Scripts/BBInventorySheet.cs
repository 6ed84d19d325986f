/*
 * Drives a slide-in inventory sheet for the game controller's character. Start builds category
 * displays from prefabs, pre-builds ten backing addons, hides the sheet and registers for show,
 * Esc and menu notifications. The handler methods below carry the same names. Each show re-sorts
 * the character's items with the shared sorter, then lays out main stats, left and right
 * categories and a scroll limit. It then adds addons until they cover the camera and animates the
 * camera in. Sliding out deregisters the popup camera at once, but the camera is turned off and
 * the sheet hidden only when the out animation finishes.
 */
using UnityEngine;
using System.Collections.Generic;

//================================================================================================================================ 
//	DESCRIPTION:
//	This class is responsible for controlling an inventory camera and for loading and unloading the inventory camera
//	view.  It also manages the various mechanics of the inventory, the sorting of which is handled in the BBInventorySorter.
//================================================================================================================================ 
public class BBInventorySheet : MonoBehaviour {
    
	/// <summary>
	/// When true, Start shows the sheet straight after hiding it.
	/// </summary>
	public bool showOnStart = true;
	/// <summary>
	/// Portrait uses the single-column prefabs, the portrait stat offset and a left-edge camera
	/// position.
	/// </summary>
	public bool portraitMode;
	public Camera inventoryCamera = null;
	public BBCameraAnimator cameraAnimator;
	public BBScrollController scrollController;
	public BBAutoSizeText characterNameField;
    public GameObject rollBaseAddonPrefab;
    public GameObject itemDisplayPrefab;
	public GameObject noteDisplayPrefab;
    public GameObject statDisplayPrefab;
    
    /// <summary>
    /// A scroll that puts the inventory camera's local y above this value closes the sheet instead
    /// of extending the base.
    /// </summary>
    public float autoSlideYPosition = 160.0f;
    /// <summary>
    /// Start replaces this and addonHeight with config values, so the inspector values here are not
    /// the ones used.
    /// </summary>
    public float addonXOffset = -1.0f;
    public float addonHeight = 50.0f;
    /// <summary>
    /// Local y of the first addon, computed in Start.
    /// </summary>
    private float addonStartY = -150.0f;
    public float addonCameraEdgeOffset = 600.0f;
    
    /// <summary>
    /// Reused for every show; each sort replaces all of its categories.
    /// </summary>
    private BBInventorySorter sorter = new BBInventorySorter();
    
    public BBGameController gameController;
    /// <summary>
    /// Pool of stat display objects kept across shows; statIndex counts how many the current layout
    /// has used.
    /// </summary>
    private List<GameObject> statDisplays = new List<GameObject>();
    private List<GameObject> addonList = new List<GameObject>();
    private List<BBInventoryCategoryDisplay> leftHandCategories = new List<BBInventoryCategoryDisplay>();
    private List<BBInventoryCategoryDisplay> rightHandCategories = new List<BBInventoryCategoryDisplay>();
    
    private int statIndex;
    private Vector3 placement;
    /// <summary>
    /// The placement vectors are fixed start points, and the position vectors are cursors moved
    /// down per category. The final cursors set the scroll limit.
    /// </summary>
    public Vector3 leftSidePlacement;
    public Vector3 rightSidePlacement;
    
    public Vector3 leftSidePosition;
    public Vector3 rightSidePosition;
    
    public GameObject[] leftHandPrefabs;
    public GameObject[] rightHandPrefabs;
    public GameObject[] singleColumnPrefabs;
        
    public GameObject[] debugPrefabs;
    private bool showDebugs = false;
        
	//================================================================================================================================ 
    void Start() {
        showDebugs = BBConfigManager.instance.boolForKey("allowTesterCheats");
        
        float addonBaseHeight = BBConfigManager.instance.floatForKey("unityInventoryRollBaseHeight");
        addonHeight = BBConfigManager.instance.floatForKey("unityInventoryAddonHeight");
        addonXOffset = BBConfigManager.instance.floatForKey("inventoryAddOnXOffset");
        // Example: base height 100 and addon height 50 give -75, then the next line's 1.5 makes it
        // -73.5.
        addonStartY = (addonBaseHeight + addonHeight) / -2;
        
        addonStartY += 1.5f;
        
        gameController = BBGameController.instance;
        // Portrait puts every column into leftHandCategories, so rightHandCategories stays empty
        // and the right cursor stays at rightSidePlacement.
        if (portraitMode) {
            foreach (GameObject prefab in singleColumnPrefabs) {
                leftHandCategories.Add(newScriptFromPrefab(prefab));
            }
        }
        else {
            foreach (GameObject prefab in leftHandPrefabs) {
                leftHandCategories.Add(newScriptFromPrefab(prefab));
            }
            
            foreach (GameObject prefab in rightHandPrefabs) {
                rightHandCategories.Add(newScriptFromPrefab(prefab));
            }
        }
        // Debug categories are appended after the normal left-hand ones, so they lay out at the
        // bottom of that column.
        if (showDebugs) {
            foreach (GameObject prefab in debugPrefabs) {
                leftHandCategories.Add(newScriptFromPrefab(prefab));                
            }
        }
        
        // Ten addons exist before any show, so autoExtendBase always has a last addon to read from
        // addonList.
        for (int i = 0; i < 10; i++) {
            extendBase();
        }
        // Hiding first means a sheet with showOnStart false stays hidden until a BBShowInventory
        // notification.
        hideInventory();
        BBNotificationServer.instance.addObserver(this.gameObject, "BBShowInventory");
        
        if (showOnStart == true) {
            showInventory();
        }
        
        BBNotificationServer.instance.addObserver(this.gameObject, "BBEscButtonPressed");
        BBNotificationServer.instance.addObserver(this.gameObject, "BBMenuButtonPressed");
	}
    
    /// <summary>
    /// Esc behaves exactly like the menu button: both slide the sheet out.
    /// </summary>
    public void BBEscButtonPressed() {
        BBMenuButtonPressed();
    }
    
    public void BBMenuButtonPressed() {
        slideOut();
    }
    
    /// <summary>
    /// Instantiates a category prefab under this sheet at its origin and hands it the item and note
    /// prefabs. The prefab must carry a BBInventoryCategoryDisplay component, since the result is
    /// used without a null check.
    /// </summary>
    public BBInventoryCategoryDisplay newScriptFromPrefab(GameObject prefab)
    {
        GameObject categoryObject = (GameObject)Object.Instantiate(prefab);
        categoryObject.transform.parent = this.transform;
        categoryObject.transform.localPosition = Vector3.zero;
        categoryObject.SendMessage("updateMe", SendMessageOptions.DontRequireReceiver);
        BBInventoryCategoryDisplay category = categoryObject.GetComponent(typeof(BBInventoryCategoryDisplay)) as BBInventoryCategoryDisplay;
        category.displayPrefab = itemDisplayPrefab;
        category.notePrefab = noteDisplayPrefab;
        return category;
    }
    
    /// <summary>
    /// Turns the camera on, registers it for touch, and sets the animation's end x before starting
    /// the slide.
    /// </summary>
    public void slideIn () {
        cameraAnimator.turnCameraOn();
        BBTouchController.instance.registerPopupCamera(this.inventoryCamera);
        
        float cameraWidth = BBSystemHelper.worldScreenWidth(Camera.main);
        float addonWidth = BBConfigManager.instance.floatForKey("unityInventoryRollBaseWidth");
        
        float x = 0;
        // Example: a world screen width of 20 gives x = -17 in portrait. In landscape, with an
        // addon width of 4, it gives (20 - 4) / -2 = -8.
        if (portraitMode) {
            //place on the left-hand side of the screen
            x = cameraWidth / -2 - 7;
        } else {
            x = (cameraWidth - addonWidth) / -2; //add in base along left edge
        }
        
        // Vector3 is a struct, so the end position is copied, changed and assigned back for the
        // change to take effect.
        Vector3 endPosition = cameraAnimator.endPosition;
        endPosition.x = x;   
        cameraAnimator.endPosition = endPosition;
        
        // The callback name passed here matches the cameraDidFinishAnimatingIn method below.
        cameraAnimator.gotoEnd(gameObject, "cameraDidFinishAnimatingIn");
    }
    
    public void slideOut() {
        // Touch registration is dropped before the animation starts, while hiding waits for
        // cameraDidFinishAnimatingOut.
        BBTouchController.instance.deregisterPopupCamera(this.inventoryCamera);
        cameraAnimator.gotoStartFromCurrent(gameObject, "cameraDidFinishAnimatingOut");
    }
    
    public void cameraDidFinishAnimatingIn() {
    }
    
    /// <summary>
    /// Runs once the out animation ends, and turns the camera off before hiding the content.
    /// </summary>
    public void cameraDidFinishAnimatingOut() {
        cameraAnimator.turnCameraOff();
        hideInventory();
    }
    
    /// <summary>
    /// Broadcasts hide while the children are still active so they receive it, then deactivates the
    /// whole tree. Finally it reactivates only this root object, leaving the children inactive.
    /// </summary>
    private void hideInventory() {
        BroadcastMessage("hide", SendMessageOptions.DontRequireReceiver);
        gameObject.SetActiveRecursively(false);
        gameObject.active = true;
    }
    
    /// <summary>
    /// The reverse order of hideInventory: children are activated first so the show broadcast
    /// reaches them.
    /// </summary>
    private void unhideInventory() {
        gameObject.SetActiveRecursively(true);
        BroadcastMessage("show", SendMessageOptions.DontRequireReceiver);
    }
	
    /// <summary>
    /// Adds one backing addon under the sheet at local z 350. The first sits at (addonXOffset,
    /// addonStartY), and each later one copies the previous addon's local position one addonHeight
    /// lower. Example: -73.5 followed by -123.5 for a height of 50.
    /// </summary>
    private void extendBase() {
        GameObject newAddon = (GameObject)Object.Instantiate(this.rollBaseAddonPrefab);
        newAddon.transform.parent = this.transform;        
        Vector3 position = Vector3.zero;
        position.z = 350;
        if (addonList.Count == 0)
        {
            position.y = addonStartY;
            position.x = addonXOffset;
        }
        else
        {
            GameObject addon = addonList[addonList.Count - 1];
            position = addon.transform.localPosition;
            position.y -= addonHeight;
        }
        newAddon.transform.localPosition = position;
        // Sent without DontRequireReceiver, so the addon prefab needs an updateMe receiver.
        newAddon.SendMessage("updateMe");
        addonList.Add(newAddon);
    }
    
    /// <summary>
    /// Scrolling the camera above autoSlideYPosition closes the sheet; any other scroll may add
    /// more addons underneath.
    /// </summary>
    public void sheetDidScroll() {
        if (inventoryCamera.transform.localPosition.y > autoSlideYPosition)
        {
            slideOut();
            return;
        }
        autoExtendBase();
    }
    
    /// <summary>
    /// Adds addons until the last one's world y is at or below the camera's world y minus
    /// addonCameraEdgeOffset. Example: a camera at y 0 with offset 600 needs the last addon at -600
    /// or lower. The loop ends only if addonHeight is positive.
    /// </summary>
    private void autoExtendBase() {
        float maxY = inventoryCamera.transform.position.y - addonCameraEdgeOffset;
        GameObject lastAddon = addonList[addonList.Count - 1];
        while (lastAddon.transform.position.y > maxY) {
            extendBase();
            lastAddon = addonList[addonList.Count - 1];
        }
    }
    
    public void BBShowInventory() {
        this.showInventory();
    }
    
    /// <summary>
    /// The order matters: the stat pool index is reset before stats are placed, and the tree is
    /// active before content is set. Sorting comes before any placement, and both columns are
    /// placed before the scroll limit is read from their cursors.
    /// </summary>
    private void showInventory()
    {
        statIndex = 0;
        unhideInventory();
        characterNameField.setContent(gameController.character.name());
        sorter.sortWithCharacter(gameController.character);
        placeMainStats();
        placeLeftSideStats();
        placeRightSideStats();
        reportPlacementToScroller();
        autoExtendBase();
        slideIn();
    }
    
    /// <summary>
    /// Uses the lower of the two column cursors plus a configured offset as the scroller's minimum.
    /// Example: left -400 and right -300 give -400 plus the offset.
    /// </summary>
    private void reportPlacementToScroller() {
        float lowestY = leftSidePosition.y;
        if (lowestY > rightSidePosition.y) {
            lowestY = rightSidePosition.y;
        }
        float offset = BBConfigManager.instance.floatForKey("unityInventoryLastItemScrollOffset");
        scrollController.minY = lowestY + offset;
    }
    
    /// <summary>
    /// Restarts the left cursor and gives each category its sorted items at the cursor, then moves
    /// the cursor down by that category's buttonHeight, read after setItems.
    /// </summary>
    private void placeLeftSideStats()
    {
        leftSidePosition = leftSidePlacement;
        foreach (BBInventoryCategoryDisplay display in leftHandCategories) {
            display.resetCategory();
            display.setItems(sorter.itemsInCategory(display.categoryKey), leftSidePosition);
            leftSidePosition.y -= display.buttonHeight;
        }
    }

    /// <summary>
    /// Same layout as the left column, using the right-hand categories and cursor.
    /// </summary>
    private void placeRightSideStats()
    {
        rightSidePosition = rightSidePlacement;
        foreach (BBInventoryCategoryDisplay display in rightHandCategories) {
            display.resetCategory();
            display.setItems(sorter.itemsInCategory(display.categoryKey), rightSidePosition);
            rightSidePosition.y -= display.buttonHeight;
        }
    }

    /// <summary>
    /// Stacks one stat display per "stats" item, starting at the configured offset for the current
    /// orientation and stepping down by the configured spacing. The sorter puts at most five items
    /// in "stats".
    /// </summary>
    private void placeMainStats()
    {
        if (portraitMode) {
            placement = BBConfigManager.instance.vector3ForKey("unityInventoryMainStatOffsetPortrait");
        } else {
           placement = BBConfigManager.instance.vector3ForKey("unityInventoryMainStatOffsetLandscape"); 
        }
        
        float spacing = BBConfigManager.instance.floatForKey("unityInventoryMainStatSpacing");        
        foreach (BBInventoryItem item in sorter.itemsInCategory("stats")) {
            GameObject stat = nextStat(item);
            stat.transform.localPosition = placement;
            placement.y -= spacing;
        }
    }
    
    /// <summary>
    /// Reuses the pooled display at statIndex when one exists, otherwise instantiates a new one and
    /// adds it to the pool. It then hands the item over with setStat, which the stat prefab must
    /// receive.
    /// </summary>
    private GameObject nextStat(BBInventoryItem item)
    {
        GameObject newStatDisplay;
        if (statDisplays.Count <= statIndex)
        {
            newStatDisplay = (GameObject)Object.Instantiate(this.statDisplayPrefab);
            newStatDisplay.transform.parent = this.transform;
            statDisplays.Add(newStatDisplay);
        }
        else
        {
            newStatDisplay = statDisplays[statIndex];
        }
        newStatDisplay.SendMessage("setStat", item);
        statIndex++;
        return newStatDisplay;
    }
}
