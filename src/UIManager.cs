/*
 * Keeps a stack of panels found under the Canvas. Pushing pauses the current top and enters the
 * new panel; popping exits the top and resumes the one beneath it. Each panel is found once by its
 * type's name and then cached. The stack and the cache are both dropped when the Canvas has gone.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIManager : Singleton_Normal<UIManager> {
	private GameObject _canvas;
	private Stack<BasePanel> _panelStack = new Stack<BasePanel> ();
	private Dictionary<UIPanelType, BasePanel> _panelDict = new Dictionary<UIPanelType, BasePanel> ();

	public void pushPanel(UIPanelType type){
		checkCanvas ();
		if (_panelStack.Count > 0) {
			_panelStack.Peek ().onPause ();
		}

		BasePanel panel = getPanel (type);
		_panelStack.Push (panel);
		panel.onEnter ();
	}

	public void popPanel(){
		checkCanvas ();
		if (_panelStack.Count <= 0) {
			return;
		}
		_panelStack.Pop ().onExit ();

		if (_panelStack.Count > 0) {
			_panelStack.Peek ().onResume ();
		}
	}

	// A new scene brings a new Canvas: the panels kept from the old one are gone.
	void checkCanvas(){
		if (_canvas == null) {
			_canvas = GameObject.Find ("Canvas");
			_panelStack.Clear ();
			_panelDict.Clear ();
		}
	}

	BasePanel getPanel(UIPanelType type){
		BasePanel panel;
		if (!_panelDict.TryGetValue (type, out panel)) {
			panel = _canvas.transform.Find (type.ToString ()).GetComponent<BasePanel> ();
			_panelDict [type] = panel;
		}
		return panel;
	}
}
