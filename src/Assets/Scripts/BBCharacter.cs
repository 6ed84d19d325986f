using UnityEngine;
using System.Collections;

// The player's state: the section they stand at and their inventory (gameID -> BBInventoryItem).
// Everything about the character is an item: stats (vitality, fitness, offense, defense...), the name
// (type playerName), section visits (type section, one per visit), roll results (type roll),
// bookmarks (type bookmark), the CharacterFullyCreated and BBCharacterIsDead markers.
//
// Rules:
// - Picking up an item the character already has adds to its quantity; a pickup that names slots sets
//   the item's slots. Quantities stay between 0 and slots (no upper bound when slots is 0).
//   A new item gets the next pickup order. Pickups of the game's character (BBGameController.instance.character)
//   are reported to BBAchievementController.
// - The most recently picked up (or used) item of each equipment type is equipped. Equipped items, and
//   carried items that are not equipment (buffs, ailments, perks...), add their bonusValue to the stat
//   named by bonusID; refreshStats recomputes this from each stat's preBonusQuantity.
// - Using an equipment item equips it; using any other item adds its statValue to the stat named by
//   statID (healing items without statID heal the life stat) and spends one of it.
// - A section is counted as a visit (item visitedSectionKey(id)); its pickup, drop, plus, minus, stash
//   and unstash are applied on the first visit only, so reloading a save does not repeat them.
// - The character is dead after die() or when the life stat falls below 1.
public class BBCharacter {
	
	public BBBook book;
	public int currentSectionID = 1;
	public Hashtable inventory = new Hashtable();
	
	// items taken away by stash(), given back by unstash()
	private Hashtable stashedItems = new Hashtable();
	/// <summary>
	/// Highest pickup order handed out. unarchiveItems raises it to the loaded maximum, so new
	/// pickups still sort after loaded items.
	/// </summary>
	private int lastPickupOrder = 0;
	
	private static string[] equipmentTypes = {
		BBConstants.BBITEM_TYPE_MELEE, BBConstants.BBITEM_TYPE_RANGED, BBConstants.BBITEM_TYPE_ARMOUR,
		BBConstants.BBITEM_TYPE_HELMET, BBConstants.BBITEM_TYPE_GLOVES, BBConstants.BBITEM_TYPE_BOOTS,
		BBConstants.BBITEM_TYPE_LEGS, BBConstants.BBITEM_TYPE_RING, BBConstants.BBITEM_TYPE_TRINKET,
		BBConstants.BBITEM_TYPE_SHIELD
	};
	
	private static string[] statTypes = {
		BBConstants.BBITEM_TYPE_STAT, BBConstants.BBITEM_TYPE_LIFE, BBConstants.BBITEM_TYPE_TALENT,
		BBConstants.BBITEM_TYPE_ATTACK, BBConstants.BBITEM_TYPE_DEFEND, BBConstants.BBITEM_TYPE_RANGED_ATTACK
	};
	
	// besides equipment, what a stash takes away
	private static string[] belongingTypes = {
		BBConstants.BBITEM_TYPE_MISC, BBConstants.BBITEM_TYPE_HEALING, BBConstants.BBITEM_TYPE_CASH
	};
	
	public BBCharacter() {
	}
	
	/// <summary>
	/// book is not set here. A null archive leaves a new character at section 1.
	/// </summary>
	public BBCharacter(Hashtable archive) {
		if (archive == null) {
			return;
		}
		if (archive["currentSectionID"] != null) {
			currentSectionID = BBSystemHelper.intFromHashObject(archive["currentSectionID"]);
		}
		unarchiveItems(archive["inventory"] as ArrayList, inventory);
		unarchiveItems(archive["stash"] as ArrayList, stashedItems);
		// equipped is not archived, and the archived quantity of a stat includes its bonus;
		// refreshing rebuilds both from the base quantities.
		refreshStats();
	}
	
	public Hashtable archiveRepresentation() {
		Hashtable archive = new Hashtable();
		archive["currentSectionID"] = currentSectionID;
		archive["inventory"] = archiveItems(inventory);
		archive["stash"] = archiveItems(stashedItems);
		return archive;
	}
	
