using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;

// J15 (GAP, the book tester) and J16 (the developer test scene), then the rules GAPSmart walks a book by.
[Collection("engine")]
public class GapTests
{
	// J15: GAP walks the raw book Data/Gap/Keep with the Knight and the Thief until every section is covered,
	// and writes the dead ends and loops it met and each section's state with its untaken links.
	[Fact]
	public void GapWalksTheBookAndWritesEndingsAndDeadLinks()
	{
		string folder = GapFolder();
		// The 40 seconds of play give GAP time to cover the whole book before the screen is taken.
		string output = new PlayerRun().Play("wait 40\nscreen", "GAP", folder);

		Assert.Contains("Time Elapsed: 0:00:30", output);
		Assert.Contains("Found Sections: 15/15", output);
		// GAPDeadLink.txt is one JSON array indexed by section number, so sections[8] is section
		// 8.
		ArrayList sections = (ArrayList)BBJSONParser.JsonDecode(File.ReadAllText(Path.Combine(folder, "GAPDeadLink.txt")));
		Assert.Equal(15, sections.Count);
		foreach (Hashtable section in sections) Assert.NotEqual("UNVISITED", section["State"]);
		Assert.Equal("ISLAND", State(sections, 14));
		Hashtable untaken = (Hashtable)((ArrayList)((Hashtable)sections[8])["DeadLinks"])[0];
		Assert.Equal("10", untaken["toSection"]);

		ArrayList endings = Endings(Path.Combine(folder, "GAPEndings.txt"));
		Hashtable deadEnd = Find(endings, "DEADEND", "7");
		Assert.Equal("5", deadEnd["prevSection"]);
		// The ending also writes the items the character carries, under itemData.
		Assert.Contains("itemData", File.ReadAllText(Path.Combine(folder, "GAPEndings.txt")));
		Assert.Equal("13", Find(endings, "LOOP", "9")["prevSection"]);
	}

	// J15: Space ends the walk early; the dead links then show the sections not reached yet.
	[Fact]
	public void SpaceEndsGapEarly()
	{
		string folder = GapFolder();
		// Space after 0.2 seconds stops the walk before section 4 is reached.
		string output = new PlayerRun().Play("wait 0.2\nkey Space\nwait 3\nscreen", "GAP", folder);

		ArrayList sections = (ArrayList)BBJSONParser.JsonDecode(File.ReadAllText(Path.Combine(folder, "GAPDeadLink.txt")));
		Assert.Equal("VISITED", State(sections, 1));
		Assert.Equal("UNVISITED", State(sections, 4));
		Hashtable untaken = (Hashtable)((ArrayList)((Hashtable)sections[1])["DeadLinks"])[0];
		Assert.Equal("4", untaken["toSection"]);
		Assert.Contains("Time Elapsed: 0:00:02", output);
	}

	// J15 on a book whose sections are numbered 1 to 4 (no 0): the island 3 leads to 4, whose item link leads back to 3.
	// GAP tracks the highest section, marks each island once, and once the walk from 1 has nowhere new to go, Space
	// still ends it.
	[Fact]
	public void GapTracksTheHighestSectionAndAnIslandLoop()
	{
		string folder = NewFolder();
		// sections[i] is written as section i + 1, and there is no T_0.txt. Section 2's link to -1
		// ends the book.
		string[] sections = { TurnTo(2), TurnTo(-1), TurnTo(4),
			"[{\"type\":\"itemLink\",\"value\":{\"link\":\"Take the rope: turn to 3\",\"gameID\":\"Rope\",\"qty\":1,\"sectionID\":3}}]" };
		for (int i = 0; i < sections.Length; i++) File.WriteAllText(Path.Combine(folder, "T_" + (i + 1) + ".txt"), sections[i]);
		File.WriteAllText(Path.Combine(folder, "T_sectionMap.txt"), "{\"1\":\"1\",\"2\":\"2\",\"3\":\"3\",\"4\":\"4\"}");
		File.WriteAllText(Path.Combine(folder, "T_imageMeta.txt"), "{}");
		File.WriteAllText(Path.Combine(folder, "T_meta.txt"), "[{\"gameID\":\"Rope\",\"type\":\"misc\",\"name\":\"Rope\"}]");
		// GAPConfig names the book by the T prefix of its files, and the only character has weight
		// 1.
		File.WriteAllText(Path.Combine(folder, "GAPConfig.txt"), "[{\"BookName\": \"T\"}]");
		File.WriteAllText(Path.Combine(folder, "CharacterConfig.txt"), "[{\"CharName\": \"Knight\", \"weight\": \"1\"}]");
		new PlayerRun().Play("wait 1\nkey Space\nwait 1", "GAP", folder);

		ArrayList states = (ArrayList)BBJSONParser.JsonDecode(File.ReadAllText(Path.Combine(folder, "GAPDeadLink.txt")));
		// Five entries for sections 1 to 4: the list runs from 0 up to the highest section.
		Assert.Equal(5, states.Count);
		Assert.Equal("DONE", State(states, 1));
		Assert.Equal("ISLAND", State(states, 3));
		Assert.Equal("ISLAND", State(states, 4));
	}

