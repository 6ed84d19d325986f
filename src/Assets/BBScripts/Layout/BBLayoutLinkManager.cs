/*
 * Maps story links to pooled clickable button sprites, so a section layout can place links inline
 * and trigger them later by position. Start turns the configured image names into sprite keys.
 * buttonForStorylink returns the button already mapped to a link, or takes a parked one
 * (instantiating the prefab when none is left), then scales it, wires its link action and sets its
 * up and down keys by link type. clearLinks parks every mapped button and empties the ordered list
 * that activateLink indexes into. Start must run before any button is built, because the type
 * lookups return the keys it fills.
 */
using UnityEngine;
using System.Collections;

public class BBLayoutLinkManager : MonoBehaviour {
	
	/// <summary>
	/// Keyed by the BBStoryLink object itself; the value is the button shown for it, so asking
	/// again for the same link returns the same button.
	/// </summary>
	private Hashtable  links = new Hashtable();
	
	public float buttonScale;
	
	public BBGameController gameController;
	
	public GameObject arrowButtonPrefab;
	
	public BBMasterLayout linkDelegate;
	
	/// <summary>
	/// Parked buttons waiting for reuse; nextAvailableButton always takes the oldest one first.
	/// </summary>
	ArrayList unusedButtons = new ArrayList();
	
	/// <summary>
	/// Links in the order their buttons were first created; activateLink's index refers to this
	/// order.
	/// </summary>
	ArrayList linksInOrder = new ArrayList();
	
	string arrowOnKey;
	string arrowOffKey;
	 
	string blockOnKey;
	string blockOffKey;
	
	string  skillOnKey;
	string  skillOffKey;
	
	string  combatOnKey;
	string  combatOffKey;
	
	string  tradeOnKey;
	string  tradeOffKey;
	
	string  rollOnKey;
	string  rollOffKey;
	
	/// <summary>
	/// Keeps the config value up to its first dot, e.g. "arrow.png" gives "arrow"; a value with no
	/// dot comes back whole.
	/// </summary>
	string keyWithConfig(string config) {
		string imageFile = BBConfigManager.instance.stringForKey(config);
		string[] parts = imageFile.Split(new char[] {'.'});
		return parts[0];
	}
	
	public void Start() {
		gameController = BBGameController.instance;
		
		arrowOnKey = keyWithConfig("BBLINK_BUTTON_IMAGE_ARROW");
		arrowOffKey = keyWithConfig("BBLINK_BUTTON_IMAGE_ARROW_OFF");
		
		blockOnKey = keyWithConfig("BBLINK_BUTTON_IMAGE_BLOCK");
		blockOffKey = keyWithConfig("BBLINK_BUTTON_IMAGE_BLOCK_OFF");
		
		skillOnKey = keyWithConfig("BBLINK_BUTTON_IMAGE_SKILL");
		skillOffKey = keyWithConfig("BBLINK_BUTTON_IMAGE_SKILL_OFF");
		
		combatOnKey = keyWithConfig("BBLINK_BUTTON_IMAGE_FIGHT");
		combatOffKey = keyWithConfig("BBLINK_BUTTON_IMAGE_FIGHT_OFF");
		
		tradeOnKey = keyWithConfig("BBLINK_BUTTON_IMAGE_TRADE");
		tradeOffKey = keyWithConfig("BBLINK_BUTTON_IMAGE_TRADE_OFF");
		
		rollOnKey = keyWithConfig("BBLINK_BUTTON_IMAGE_ROLL");
		rollOffKey = keyWithConfig("BBLINK_BUTTON_IMAGE_ROLL_OFF");
	}
	
