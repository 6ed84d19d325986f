using System;
using System.Diagnostics;
using System.IO;

// Starts the Player as its users do, with a script on standard input and a fresh save folder.
public class PlayerRun
{
	public readonly string saves;

	public PlayerRun()
	{
		saves = Path.Combine(Path.GetTempPath(), "bookbuddy-test-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(saves);
	}

	// Runs the Player with the script's lines; returns everything it printed.
	public string Play(string script, string firstScene = null, string workingFolder = null)
	{
		ProcessStartInfo start = new ProcessStartInfo("dotnet");
		start.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Player.dll"));
		if (firstScene != null) start.ArgumentList.Add(firstScene);
		start.Environment["BOOKBUDDY_SAVES"] = saves;
		start.WorkingDirectory = workingFolder ?? saves;
		start.RedirectStandardInput = true;
		start.RedirectStandardOutput = true;
		start.RedirectStandardError = true;
		using (Process player = Process.Start(start))
		{
			player.StandardInput.Write(script.Replace("\r", "") + "\nquit\n");
			player.StandardInput.Close();
			string errors = null;
			player.ErrorDataReceived += (s, e) => { if (e.Data != null) errors += e.Data + "\n"; };
			player.BeginErrorReadLine();
			string output = player.StandardOutput.ReadToEnd();
			player.WaitForExit(120000);
			return output + errors;
		}
	}
}
