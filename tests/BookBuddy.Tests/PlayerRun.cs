using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Linq;
using UnityEngine;

// Starts the Player as its users do, with a script on standard input and a fresh save folder.
public class PlayerRun
{
	public const string Continue = "tap AutoPlay_Continue\nwait 3\n";

	public readonly string saves, autosaveFile;
	public string gameData;   // another game data folder for the Player (BOOKBUDDY_GAME_DATA), when set

	public PlayerRun()
	{
		// A new folder for each run, so runs never share saves or prefs.
		saves = Path.Combine(Path.GetTempPath(), "bookbuddy-test-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(saves);
		autosaveFile = Path.Combine(saves, "savegames_BBAutosaveBookmarkNameKey");
	}

	// A Player whose autosave holds a created character named Tester standing at the section (not yet visited), with more items.
	public static PlayerRun CharacterAt(int section, params string[] moreItems)
	{
		return new PlayerRun().AutosaveCharacter("Tester", section, moreItems);
	}

	// Writes the autosave (BBSavedGame's file) of a created character with the name, at the section, with more items.
	public PlayerRun AutosaveCharacter(string name, int section, params string[] moreItems)
	{
		string[] items = { Item("CharacterFullyCreated", "hidden", "Character created", 1, 0, 1), Item("playerName", "playerName", name, 1, 0, 2) };
		// Values go in unescaped, so a name or item string must hold no quote or backslash. This
		// overwrites any autosave already written.
		File.WriteAllText(autosaveFile, "{\"currentSectionID\":" + section + ",\"inventory\":[" + string.Join(",", items.Concat(moreItems)) + "]}");
		return this;
	}

	// An inventory item as a save holds it; extra adds more fields (",\"bonusID\":...").
	public static string Item(string gameID, string type, string name, int quantity, int slots = 0, int order = 0, string extra = "")
	{
		// preBonusQuantity always starts equal to quantity.
		return "{\"gameID\":\"" + gameID + "\",\"type\":\"" + type + "\",\"name\":\"" + name + "\",\"quantity\":" + quantity
			+ ",\"preBonusQuantity\":" + quantity + ",\"slots\":" + slots + ",\"pickupOrder\":" + order + extra + "}";
	}

	// The items of a character ready to fight: its four stats, 10 gold, and section 1 visited.
	public static string[] Fighter(int vitality, int fitness, int offense, int defense)
	{
		return new string[] { Item("vitality", "lifeStat", "Vitality", vitality), Item("fitness", "talentStat", "Fitness", fitness),
			Item("offense", "attackStat", "Offence", offense), Item("defense", "defendStat", "Defence", defense),
			Item("currency", "currency", "Gold", 10), Item("section1", "section", "section1", 1) };
	}

	// Gives the Player a copy of the game data to change (gameData); returns the copy's Resources folder.
	public string CopyGameData()
	{
		gameData = Path.Combine(saves, "data");
		string resources = Path.Combine(GameData.Folder(), "Resources");
		foreach (string file in Directory.GetFiles(resources, "*", SearchOption.AllDirectories))
		{
			// The relative path keeps the subfolder layout. File.Copy does not overwrite, so
			// calling this twice on one run throws.
			string copy = Path.Combine(gameData, "Resources", Path.GetRelativePath(resources, file));
			Directory.CreateDirectory(Path.GetDirectoryName(copy));
			File.Copy(file, copy);
		}
		return Path.Combine(gameData, "Resources");
	}

	// The autosave as the Player last wrote it (currentSectionID, inventory, stash).
	public Hashtable Autosave()
	{
		return (Hashtable)BBJSONParser.JsonDecode(File.ReadAllText(autosaveFile));
	}

	// The autosaved character's item with the gameID (null when it has none), and its quantity (-1 when none).
	public Hashtable AutosavedItem(string gameID)
	{
		foreach (Hashtable item in (ArrayList)Autosave()["inventory"])
		{
			// The first item with the gameID wins.
			if ((string)item["gameID"] == gameID) return item;
		}
		return null;
	}

	public int Quantity(string gameID)
	{
		Hashtable item = AutosavedItem(gameID);
		// -1 keeps "no item" apart from a held quantity of 0.
		return item == null ? -1 : BBSystemHelper.intFromHashObject(item["quantity"]);
	}

	// Each "screen" of the output: the scene's name, then its lines.
	public static string[] Screens(string output)
	{
		// Dropping \r lets the "\n" patterns match on every platform. Skip(1) drops whatever was
		// printed before the first marker. Example: "log\n== screen: a\nx\n== screen: b" gives
		// ["a\nx\n", "b"].
		return output.Replace("\r", "").Split("== screen: ").Skip(1).ToArray();
	}

	// Runs the Player with the script's lines; returns everything it printed.
	public string Play(string script, string firstScene = null, string workingFolder = null)
	{
		ProcessStartInfo start = new ProcessStartInfo("dotnet");
		start.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Player.dll"));
		if (firstScene != null) start.ArgumentList.Add(firstScene);
		start.Environment["BOOKBUDDY_SAVES"] = saves;
		if (gameData != null) start.Environment["BOOKBUDDY_GAME_DATA"] = gameData;
		start.WorkingDirectory = workingFolder ?? saves;
		start.RedirectStandardInput = true;
		start.RedirectStandardOutput = true;
		start.RedirectStandardError = true;
		using (Process player = Process.Start(start))
		{
			// The appended quit ends the Player even when the script doesn't. Closing stdin marks
			// the end of input.
			player.StandardInput.Write(script.Replace("\r", "") + "\nquit\n");
			player.StandardInput.Close();
			string errors = null;
			// Standard error is read on events while standard output is read here, so neither pipe
			// can fill and stall the Player. The handler must be attached before
			// BeginErrorReadLine.
			player.ErrorDataReceived += (s, e) => { if (e.Data != null) errors += e.Data + "\n"; };
			player.BeginErrorReadLine();
			string output = player.StandardOutput.ReadToEnd();
			// Waits at most two minutes for the exit. Error lines are returned after all the
			// output.
			player.WaitForExit(120000);
			return output + errors;
		}
	}
}

// For the rules tests, which run the project's classes in this process: the engine reads the game data (src/,
// or the folder BOOKBUDDY_GAME_DATA names), saves to a fresh folder, and has a BBConfigManager in its scene.
public static class GameData
{
	public static string Folder()
	{
		string data = Environment.GetEnvironmentVariable("BOOKBUDDY_GAME_DATA");
		// BOOKBUDDY_GAME_DATA wins. Otherwise this walks up from the test binaries to the first
		// folder holding src/BookBuddy.csproj, and returns null when neither exists.
		for (DirectoryInfo dir = new DirectoryInfo(AppContext.BaseDirectory); data == null && dir != null; dir = dir.Parent)
		{
			if (File.Exists(Path.Combine(dir.FullName, "src", "BookBuddy.csproj"))) data = Path.Combine(dir.FullName, "src");
		}
		return data;
	}

	public static void Use()
	{
		string data = Folder();
		if (Engine.dataPath != data) Engine.dataPath = data;
		// A fresh persistent folder on each call, so one test's saves never reach the next.
		Engine.persistentDataPath = Path.Combine(Path.GetTempPath(), "bookbuddy-rules-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(Engine.persistentDataPath);
		// Only one BBConfigManager is made; later calls reuse the existing instance.
		if (BBConfigManager.instance == null) new GameObject("ConfigController").AddComponent(typeof(BBConfigManager));
	}
}
