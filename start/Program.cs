// The start: does Unity's part and no more. It points the engine stand-in at the data folder beside the program
// and a user folder, builds what the start scene holds, and runs the frame loop until the game quits or for the
// number of frames given with "-frames N". The game reads its own options from the command line (LORVOLIACommandLine).
using System;
using System.IO;
using UnityEngine;
using UnityEngine.Hosting;

public static class Program
{
	static void Main(string[] args)
	{
		int i = Array.IndexOf(args, "-frames");
		int frames = i >= 0 && i + 1 < args.Length ? int.Parse(args[i + 1]) : 0;

		string user = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "LORVOLIA");
		Directory.CreateDirectory(user);
		Engine.SetPaths(Path.Combine(AppContext.BaseDirectory, "Data"), user);
		BuildStartScene();

		Engine.Run(frames);
		// Leaving at the frame limit is closing the game: Unity sends OnApplicationQuit in a last frame.
		Application.Quit();
		Engine.Frame();
		// A player's process ends when the game quits, with whatever threads the game left running.
		Environment.Exit(0);
	}

	/// <summary>
	/// The start scene. Its objects are built inactive so that their editor fields are set before Awake, as a
	/// loaded scene has them.
	/// </summary>
	public static Game BuildStartScene()
	{
		GameObject client = new GameObject("LorvoliaGame");
		client.SetActive(false);
		client.AddComponent<QRLevelLoader>().preloadBundles = new string[0];
		client.AddComponent<GUIManager>();
		client.AddComponent<FeedbackSystem>();
		client.AddComponent<QRCustomInputs>();
		client.AddComponent<AssetManager>();

		GameObject main = new GameObject("Game");
		main.SetActive(false);
		Game game = main.AddComponent<Game>();
		game.DatamappingFolder = "Datamaps/";

		client.SetActive(true);
		main.SetActive(true);
		return game;
	}
}
