using System.Collections;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;
using static PlayerRun;

// J5 roll dice, J6 fight, J7 create a character: through the Player's game page.
public class RollsTests
{
	// A Player whose autosave holds a created character named Aria at the section, with plain section numbers
	// and the given quickdice and cheat mode settings.
	static PlayerRun Seed(int section, int vitality, bool quickdice, bool cheats)
	{
		PlayerRun run = new PlayerRun().AutosaveCharacter("Aria", section, Fighter(vitality, 10, 2, 2));
		// Each line is key, type and value, separated by tabs. The file is written before Play, so
		// the Player reads these instead of its defaults.
		File.WriteAllText(Path.Combine(run.saves, "PlayerPrefs.txt"), "BBRandomizeSectionNumbersKey\tint\t0\nBBQuickdiceOn\tint\t" + (quickdice ? 1 : 0) +
			"\nBBCheatModeOn\tint\t" + (cheats ? 1 : 0) + "\n");
		return run;
	}

	static int Life(string screen, string name)
	{
		// Matches the name's line followed by "LIFE n", allowing a negative n. Example:
		// "Aria\nLIFE 5" gives 5. int.Parse throws when nothing matches.
		return int.Parse(Regex.Match(screen, name + @"[^\n]*\nLIFE (-?\d+)").Groups[1].Value);
	}

	static int DiceSum(string screen)
	{
		// Sums the single digits of the "[ndice]" tokens. Example: "[3dice] [5dice]" gives 8.
		return Regex.Matches(screen, @"\[(\d)dice\]").Sum(m => int.Parse(m.Groups[1].Value));
	}

	// J5: the roll link of section 5 shows the roll sheet; the tap throws two physics dice whose faces add up to
	// the total shown and stored as the link's item, and the page then opens the link for that total.
	[Fact]
	public void RollLinkThrowsTheDiceAndTheLinksFollowTheTotal()
	{
		PlayerRun run = Seed(5, 20, false, false);
		string output = run.Play(Continue + "key Alpha1\nwait 1.5\nscreen\ntap PopupButton\nwait 6\nscreen\ntap PopupButton\nwait 2\nscreen");
		string[] screens = Screens(output);

		Assert.Contains("[sheetIconRandom] DICE ROLL\nA roll of the dice decides what happens next.\n", screens[0]);
		Assert.Contains("Play diceThrow", output);
		int total = int.Parse(Regex.Match(screens[1], @"You rolled (\d+)\.").Groups[1].Value);
		Assert.Equal(total, DiceSum(screens[1]));
		Assert.Equal(total, run.Quantity("rollDice"));
		Assert.Contains("Roll two dice [linkBlockOff]", screens[2]);
		Assert.Contains(total <= 6 ? "turn to 9 [linkArrowOff]" : "turn to 10 [linkArrowOff]", screens[2]);
		Assert.DoesNotContain("DICE ROLL", screens[2]);
	}

	// The taps of one combat round when the player attacks and then defends (cheats as given).
	const string Round = "tap Attack\nwait 1.5\n{0}tap Roll\nwait 1.5\ntap Continue\nwait 1.5\ntap Roll\nwait 1.5\n{1}tap Defend\nwait 1.5\nscreen\ntap Continue\nwait 1.5\n";
	const string CheatToWin = "tap Cheat to win\nwait 2\n";
	const string CheatToLose = CheatToWin + "tap Cheat to lose\nwait 2\n";
	// FF rounds: the luck roll when it is offered, then on to the next attack.
	const string LuckRound = "tap Test your luck\nwait 6\nscreen\ntap Continue\nwait 2\nscreen\n";

