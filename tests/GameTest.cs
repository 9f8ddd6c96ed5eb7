using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior (DisableTestParallelization = true)]

// Starts the game as the example host does, in a fresh save folder, and keeps what it prints.
public abstract class GameTest : IDisposable {
	protected readonly StringWriter Output = new StringWriter ();
	protected readonly string SaveDir = Path.Combine (Path.GetTempPath (), "game-test-" + Guid.NewGuid ());
	readonly TextWriter _console = Console.Out;

	protected GameManager Gm { get { return GameManager.get; } }
	protected GameDataManager.GameParam Data { get { return GameDataManager.gameParam; } }
	protected CoverPanel Cover { get { return Canvas ("CoverPanel").GetComponent<CoverPanel> (); } }
	protected MapManager Map { get { return MapManager.get; } }

	protected GameTest() {
		Console.SetOut (Output);
		Application.persistentDataPath = SaveDir;
	}

	public void Dispose() {
		Console.SetOut (_console);
		if (Directory.Exists (SaveDir)) {
			Directory.Delete (SaveDir, true);
		}
	}

	// A new start of the program: the services come up anew, then the cover intro plays.
	protected void Start(GameManager.VersionType version = GameManager.VersionType.PC, bool accept = true) {
		foreach (Type t in new[] { typeof(GameServerManager), typeof(BillingServerManager), typeof(ExitController) }) {
			typeof(Singleton_Normal<>).MakeGenericType (t).GetField ("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue (null, null);
		}
		Scene.Build (version);
		Host.Wait (5);
		if (accept) {
			Host.Click ("Click_Accept");
		}
	}

	// PLAY on the cover, then the drop-in.
	protected void Play() {
		Host.Click ("Click_Play");
		Host.Wait (4);
	}

	protected void Jumps(int count) {
		for (int i = 0; i < count; i++) {
			Jump ();
		}
	}

	protected void Jump(string key = null) {
		string step = Host.Step (Map.CurIndex + 1);
		Host.Key (key ?? (step == "L" ? "a" : (step == "R" ? "d" : "s")));
		Host.Wait (0.5f);
	}

	// A jump into a lane that the next cube is not in.
	protected void Miss() {
		Host.Key (Host.Step (Map.CurIndex + 1) == "W" ? "a" : "s");
		Host.Wait (2);
	}

	protected GameObject Canvas(string name) {
		return GameObject.Find ("Canvas").transform.Find (name).gameObject;
	}

	protected GameObject Under(GameObject o, string path) {
		return o.transform.Find (path).gameObject;
	}

	protected string Saved() {
		return File.ReadAllText (Path.Combine (SaveDir, "GameData.xml"));
	}

	protected string OverText(string name) {
		return Under (Canvas ("OverPanel"), name).GetComponent<UnityEngine.UI.Text> ().text;
	}

	protected int Count(string text) {
		return Output.ToString ().Split (text).Length - 1;
	}
}
