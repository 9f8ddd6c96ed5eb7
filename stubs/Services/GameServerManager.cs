// Stand-in for the game service (sign-in, achievements, leaderboards): it signs in at once, keeps achievement
// progress in memory and prints what the service would show.
using System;
using System.Collections.Generic;

public class GameServerManager : Singleton_Normal<GameServerManager> {
	private bool _isWorking = false;
	private Dictionary<string, float> _progress = new Dictionary<string, float> ();

	public bool IsWorking {
		get {
			return _isWorking;
		}
	}

	public void OpenServer(Action<bool> done = null) {
		_isWorking = true;
		Console.WriteLine ("[game service] signed in");
		if (done != null) {
			done (true);
		}
	}

	public float GetAchievementProgress(string id) {
		float progress;
		return _progress.TryGetValue (id, out progress) ? progress : 0f;
	}

	public void UnlockAchievement(string id) {
		_progress [id] = 100f;
		Console.WriteLine ("[game service] achievement " + id);
	}

	public void SubmitScore(string board, int value) {
		Console.WriteLine ("[game service] " + board + " " + value);
	}

	public void ShowAchievements() {
		Console.WriteLine ("[game service] achievements: " + string.Join (", ", _progress.Keys));
	}
}
