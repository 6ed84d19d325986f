/*
 * Checks the game page in two ways: end to end, and against the rule classes directly.
 * GamePageTests hands PlayerRun a script of key, tap, wait and screen steps that starts from the
 * main menu's Continue, then matches text in the printed screens; a run keeps its autosave between
 * Play calls, so a second Play continues where the first stopped. GamePageRulesTests builds
 * sections from inline JSON with one shared section map and calls BBStoryLink, BBSection,
 * BBCharacter, the config text, the inline image and the spacer controller directly. The tests
 * share GameData, PlayerPrefs and the config singleton, so each one sets up the state it reads.
 */
using System.Collections;
using System.Linq;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;
using static PlayerRun;

// J2 open the book, J3 turn pages, J4 follow links: through the Player, from the main menu's Continue.
public class GamePageTests
{
	// the scene's name and the first word of the header: the section's display number
	static string SceneAndNumber(string screen)
	{
		string[] lines = screen.Split('\n');
		return lines[0] + " " + lines[1].Split(' ')[0];
	}

	// J2: a new player is sent to the difficulty book; a created character opens the book at its section,
	// laid out in pages, with the section's display number and the page markers.
	[Fact]
	public void ContinueOpensTheBookWhereTheCharacterStands()
	{
		// A new PlayerRun has no character, so Continue leads to the difficulty book's cover scene
		// instead of a game page.
		string cover = Screens(new PlayerRun().Play(Continue + "screen")).Last();
		Assert.StartsWith("bookCover\n", cover);
		Assert.Contains("\nFor the full challenge, play Classic [linkArrowOff]\n", cover);
		Assert.DoesNotContain("[inventoryButton]", cover);

		string page = Screens(CharacterAt(1).Play(Continue + "screen")).Last();
		Assert.Equal("gamePage 1", SceneAndNumber(page));
		// The marker comes before the dot while the first of the two pages shows; on the second
		// page the order is reversed.
		Assert.Contains("\n[pageMarker] [pageDot]\n", page);
		Assert.Contains("\nThe road has been long and the rain has not stopped since dawn. From", page);
		Assert.Contains("\n[image forest]\n", page);
		// This closing question sits on the second page, so its absence shows that the section was
		// split into pages.
		Assert.DoesNotContain("What will you do?", page);
	}

	// J3: keys and page buttons turn one page at a time, never before the first or past the last.
	[Fact]
	public void PagesTurnWithinTheSection()
	{
		// LeftArrow on the first page and Space on the last page do nothing, while RightArrow and
		// PageBackButton each turn one page, so the two screens show page 2 and then page 1.
		string output = CharacterAt(1).Play(Continue + "key LeftArrow\nwait 1\nkey RightArrow\nwait 1\nscreen\n"
			+ "key Space\nwait 1\ntap PageBackButton\nwait 1\nscreen");
		string[] screens = Screens(output);

		// Splitting on the log line gives one more piece than there are matches, so 2 means
		// exactly two flips were logged.
		Assert.Equal(2, output.Split("Play pageFlip").Length - 1);
		Assert.Contains("\n[pageDot] [pageMarker]\n", screens[0]);
		Assert.Contains("\nWhat will you do?\n", screens[0]);
		Assert.DoesNotContain("The road has been long", screens[0]);
		Assert.Contains("\n[pageMarker] [pageDot]\n", screens[1]);
		Assert.Contains("The road has been long", screens[1]);
	}