	// J16: the test scene's components each do their work and log it.
	[Fact]
	public void TestSceneLogsEachComponent()
	{
		PlayerRun run = new PlayerRun();
		string output = run.Play("wait 2\ntap TestAction\nwait 5", "test");

		// Carriage returns are dropped so the lines match whichever line endings the log used.
		Assert.Contains("array(3): pat, is, funky\narray(3): pat, is, funky\narray(2): pat, funky", output.Replace("\r", ""));
		Assert.Contains("13. LeatherArmour [armour] Leather Armour 1 equipped", output);
		Assert.Contains("stashed 5. ShortSword [melee] Short Sword 2", output);
		Assert.Contains("most recent: SilverDagger", output);
		Assert.Contains("unknown tag: sound section:1", output);
		Assert.Contains("unknown tag: forcePagebreak section:2", output);
		Assert.Contains("touch Down!!", output);
		Assert.Contains("touch UP!!", output);
		Assert.Contains("tick tock 6", output);
		Assert.Contains("<------------------------------- WOOOOOOOOOOOOOOOOOOOOOOOOOOOOOOOOOOO", output);
		Assert.StartsWith("Bacon ipsum dolor sit amet", File.ReadAllText(Path.Combine(run.saves, "TestSave.txt")));
		Assert.True(File.Exists(Path.Combine(run.saves, "savegames_ThisIsATest")));
		Assert.DoesNotContain("Exception", output);
	}

	// A section no link leads on from is a dead end, written with where it came from and what the character carries.
	[Fact]
	public void DeadEndIsRecorded()
	{
		GAPController gap = Gap(TurnTo(2), "[]");
		// Section 2 has no links, so the walk ends there with nothing queued next.
		GAPSmart smart = Walk(gap, Character(gap, "currency", 3));

		Assert.Null(smart.gapNext);
		Hashtable ending = Find(Endings(gap.endingFileName), "DEADEND", "2");
		Assert.Equal("1", ending["prevSection"]);
		// Steps count the sections entered: 1 and then 2.
		Assert.Equal("2", ending["steps"]);
		Assert.Equal(SectionState.VISITED, gap.visitedSections[2].sectionState);
		// Item quantities are written as strings.
		Assert.Contains("\"itemID\":\"currency\",\"qty\":\"3\"", File.ReadAllText(gap.endingFileName));

		// A dead end after a stat roll adds 10 to the link the roll went on by, not to the roll's own.
		gap = Gap("[{\"type\":\"statRoll\",\"value\":{\"link\":\"Roll\",\"statID\":\"currency\",\"dice\":1,\"gameID\":\"statGold\"}},"
			+ "{\"type\":\"turnto\",\"value\":{\"link\":\"on\",\"sectionID\":2}}]", "[]");
		gap.testStatRolls = GAPRollTest.HighestRoll;
		Walk(gap, Character(gap));
		Assert.Equal(1, gap.visitedSections[1].forwardLinks[0].linkTaken);
		Assert.Equal(11, gap.visitedSections[1].forwardLinks[1].linkTaken);
	}

	// Visits grow per section; past maxVisitCount the walk ends as a loop.
	[Fact]
	public void LoopEndsPastMaxVisitCount()
	{
		GAPController gap = Gap(TurnTo(2), TurnTo(1));
		// The walk alternates 1, 2 for six steps, leaving each counter at 3, one past the limit of
		// 2. The loop is recorded at 1.
		gap.maxVisitCount = 2;
		BBCharacter character = Character(gap);
		GAPSmart smart = Walk(gap, character);

		Assert.Equal(3, character.inventoryItemQuantity(character.visitedSectionKey(1)));
		Assert.Equal(3, character.inventoryItemQuantity(character.visitedSectionKey(2)));
		Hashtable ending = Find(Endings(gap.endingFileName), "LOOP", "1");
		Assert.Equal("6", ending["steps"]);
	}

