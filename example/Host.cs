// Unity's part at run time: runs the frames and turns typed commands into the input and button clicks that a player
// would give.
using System;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Host {
	public static void Wait(float seconds) {
		// Runs round(seconds / Time.deltaTime) frames. At a deltaTime of 0.02, a wait of 0.5 gives
		// 25 frames, and a wait of 0.01 gives 0, because Mathf.RoundToInt rounds 0.5 to the even
		// 0. It stops early once the application has asked to quit.
		for (int i = Mathf.RoundToInt (seconds / Time.deltaTime); i > 0 && !Application.quitRequested; i--) {
			Runtime.Frame ();
		}
	}

	public static void Key(string name) {
		Input.PressKey (name);
		Runtime.Frame ();
	}

	public static void Tap(float x) {
		// x is a fraction of the screen width, 0 at the left edge and 1 at the right, and y is
		// always half the height. On an 800-wide screen, tap 0.25 presses at 200.
		Input.PressMouse (new Vector3 (x * Screen.width, Screen.height * 0.5f, 0f));
		Runtime.Frame ();
		Runtime.Frame ();
	}

	// What a button's onClick does: the open panel that has the method gets the call.
	public static void Click(string method, string objectName = null) {
		// Open panels are tried in Canvas child order. Only a public method with no parameters
		// matches (GetMethod with Type.EmptyTypes), and the first panel that has one gets the only
		// call.
		foreach (BasePanel panel in OpenPanels ()) {
			MethodInfo m = panel.GetType ().GetMethod (method, Type.EmptyTypes);
			if (m == null) {
				continue;
			}
			if (objectName != null) {
				// A real click would leave that button selected. The named object is searched for
				// through the panel's whole subtree, depth first.
				EventSystem.current.currentSelectedGameObject = FindUnder (panel.transform, objectName).gameObject;
			}
			m.Invoke (panel, null);
			return;
		}
		Console.WriteLine ("no open panel has " + method);
	}

	public static BasePanel[] OpenPanels() {
		// Only direct children of the object named Canvas count, and each one counts as open by
		// its own activeSelf. A panel nested deeper, such as TipPanel under GamePanel, is never
		// listed.
		Transform canvas = GameObject.Find ("Canvas").transform;
		System.Collections.Generic.List<BasePanel> panels = new System.Collections.Generic.List<BasePanel> ();
		for (int i = 0; i < canvas.childCount; i++) {
			BasePanel panel = canvas.GetChild (i).GetComponent<BasePanel> ();
			if (panel != null && panel.gameObject.activeSelf) {
				panels.Add (panel);
			}
		}
		return panels.ToArray ();
	}

	/// <summary>
	/// Searches depth first in child order: each child's name is checked before its subtree, and
	/// the first match wins. Returns null when no descendant matches.
	/// </summary>
	static Transform FindUnder(Transform t, string name) {
		for (int i = 0; i < t.childCount; i++) {
			Transform found = t.GetChild (i).name == name ? t.GetChild (i) : FindUnder (t.GetChild (i), name);
			if (found != null) {
				return found;
			}
		}
		return null;
	}

	// The jump that reaches cube i from the one before it, read from where the cubes lie.
	public static string Step(int i) {
		// i must be at least 1, and cubes i and i - 1 must both still exist. A higher z than the
		// cube before gives L, a lower z gives R and the same lane gives W, the letters MapManager
		// uses for its steps.
		float dz = Cube (i).position.z - Cube (i - 1).position.z;
		return dz > 0 ? "L" : (dz < 0 ? "R" : "W");
	}

	// The item on cube i, by its prefab's name, or null.
	public static string Item(int i) {
		Transform cube = Cube (i);
		for (int c = 0; c < cube.childCount; c++) {
			// The guide mark is skipped by name, so the first other child is the item. A cube with
			// only the mark, or with no children, gives null.
			if (cube.GetChild (c).name != MapManager.get.TipPref.name) {
				return cube.GetChild (c).name;
			}
		}
		return null;
	}

	static Transform Cube(int i) {
		// Finds direct children of the map only. A cube that is not laid yet, or has already been
		// cleared, gives null.
		return MapManager.get.transform.Find ("Cube_" + i);
	}

	// The names of a panel's active children in scene order, in brackets, or nothing.
	static string ActiveChildren(Transform t) {
		System.Collections.Generic.List<string> names = new System.Collections.Generic.List<string> ();
		for (int i = 0; i < t.childCount; i++) {
			if (t.GetChild (i).gameObject.activeSelf) {
				names.Add (t.GetChild (i).name);
			}
		}
		// Active children A and B give " (A, B)". The leading space lets the result follow a panel
		// name directly.
		return names.Count == 0 ? "" : " (" + string.Join (", ", names) + ")";
	}

	// The screen in words.
	public static string Show() {
		GameManager gm = GameManager.get;
		GameDataManager.GameParam p = GameDataManager.gameParam;
		StringBuilder s = new StringBuilder ();
		s.Append ("state " + gm.CurState + (gm.IsStart ? ", input open" : "") + (gm.IsFly ? ", flying" : "") + (gm.IsSuper ? ", giant" : ""));
		s.Append ("\npanels:");
		CoverPanel cover = null;
		foreach (BasePanel panel in OpenPanels ()) {
			s.Append (" " + panel.name);
			OverPanel over = panel as OverPanel;
			if (over != null) {
				// The over panel shows its two score texts in place of a list of children.
				s.Append (" (distance " + over.DisText.text + ", candies " + over.SugerText.text + ")");
			} else {
				s.Append (ActiveChildren (panel.transform));
			}
			// The last open CoverPanel is kept so that its role list can be printed after the
			// panel names.
			cover = panel as CoverPanel ?? cover;
		}
		// TipPanel sits under GamePanel, out of OpenPanels' reach. activeInHierarchy also requires
		// GamePanel to be active.
		if (gm.TipPanel.activeInHierarchy) {
			s.Append (" TipPanel");
		}
		if (cover != null && cover.SelectPanel.activeSelf) {
			s.Append ("\nroles: candy " + cover.Select_SugerInfoPanel.transform.Find ("Text").GetComponent<Text> ().text);
			// An anchored x of exactly 0 is read as the buy-candy content being in view.
			s.Append (cover.Select_BuySugerContent.GetComponent<RectTransform> ().anchoredPosition.x == 0 ? ", buy-candy panel:" : ":");
			Transform roles = cover.Select_RolerContent.transform;
			for (int i = 0; i < roles.childCount; i++) {
				Transform item = roles.GetChild (i);
				string text = item.Find ("Text").GetComponent<Text> ().text.Replace ('\n', ' ').Trim ();
				// A role whose Image alpha is below 0.9 is reported as locked, and Scene builds
				// all 16 at alpha 0.5. Line breaks in the role's text become spaces.
				s.Append ((i == 0 ? " " : ", ") + item.name + (item.GetComponent<Image> ().color.a < 0.9f ? " locked" : "")
					+ (string.IsNullOrEmpty (text) ? "" : " " + text));
			}
		}
		Vector3 pos = gm.RolerContent.transform.position;
		// The run's candy count is GameManager's private field _curSugerCount, read by reflection.
		// Renaming that field makes GetField return null here.
		s.AppendFormat ("\nrole at ({0:0.#}, {1:0.#}, {2:0.#}), candies {3}, cube {4}", pos.x, pos.y, pos.z,
			typeof(GameManager).GetField ("_curSugerCount", BindingFlags.NonPublic | BindingFlags.Instance).GetValue (gm), MapManager.get.CurIndex);
		s.Append ("\nnext cubes:");
		// Lists at most five cubes after the current one, stopping at the first cube that is not
		// found.
		for (int i = MapManager.get.CurIndex + 1; i <= MapManager.get.CurIndex + 5 && Cube (i) != null; i++) {
			s.Append (" " + Step (i) + (Item (i) == null ? "" : " " + Item (i)) + (Cube (i).Find (MapManager.get.TipPref.name) == null ? "" : " Tip") + ",");
		}
		s.AppendFormat ("\nsaved: roles {0}, role {1}, candy {2} (best {3}), best distance {4}, music {5}, sound {6}, terms accepted {7}, ads {8}, language {9}",
			p.RolerConfig, p.curRoler, p.curSuger, p.maxSuger, p.maxDis, p.isMusic, p.isSound, p.isAccept, p.isShowAds, p.language);
		return s.ToString ();
	}
}