	public BBCharacter deepCopy() {
		BBCharacter copy = new BBCharacter();
		copy.book = book;
		copy.currentSectionID = currentSectionID;
		// Copied so the copy's next pickup still orders after every item it already carries.
		copy.lastPickupOrder = lastPickupOrder;
		copyItems(inventory, copy.inventory);
		copyItems(stashedItems, copy.stashedItems);
		return copy;
	}
	
	// name
	
	public string name() {
		BBInventoryItem nameItem = firstItemOfType(BBConstants.BBITEM_TYPE_NAME);
		if (nameItem == null) {
			return "";
		}
		return nameItem.name;
	}
	
	public void setName(string newName) {
		BBInventoryItem nameItem = firstItemOfType(BBConstants.BBITEM_TYPE_NAME);
		if (nameItem != null) {
			nameItem.name = newName;
			return;
		}
		// A name item uses BBITEM_TYPE_NAME as both its gameID and its type.
		pickupItem(new BBInventoryItem(BBConstants.BBITEM_TYPE_NAME, BBConstants.BBITEM_TYPE_NAME, newName, 1, 0));
	}
	
	// picking up and dropping
	
	public void pickupItem(BBInventoryItem item) {
		if (item == null || item.gameID == null) {
			return;
		}
		
		BBInventoryItem carried = inventory[item.gameID] as BBInventoryItem;
		// The passed object itself is stored. Changing by 0 clamps a new item's base: quantity 5
		// with slots 3 becomes 3.
		if (carried == null) {
			lastPickupOrder++;
			item.pickupOrder = lastPickupOrder;
			inventory[item.gameID] = item;
			changeQuantity(item, 0);
		} else if (item.type == BBConstants.BBITEM_TYPE_NAME) {
			carried.name = item.name;
		} else {
			// New slots are set before adding, so the clamp below uses the new cap. A pickup with
			// slots 0 keeps the carried cap.
			if (item.slots > 0) {
				carried.slots = item.slots;
			}
			changeQuantity(carried, item.quantity);
		}
		
		// Reported even when a full item's quantity did not change.
		reportPickup(item.gameID);
	}
	
	// achievements count what the player's character picks up, not the characters the GAP tester walks
	private void reportPickup(string gameID) {
		BBGameController game = BBGameController.instance;
		if (game == null || game.character != this) {
			return;
		}
		BBAchievementController achievements = BBAchievementController.instance;
		if (achievements != null) {
			achievements.didPickup(gameID, this);
		}
	}
	
	public void pickupItemWithID(string gameID, int quantity) {
		pickupItemWithID(gameID, quantity, 0);
	}
	
	// the book's meta describes the item (type, name, slots, stat and bonus)
	public void pickupItemWithID(string gameID, int quantity, int slots) {
		if (gameID == null) {
			return;
		}
		
		string itemType = null;
		string itemName = null;
		Hashtable record = null;
		if (book != null) {
			record = book.gameObjectWithID(gameID);
		}
		if (record != null) {
			itemType = record[BBConstants.BBGAMLKEY_TYPE] as string;
			itemName = record[BBConstants.BBGAMLKEY_NAME] as string;
			// Slots given by the caller win; 0 means take them from the book's record.
			if (slots == 0) {
				slots = BBSystemHelper.intFromHashObject(record[BBConstants.BBGAMLKEY_SLOTS]);
			}
		}
		
		BBInventoryItem item = new BBInventoryItem(gameID, itemType, itemName, quantity, slots);
		if (book != null) {
			item.updateWithBook(book);
		}
		pickupItem(item);
	}
	
	public void dropItemWithID(string gameID, int quantity) {
		BBInventoryItem item = inventoryItem(gameID);
		if (item == null) {
			return;
		}
		changeQuantity(item, -quantity);
		// Stats stay in the inventory at 0; anything else is removed once its base reaches 0.
		if (item.preBonusQuantity <= 0 && !isStat(item)) {
			inventory.Remove(gameID);
		}
	}
	
	// keeps the base quantity between 0 and slots; quantity keeps its bonus on top
	private void changeQuantity(BBInventoryItem item, int amount) {
		// With slots 3, base 2 and quantity 4 (bonus 2), adding 5 caps the base at 3 and quantity
		// becomes 5.
		int newBase = item.preBonusQuantity + amount;
		if (item.slots > 0 && newBase > item.slots) {
			newBase = item.slots;
		}
		if (newBase < 0) {
			newBase = 0;
		}
		item.quantity += newBase - item.preBonusQuantity;
		item.preBonusQuantity = newBase;
	}
	