	// J4: a link (key 1, then key 4) shows the next section, changes the character and autosaves it;
	// a blocked link does nothing; a restarted Player continues there.
	[Fact]
	public void FollowingALinkChangesAndAutosavesTheCharacter()
	{
		PlayerRun run = CharacterAt(1);
		// Key 1 takes the first link on to section 2, shown as 27, and key 4 enters section 4,
		// shown as 45; the tap on the blocked link must leave the screen on 45.
		string inn = Screens(run.Play(Continue + "key Alpha1\nwait 2\nkey Alpha4\nwait 2\ntap Autoplay_blockedLink\nwait 2\nscreen")).Last();

		Assert.Equal("gamePage 45", SceneAndNumber(inn));
		// The back link names 27, the display number of the section the character came from, not
		// its id 2.
		Assert.Contains("\n<--- Back To 27 [linkArrowOff]\n", inn);
		Assert.Contains("\n'Well met, Tester! Every guest signs my book.", inn);
		Assert.Contains("\nIf you answered the riddle correctly, turn to 19 [linkBlockOff]\n", inn);
		Assert.Contains("\nOtherwise you may go back out to the square: turn to 27 [linkArrowOff]\n", inn);

		// The autosave is read back, so the section change, the coins spent, the items gained and
		// the single visit count for section 2 must all have been saved.
		BBCharacter saved = new BBCharacter(run.Autosave());
		Assert.Equal(4, saved.currentSectionID);
		Assert.Equal(9, saved.inventoryItemQuantity("currency"));
		Assert.True(saved.carryingItem("YouAreDrunk"));
		Assert.True(saved.carryingItem("ShortSword"));
		Assert.Equal(1, saved.inventoryItemQuantity(saved.visitedSectionKey(2)));

		// The same run plays again from its autosave, which stands in for a restarted Player.
		string again = Screens(run.Play(Continue + "screen")).Last();
		Assert.Equal("gamePage 45", SceneAndNumber(again));
		Assert.Contains("\nThe Crooked Kettle is warm and smoky.", again);
	}

	// J4: links to -300, -900, -200, -201 open their configured URLs; -1 ends the book: the character dies
	// and the main menu shows.
	[Fact]
	public void SpecialLinksOpenTheirURLsAndTheEndReturnsToTheMenu()
	{
		PlayerRun run = CharacterAt(15);
		// Keys 2 to 5 press the four URL links in order and stay on the page; key 1 then takes the
		// -1 link that ends the book.
		string output = run.Play(Continue + "key Alpha2\nwait 1\nkey Alpha3\nwait 1\nkey Alpha4\nwait 1\nkey Alpha5\nwait 1\nkey Alpha1\nwait 3\nscreen");

		Assert.Contains("OpenURL http://bookbuddy.example/review\nOpenURL http://bookbuddy.example/report-a-problem\n"
			+ "OpenURL http://bookbuddy.example/books\nOpenURL http://bookbuddy.example/books/ga1\n", output);
		Assert.StartsWith("mainMenu\n", Screens(output).Last());
		// The -1 link leaves the autosaved character dead as well as showing the main menu.
		Assert.True(new BBCharacter(run.Autosave()).isDead());
	}
}

// The rules the page rests on: link conditions, BBSection's parsing, BBCharacter.modifyWithSection.
[Collection("engine")]
public class GamePageRulesTests
{
	public GamePageRulesTests()
	{
		// xUnit makes a new instance for each test, so the game data is loaded again before every
		// test.
		GameData.Use();
	}

	static BBSection Section(int id, string json)
	{
		// Every section here shares this map, so id 2 shows as 27 and id 5 shows as 13.
		return new BBSection(id, (ArrayList)BBJSONParser.JsonDecode(json), (Hashtable)BBJSONParser.JsonDecode("{\"2\": \"27\", \"5\": \"13\"}"));
	}

	// the tokens as text: words, <tag value>, [last link word->section]
	static string Tokens(BBSection section)
	{
		// Plain strings stay as they are, links become [last link word->sectionID], and tags
		// become <type value>; Trim turns a tag with no value into <type>.
		return string.Join(" ", section.tokenList.Cast<object>().Select(t =>
			t is string ? (string)t
			: t is BBStoryLink ? "[" + ((BBStoryLink)t).linkWords[((BBStoryLink)t).linkWords.Count - 1] + "->" + ((BBStoryLink)t).sectionID + "]"
			: ("<" + ((Hashtable)t)["type"] + " " + ((Hashtable)t)["value"]).Trim() + ">"));
	}