	// J6: the troll (combat, quick dice, the cheats making every blow of the troll's a six) kills the player;
	// the wolf (ffcombat, luck rolls on thrown dice, 3 damage a blow in the config) does too, or dies to a hero
	// fighting with the hound's 20 as attack; the zombies (zombat, cheats making every blow miss) stand for the
	// three rounds of their link: a draw, also for the hound fighting alone after a look at the options.
	// The outcome item opens its link; life ends at 0.
	[Theory]
	// (Section 11 gives 2 vitality before the fight.)
	[InlineData(6, 5, "combat", "COMBAT\nAria\nLIFE 5\n", "Bridge Troll has beaten you.", "combatTrollLOSE", "If you lose, turn to 12 [linkArrowOff]", 0)]
	[InlineData(11, 1, "ffcombat", "COMBAT\nAria\nLIFE 3\n", "Grey Wolf has beaten you.", "ffWolfLOSE", "If the wolf beats you, turn to 12 [linkArrowOff]", 0)]
	[InlineData(11, 1, "ffcombat", "COMBAT\nAria\nLIFE 3\n", "You have defeated Grey Wolf!", "ffWolfWIN", "If you beat the wolf, turn to 14 [linkArrowOff]", 3, "\"attackID\": \"hound\", ")]
	[InlineData(13, 20, "zombat", "ZOMBIES!\nAria\nLIFE 20\n", "You and Cellar Zombie break off the fight.", "zombatCellarDRAW", "slip past them: turn to 14 [linkArrowOff]", 20)]
	[InlineData(13, 20, "zombat", "ZOMBIES!\nHound\nLIFE 20\n", "You and Cellar Zombie break off the fight.", "zombatCellarDRAW", "slip past them: turn to 14 [linkArrowOff]", 20, "\"noPlayer\": 1, \"proxies\": [\"hound\"], ")]
	public void FightsRunRoundsToTheirOutcome(int section, int vitality, string type, string sheet, string ending, string outcome, string link, int lifeAfter, string linkFields = "")
	{
		// ffcombat runs without cheat mode, so its blows come from thrown dice.
		PlayerRun run = Seed(section, vitality, true, type != "ffcombat");
		string data = run.CopyGameData(), config = Path.Combine(data, "Config", "GameConfig.txt"), file = Path.Combine(data, "GAML", "GA1_160", "GA1_160_" + section + ".txt");
		// If the config lacks this exact text, nothing changes and the 3-damage checks below fail.
		File.WriteAllText(config, File.ReadAllText(config).Replace(" damage\": 2,", " damage\": 3,"));
		// linkFields go ahead of "enemyID", so they become fields of the fight link. An empty
		// string leaves the file unchanged.
		File.WriteAllText(file, File.ReadAllText(file).Replace("\"enemyID\"", linkFields + "\"enemyID\""));
		// This rewrites Seed's autosave, adding the hound item with quantity 20.
		run.AutosaveCharacter("Aria", section, Fighter(vitality, 10, 2, 2).Append(Item("hound", "item", "Hound", 20, 0, 0, ",\"attackValue\":2,\"defendValue\":2")).ToArray());
		// Zombat repeats three rounds, matching its link's three rounds.
		string rounds = type == "combat" ? string.Concat(Enumerable.Repeat(string.Format(Round, CheatToLose, CheatToLose), 6))
			: type == "zombat" ? "tap Options\nwait 2\nkey Menu\nwait 2\n" + string.Concat(Enumerable.Repeat(string.Format(Round, CheatToLose, CheatToWin), 3))
			: "tap Attack\nwait 2\nscreen\n" + string.Concat(Enumerable.Repeat(LuckRound, 8));
		string output = run.Play(Continue + "key Alpha1\nwait 1.5\nscreen\n" + rounds + "screen\ntap Continue\nwait 2\nscreen");
		string[] screens = Screens(output);

		Assert.DoesNotContain("Exception", output);
		Assert.Contains(sheet, screens[0]);
		Assert.Contains(ending, output);
		Assert.Equal(1, run.Quantity(outcome));
		Assert.Equal(lifeAfter, run.Quantity("vitality"));
		Assert.Contains(link, screens.Last());
		if (type == "ffcombat") Assert.Matches("(Lucky|Unlucky)!", output);
		// each blow takes the configured damage off the life the screen before showed
		for (int i = 1; type == "ffcombat" && i < screens.Length; i++)
		{
			Match blow = Regex.Match(screens[i], "(Grey Wolf wounds you|You wound Grey Wolf) for 3 damage");
			string who = blow.Groups[1].Value.StartsWith("You") ? "Grey Wolf" : "Aria";
			if (blow.Success) Assert.Equal(Life(screens[i - 1], who) - 3, Life(screens[i], who));
		}
		// The screen can show life below 0 while the saved vitality stops at 0 (lifeAfter).
		if (type == "combat") Assert.Contains("LIFE -1 [strikeThrough]", output);
	}

