/*
 * Builds the scene named by the first argument ("screenshot", "shapes", or the game for any other
 * or no argument) and runs two frames. It then passes each line of standard input to Command until
 * input ends or Command returns false. Only the game scene supplies towers, so in the other two
 * scenes every mouse command prints its usage.
 */
using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Starts a scene and reads the player's commands, one a line, until quit or the end of input.
/// </summary>
public class Program
{
	public static void Main(string[] args)
	{
		string scene = args.Length > 0 ? args[0] : "game";
		GameObject[] towers = new GameObject[0];
		if (scene == "screenshot") GameScene.BuildScreenshot();
		else if (scene == "shapes") GameScene.BuildShapes();
		else towers = GameScene.Build().towers;

		Engine.Frame();
		Engine.Frame();
		string line;
		while ((line = Console.ReadLine()) != null && Command(line, towers)) {
		}
	}

	/// <summary>
	/// Carries out one command; false once the game has quit.
	/// </summary>
	public static bool Command(string line, GameObject[] towers)
	{
		// A count of 2 splits off only the first word, so "button New Game" gives the argument
		// "New Game".
		string[] words = line.Trim().Split(new char[] { ' ' }, 2);
		string arg = words.Length > 1 ? words[1].Trim() : "";
		KeyCode key;
		float seconds;
		int tower;
		switch (words[0]) {
		case "":
			break;
		case "tap":
			Engine.Release(KeyCode.Mouse0);
			break;
		case "key":
			// Enum.TryParse is case-sensitive here and also accepts a number, so "key 32" releases
			// whatever KeyCode has that value.
			if (Enum.TryParse(arg, out key)) Engine.Release(key);
			else Console.WriteLine("Unknown key: " + arg);
			break;
		case "button":
			if (!Engine.Click(arg)) Console.WriteLine("No button: " + arg);
			Engine.Frame();
			break;
		case "mouse":
			string[] mouse = arg.Split(' ');
			if (mouse.Length != 2 || !int.TryParse(mouse[1], out tower) || tower < 0 || tower >= towers.Length
				|| (mouse[0] != "down" && mouse[0] != "enter" && mouse[0] != "up")) {
				Console.WriteLine("Usage: mouse down|enter|up TOWER (0 to " + (towers.Length - 1) + ")");
				break;
			}
			towers[tower].SendMessage(mouse[0] == "down" ? "OnMouseDown" : mouse[0] == "enter" ? "OnMouseEnter" : "OnMouseUp");
			// Releasing the mouse button runs a frame, so each valid mouse command advances
			// exactly one frame.
			if (mouse[0] == "up") Engine.Release(KeyCode.Mouse0);
			else Engine.Frame();
			break;
		case "wait":
			if (float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds)) Engine.Run(seconds);
			else Console.WriteLine("Usage: wait SECONDS");
			break;
		case "pause":
			Engine.Pause(true);
			break;
		case "resume":
			Engine.Pause(false);
			break;
		case "screen":
			Console.Write(Engine.Screen());
			break;
		case "quit":
			Engine.Quit();
			return false;
		default:
			Console.WriteLine("Unknown command: " + words[0]);
			break;
		}
		// Catches an Application.Quit from a script during this command's frames, so
		// OnApplicationQuit still runs and PlayerPrefs is saved.
		if (Engine.QuitRequested) {
			Engine.Quit();
			return false;
		}
		return true;
	}
}
