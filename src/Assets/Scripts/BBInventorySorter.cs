/*
 * Orders items by pickup order and splits them into named lists kept in one table, which callers
 * read with itemsInCategory. A sort must run before itemsInCategory returns lists. Every sort
 * rebuilds all categories, including empty ones.
 */
using UnityEngine;
using System.Collections;

//================================================================================================================================ 
// 	CLASS: BBInventorySorter
//
// 	DESCRIPTION:
//	This class is responsible for sorting inventory items into their associated categories.
//	
//	The method "sortWithCharacter" uses the BBCharacter class to get access to the character's inventory items.
//================================================================================================================================ 
public class BBInventorySorter 
{
    /// <summary>
    /// Maps a category name to an ArrayList of items, and is replaced wholesale by each sort.
    /// </summary>
    private Hashtable sortedItems = new Hashtable();
    protected InventoryItemComparer itemComparer = new InventoryItemComparer();
    
	//================================================================================================================================ 
	public void sortWithCharacter( BBCharacter character ) 
	{
		ArrayList allItems = new ArrayList();
		// The values are copied into a new list, so sorting it leaves the character's inventory
		// collection untouched.
		allItems.AddRange( character.inventory.Values );
		sortWithItems( allItems );
	}	

	//================================================================================================================================ 
    public void sortWithItems(ArrayList allItems)
    {
		// Sorts the given list in place by ascending pickupOrder. ArrayList.Sort is not stable, so
		// items sharing a pickupOrder can land in any order.
		allItems.Sort( itemComparer );
        
		ArrayList stats = new ArrayList();
		ArrayList secondaryStats = new ArrayList();
		ArrayList ruckSackItems = new ArrayList();
		ArrayList equippedItems = new ArrayList();
		ArrayList healingItems = new ArrayList();
		ArrayList perkItems = new ArrayList();
		ArrayList bookmarks = new ArrayList();
		ArrayList defaultItems = new ArrayList();
		ArrayList items = new ArrayList();
		ArrayList attributes = new ArrayList();
		ArrayList ailments = new ArrayList();
		ArrayList knowledgeItems = new ArrayList();
		ArrayList feats = new ArrayList();
		ArrayList currencies = new ArrayList();
        ArrayList proxies = new ArrayList();
        ArrayList awards = new ArrayList();
        ArrayList extraItems = new ArrayList();
        
		// Proxies are taken first. The six stat types then fill "stats" up to five in pickup
		// order, with the rest going to secondaryStats, and stats are kept whatever their
		// quantity. All other items need a quantity of at least 1.
		foreach(BBInventoryItem anItem in allItems) {
            if (anItem.type == "proxy") {
                proxies.Add(anItem);
            } else if (anItem.type == "stat" || anItem.type == "lifeStat" || anItem.type == "talentStat" || 
                       anItem.type == "attackStat" || anItem.type == "defendStat" || anItem.type == "rangedAttackStat") {
                if (stats.Count >= 5) {
                    secondaryStats.Add(anItem);
					continue;
                }
				else 
				{
                	stats.Add(anItem);				
					continue;
				}
			} else {
				if (anItem.quantity < 1) {
					continue;
				}
				
				// Equipped is checked before type, so an equipped ring goes to "equipped", not
				// "misc".
				if (anItem.equipped) {
					 equippedItems.Add(anItem);
                } else if (anItem.type == "misc" ||
                    anItem.type == "melee" ||
                    anItem.type == "ranged" ||
                    anItem.type == "armour" ||
                    anItem.type == "helmet" ||
                    anItem.type == "gloves" ||
                    anItem.type == "boots" ||
                    anItem.type == "legArmour" ||
                    anItem.type == "ring" ||
                    anItem.type == "trinket" ||
                    anItem.type == "shield") {
					ruckSackItems.Add(anItem);
										
				} else if (anItem.type == "healing") {
					healingItems.Add(anItem);
				} else if (anItem.type == "playerName") {
					items.Add(anItem);
                } else if (anItem.type == "extra") {
                    extraItems.Add(anItem);
				} else if (anItem.type == "currency") {
					currencies.Add(anItem);
                } else if (anItem.type == "award") {
                    awards.Add(anItem);
                } else if (anItem.type == "bookmark" || anItem.type == "placedBookmark") {
					bookmarks.Add(anItem);
				} else if (anItem.type == "buff" || anItem.type == "debuff") {
					feats.Add(anItem);
				} else if (anItem.type == "knowledge") {
					knowledgeItems.Add(anItem);
				} else if (anItem.type == "ailment") {
					ailments.Add(anItem);
                } else if (anItem.type == "perk") {
                    perkItems.Add(anItem);
				} else if (anItem.type == "misc" ||
                        anItem.type == "melee" ||
                        anItem.type == "ranged") {
					defaultItems.Add(anItem);
				} else {
					// Any type not matched above lands in the "hidden" list along with
					// "playerName" items.
					items.Add(anItem);					
				}
			}
		}
        
        // reset the dictionary with these new items.
        sortedItems.Clear();
        // All sixteen keys are assigned on every sort, so each lookup of one of these names
        // returns a list, possibly empty. Note the renamings: "misc" holds the rucksack list,
        // "cash" the currencies and "feats" the buffs and debuffs.
        sortedItems["proxies"] = proxies;
        sortedItems["equipped"] = equippedItems;
        sortedItems["stats"] = stats;
        sortedItems["secondaryStats"] = secondaryStats;
        sortedItems["misc"] = ruckSackItems;
        sortedItems["healing"] = healingItems;
        sortedItems["extras"] = extraItems;
        sortedItems["hidden"] = items;
        sortedItems["perks"] = perkItems;
        sortedItems["awards"] = awards;
        sortedItems["ailments"] = ailments;
        sortedItems["knowledge"] = knowledgeItems;
        sortedItems["feats"] = feats;
        sortedItems["bookmarks"] = bookmarks;
        sortedItems["cash"] = currencies;
        sortedItems["meta"] = defaultItems;
    }	
	
	//================================================================================================================================ 
    public ArrayList itemsInCategory(string category)
    {
        // Returns null before the first sort or for a name not assigned above.
        return sortedItems[category] as ArrayList;
    }
}    
    
//================================================================================================================================      
public class InventoryItemComparer : IComparer
{
    private static BBInventoryItem i1;
    private static BBInventoryItem i2;
    
    //================================================================================================================================ 
    int IComparer.Compare( System.Object a, System.Object b )
    {
        i1 = (BBInventoryItem)a;
        i2 = (BBInventoryItem)b;
        
        if (i1.pickupOrder > i2.pickupOrder)
            return 1;
        if (i1.pickupOrder < i2.pickupOrder)
            return -1;
        else
            return 0;
    }
}
