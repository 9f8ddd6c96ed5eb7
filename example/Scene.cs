// Unity's part: builds the objects that the game's scene holds, as blank placeholders, and hands them to the game's
// scripts through their inspector fields.
using UnityEngine;
using UnityEngine.UI;

public static class Scene {
	public static GameManager Build(GameManager.VersionType version) {
		Runtime.Reset ();
		// A prefab is kept under an inactive holder, so it sits in no active scene but is copied active.
		Transform prefabs = Make ("Prefabs", null).transform;
		prefabs.gameObject.SetActive (false);

		// The name Canvas matters: Host and UIManager find it with GameObject.Find, and UIManager
		// finds each panel as the Canvas child named after its UIPanelType.
		GameObject canvas = Make ("Canvas", null);
		GameObject gamePanel = Make ("GamePanel", canvas.transform);
		GameObject tipPanel = Make ("TipPanel", gamePanel.transform);
		tipPanel.AddComponent<CanvasGroup> ();

		// The map object is active, so Unity runs MapManager's Awake inside AddComponent, and
		// MapManager.get is set from here on.
		MapManager map = Make ("Map", null).AddComponent<MapManager> ();
		// Prefab names matter: MapManager names each copy after its prefab, and Host tells items
		// from the guide mark by comparing names with TipPref's name.
		map.CubePref = Renderer ("Cube", prefabs);
		map.TrapPref = Make ("Trap", prefabs);
		map.SugerPref = Make ("Suger", prefabs);
		map.FlyPref = Make ("Fly", prefabs);
		map.SuperPref = Make ("Super", prefabs);
		map.TipPref = Make ("Tip", prefabs);

		GameObject managerObject = Make ("GameManager", null);
		// The manager's object stays inactive while its fields are filled, so its Awake cannot run
		// before every field is set. It is switched on at the end of Build.
		managerObject.SetActive (false);
		GameManager manager = managerObject.AddComponent<GameManager> ();
		manager.curVersionType = version;
		manager.MCamera = Make ("Main Camera", null).AddComponent<Camera> ();
		manager.BGCamera = Make ("BG Camera", null).AddComponent<Camera> ();
		manager.SCamera = Make ("Shot Camera", null).AddComponent<Camera> ();
		manager.RolerContent = Make ("RolerContent", null);
		manager.MapCountent = map.gameObject;
		manager.Shadow = Renderer ("Shadow", null);
		manager.VFX_S = Make ("VFX_S", prefabs);
		manager.VFX_SP = Make ("VFX_SP", prefabs);
		manager.VFX_SUPER = Make ("VFX_SUPER", prefabs);
		manager.ROLE_SP = Make ("ROLE_SP", manager.RolerContent.transform);
		manager.ROLE_SP.SetActive (false);
		// Sixteen roles, the same count as GameDataManager's RolerCount and as the role items in
		// the select panel.
		manager.RolerList = new GameObject[16];
		for (int i = 0; i < 16; i++) {
			manager.RolerList [i] = Make ("Roler" + i, prefabs);
			Renderer ("R", manager.RolerList [i].transform);
		}
		manager.CoverPref = Make ("Cover", prefabs);
		GameObject tip = Make ("Tip", manager.CoverPref.transform);
		Renderer ("C", tip.transform);
		tip.SetActive (false);
		Make ("Roler", manager.CoverPref.transform);
		manager.GamePanel = gamePanel;
		manager.TipPanel = tipPanel;
		manager.ShotPanel = Make ("ShotPanel", canvas.transform);
		manager.Left = Make ("Left", tipPanel.transform).AddComponent<Image> ();
		manager.Center = Make ("Center", tipPanel.transform).AddComponent<Image> ();
		manager.Right = Make ("Right", tipPanel.transform).AddComponent<Image> ();

		// Both panels exist before the manager is switched on, and both start hidden.
		BuildCoverPanel (canvas.transform);
		BuildOverPanel (canvas.transform);

		managerObject.SetActive (true);
		return manager;
	}