	// J7: a new player picks Classic in the difficulty book; character creation asks the name, rolls four dice
	// of vitality (24 + dice) and one of fitness (6 + die), gives the difficulty items and goes on to the book,
	// whose first section greets the hero by name.
	[Fact]
	public void CharacterCreationRollsLifeAndTalentAndStartsTheBook()
	{
		PlayerRun run = new PlayerRun();
		string section1 = Path.Combine(run.CopyGameData(), "GAML", "GA1_160", "GA1_160_1.txt");
		// Substring(1) drops the file's opening "[", so the new record goes first. The file must
		// start with "[" and hold at least one record, because of the added comma.
		File.WriteAllText(section1, "[{\"type\": \"playerName\"}," + File.ReadAllText(section1).Substring(1));
		// the roller achievements are gained already: three ones or sixes of the four dice show no popup between the rolls
		File.WriteAllText(Path.Combine(run.saves, "allItems"), "[\"ACH4\",\"achLuckyRoller\",\"ACH5\",\"achUnluckyRoller\"]");
		string[] screens = Screens(run.Play(Continue + "key Alpha1\nwait 2\ntap PopupButton\nwait 2\ntype Ada\\n\nwait 2\nscreen\n"
			+ "tap PopupButton\nwait 6\nscreen\ntap PopupButton\nwait 6\nscreen\ntap PopupButton\nwait 4\nscreen"));

		Assert.Contains("Roll the dice for your Vitality.", screens[0]);
		Assert.Contains("NAME Ada", screens[0]);
		// The number shown is the whole life. Example: dice 3,5,2,6 show "VITALITY 24+ 40".
		int life = int.Parse(Regex.Match(screens[1], @"VITALITY 24\+ (\d+)").Groups[1].Value);
		Assert.Equal(24 + DiceSum(screens[1]), life);
		Assert.Equal(4, Regex.Matches(screens[1], @"\[\ddice\]").Count);
		int talent = int.Parse(Regex.Match(screens[2], @"FITNESS 6\+ (\d+)").Groups[1].Value);
		// screens[2] still shows the four vitality dice beside the fitness die. Example: a sum of
		// 20 there, less 16, leaves a die of 4, so talent is 10.
		Assert.Equal(6 + DiceSum(screens[2]) - DiceSum(screens[1]), talent);
		Assert.Contains("Welcome, Ada! Your adventure begins.", screens[2]);
		Assert.Contains("OFFENCE Short Sword 2", screens[2]);
		// Split leaves the scene name first.
		Assert.StartsWith("gamePage\n", screens[3]);
		Assert.Contains("\nAda\nThe Tin Tower: a short adventure.", screens[3]);
		Assert.Equal(life, run.Quantity("vitality"));
		Assert.Equal(talent, run.Quantity("fitness"));
		Assert.Equal(1, run.Quantity("CharacterFullyCreated"));
		Assert.Equal(1, run.Quantity("DifficultyLevelClassic"));
	}
}

// The combat rules the fights rest on: a roll counts its highest die; an attack hits when it beats the
// defence (bonuses added, a tie misses) and then does its roll in damage; a round's sides go proxy, player,
// enemy 1, enemy 2, the living attacking the first living foe; the round is complete when the living have rolled.
[Collection("engine")]
public class CombatRulesTests
{
	static ArrayList Dice(params int[] values)
	{
		return new ArrayList(values);
	}

	static BBCombatant Fighter(string name, int life, int attack, int defend)
	{
		return new BBCombatant((Hashtable)BBJSONParser.JsonDecode("{\"name\":\"" + name + "\",\"gameID\":\"" + name + "\",\"lifeValue\":" + life + ",\"attackValue\":" + attack + ",\"defendValue\":" + defend + "}"));
	}

	[Fact]
	public void ARollCountsItsHighestDieAndHitsWhenItBeatsTheDefence()
	{
		BBCombatRoll attack = new BBCombatRoll();
		attack.forceResults(Dice(2, 5, 3));
		// 5, the highest of the forced dice, sits at index 1.
		Assert.Equal(5, attack.rollTotal);
		Assert.Equal(1, attack.resolutionDiceIndex);
		Assert.Equal("5 (2,5,3)", attack.summary());

		BBCombatRoll defend = new BBCombatRoll();
		defend.forceResults(Dice(5, 1));
		// 5 against 5: a tie misses. With the bonus, 6 against 5 hits; then 6 against 6 misses
		// again.
		Assert.False(attack.doesHitVs(defend));
		attack.bonus = 1;
		Assert.True(attack.doesHitVs(defend));
		defend.bonus = 1;
		Assert.False(attack.doesHitVs(defend));
		Assert.Equal("5+1 (2,5,3)", attack.summary());
		// A null defence counts as a hit, and a roll with no results does not hit.
		Assert.True(attack.doesHitVs(null));
		Assert.False(new BBCombatRoll().doesHitVs(defend));

		BBCombatRoll thrown = new BBCombatRoll();
		thrown.dice = 4;
		thrown.roll();
		Assert.Equal(4, thrown.results.Count);
		Assert.All(thrown.results.Cast<int>(), v => Assert.InRange(v, 1, 6));
		Assert.Equal(thrown.results.Cast<int>().Max(), thrown.rollTotal);
	}

