// Stand-in for the native popup plug-in (its generic singleton and notification controller), so that the game runs
// headless: a popup is printed as the device would show it.
using System;

namespace SA.Common.Pattern {
	// The plug-in's singleton works as the game's own: one instance, made on first use.
	public class Singleton<T> : Singleton_Normal<T> where T : new() {
	}
}

public class UM_NotificationController : SA.Common.Pattern.Singleton<UM_NotificationController> {
	public void ShowNotificationPoup(string title, string message) {
		Console.WriteLine ("[popup] " + (string.IsNullOrEmpty (title) ? "" : title + ": ") + message);
	}
}