	// looking things up
	
	public bool carryingItem(string gameID) {
		// Counts the quantity including any bonus.
		return inventoryItemQuantity(gameID) > 0;
	}
	
	public int inventoryItemQuantity(string gameID) {
		BBInventoryItem item = inventoryItem(gameID);
		if (item == null) {
			return 0;
		}
		return item.quantity;
	}
	
	public BBInventoryItem inventoryItem(string gameID) {
		if (gameID == null) {
			return null;
		}
		return inventory[gameID] as BBInventoryItem;
	}
	
	// the earliest picked up item of the type, whatever its quantity
	public BBInventoryItem firstItemOfType(string itemType) {
		BBInventoryItem first = null;
		foreach (BBInventoryItem item in inventory.Values) {
			if (item.type != itemType) {
				continue;
			}
			if (first == null || item.pickupOrder < first.pickupOrder) {
				first = item;
			}
		}
		return first;
	}
	
	// the latest picked up (or used) item of the type that is still carried
	public BBInventoryItem mostRecentItemOfType(string itemType) {
		BBInventoryItem recent = null;
		foreach (BBInventoryItem item in inventory.Values) {
			// Items used up to 0 are passed over, so an empty weapon is never equipped.
			if (item.type != itemType || item.quantity < 1) {
				continue;
			}
			if (recent == null || item.pickupOrder > recent.pickupOrder) {
				recent = item;
			}
		}
		return recent;
	}
	
	public BBInventoryItem equippedItemOfType(string itemType) {
		if (!isEquipment(itemType)) {
			return null;
		}
		return mostRecentItemOfType(itemType);
	}
	
	// using items and stats
	
	public void useItem(BBInventoryItem item) {
		if (item == null || item.quantity < 1) {
			return;
		}
		
		if (isEquipment(item.type)) {
			// Equipment is not spent. A fresh pickup order makes it the most recent of its type,
			// so refreshStats equips it.
			lastPickupOrder++;
			item.pickupOrder = lastPickupOrder;
		} else {
			// A null statID finds nothing, so only healing items fall back to the life stat.
			BBInventoryItem stat = inventoryItem(item.statID);
			if (stat == null && item.type == BBConstants.BBITEM_TYPE_HEALING) {
				stat = firstItemOfType(BBConstants.BBITEM_TYPE_LIFE);
			}
			if (stat == null) {
				return;
			}
			// Added to the stat's base, capped by its slots.
			changeQuantity(stat, item.statValue);
			changeQuantity(item, -1);
		}
		
		refreshStats();
	}
	
	/// <summary>
	/// Order matters. Stats go back to their base before bonuses are added again, so repeated calls
	/// do not pile bonuses up. equipped is recomputed before it is read.
	/// </summary>
	public void refreshStats() {
		if (book != null) {
			foreach (BBInventoryItem item in inventory.Values) {
				item.updateWithBook(book);
			}
		}
		
		foreach (BBInventoryItem item in inventory.Values) {
			item.equipped = false;
			if (isStat(item)) {
				item.setNoBonus();
			}
		}
		
		foreach (string equipmentType in equipmentTypes) {
			BBInventoryItem equippedItem = mostRecentItemOfType(equipmentType);
			if (equippedItem != null) {
				equippedItem.equipped = true;
			}
		}
		
		foreach (BBInventoryItem item in inventory.Values) {
			// Stats never give bonuses, and an item carried at 0 gives none.
			if (item.bonusID == null || item.quantity < 1 || isStat(item)) {
				continue;
			}
			if (isEquipment(item.type) && !item.equipped) {
				continue;
			}
			BBInventoryItem stat = inventoryItem(item.bonusID);
			if (stat != null && isStat(stat)) {
				// Only quantity gets the bonus. preBonusQuantity stays the base, which the next
				// refresh restores.
				stat.quantity += item.bonusValue;
			}
		}
	}
	
	// sections
	
	public string visitedSectionKey(int sectionID) {
		return BBConstants.BBITEM_TYPE_SECTION + sectionID;
	}
	