	[Fact]
	public void ASideRollsAttackThenDefenceAndAHitDoesTheAttackRoll()
	{
		BBCombatSide side = new BBCombatSide();
		side.attacker = Fighter("Troll", 8, 3, 2);
		side.defender = Fighter("Zombie", 9, 1, 2);
		side.attacker.attackBonus = 1;

		Assert.Same(side.attacker, side.combatantForNextRoll());
		side.rollNext();
		// attackValue 3 gives three attack dice and defendValue 2 gives two defence dice. The
		// attacker's bonus goes onto the roll.
		Assert.Equal(3, side.attackRoll.results.Count);
		Assert.Equal(1, side.attackRoll.bonus);
		Assert.Same(side.attackRoll, side.lastRoll());
		Assert.Same(side.defender, side.combatantForNextRoll());
		Assert.False(side.isComplete());
		side.rollNext();
		Assert.Equal(2, side.defendRoll.results.Count);
		Assert.True(side.isComplete());
		Assert.Null(side.combatantForNextRoll());

		side.attackRoll.forceResults(Dice(4, 1, 1));
		side.defendRoll.forceResults(Dice(3, 3));
		// 4+1 against 3 hits for 5, taking the Zombie from 9 to 4.
		side.applyDamage();
		Assert.True(side.didHit);
		Assert.Equal(4, side.defender.life);
		Assert.Contains("HIT! Zombie takes 5 damage", side.summary());

		side.defendRoll.forceResults(Dice(5, 2));
		// Applying damage again re-judges the side: 5 against 5 misses, and life stays at 4.
		side.applyDamage();
		Assert.False(side.didHit);
		Assert.Equal(4, side.defender.life);
		Assert.Contains("MISS! Zombie dodges!", side.summary());
	}

	[Fact]
	public void ARoundGoesThroughTheLivingSidesInOrder()
	{
		BBCombatRound round = new BBCombatRound();
		round.player = Fighter("Aria", 10, 2, 2);
		round.proxy = Fighter("Dog", 3, 1, 1);
		round.enemy1 = Fighter("Troll", 8, 2, 2);
		round.enemy2 = Fighter("Goblin", 4, 1, 1);
		round.resetRound();

		string order = "";
		while (!round.isComplete())
		{
			// Two rolls for each side, attack then defence.
			round.rollNext();
			round.rollNext();
			order += round.currentSide.attacker.combatantName + ">" + round.currentSide.defender.combatantName + " ";
		}
		// The proxy and the player both hit the Troll, the first living foe; both enemies hit the
		// Dog, the first living one on the player's side.
		Assert.Equal("Dog>Troll Aria>Troll Troll>Dog Goblin>Dog ", order);
		Assert.Null(round.sideForNextRoll());

		// without a proxy the player leads and the enemies attack the player; a dead enemy 1 leaves enemy 2 the target
		round.proxy = null;
		round.enemy1.life = 0;
		round.resetRound();
		Assert.Equal("Aria", round.currentSide.attacker.combatantName);
		Assert.Equal("Goblin", round.currentSide.defender.combatantName);
		round.rollNext();
		round.rollNext();
		// Aria's two rolls, then the Goblin's attack; its defence roll is the one left.
		round.rollNext();
		Assert.Equal("Goblin", round.currentSide.attacker.combatantName);
		Assert.Equal("Aria", round.currentSide.defender.combatantName);
		Assert.False(round.isComplete());
		round.rollNext();
		Assert.True(round.isComplete());

		// a lone enemy that falls to the proxy leaves the player's side no foe: the round ends
		round.proxy = Fighter("Dog", 3, 1, 1);
		round.enemy1.life = 8;
		round.enemy2 = null;
		round.resetRound();
		round.rollNext();
		round.rollNext();
		// The proxy kills the lone enemy mid-round.
		round.enemy1.life = 0;
		Assert.Null(round.sideForNextRoll());
	}
}
