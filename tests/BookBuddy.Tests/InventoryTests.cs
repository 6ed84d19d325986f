using System.Collections;
using System.Linq;
using Xunit;
using static PlayerRun;

// J9 see the inventory: the sheet and the combat options, through the Player's game page.
public class InventoryTests
{
	// A Player whose autosave holds Rowan at the troll's bridge (section 6), hurt, with a drink too many.
	static PlayerRun Seed()
	{
		// These are extra JSON fields for an item's entry. Each weapon adds 1 to offence.
		string offense = ",\"bonusID\":\"offense\",\"bonusValue\":1";
		// The sheet should read fitness 8 - 1 = 7 for the drink, offence 4 + 1 = 5 for the
		// equipped short sword, and defence 4 + 1 = 5 for the armour. The stiletto is not
		// equipped, so its bonus is not counted.
		return new PlayerRun().AutosaveCharacter("Rowan", 6,
			Item("vitality", "lifeStat", "Vitality", 14, 20, 3), Item("fitness", "talentStat", "Fitness", 8, 12, 4),
			Item("offense", "attackStat", "Offence", 4, 0, 5), Item("defense", "defendStat", "Defence", 4, 0, 6), Item("luck", "stat", "Luck", 3, 0, 7),
			Item("StilettoDagger", "melee", "Stiletto Dagger", 1, 0, 8, offense), Item("ShortSword", "melee", "Short Sword", 1, 0, 9, offense),
			Item("LeatherArmour", "armour", "Leather Armour", 1, 0, 10, ",\"bonusID\":\"defense\",\"bonusValue\":1"),
			Item("Rope", "misc", "Rope", 1, 0, 11), Item("currency", "currency", "Gold", 10, 0, 12),
			Item("HealingBalm", "healing", "Healing Balm", 2, 0, 13, ",\"statID\":\"vitality\",\"statValue\":4"),
			Item("YouAreDrunk", "ailment", "Drunk", 1, 0, 14, ",\"bonusID\":\"fitness\",\"bonusValue\":-1"),
			Item("MapNote", "knowledge", "Ivy note", 1, 0, 15), Item("Crown", "award", "Crown of the Tin Tower", 1, 0, 16));
	}

	// each "screen" of the output, without the sheet's paper strips (roll base add-ons)
	static string[] Screens(string output)
	{
		// The strips are removed before splitting, so the checks read only the sheet's own text.
		return PlayerRun.Screens(output.Replace(" [inventoryAddon]", "").Replace("\n[inventoryAddon]", ""));
	}

