/*
 * Creates one listener object per controller; its Update quits the application on any frame in
 * which escape goes down.
 */
using UnityEngine;

// 返回键退出游戏
public class ExitController {
	private GameObject _listener;

	public void init(){
		if (_listener == null) {
			_listener = new GameObject ("ExitController");
			_listener.AddComponent<ExitKeyListener> ();
		}
	}
}

public class ExitKeyListener : MonoBehaviour {
	void Update(){
		// Android's back key arrives as escape.
		if (Input.GetKeyDown ("escape")) {
			Application.Quit ();
		}
	}
}