	// A roll is tried with each tested value on its own copy of the character; the least taken link goes on.
	[Fact]
	public void RollSplitsIntoCopiesPerTestedValue()
	{
		string roll = "[{\"type\":\"roll\",\"value\":{\"link\":\"Roll\",\"dice\":2,\"gameID\":\"rollTest\"}},"
			+ "{\"type\":\"turnto\",\"value\":{\"link\":\"low\",\"sectionID\":2,\"conditions\":[{\"range\":[{\"gameID\":\"rollTest\",\"qtyRange\":\"2..6\"}]}]}},"
			+ "{\"type\":\"turnto\",\"value\":{\"link\":\"high\",\"sectionID\":3,\"conditions\":[{\"range\":[{\"gameID\":\"rollTest\",\"qtyRange\":\"7..12\"}]}]}}]";
		GAPController gap = Gap(roll, "[]", "[]");
		// Two dice give 2 at the lowest and 12 at the highest. 2 falls in 2..6 and leads to
		// section 2; 12 falls in 7..12 and leads to section 3.
		gap.testRoll = GAPRollTest.HighAndLow;
		GAPSmart smart = new GAPSmart(gap);
		BBCharacter character = Character(gap);

		GAPQueue first = smart.handleSection(new GAPQueue(1, character, 1));
		// The low link has now been taken once, so this time the high copy goes on.
		GAPQueue second = smart.handleSection(new GAPQueue(1, Character(gap), 1));

		Assert.Equal(2, first.sectionNumber);
		Assert.Equal(2, first.character.inventoryItemQuantity("rollTest"));
		Assert.Equal(3, second.sectionNumber);
		Assert.Equal(12, second.character.inventoryItemQuantity("rollTest"));
		// The character passed in stays unchanged, because each tested value works on a copy,
		// including its visit counter items.
		Assert.False(character.carryingItem("rollTest"));
		Assert.NotSame(character.inventoryItem("section1"), first.character.inventoryItem("section1"));

		gap.testRoll = GAPRollTest.LowestRoll;
		Assert.Equal(2, smart.handleSection(new GAPQueue(1, Character(gap), 1)).sectionNumber);
	}

	// A trade is made only once the section's way on has been taken before, and only by who can pay.
	[Fact]
	public void TradeIsMadeOnALaterVisit()
	{
		string market = "[{\"type\":\"trade\",\"value\":{\"link\":\"Buy\",\"gameID\":\"tradeRope\",\"requiredID\":\"currency\",\"requiredQty\":5,\"purchasedID\":\"Rope\",\"purchasedQty\":1,\"maxAllowed\":1}},"
			+ "{\"type\":\"turnto\",\"value\":{\"link\":\"climb\",\"sectionID\":2,\"conditions\":[{\"required\":[\"Rope\"]}]}},"
			+ "{\"type\":\"turnto\",\"value\":{\"link\":\"walk\",\"sectionID\":3}}]";
		GAPController gap = Gap(market, "[]", "[]");
		GAPSmart smart = new GAPSmart(gap);

		BBCharacter firstVisit = Character(gap, "currency", 6);
		// On a first visit nothing is bought. Climb is blocked without the rope, so walk goes on.
		Assert.Equal(3, smart.handleSection(new GAPQueue(1, firstVisit, 1)).sectionNumber);
		Assert.False(firstVisit.carryingItem("Rope"));

		BBCharacter buyer = Character(gap, "currency", 6);
		Assert.Equal(3, smart.handleSection(new GAPQueue(1, buyer, 1)).sectionNumber);
		Assert.Equal(1, buyer.inventoryItemQuantity("Rope"));
		// On the second visit the buyer pays 5 of its 6 gold for the rope.
		Assert.Equal(1, buyer.inventoryItemQuantity("currency"));
		// The marker is "traded" followed by the trade's gameID.
		Assert.True(buyer.carryingItem("tradedtradeRope"));

		BBCharacter poor = Character(gap, "currency", 4);
		smart.handleSection(new GAPQueue(1, poor, 1));
		// 4 gold is short of the 5 required.
		Assert.False(poor.carryingItem("Rope"));

		// The buyer now carries the rope, so climb is open and leads to section 2.
		Assert.Equal(2, smart.handleSection(new GAPQueue(1, buyer, 1)).sectionNumber);
	}

	// ---- helpers ----

	static string Here([CallerFilePath] string path = null) { return Path.GetDirectoryName(path); }