	// J9: the inventory button slides the sheet in with the name, the stats (with their bonuses) and the items
	// by category; the use button asks first: no leaves the balm, yes drinks one and the vitality shows it;
	// dragging scrolls the sheet, Escape closes it. In the troll fight, Options lists the stats and the
	// usable items; the last balm, used there, heals the fighter, and the Menu key goes back to the fight.
	[Fact]
	public void InventoryShowsAndUsesItemsAndCombatOptionsListThem()
	{
		// Screen order: 0 open sheet, 1 use prompt, 2 after No, 3 after Yes, 4 after the drag, 5
		// back on the page, 6 fight options, 7 after the last balm, 8 back in the fight.
		string[] screens = Screens(Seed().Play(Continue + "tap InventoryButton\nwait 2\nscreen\n"
			+ "tap UseItemButton\nwait 2\nscreen\ntap No\nwait 2\nscreen\ntap UseItemButton\nwait 2\ntap Yes\nwait 2\nscreen\n"
			+ "drag InventoryBase 0 400\nwait 1\nscreen\nkey Escape\nwait 2\nscreen\n"
			+ "key Alpha1\nwait 3\ntap Options\nwait 2\nscreen\ntap UseItemButton\nwait 2\ntap Yes\nwait 2\nscreen\nkey Menu\nwait 2\nscreen"));

		Assert.Contains("\nInventory\nRowan\nVITALITY 14/20\nFITNESS 7/12\nOFFENCE 5/0\nDEFENCE 5/0\nLUCK 3/0\n", screens[0]);
		Assert.Contains("\nEquipped [headerLeft] [headerRight]\nShort Sword\nLeather Armour\nRucksack [headerLeft] [headerRight]\n"
			+ "Stiletto Dagger\nRope\nHealing [headerLeft] [headerRight]\nHealing Balm x2 [useItemButton]\nMoney [headerLeft] [headerRight]\n"
			+ "Gold x10\nAilments [headerLeft] [headerRight]\nDrunk\nNotes [headerLeft] [headerRight]\nIvy note\n"
			+ "Awards [headerLeft] [headerRight]\nCrown of the Tin Tower\n", screens[0]);
		Assert.Contains("Use Healing Balm?", screens[1]);
		Assert.Contains("\nVITALITY 14/20\n", screens[2]);
		Assert.Contains("\nHealing Balm x2 [useItemButton]\n", screens[2]);
		// One balm gives 14 + 4 = 18 and leaves one, which is shown without a count.
		Assert.Contains("\nVITALITY 18/20\n", screens[3]);
		Assert.Contains("\nHealing Balm [useItemButton]\n", screens[3]);

		// After the drag the name lines have scrolled off, so vitality follows the scene name.
		Assert.StartsWith("gamePage\nVITALITY 18/20\n", screens[4]);
		Assert.Contains("\nCrown of the Tin Tower\n", screens[4]);
		Assert.DoesNotContain("VITALITY", screens[5]);
		Assert.Contains("Fight the troll [linkFightOff]", screens[5]);

		Assert.Contains("\nClose [closeButton]\nVITALITY 18/20\n", screens[6]);
		Assert.Contains("\nOFFENCE 5/0\nDEFENCE 5/0\nLUCK 3/0\nEquipped [headerLeft] [headerRight]\nShort Sword\nLeather Armour\n"
			+ "Healing [headerLeft] [headerRight]\nHealing Balm [useItemButton]\n", screens[6]);
		// 18 + 4 is capped at the maximum of 20, and the spent balm stays listed but struck
		// through.
		Assert.Contains("\nClose [closeButton]\nVITALITY 20/20\n", screens[7]);
		Assert.Contains("\nHealing Balm [strikeThrough]\n", screens[7]);
		Assert.Contains("\n[popupButton] Options\n", screens[8]);
		Assert.Contains("\nLIFE 20\n", screens[8]);
		Assert.DoesNotContain("VITALITY", screens[8]);
	}

	// J9: the sheet opened again after the last balm is used shows no strike where it stood.
	[Fact]
	public void SpentItemLeavesNoStrikeWhenTheSheetOpensAgain()
	{
		string use = "tap UseItemButton\nwait 2\ntap Yes\nwait 2\n";
		string[] screens = Screens(Seed().Play(Continue + "tap InventoryButton\nwait 2\n" + use + use + "screen\nkey Escape\nwait 2\ntap InventoryButton\nwait 2\nscreen"));

		// Two uses spend both balms, and the strike stays while the sheet is open.
		Assert.Contains("\nHealing Balm [strikeThrough]\n", screens[0]);
		Assert.DoesNotContain("[strikeThrough]", screens[1]);
	}

	// A trade for an item the book does not list offers its popup, naming the item by its ID, and is made.
	[Fact]
	public void TradeForAnUnlistedItemShowsItsPopup()
	{
		PlayerRun run = new PlayerRun().AutosaveCharacter("Rowan", 2, Item("currency", "currency", "Gold", 10, 0, 3));
		// The section file is rewritten only in this run's copy of the game data, so the trade
		// names an item the book does not list.
		string section2 = System.IO.Path.Combine(run.CopyGameData(), "GAML", "GA1_160", "GA1_160_2.txt");
		System.IO.File.WriteAllText(section2, System.IO.File.ReadAllText(section2).Replace("\"purchasedID\": \"Rope\"", "\"purchasedID\": \"Hook\""));
		Assert.Contains("Buy Hook Cost: Gold x5 ", run.Play(Continue + "key Alpha2\nwait 1.5\nscreen\ntap Buy\nwait 2"));
		// Paying 5 of the 10 gold leaves 5 and buys one hook.
		Assert.Equal(new[] { 1, 5 }, new[] { run.Quantity("Hook"), run.Quantity("currency") });
	}
}

// What the inventory rests on: the sorter's categories, and what using items and refreshing stats do.
public class InventoryRulesTests
{
	static BBInventoryItem Item(string gameID, string type, int quantity, int order)
	{
		BBInventoryItem item = new BBInventoryItem(gameID, type, gameID, quantity, 0);
		item.pickupOrder = order;
		return item;
	}

