using System.Collections;
using Xunit;
using static PlayerRun;

// J8 (trades, item links, riddles, input links) and J13 (popups and typed text) through the Player's game page.
public class PopupsTests
{
	// J8: at the village square (section 2) the rope is first refused, then bought, and the lantern left; at the
	// inn (section 4) the guest book is signed and the riddle answered on the second guess, with the first hint;
	// back at the inn the page greets the new name and the riddle's pass opens the link to section 8 (shown as 19).
	[Fact]
	public void TradeItemRiddleAndNameWorkThroughTheirPopups()
	{
		PlayerRun run = Seed(2);
		// The doubled backslash keeps \n inside the type line instead of ending it.
		string output = run.Play(Continue +
			"key Alpha2\nwait 1.5\nscreen\ntap No thanks\nwait 2\nkey Alpha2\nwait 1.5\ntap Buy\nwait 2\n" +
			"key Alpha3\nwait 1.5\ntap Leave it\nwait 2\nscreen\n" +
			"key Alpha4\nwait 3\nkey Alpha2\nwait 1.5\ntype Bob\\n\nwait 2\n" +
			"key Alpha3\nwait 1.5\ntype harp\\n\nwait 2\ntap Try again\nwait 1.5\nscreen\ntype PIANO\\n\nwait 2\ntap PopupButton\nwait 2\n" +
			"key Alpha1\nwait 3\nkey Alpha4\nwait 3\nscreen");

		// screens[0] is taken while the trade popup is up, before No thanks. screens[1] comes
		// after the buy and the lantern. screens[2] comes after the first wrong guess. screens[3]
		// is back at the inn.
		string[] screens = Screens(output);
		Assert.Contains("Buy Rope Cost: Gold x5 A coil of strong hemp rope, forty feet long.", screens[0]);
		Assert.Contains("Buy the rope from the pedlar [linkBlockOff]", screens[1]);
		Assert.Contains("Take the old lantern from the well [linkRollOff]", screens[1]);
		Assert.Contains("What has keys but opens no locks? Hint: It makes music.", screens[2]);
		Assert.Contains("'Well met, Bob!", screens[3]);
		Assert.Contains("If you answered the riddle correctly, turn to 19 [linkArrowOff]", screens[3]);
		Assert.Equal(4, run.Quantity("currency"));
		Assert.Equal(1, run.Quantity("Rope"));
		Assert.Null(run.AutosavedItem("Lantern"));
		Assert.Equal(2, run.Quantity("riddleInnPASS"));
		Assert.Equal("Bob", run.AutosavedItem("playerName")["name"]);
	}

	// J13: Escape hides the page buttons and Menu brings them back (with a click), but not while a popup is up;
	// the text input popup takes typed keys, backspace and return; the multi-button popup sends Give up, the
	// one-button popup Continue, each to the riddle, and closes; the no-button popup closes after its delay.
	[Fact]
	public void PopupsSendTheChosenActionAndTakeTypedKeys()
	{
		PlayerRun run = Seed(4);
		// This Escape comes while the riddle popup is up, so it must leave the page as it is.
		string output = run.Play(Continue +
			"key Escape\nwait 1\nscreen\nkey Menu\nwait 1\nscreen\n" +
			"key Alpha3\nwait 1.5\nkey Escape\nwait 1\ntype harpx\nkey Backspace\nscreen\nkey Return\nwait 2\nscreen\n" +
			"tap Give up\nwait 2\nscreen\ntap PopupButton\nwait 2\nscreen");

		string[] screens = Screens(output);
		Assert.DoesNotContain("[inventoryButton]", screens[0]);
		Assert.Contains("[inventoryButton]", screens[1]);
		Assert.DoesNotContain("Play buttonClick", screens[1]);
		// This is harpx with its last key taken back by Backspace.
		Assert.Contains("harp |", screens[2]);
		Assert.Contains("Wrong! You have 2 guesses left.", screens[3]);
		Assert.Contains("Try again", screens[3]);
		Assert.Contains("Wrong! The answer escapes you.", screens[4]);
		Assert.DoesNotContain("Wrong!", screens[5]);
		Assert.Contains("Answer the innkeeper's riddle [linkBlockOff]", screens[5]);
		Assert.Equal(1, run.Quantity("riddleInnFAIL"));
		Assert.Null(run.AutosavedItem("riddleInnPASS"));

		// in a fight (section 11) Escape brings the combat sheet's no-button popup, which closes by itself
		screens = Screens(Seed(11).Play(Continue + "key Alpha1\nwait 3\nkey Escape\nwait 1.2\nscreen\nwait 3\nscreen"));
		// The popup's delay falls between the two waits: still up after 1.2, gone after a further
		// 3.
		Assert.Contains("The menu buttons are disabled during combat.", screens[0]);
		Assert.DoesNotContain("The menu buttons are disabled during combat.", screens[1]);
	}

