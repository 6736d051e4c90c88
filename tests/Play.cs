using System;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// Starts the example's game scene as the example does, with its own PlayerPrefs file, and plays
/// the example's commands, catching what the game prints.
/// </summary>
internal class Play : IDisposable
{
	public GameScene scene;
	public string prefsFile;
	/// <summary>
	/// Set by a test that makes the game log an exception.
	/// </summary>
	public bool exceptionExpected;
	private StringWriter output = new StringWriter();
	private TextWriter console = Console.Out;

	public Play(string prefsJson = null, string prefsFile = null)
	{
		this.prefsFile = prefsFile ?? Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid() + ".json");
		if (prefsJson != null) File.WriteAllText(this.prefsFile, prefsJson);
		Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", this.prefsFile);
		Console.SetOut(output);
		// As at a new start of the program, no one is signed in to the Play Games stand-in.
		if (GooglePlayGames.PlayGamesPlatform.Instance != null) GooglePlayGames.PlayGamesPlatform.Instance.SignOut();
		scene = GameScene.Build();
		Engine.Frame();
		Engine.Frame();
	}

	public GameController game { get { return scene.game; } }
	public string Output { get { return output.ToString(); } }

	/// <summary>
	/// Plays the commands; false once the game has quit.
	/// </summary>
	public bool Do(params string[] commands)
	{
		foreach (string command in commands) {
			if (!Program.Command(command, scene.towers)) return false;
		}
		return true;
	}

	public void NewGame()
	{
		Do("tap", "button Start New Game");
		Assert.False(game.IsDemoMode());
	}

	/// <summary>
	/// Moves with the tower keys, 1 to 3: "13" lifts from tower 1 and drops on tower 3.
	/// </summary>
	public void Keys(string towers)
	{
		foreach (char c in towers) Do("key Alpha" + c);
	}

	public int[] Stacks()
	{
		return new int[] { game.getStackSize(0), game.getStackSize(1), game.getStackSize(2) };
	}

	public void Dispose()
	{
		Console.SetOut(console);
		if (!exceptionExpected) Assert.DoesNotContain("Exception: ", Output);
	}
}