	// Five stats lead (the rest are secondary, kept at 0); other items need a quantity; equipped items go
	// first, then each type to its category, in pickup order.
	[Fact]
	public void SorterPutsItemsInTheirCategories()
	{
		BBInventoryItem sword = Item("ShortSword", "melee", 1, 8);
		sword.equipped = true;
		// Archery at 0 still counts as a secondary stat, but the balm at 0 is left out of healing.
		// Unequipped melee goes to misc, buff and debuff are both feats, and both bookmark types
		// are bookmarks.
		ArrayList items = new ArrayList {
			Item("archery", "rangedAttackStat", 0, 6), Item("luck", "stat", 3, 5), Item("vitality", "lifeStat", 14, 1),
			Item("fitness", "talentStat", 8, 2), Item("offense", "attackStat", 4, 3), Item("defense", "defendStat", 4, 4),
			Item("Wolfhound", "proxy", 6, 7), sword, Item("Dagger", "melee", 1, 9), Item("Rope", "misc", 1, 10),
			Item("HealingBalm", "healing", 0, 11), Item("Herbs", "healing", 1, 12), Item("currency", "currency", 10, 13),
			Item("Crown", "award", 1, 14), Item("bookmark", "bookmark", 1, 15), Item("Section 3", "placedBookmark", 1, 16),
			Item("Blessed", "buff", 1, 17), Item("YouAreDrunk", "debuff", 1, 18), Item("MapNote", "knowledge", 1, 19),
			Item("Poisoned", "ailment", 1, 20), Item("Lucky", "perk", 1, 21), Item("Medal", "extra", 1, 22),
			Item("playerName", "playerName", 1, 23), Item("section1", "section", 1, 24)
		};
		// Order within a category follows pickupOrder, not list order: luck is listed before
		// vitality but comes after it.
		BBInventorySorter sorter = new BBInventorySorter();
		sorter.sortWithItems(items);

		string[] expected = {
			"stats: vitality fitness offense defense luck", "secondaryStats: archery", "proxies: Wolfhound", "equipped: ShortSword",
			"misc: Dagger Rope", "healing: Herbs", "cash: currency", "awards: Crown", "bookmarks: bookmark Section 3",
			"feats: Blessed YouAreDrunk", "knowledge: MapNote", "ailments: Poisoned", "perks: Lucky", "extras: Medal",
			"hidden: playerName section1"
		};
		foreach (string line in expected)
		{
			string category = line.Substring(0, line.IndexOf(':'));
			Assert.Equal(line, category + ": " + string.Join(" ", sorter.itemsInCategory(category).Cast<BBInventoryItem>().Select(i => i.gameID)));
		}
	}

	// An item's damage reads as its dice and the modifier with its sign.
	[Theory]
	[InlineData(3, "Club 2d6+3")]
	[InlineData(-1, "Club 2d6-1")]
	public void DamageShowsTheDiceAndSignedModifier(int modifier, string expected)
	{
		BBInventoryItem club = Item("Club", "melee", 1, 0);
		// statValue is the number of d6 dice, so 2 reads as 2d6.
		club.statValue = 2;
		club.damageModifier = modifier;
		Assert.Equal(expected, club.damageDescription());
	}
}

// BBCharacter reports pickups to the game controller it looks up in the engine's scene.
[Collection("engine")]
public class CharacterItemRulesTests
{
	static BBInventoryItem Item(string gameID, string type, int quantity, int slots, string statID = null, int value = 0)
	{
		BBInventoryItem item = new BBInventoryItem(gameID, type, gameID, quantity, slots);
		// Healing items carry the stat they restore, and others carry a bonus. The fifth argument
		// is the slots, the cap that healing stops at.
		if (type == "healing") { item.statID = statID; item.statValue = value; }
		else if (statID != null) { item.bonusID = statID; item.bonusValue = value; }
		return item;
	}

