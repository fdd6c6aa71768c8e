using System;
using UnityEngine;

// The start: plays the engine's part for the game's first scene. It builds the TitleScreen's objects, runs
// frames until the game quits or loads a scene the example has no objects for, and prints the log.
public static class Program
{
	public static int Main()
	{
		Host.Reset();
		Host.BuildScene("TitleScreen", TitleScreen.Build);
		int frames = 0;
		while (!Host.Quit && Host.UnbuiltScene == null && frames < 3000)
		{
			Host.Step();
			frames++;
		}
		foreach (string line in Host.Log) Console.WriteLine(line);
		if (Host.Quit) Console.WriteLine("The game quit after " + frames + " frame(s).");
		else if (Host.UnbuiltScene != null) Console.WriteLine("The game loaded " + Host.UnbuiltScene + ", a scene the example has no objects for.");
		else Console.WriteLine("Stopped after " + frames + " frames.");
		return 0;
	}
}
