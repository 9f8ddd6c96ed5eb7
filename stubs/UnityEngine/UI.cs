// Stand-in for Unity's UI and event system (UnityEngine.UI, UnityEngine.EventSystems), so that the game runs headless on .NET.
namespace UnityEngine.UI {
	public class Graphic : Behaviour {
		public Color color = Color.white;
	}

	public class Image : Graphic {
		public Sprite sprite;
	}

	public class Text : Graphic {
		public string text = "";
		public int fontSize = 14;
	}

	public class Outline : Behaviour {
		public Color effectColor = new Color(0f, 0f, 0f, 0.5f);
	}

	public class Button : Behaviour {
		public bool interactable = true;
	}
}

namespace UnityEngine.EventSystems {
	public class EventSystem {
		static EventSystem instance;
		// Made on first use; Runtime.Reset clears it.
		public static EventSystem current { get => instance ??= new EventSystem(); set => instance = value; }
		public GameObject currentSelectedGameObject { get; set; }
	}
}
