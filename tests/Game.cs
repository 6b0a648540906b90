using System;
using System.Diagnostics;
using System.IO;

// Runs the program as a player would: typed lines on standard input, a fresh save folder (optionally seeded with
// saved preferences), and what it prints.
public static class Game
{
	public const string ToGarage = "wait 10; tap Google Play Menu/first_time_screen/new_user; wait 5; ";

	// A save where the tutorial is done and the player owns and drives sumoistnoodle, with more saved ints and strings.
	public static string Save(string ints = "", string strings = "")
	{
		return "{ \"ints\": { \"FTUESTAGE\": 20, \"FTUEVERSION\": 6, \"OwnedRobotCount\": 1, \"PlayerProgressionLevel\": 1" + ints
			+ " }, \"floats\": {}, \"strings\": { \"OwnedRobotItem0\": \"sumoistnoodle\", \"SelectedRobotName\": \"sumoistnoodle\"" + strings + " } }";
	}

	public static readonly string AfterTutorial = Save();

	public static string Play(string input, string prefs = null, string saveFolder = null, params string[] environment)
	{
		return PlayScene(null, input, prefs, saveFolder, environment);
	}

	// The same, started in the scene named on the command line (Splash when null).
	public static string PlayScene(string scene, string input, string prefs = null, string saveFolder = null, params string[] environment)
	{
		saveFolder = saveFolder ?? Directory.CreateTempSubdirectory("game-save").FullName;
		if (prefs != null) File.WriteAllText(Path.Combine(saveFolder, "PlayerPrefs.json"), prefs);
		ProcessStartInfo start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Program.dll") + " " + scene)
		{
			RedirectStandardInput = true,
			RedirectStandardOutput = true,
			RedirectStandardError = true,
			WorkingDirectory = AppContext.BaseDirectory,
		};
		start.Environment["GAME_SAVE_DIR"] = saveFolder;
		for (int i = 0; i + 1 < environment.Length; i += 2) start.Environment[environment[i]] = environment[i + 1];
		using (Process process = Process.Start(start))
		{
			process.StandardInput.Write(input.Replace("; ", "\n") + "\nquit\n");
			process.StandardInput.Close();
			string error = null;
			process.ErrorDataReceived += (s, e) => error += e.Data;
			process.BeginErrorReadLine();
			string output = process.StandardOutput.ReadToEnd();
			process.WaitForExit();
			return output + error;
		}
	}

	// What a "show" printed last.
	public static string LastScreen(string output)
	{
		return output.Substring(output.LastIndexOf("> show"));
	}
}