	// Using equipment equips it (its bonus replaces the other's); using a healing item adds its statValue to its
	// stat (the life stat when it names none), up to the slots, and spends one; a spent item or one that
	// changes no stat does nothing.
	[Fact]
	public void UsingAnItemEquipsItOrAppliesItsStat()
	{
		BBCharacter character = new BBCharacter();
		character.pickupItem(Item("vitality", "lifeStat", 14, 20));
		character.pickupItem(Item("offense", "attackStat", 4, 0));
		BBInventoryItem sword = Item("ShortSword", "melee", 1, 0, "offense", 1);
		BBInventoryItem dagger = Item("SilverDagger", "melee", 1, 0, "offense", 2);
		BBInventoryItem balm = Item("HealingBalm", "healing", 2, 0, "vitality", 4);
		BBInventoryItem herbs = Item("Herbs", "healing", 1, 0, null, 3);
		BBInventoryItem rope = Item("Rope", "misc", 1, 0);
		foreach (BBInventoryItem item in new[] { sword, dagger, balm, herbs, rope }) character.pickupItem(item);
		character.refreshStats();
		// The dagger, the newest melee item, is equipped: 4 + 2 = 6.
		Assert.Equal(6, character.inventoryItemQuantity("offense"));

		character.useItem(sword);
		Assert.Same(sword, character.equippedItemOfType("melee"));
		Assert.True(sword.equipped && !dagger.equipped);
		// Only the sword's bonus counts now: 4 + 1 = 5.
		Assert.Equal(5, character.inventoryItemQuantity("offense"));

		character.useItem(balm);
		Assert.Equal(new[] { 18, 1 }, new[] { character.inventoryItemQuantity("vitality"), balm.quantity });
		// The second use stops at the 20 slots and spends the last balm. The third use finds the
		// balm spent and does nothing.
		character.useItem(balm);
		character.useItem(balm);
		Assert.Equal(new[] { 20, 0 }, new[] { character.inventoryItemQuantity("vitality"), balm.quantity });

		character.dropItemWithID("vitality", 10);
		// Vitality is 10 here. The herbs name no stat, so they heal the life stat: 10 + 3 = 13.
		// The rope changes no stat and is not spent.
		character.useItem(herbs);
		character.useItem(rope);
		Assert.Equal(new[] { 13, 0, 1 }, new[] { character.inventoryItemQuantity("vitality"), herbs.quantity, rope.quantity });
	}

	// Stats are their base plus the bonuses of the equipped item of each type and of carried non-equipment
	// (an ailment's minus too), however often they are refreshed; when the equipped item goes, the older one
	// of its type takes over.
	[Fact]
	public void RefreshingStatsCountsEquippedAndCarriedBonuses()
	{
		BBCharacter character = new BBCharacter();
		character.pickupItem(Item("fitness", "talentStat", 8, 12));
		character.pickupItem(Item("offense", "attackStat", 4, 0));
		character.pickupItem(Item("defense", "defendStat", 4, 0));
		character.pickupItem(Item("SilverDagger", "melee", 1, 0, "offense", 2));
		character.pickupItem(Item("ShortSword", "melee", 1, 0, "offense", 1));
		character.pickupItem(Item("LeatherArmour", "armour", 1, 0, "defense", 1));
		character.pickupItem(Item("YouAreDrunk", "ailment", 1, 0, "fitness", -1));
		character.refreshStats();
		// A second refresh must start again from the base and not add the bonuses twice.
		character.refreshStats();
		// Fitness is 8 - 1 for the ailment, offence 4 + 1 for the newest melee item, and defence 4
		// + 1 for the armour.
		Assert.Equal(new[] { 7, 5, 5 }, new[] { "fitness", "offense", "defense" }.Select(character.inventoryItemQuantity));
		Assert.Equal(8, character.inventoryItem("fitness").preBonusQuantity);

		character.dropItemWithID("YouAreDrunk", 1);
		character.dropItemWithID("ShortSword", 1);
		character.refreshStats();
		// Without the drink, fitness is back to 8. The older dagger takes over: 4 + 2 = 6.
		Assert.Equal(new[] { 8, 6, 5 }, new[] { "fitness", "offense", "defense" }.Select(character.inventoryItemQuantity));
		Assert.True(character.inventoryItem("SilverDagger").equipped);
	}

	// A display without a label shows a spent item: no use button, no strike.
	[Fact]
	public void DisplayWithoutALabelShowsASpentItem()
	{
		BBInventoryItemDisplay display = (BBInventoryItemDisplay)UnityEngine.Engine.CreatePrefab("ItemDisplay").AddComponent(typeof(BBInventoryItemDisplay));
		display.button = (BBSpriteController)UnityEngine.Engine.CreatePrefab("UseItemButton").AddComponent(typeof(BBSpriteController));
		display.strikeThroughPrefab = UnityEngine.Engine.CreatePrefab("StrikeThrough");
		display.strikeThroughPrefab.AddComponent(typeof(BBSpriteController));
		display.hasButton = true;
		// A quantity of 0 makes the item spent.
		display.setItem(Item("HealingBalm", "healing", 0, 0));
		Assert.True(display.button.hidden);
		// A Transform enumerates its children, so an empty one means no strike was added.
		Assert.Empty(display.transform);
	}
}