	public void modifyWithSection(BBSection section) {
		if (section == null) {
			return;
		}
		
		string visitKey = visitedSectionKey(section.sectionID);
		// Read before the visit item below is picked up, since after that carryingItem is always
		// true. The visit item's quantity counts the visits.
		bool firstVisit = !carryingItem(visitKey);
		
		currentSectionID = section.sectionID;
		pickupItem(new BBInventoryItem(visitKey, BBConstants.BBITEM_TYPE_SECTION, visitKey, 1, 0));
		
		if (firstVisit) {
			foreach (Hashtable instruction in section.metaList) {
				applyInstruction(instruction);
			}
		}
		
		refreshStats();
	}
	
	// {"type":"pickup","value":{"gameID":"ShortSword","qty":1,"slots":0}}, likewise drop, plus, minus;
	// {"type":"stash"} and {"type":"unstash"} take and give back all belongings.
	private void applyInstruction(Hashtable instruction) {
		string instructionType = instruction[BBConstants.BBGAMLKEY_TYPE] as string;
		
		if (instructionType == BBConstants.BBGAMLKEY_STASH) {
			stash();
			return;
		}
		if (instructionType == BBConstants.BBGAMLKEY_UNSTASH) {
			unstash();
			return;
		}
		
		// gameEngineCommand names no command the game knows: it changes nothing
		Hashtable spec = instruction[BBConstants.BBGAMLKEY_VALUE] as Hashtable;
		// Without a value table, the keys are read from the instruction itself.
		if (spec == null) {
			spec = instruction;
		}
		string gameID = spec[BBConstants.BBGAMLKEY_GAMEID] as string;
		if (gameID == null) {
			return;
		}
		// A missing qty means 1.
		int quantity = 1;
		if (spec[BBConstants.BBGAMLKEY_QUANTITY] != null) {
			quantity = BBSystemHelper.intFromHashObject(spec[BBConstants.BBGAMLKEY_QUANTITY]);
		}
		int slots = BBSystemHelper.intFromHashObject(spec[BBConstants.BBGAMLKEY_SLOTS]);
		
		// Looked up before the instruction is applied.
		BBInventoryItem item = inventoryItem(gameID);
		if (instructionType == BBConstants.BBGAMLKEY_PICKUP) {
			pickupItemWithID(gameID, quantity, slots);
		} else if (instructionType == BBConstants.BBGAMLKEY_DROP) {
			dropItemWithID(gameID, quantity);
		} else if (instructionType == BBConstants.BBGAMLKEY_PLUS) {
			// plus on an item not carried picks it up, so the book supplies its type and slots.
			// minus on such an item does nothing, and minus never removes an item at 0.
			if (item == null) {
				pickupItemWithID(gameID, quantity, slots);
			} else {
				changeQuantity(item, quantity);
			}
		} else if (instructionType == BBConstants.BBGAMLKEY_MINUS) {
			if (item != null) {
				changeQuantity(item, -quantity);
			}
		}
	}
	
	public void stash() {
		// Keys are copied first, because removing from a Hashtable while enumerating it throws.
		ArrayList gameIDs = new ArrayList(inventory.Keys);
		foreach (string gameID in gameIDs) {
			BBInventoryItem item = inventory[gameID] as BBInventoryItem;
			// Only carried equipment and belongings are taken; stats, sections, names and markers
			// stay.
			if (item.quantity < 1 || !(isEquipment(item.type) || isBelonging(item.type))) {
				continue;
			}
			inventory.Remove(gameID);
			item.equipped = false;
			
			BBInventoryItem stashed = stashedItems[gameID] as BBInventoryItem;
			if (stashed == null) {
				stashedItems[gameID] = item;
			} else {
				// Stashing something already stashed adds to the stashed entry.
				changeQuantity(stashed, item.quantity);
			}
		}
	}
	
	public void unstash() {
		// A returned item keeps its old pickup order. If one is carried again, the stashed
		// quantity is added to it within its slots.
		foreach (BBInventoryItem item in stashedItems.Values) {
			BBInventoryItem carried = inventory[item.gameID] as BBInventoryItem;
			if (carried == null) {
				inventory[item.gameID] = item;
			} else {
				changeQuantity(carried, item.quantity);
			}
		}
		// Cleared after the loop, because changing the table while enumerating it throws.
		stashedItems.Clear();
	}
	
	// life and death
	