	// A Player run whose autosave holds a created character named Wanderer with 10 gold at the section.
	static PlayerRun Seed(int section)
	{
		return new PlayerRun().AutosaveCharacter("Wanderer", section, Fighter(20, 8, 3, 3));
	}
}

// The trade and riddle rules the links rest on.
[Collection("engine")]
public class PopupRulesTests
{
	// A trade spends the required items and gives the purchased ones while the character can pay and holds
	// fewer than the maximum; then it is blocked and applying it changes nothing. An item link gives its item once.
	[Fact]
	public void TradesAndItemLinksApplyOnlyWhileActive()
	{
		BBCharacter character = new BBCharacter();
		character.pickupItemWithID("currency", 12);
		// From 12 gold, two trades spend 10, leaving 2 gold and 2 Rope, which is maxAllowed.
		BBTradeLink rope = new BBTradeLink(Record("{\"link\":\"Buy rope\",\"gameID\":\"tradeRope\",\"requiredID\":\"currency\",\"requiredQty\":5,\"purchasedID\":\"Rope\",\"purchasedQty\":1,\"maxAllowed\":2}"));
		// These quantities come as strings and there is no maxAllowed; both must still be read.
		BBTradeLink arrows = new BBTradeLink(Record("{\"link\":\"Buy arrows\",\"gameID\":\"tradeArrows\",\"requiredID\":\"currency\",\"requiredQty\":\"1\",\"purchasedID\":\"Arrow\",\"purchasedQty\":\"3\"}"));

		rope.applyTrade(character);
		Assert.True(rope.isActiveFor(character));
		rope.applyTrade(character);
		Assert.Equal(2, character.inventoryItemQuantity("currency"));
		Assert.Equal(2, character.inventoryItemQuantity("Rope"));
		// The "traded" + gameID item marks the trade as done.
		Assert.True(character.carryingItem("tradedtradeRope"));
		Assert.False(rope.isActiveFor(character));
		character.pickupItemWithID("currency", 10);
		// Back at 12 gold the trade stays blocked, because Rope holds its maximum.
		rope.applyTrade(character);
		Assert.Equal(12, character.inventoryItemQuantity("currency"));
		Assert.Equal(2, character.inventoryItemQuantity("Rope"));

		// 12 - 11 leaves 1 gold: enough for one arrow trade, so the second changes nothing.
		character.dropItemWithID("currency", 11);
		arrows.applyTrade(character);
		arrows.applyTrade(character);
		Assert.Equal(3, character.inventoryItemQuantity("Arrow"));
		Assert.False(arrows.isActiveFor(character));

		// The item link gives its qty of 2 only once.
		BBItemLink lantern = new BBItemLink(Record("{\"link\":\"Take it\",\"gameID\":\"Lantern\",\"qty\":2}"));
		lantern.applyTrade(character);
		lantern.applyTrade(character);
		Assert.Equal(2, character.inventoryItemQuantity("Lantern"));
		Assert.False(lantern.isActiveFor(character));
	}

	// A riddle's answers are matched in lower case; without hint counts it gives no hints, and without
	// maxGuesses one guess; its link is spent once its result item is carried.
	[Fact]
	public void RiddleLinksReadAnswersHintsAndGuesses()
	{
		// HintGuess# comes as a number and Hint2Guess# as a string; both must be read.
		BBRiddleLink riddle = new BBRiddleLink(Record("{\"link\":\"Answer\",\"gameID\":\"riddleInn\",\"riddleQuestion\":\"Keys?\",\"riddleAnswers\":\"Piano,A Piano\",\"maxGuesses\":3,\"Hint\":\"Music\",\"HintGuess#\":2,\"Hint2\":\"Fingers\",\"Hint2Guess#\":\"3\"}"));
		BBRiddleLink plain = new BBRiddleLink(Record("{\"link\":\"Answer\",\"gameID\":\"riddleDoor\",\"riddleAnswers\":\"door\"}"));

		Assert.Equal("piano,a piano", riddle.riddleAnswers);
		Assert.Equal(3, riddle.maxGuesses);
		Assert.Equal(2, riddle.hintGuessCount);
		Assert.Equal(3, riddle.hint2GuessCount);
		Assert.Equal(1, plain.maxGuesses);
		// 1000 guesses stands for "no hint": one allowed guess never reaches it.
		Assert.Equal(1000, plain.hintGuessCount);
		Assert.Equal(1000, plain.hint2GuessCount);
		BBCharacter character = new BBCharacter();
		Assert.True(riddle.isActiveFor(character));
		// Carrying an item with the riddle's gameID spends the link.
		character.pickupItem(new BBInventoryItem("riddleInn", "roll", "riddleInn", 1, 0));
		Assert.False(riddle.isActiveFor(character));
	}

	static Hashtable Record(string json)
	{
		return (Hashtable)BBJSONParser.JsonDecode(json);
	}
}