	[Theory]
	[InlineData("", true)]
	[InlineData("{\"required\": [\"Rope\"]}", true)]
	[InlineData("{\"required\": [\"Lantern\"]}", false)]
	[InlineData("{\"required\": [\"Lantern\", \"Rope\"]}", true)]
	[InlineData("{\"required\": [{\"gameID\": \"currency\", \"qty\": 3}]}", true)]
	[InlineData("{\"required\": [{\"gameID\": \"currency\", \"qty\": 4}]}", false)]
	[InlineData("{\"prohibited\": [\"Lantern\"]}", true)]
	[InlineData("{\"prohibited\": [{\"gameID\": \"currency\", \"qty\": 1}]}", false)]
	[InlineData("{\"range\": [{\"gameID\": \"currency\", \"qtyRange\": \"2..6\"}]}", true)]
	[InlineData("{\"range\": [{\"gameID\": \"currency\", \"qtyRange\": \"4..6\"}]}", false)]
	[InlineData("{\"required\": [\"Rope\"]}, {\"range\": [{\"gameID\": \"currency\", \"qtyRange\": \"4..6\"}]}", false)]
	public void LinkConditionsDecideWhetherALinkIsBlocked(string conditions, bool active)
	{
		// The character holds 3 currency and one Rope, so a required qty of 3 or the range 2..6
		// passes, qty 4 or 4..6 fails, and a prohibited currency of 1 blocks.
		BBCharacter character = new BBCharacter();
		character.pickupItemWithID("currency", 3);
		character.pickupItemWithID("Rope", 1);
		// Each row is spliced into the conditions array, so the last row gives two objects; Rope
		// passes but 4..6 fails, which blocks the link.
		BBStoryLink link = new BBStoryLink((Hashtable)BBJSONParser.JsonDecode("{\"link\": \"turn to 2\", \"sectionID\": 2, \"conditions\": [" + conditions + "]}"));

		link.updateStateForCharacter(character);

		Assert.Equal(active, link.isActiveFor(character));
		Assert.Equal(!active, link.isBlock());
		// A blocked link has to agree on all three of its views: isActiveFor, isBlock and type.
		Assert.Equal(active ? BBLinkType.ARROW : BBLinkType.BLOCK, link.type);
	}

	[Fact]
	public void SectionUnrollsTextLinksAndCharacterInstructions()
	{
		BBSection section = Section(5, "["
			+ "{\"type\": \"parabreak\"}, {\"type\": \"text\", \"value\": \"Hello  dark world\"}, {\"type\": \"pickup\", \"value\": {\"gameID\": \"Rope\", \"qty\": 1}},"
			+ "{\"type\": \"pagebreak\"}, {\"type\": \"parabreak\"}, {\"type\": \"pagebreak\"}, {\"type\": \"stash\"}, {\"type\": \"font\", \"value\": \"italic\"},"
			+ "{\"type\": \"turnto\", \"value\": {\"link\": \"Go on: turn to 2\", \"sectionID\": 2}},"
			+ "{\"type\": \"roll\", \"value\": {\"link\": \"Roll\", \"dice\": 2, \"gameID\": \"r\"}},"
			+ "{\"type\": \"config\", \"configKey\": \"iPadCombatTopNote\", \"configValue\": \"Zombies!\"}]");

		// The leading parabreak becomes <indent>, the double space collapses, and of pagebreak,
		// parabreak, pagebreak only the first two leave tokens. Links are wrapped in bold and
		// normal font tags, the link's last word "2" is replaced by 27, and the roll link goes to
		// section 0.
		Assert.Equal("<indent> Hello dark world <pagebreak> <parabreak> <font italic> <font bold> Go on: turn to [27->2] <font normal> <font bold> [Roll->0] <font normal>", Tokens(section));
		// The pickup and stash tags leave no text tokens; they go to metaList in the order they
		// were read.
		Assert.Equal("pickup stash", string.Join(" ", section.metaList.Cast<Hashtable>().Select(h => h["type"])));
		Assert.Equal(13, section.displayID);
		// The last token is the closing <font normal>, so the roll link is the token just before
		// it.
		Assert.Equal("startRoll", ((BBStoryLink)section.tokenList[section.tokenList.Count - 2]).delegateAction);
		// A config tag does its work while the section is parsed, writing its value into the
		// config manager.
		Assert.Equal("Zombies!", BBConfigManager.instance.stringForKey("iPadCombatTopNote"));
	}