	static string NewFolder()
	{
		// A Guid in the name gives each call its own empty folder, so runs never read each other's
		// files.
		string folder = Path.Combine(Path.GetTempPath(), "bookbuddy-gap-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(folder);
		return folder;
	}

	// A copy of Data/Gap (configs and the raw book Keep) to run GAP in.
	static string GapFolder()
	{
		// GAP writes its result files into the folder it runs in, so it runs on a copy of the
		// data.
		string source = Path.Combine(Here(), "Data", "Gap");
		string folder = NewFolder();
		foreach (string file in Directory.GetFiles(source, "*", SearchOption.AllDirectories))
		{
			// Paths stay relative to Data/Gap, so subfolders keep their place in the copy.
			string target = Path.Combine(folder, Path.GetRelativePath(source, file));
			Directory.CreateDirectory(Path.GetDirectoryName(target));
			File.Copy(file, target);
		}
		return folder;
	}

	static string State(ArrayList sections, int section)
	{
		// Entries are indexed by section number, with entry 0 included.
		return (string)((Hashtable)sections[section])["State"];
	}

	// GAPEndings.txt holds one JSON object per ending, each followed by a comma.
	static ArrayList Endings(string path)
	{
		// Trailing whitespace goes first so the last comma is at the end and can be trimmed. The
		// brackets then make one array.
		string text = File.ReadAllText(path).TrimEnd().TrimEnd(',');
		ArrayList endings = (ArrayList)BBJSONParser.JsonDecode("[" + text + "]");
		Assert.NotNull(endings);
		return endings;
	}

	static Hashtable Find(ArrayList endings, string end, string section)
	{
		foreach (Hashtable ending in endings)
		{
			if ((string)ending["End"] == end && (string)ending["section"] == section) return ending;
		}
		throw new Xunit.Sdk.XunitException("no " + end + " ending at section " + section);
	}

	static string TurnTo(int section)
	{
		return "[{\"type\":\"turnto\",\"value\":{\"link\":\"on\",\"sectionID\":" + section + "}}]";
	}

	// A GAPController (kept out of the scene, so nothing starts) on a raw book whose section N+1 is sections[N],
	// with its section tracker set up as GAPController.Start does.
	static GAPController Gap(params string[] sections)
	{
		GameData.Use();

		string folder = NewFolder();
		// An empty section 0 starts the book and the map, so sections[N] becomes section N + 1.
		string map = "\"0\":\"0\"";
		File.WriteAllText(Path.Combine(folder, "T_0.txt"), "[]");
		for (int i = 0; i < sections.Length; i++)
		{
			File.WriteAllText(Path.Combine(folder, "T_" + (i + 1) + ".txt"), sections[i]);
			map += ",\"" + (i + 1) + "\":\"" + (i + 1) + "\"";
		}
		File.WriteAllText(Path.Combine(folder, "T_sectionMap.txt"), "{" + map + "}");
		File.WriteAllText(Path.Combine(folder, "T_imageMeta.txt"), "{}");
		File.WriteAllText(Path.Combine(folder, "T_meta.txt"), "[{\"gameID\":\"currency\",\"type\":\"currency\",\"name\":\"Gold\"},{\"gameID\":\"Rope\",\"type\":\"misc\",\"name\":\"Rope\"}]");

		GameObject holder = Engine.CreatePrefab("GAP");
		GAPController gap = (GAPController)holder.AddComponent(typeof(GAPController));
		gap.theGame = (BBGameController)holder.AddComponent(typeof(BBGameController));
		gap.endingFileName = Path.Combine(folder, "GAPEndings.txt");
		gap.theGame.book = new BBBook(Path.Combine(folder, "T"), true);
		gap.theGame.book.preloadAllSections();
		// initSectionTracker is not public, so it is invoked through reflection with no arguments.
		typeof(GAPController).GetMethod("initSectionTracker", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(gap, null);
		return gap;
	}

	static BBCharacter Character(GAPController gap, string item = null, int quantity = 0)
	{
		BBCharacter character = new BBCharacter();
		character.book = gap.theGame.book;
		if (item != null) character.pickupItemWithID(item, quantity);
		return character;
	}

	// Walks from section 1 until the walk ends (at most 50 steps).
	static GAPSmart Walk(GAPController gap, BBCharacter character)
	{
		GAPSmart smart = new GAPSmart(gap);
		smart.gapNext = new GAPQueue(1, character, 0);
		// The cap of 50 stops a walk that would never end. A finished walk leaves gapNext null.
		for (int i = 0; i < 50 && smart.gapNext != null; i++) smart.processNext();
		return smart;
	}
}
