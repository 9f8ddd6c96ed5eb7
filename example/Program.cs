// The example host: builds the scene, then runs frames and takes commands from standard input, one a line.
using System;
using System.Globalization;
using UnityEngine;

public static class Program {
	public static void Main(string[] args) {
		GameManager.VersionType version = GameManager.VersionType.PC;
		// Options come in pairs: --version NAME takes a VersionType member by its exact name, and
		// --save DIR sets the save folder. Other pairs and a lone last argument are ignored.
		for (int i = 0; i + 1 < args.Length; i += 2) {
			if (args [i] == "--version") {
				version = (GameManager.VersionType)Enum.Parse (typeof(GameManager.VersionType), args [i + 1]);
			} else if (args [i] == "--save") {
				Application.persistentDataPath = args [i + 1];
			}
		}
		Scene.Build (version);

		string line;
		while (!Application.quitRequested && (line = Console.ReadLine ()) != null) {
			string[] w = line.Trim ().Split (' ', StringSplitOptions.RemoveEmptyEntries);
			if (w.Length == 0) {
				continue;
			}
			switch (w [0]) {
			case "quit":
				return;
			case "wait":
				// InvariantCulture reads "0.5" with a dot whatever the machine's locale.
				Host.Wait (float.Parse (w [1], CultureInfo.InvariantCulture));
				break;
			case "key":
				Host.Key (w [1]);
				break;
			case "tap":
				Host.Tap (float.Parse (w [1], CultureInfo.InvariantCulture));
				break;
			case "click":
				Host.Click (w [1], w.Length > 2 ? w [2] : null);
				break;
			case "show":
				Console.WriteLine (Host.Show ());
				break;
			default:
				Console.WriteLine ("commands: wait S, key NAME, tap X, click METHOD [OBJECT], show, quit");
				break;
			}
		}
		// The loop also ends at the end of input or on quit. [quit] is printed only when the
		// application itself asked to quit.
		if (Application.quitRequested) {
			Console.WriteLine ("[quit]");
		}
	}
}
