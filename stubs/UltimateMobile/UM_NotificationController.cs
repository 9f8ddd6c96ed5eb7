// Stand-in for the native popup plug-in (its generic singleton and notification controller), so that the game runs
// headless: a popup is printed as the device would show it.
using System;

namespace SA.Common.Pattern {
	public class Singleton<T> where T : new() {
		private static T _instance;

		public static T Instance {
			get {
				if (_instance == null) {
					_instance = new T ();
				}
				return _instance;
			}
		}
	}
}

public class UM_NotificationController : SA.Common.Pattern.Singleton<UM_NotificationController> {
	public void ShowNotificationPoup(string title, string message) {
		Console.WriteLine ("[popup] " + (string.IsNullOrEmpty (title) ? "" : title + ": ") + message);
	}
}