	public bool isNewPlayer() {
		return !carryingItem(BBConstants.BBGAML_ITEM_ID_CHARACTER_CREATED);
	}
	
	public bool isDead() {
		if (carryingItem(BBConstants.BBGAML_ITEM_ID_CHARACTER_DEAD)) {
			return true;
		}
		// Only the earliest picked up life item counts, and its quantity includes bonuses.
		BBInventoryItem lifeItem = firstItemOfType(BBConstants.BBITEM_TYPE_LIFE);
		if (lifeItem != null && lifeItem.quantity < 1) {
			return true;
		}
		return false;
	}
	
	public void die() {
		if (carryingItem(BBConstants.BBGAML_ITEM_ID_CHARACTER_DEAD)) {
			return;
		}
		string deadID = BBConstants.BBGAML_ITEM_ID_CHARACTER_DEAD;
		// The marker is hidden, and the check above means it is only added once.
		pickupItem(new BBInventoryItem(deadID, BBConstants.BBITEM_TYPE_HIDDEN, deadID, 1, 0));
	}
	
	// bookmarks the character carries; saving moves them to the player's unused bookmark count
	
	public ArrayList bookmarks() {
		ArrayList bookmarkItems = new ArrayList();
		foreach (BBInventoryItem item in inventory.Values) {
			if (item.type == BBConstants.BBITEM_TYPE_BOOKMARK) {
				bookmarkItems.Add(item);
			}
		}
		return bookmarkItems;
	}
	
	public void clearBookmarks() {
		foreach (BBInventoryItem item in bookmarks()) {
			inventory.Remove(item.gameID);
		}
	}
	
	public void dumpInventory() {
		Debug.Log("character at section " + currentSectionID + ", " + inventory.Count + " items, " + stashedItems.Count + " stashed");
		foreach (BBInventoryItem item in itemsInPickupOrder(inventory)) {
			Debug.Log(itemLine(item));
		}
		foreach (BBInventoryItem item in itemsInPickupOrder(stashedItems)) {
			Debug.Log("stashed " + itemLine(item));
		}
	}
	
	// helpers
	
	private string itemLine(BBInventoryItem item) {
		string line = item.pickupOrder + ". " + item.gameID + " [" + item.type + "] " + item.name + " " + item.quantity;
		if (item.slots > 0) {
			line += "/" + item.slots;
		}
		if (item.quantity != item.preBonusQuantity) {
			line += " (base " + item.preBonusQuantity + ")";
		}
		if (item.equipped) {
			line += " equipped";
		}
		return line;
	}
	
	private static bool isEquipment(string itemType) {
		return System.Array.IndexOf(equipmentTypes, itemType) >= 0;
	}
	
	private static bool isBelonging(string itemType) {
		return System.Array.IndexOf(belongingTypes, itemType) >= 0;
	}
	
	private static bool isStat(BBInventoryItem item) {
		return System.Array.IndexOf(statTypes, item.type) >= 0;
	}
	
	private ArrayList itemsInPickupOrder(Hashtable items) {
		ArrayList sorted = new ArrayList(items.Values);
		sorted.Sort(new InventoryItemComparer());
		return sorted;
	}
	
	private ArrayList archiveItems(Hashtable items) {
		ArrayList archives = new ArrayList();
		// Saved in pickup order, so a save lists items the same way every time.
		foreach (BBInventoryItem item in itemsInPickupOrder(items)) {
			archives.Add(item.archiveRepresentation());
		}
		return archives;
	}
	
	private void unarchiveItems(ArrayList archives, Hashtable items) {
		if (archives == null) {
			return;
		}
		foreach (Hashtable itemArchive in archives) {
			BBInventoryItem item = new BBInventoryItem(itemArchive);
			// Entries without a gameID are skipped.
			if (item.gameID == null) {
				continue;
			}
			items[item.gameID] = item;
			if (item.pickupOrder > lastPickupOrder) {
				lastPickupOrder = item.pickupOrder;
			}
		}
	}
	
	private void copyItems(Hashtable items, Hashtable copies) {
		foreach (BBInventoryItem item in items.Values) {
			BBInventoryItem copy = item.deepCopy();
			// Carried over because the item's deepCopy leaves equipped false.
			copy.equipped = item.equipped;
			copies[copy.gameID] = copy;
		}
	}
}