	static void BuildCoverPanel(Transform canvas) {
		GameObject panelObject = Panel ("CoverPanel", canvas);
		CoverPanel panel = panelObject.AddComponent<CoverPanel> ();
		Transform t = panelObject.transform;
		panel.ItemButton = Button ("ItemButton", t);
		panel.RolerButton = Button ("RolerButton", t);
		panel.RankButton = Button ("RankButton", t);
		panel.SafeButton = Button ("SafeButton", t);
		panel.SetupButton = Button ("SetupButton", t);
		panel.MusicButton = Button ("MusicButton", t);
		panel.SoundButton = Button ("SoundButton", t);
		panel.StaffButton = Button ("StaffButton", t);
		panel.RebuyButton = Button ("RebuyButton", t);
		panel.RemoveAdsButton = Button ("RemoveAdsButton", t);
		panel.SafePanel = Make ("SafePanel", t);
		panel.StaffPanel = Make ("StaffPanel", t);
		panel.SelectPanel = Make ("SelectPanel", t);
		panel.SelectPanel.AddComponent<CanvasGroup> ();
		Transform select = panel.SelectPanel.transform;
		panel.SugerBugButton = Button ("SugerBugButton", select);
		panel.Select_RolerContent = Make ("Select_RolerContent", select);
		for (int i = 0; i < 16; i++) {
			// Role items are named 0 to 15. Each has a Text child with an Outline and an Image
			// child. The starting alpha of 0.5 is what Host.Show reports as locked.
			GameObject item = Make (i.ToString (), panel.Select_RolerContent.transform);
			item.AddComponent<Image> ().color = new Color (1f, 1f, 1f, 0.5f);
			GameObject text = Make ("Text", item.transform);
			text.AddComponent<Text> ();
			text.AddComponent<Outline> ();
			Make ("Image", item.transform).AddComponent<Image> ();
		}
		panel.Select_SugerInfoPanel = Make ("Select_SugerInfoPanel", select);
		// Host.Show reads this child, named Text, as the candy count.
		Make ("Text", panel.Select_SugerInfoPanel.transform).AddComponent<Text> ().text = "0";
		panel.Select_BuySugerContent = Make ("Select_BuySugerContent", select);
		panel.Select_BuySugerContent.AddComponent<CanvasGroup> ();
		panel.Sound_Y = Sprite ("Sound_Y");
		panel.Sound_N = Sprite ("Sound_N");
		panel.Music_Y = Sprite ("Music_Y");
		panel.Music_N = Sprite ("Music_N");
		panel.Suger_Y = Sprite ("Suger_Y");
		panel.Suger_N = Sprite ("Suger_N");
	}

	static void BuildOverPanel(Transform canvas) {
		GameObject panelObject = Panel ("OverPanel", canvas);
		OverPanel panel = panelObject.AddComponent<OverPanel> ();
		panel.DisText = Make ("DisText", panelObject.transform).AddComponent<Text> ();
		panel.SugerText = Make ("SugerText", panelObject.transform).AddComponent<Text> ();
	}

	static GameObject Make(string name, Transform parent) {
		GameObject o = new GameObject (name);
		if (parent != null) {
			o.transform.SetParent (parent);
		}
		return o;
	}

	static GameObject Renderer(string name, Transform parent) {
		GameObject o = Make (name, parent);
		// Each rendered object gets a material of its own rather than one shared by all.
		o.AddComponent<MeshRenderer> ().sharedMaterial = new Material ();
		return o;
	}

	static GameObject Button(string name, Transform parent) {
		GameObject o = Make (name, parent);
		o.AddComponent<Image> ();
		o.AddComponent<Button> ();
		return o;
	}

	/// <summary>
	/// Panels start inactive with a CanvasGroup, which OverPanel.onEnter fetches with GetComponent
	/// and fades in.
	/// </summary>
	static GameObject Panel(string name, Transform canvas) {
		GameObject o = Make (name, canvas);
		o.SetActive (false);
		o.AddComponent<CanvasGroup> ();
		return o;
	}

	static Sprite Sprite(string name) {
		return Resources.Load<Sprite> (name);
	}
}
