// The program's start: builds the example level on the Unity stand-in, plays a few seconds of
// scripted input and prints what a player would see. `dotnet run --project example [walk]`
using System;
using System.Globalization;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program {
	public static void Main(string[] args) {
		// The optional first argument is the MOVE_UP_DOWN axis value, parsed with the invariant
		// culture so "0.5" reads the same in every locale; text that is not a number throws.
		float walk = args.Length > 0 ? float.Parse(args[0], CultureInfo.InvariantCulture) : 1f;
		Level level = Level.Build();
		// Five frames run before the folder is listed, so anything written during Start and the
		// first updates is already there.
		level.Run(5);
		Console.WriteLine("Active scene: " + SceneManager.GetActiveScene().name);
		Console.WriteLine("Autosave written: " + string.Join(", ", Array.ConvertAll(Directory.GetFiles(level.folder, "savegame-*"), Path.GetFileName)));

		Input.SetAxis(InputCases.MOVE_UP_DOWN.ToString(), walk);
		// Walks for at most 20 frames, which is 0.4 s of game time, and stops on the frame switch
		// 0 turns on.
		for (int i = 0; i < 20 && !level.game.getSwitch((Switches)0); i++) level.Run(1);
		Input.SetAxis(InputCases.MOVE_UP_DOWN.ToString(), 0f);
		Console.WriteLine("Player's mover after walking (MOVE_UP_DOWN " + walk + "): " + level.player.GetComponent<CanMove>().controllerSettings.mover.position);
		Console.WriteLine("Switch " + (Switches)0 + ": " + level.game.getSwitch((Switches)0));

		string shown = "";
		// 150 frames is 3 s of game time. A screen is printed only when it differs from the last
		// one printed and is not empty.
		for (int i = 0; i < 150; i++) {
			level.Run(1);
			string screen = level.Screen();
			if (screen != shown && screen != "") Console.WriteLine("Screen: " + (shown = screen));
		}
		Console.WriteLine("Player can move after the text is shown: " + SingletonObject<ManagesPlayer>.getInstance().playerValues.canMove);
		level.Press(InputCases.JUMP);
		level.Run(60);
		Console.WriteLine("After JUMP the text scenes left: " + level.reader.scenes.Count + ", player can move: " + SingletonObject<ManagesPlayer>.getInstance().playerValues.canMove);

		level.Press(InputCases.SHOW_CONTROLS);
		level.Run(20);
		Console.WriteLine("Menu open: " + level.game.menuIsOpen + "\n" + menu(level));
		level.Press(InputCases.JUMP);
		level.Run(20);
		Console.WriteLine("Game settings:\n" + menu(level));
		level.Press(InputCases.JUMP);
		level.Run(20);
		Console.WriteLine("After changing a setting:\n" + menu(level));
		level.Press(InputCases.B_BUTTON);
		level.Run(20);
		level.Press(InputCases.B_BUTTON);
		// The longer run lets the game settle before the menu state and the settings are read.
		level.Run(70);
		Console.WriteLine("Menu open: " + level.game.menuIsOpen + ", cameraInvertValueY: " + level.game.cameraSettings.cameraInvertValueY);
		Console.WriteLine("Files in " + level.folder + ": " + string.Join(", ", Array.ConvertAll(Directory.GetFiles(level.folder), Path.GetFileName)));
		if (StandIn.errors.Count > 0) Console.WriteLine("Script errors: " + StandIn.errors.Count);
	}

	static string menu(Level level) {
		// Every menu line is indented by two spaces; trailing whitespace is dropped first so no
		// indented empty line is left at the end.
		return "  " + level.settingsContainer.GetComponent<Text>().text.TrimEnd().Replace("\n", "\n  ");
	}
}
