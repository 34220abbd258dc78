/*
 * Runs the program's entry point with console output captured, then checks the printed log for the
 * scene, the text shown, a switch, the invert setting, the menu state and the save names, and that
 * StandIn.errors stayed empty.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

// The stand-in engine keeps its scene in static state: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class StartTests {
	[Fact]
	public void TheStartPlaysTheScriptedInputAndPrintsWhatChanged() {
		StringWriter output = new StringWriter();
		TextWriter console = Console.Out;
		Console.SetOut(output);
		// Restoring the console in finally keeps later output going to the real console even if
		// Main throws.
		try { Program.Main(new string[0]); } finally { Console.SetOut(console); }
		string printed = output.ToString();
		Assert.Contains("Active scene: example_level", printed);
		Assert.Contains("Screen: Hello, traveller.", printed);
		Assert.Contains("Switch C_2_HUNIVERSITY_MEMORY_PIECE: True", printed);
		Assert.Contains("Invert Y : OFF", printed);
		Assert.Contains("Menu open: False, cameraInvertValueY: -1", printed);
		Assert.Contains("game.settings, savegame-1, savegame-1-backup", printed);
		Assert.Empty(StandIn.errors);
	}
}