	[Fact]
	public void DisplayNumbersAndBackLinksFollowTheSettings()
	{
		const string entrance = "[{\"type\": \"entrance\", \"value\": 2}]";
		// These PlayerPrefs are global, so the settings made here decide how the following Section
		// calls are parsed.
		PlayerPrefs.SetInt("BBRandomizeSectionNumbersKey", 1);
		PlayerPrefs.SetInt("BBShowBackButtons", 1);
		BBSection mapped = Section(5, entrance);
		Assert.Equal(13, mapped.displayID);
		// With back buttons on, an entrance from section 2 becomes a bold back link shown as 27,
		// followed by <clearline>.
		Assert.Equal("<font bold> <--- Back To [27->2] <font normal> <clearline>", Tokens(mapped));
		// A displayID tag in the section overrides the number taken from the map.
		Assert.Equal(70, Section(5, "[{\"type\": \"displayID\", \"value\": 70}]").displayID);

		PlayerPrefs.SetInt("BBRandomizeSectionNumbersKey", 0);
		PlayerPrefs.SetInt("BBShowBackButtons", 0);
		BBSection plain = Section(5, entrance);
		// With randomising off, the display number is the section's own id 5, and the entrance
		// adds no link.
		Assert.Equal(5, plain.displayID);
		Assert.DoesNotContain(plain.tokenList.Cast<object>(), t => t is BBStoryLink);
	}

	[Fact]
	public void SectionChangesTheCharacterOnTheFirstVisitOnly()
	{
		BBCharacter character = new BBCharacter();
		character.book = new BBBook("GA1_160");
		character.modifyWithSection(Section(1, "[{\"type\": \"pickup\", \"value\": {\"gameID\": \"ShortSword\", \"qty\": 1}},"
			+ "{\"type\": \"pickup\", \"value\": {\"gameID\": \"currency\", \"qty\": 10}}, {\"type\": \"pickup\", \"value\": {\"gameID\": \"HealingBalm\", \"qty\": 2}}]"));
		BBSection inn = Section(4, "[{\"type\": \"minus\", \"value\": {\"gameID\": \"currency\", \"qty\": 1}}, {\"type\": \"drop\", \"value\": {\"gameID\": \"HealingBalm\", \"qty\": 2}},"
			+ "{\"type\": \"plus\", \"value\": {\"gameID\": \"Rope\", \"qty\": 1}}]");
		// The inn section is applied twice; its visit count becomes 2, but currency drops only
		// from 10 to 9, so its changes apply on the first visit only.
		character.modifyWithSection(inn);
		character.modifyWithSection(inn);

		Assert.Equal(4, character.currentSectionID);
		Assert.Equal(2, character.inventoryItemQuantity(character.visitedSectionKey(4)));
		Assert.Equal(9, character.inventoryItemQuantity("currency"));
		Assert.Null(character.inventoryItem("HealingBalm"));
		Assert.Equal(1, character.inventoryItemQuantity("Rope"));

		// A stash takes the carried items away, but the visited-section keys stay, since section
		// 1's key is still carried.
		character.modifyWithSection(Section(8, "[{\"type\": \"stash\"}]"));
		Assert.False(character.carryingItem("currency") || character.carryingItem("ShortSword") || character.carryingItem("Rope"));
		Assert.True(character.carryingItem(character.visitedSectionKey(1)));

		// An unstash brings back exactly what was stashed, including the 9 currency.
		character.modifyWithSection(Section(13, "[{\"type\": \"unstash\"}]"));
		Assert.Equal(9, character.inventoryItemQuantity("currency"));
		Assert.True(character.carryingItem("ShortSword") && character.carryingItem("Rope"));
	}