	public void clearLinks() {
		// Each mapped button is moved to y = -1000, out of view, and renamed before it goes back
		// into the pool.
		foreach(object key in links.Keys){
			BBSpriteController spriteController = links[key] as BBSpriteController;
			spriteController.gameObject.transform.position = Vector3.down * 1000f;
			spriteController.gameObject.name = "parkedLink";
			spriteController.updateMe();
			unusedButtons.Add(spriteController);
		}
		// The table is emptied only after the loop, because changing a Hashtable while enumerating
		// its Keys throws.
		links.Clear();
		linksInOrder.Clear();
	}
	
	
	public BBSpriteController buttonForStorylink(BBStoryLink link) {
		// The link's state is refreshed for the current character even when an existing button is
		// returned.
		link.updateStateForCharacter(gameController.character);
		
		// A Hashtable indexer gives null for a missing key, so this tests whether the link already
		// has a button.
		if(links[link] != null) {
			return links[link] as BBSpriteController;
		}
		
		BBSpriteController newButton = nextAvailableButton();
		
		
		float scaleForButton = this.scaleForButton();
		
		newButton.scaleFactor = scaleForButton;
		
		links[link] = newButton;
		
		linksInOrder.Add(link);
		
		// The button prefab must carry BBStoryLinkAction and BBPressDownState components, or the
		// member assignments below fail.
		BBStoryLinkAction linkAction = (BBStoryLinkAction)newButton.gameObject.GetComponent(typeof(BBStoryLinkAction));
		
		linkAction.linkDelegate = linkDelegate;
		linkAction.storyLink = link;
		
		if(link.isBlock()) {
			linkAction.gameObject.name = "Autoplay_blockedLink";
		}
		else {
			linkAction.gameObject.name = "Autoplay_activeLink";
		}
		
		
		BBPressDownState pressDownState = 
			(BBPressDownState)newButton.gameObject.GetComponent(typeof(BBPressDownState));
		
		pressDownState.upStateKey = offKeyForType(link.type);
		pressDownState.downStateKey = onKeyForType(link.type);
		
		// The button starts on its up (off) key; the on key is what the press state swaps to.
		newButton.setAtlasKey(pressDownState.upStateKey);
		
		return newButton;
	}
	
	// actioney stuff
	
	public void activateLink(int linkIndex) {
		// An index past the last link does nothing.
		if(linkIndex >= linksInOrder.Count) {
			return;
		}
		
		linkDelegate.linkPressed(linksInOrder[linkIndex] as BBStoryLink);
	}
	
	BBSpriteController nextAvailableButton() {
		
		if(unusedButtons.Count > 0) {
			BBSpriteController theButton = unusedButtons[0] as BBSpriteController;
			unusedButtons.RemoveAt(0);
			return theButton;
		}
		
		
		// A fresh button is not registered here; buttonForStorylink records it in the link table.
		GameObject buttonObject = Instantiate(arrowButtonPrefab ) as GameObject;
		BBSpriteController buttonSprite = (BBSpriteController)buttonObject.GetComponent(typeof(BBSpriteController));
		
		
		return buttonSprite;
	}
	
	// CONSTANTS
	
	public float scaleForButton() {
		// Falls back to 10 when no size is stored. Worked: 10 gives (10 - 7) * 0.20000002 / 5 +
		// 0.4 = 0.52; 7 gives 0.4; 12 gives 0.6.
		float fontSize = PlayerPrefs.GetFloat("BBFontSize",10);		
		
		float relFontSize = fontSize - 7; // 7 will be the famr small
		
		float relResult = relFontSize * 0.20000002f / 5.0f; // 5 should be max rel size
		
		float result = relResult + 0.4f;
		
		
		return result;
	}
	
	// collections
	
	public string onKeyForType(BBLinkType linkType) {
		// ROLL, STAT, ITEM and RIDDLE share the roll key, and any type not matched falls back to
		// the block key.
		if(linkType == BBLinkType.ARROW) {
			return arrowOnKey;
		}
	
		if(linkType == BBLinkType.BLOCK) {
			return blockOnKey;
		}
	
		if(linkType == BBLinkType.COMBAT) {
			return combatOnKey;
		}
	
		if(linkType == BBLinkType.ROLL) {
			return rollOnKey;
		}
	
		if(linkType == BBLinkType.SKILL) {
			return skillOnKey;
		}
	
		if(linkType == BBLinkType.TRADE) {
			return tradeOnKey;
		}
	
		if(linkType == BBLinkType.STAT) {
			return rollOnKey;
		}
	
		if(linkType == BBLinkType.ITEM) {
			return rollOnKey;
		}
	
		if(linkType == BBLinkType.RIDDLE) {
			return rollOnKey;
		}
		
		return blockOnKey;
	}
	
	/// <summary>
	/// Same grouping and fallback as onKeyForType, returning the off keys.
	/// </summary>
	public string offKeyForType(BBLinkType linkType) {
		if(linkType == BBLinkType.ARROW) {
			return arrowOffKey;
		}
	
		if(linkType == BBLinkType.BLOCK) {
			return blockOffKey;
		}
	
		if(linkType == BBLinkType.COMBAT) {
			return combatOffKey;
		}
	
		if(linkType == BBLinkType.ROLL) {
			return rollOffKey;
		}
	
		if(linkType == BBLinkType.SKILL) {
			return skillOffKey;
		}
	
		if(linkType == BBLinkType.TRADE) {
			return tradeOffKey;
		}
	
		if(linkType == BBLinkType.STAT) {
			return rollOffKey;
		}
	
		if(linkType == BBLinkType.ITEM) {
			return rollOffKey;
		}
	
		if(linkType == BBLinkType.RIDDLE) {
			return rollOffKey;
		}
		
		return blockOffKey;
	}
	
	
}