	// The header's config text shrinks by steps towards its width (none set here) and stops at the last step
	// above nothing, whatever its first scale; its colour is its own, not that of the font's other texts.
	[Fact]
	public void ConfigTextShrinksToItsWidthInItsOwnColour()
	{
		Font font = new Font();
		BBConfigTextMesh[] texts = new BBConfigTextMesh[2];
		for (int i = 0; i < 2; i++)
		{
			// Both meshes share one font, a 1.2 scale and the bookTitle key, and they differ only
			// in text colour.
			TextMesh mesh = (TextMesh)Engine.CreatePrefab("Title").AddComponent(typeof(TextMesh));
			mesh.font = font;
			mesh.transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
			texts[i] = (BBConfigTextMesh)mesh.gameObject.AddComponent(typeof(BBConfigTextMesh));
			texts[i].configKey = "bookTitle";
			texts[i].textColor = i == 0 ? Color.black : Color.red;
		}
		// Start runs on a worker thread with a 10-second limit, so a shrink that never stops fails
		// the test instead of hanging it.
		Assert.True(Task.Run(() => texts[0].gameObject.SendMessage("Start")).Wait(10000));
		texts[1].gameObject.SendMessage("Start");
		Assert.Equal(0.2f, texts[0].transform.localScale.x, 3);
		// Starting the red text afterwards leaves the first text black, so the colour belongs to
		// each renderer and not to the shared font.
		Assert.Equal(Color.black, texts[0].renderer.material.color);
	}

	// An inline image bigger than its box (300 x 500 unless set) shrinks to fit both sides.
	[Theory]
	[InlineData(350, 400, 300, 342.857f)]
	[InlineData(600, 300, 300, 150)]
	[InlineData(200, 1000, 100, 500)]
	public void InlineImageFitsItsBox(int width, int height, float finalWidth, float finalHeight)
	{
		GameObject go = Engine.CreatePrefab("inlineImage");
		go.AddComponent(typeof(MeshRenderer));
		BBInlineImage image = (BBInlineImage)go.AddComponent(typeof(BBInlineImage));
		// One ratio scales both sides: 350x400 gives 300/350 = 0.857 and a height of 342.857;
		// 600x300 halves to 300x150; 200x1000 takes 500/1000 and becomes 100x500.
		image.imageWidth = width;
		image.imageHeight = height;
		image.loadTexture();
		Assert.Equal(finalWidth, image.finalWidth, 2);
		Assert.Equal(finalHeight, image.finalHeight, 2);
	}

	// The spacers a new section clears are shown again, not made anew.
	[Fact]
	public void ClearedSpacersAreShownAgain()
	{
		BBSpacerController spacers = (BBSpacerController)Engine.CreatePrefab("SpacerController").AddComponent(typeof(BBSpacerController));
		spacers.spacerPrefab = Engine.CreatePrefab("spacer");
		spacers.spacerPrefab.AddComponent(typeof(MeshRenderer));
		spacers.spacerTextures = new Texture2D[1];
		spacers.showTextureAtPoint(Vector3.zero);
		spacers.clearSpacers();
		spacers.showTextureAtPoint(Vector3.up);
		// Exactly one child exists and it is active, so the cleared spacer was shown again rather
		// than a second one being made.
		Assert.Equal(new[] { true }, spacers.transform.Cast<Transform>().Select(t => t.gameObject.active));
	}
}
