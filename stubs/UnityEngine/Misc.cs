// Stand-in for Unity's engine services (input, screen, time, application, audio, camera, renderers), so that the game runs headless on .NET.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine {
	// Input the host presses for the next frame only (Input.PressKey, Input.PressMouse).
	public static class Input {
		static readonly HashSet<string> pendingKeys = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
		static readonly HashSet<string> keys = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
		static bool pendingMouse, mouse;
		static Vector3 pendingPosition;

		public static Vector3 mousePosition { get; private set; }
		/// <summary>
		/// Only button 0 ever reads as held here; Unity reports every button.
		/// </summary>
		public static bool GetMouseButton(int button) => button == 0 && mouse;
		/// <summary>
		/// A name that is no key gives false here, where Unity throws.
		/// </summary>
		public static bool GetKeyDown(string name) => keys.Contains(name);

		public static void PressKey(string name) => pendingKeys.Add(name);
		public static void PressMouse(Vector3 position) { pendingMouse = true; pendingPosition = position; }

		internal static void BeginFrame() {
			keys.UnionWith(pendingKeys);
			pendingKeys.Clear();
			if (pendingMouse) { mouse = true; mousePosition = pendingPosition; pendingMouse = false; }
		}
		internal static void EndFrame() { keys.Clear(); mouse = false; }
		internal static void Clear() { EndFrame(); pendingKeys.Clear(); pendingMouse = false; mousePosition = Vector3.zero; }
	}

	public static class Screen {
		public static int width = 1280;
		public static int height = 720;
	}

	public static class Time {
		/// <summary>
		/// A fixed step here, where Unity measures each frame.
		/// </summary>
		public static float deltaTime = 1f / 60f;
		public static float time;
	}

	public enum SystemLanguage { Chinese, ChineseSimplified, ChineseTraditional, English, Unknown }

	public static class Application {
		static string dataPath;
		public static int targetFrameRate = -1;
		public static bool quitRequested;

		public static string persistentDataPath { get => dataPath ?? Directory.GetCurrentDirectory(); set => dataPath = value; }

		public static SystemLanguage systemLanguage {
			get {
				string n = CultureInfo.CurrentUICulture.Name;
				if (string.IsNullOrEmpty(n)) n = Environment.GetEnvironmentVariable("LANG") ?? "";
				n = n.ToLowerInvariant().Replace('_', '-');
				// Any language but Chinese reads as English here, unlike Unity.
				if (!n.StartsWith("zh")) return SystemLanguage.English;
				return n.Contains("tw") || n.Contains("hk") || n.Contains("mo") || n.Contains("hant")
					? SystemLanguage.ChineseTraditional : SystemLanguage.ChineseSimplified;
			}
		}

		public static void OpenURL(string url) => Console.WriteLine("[open] " + url);
		public static void Quit() => quitRequested = true;
	}

	public static class Debug {
		public static void Log(object message) => Console.WriteLine(message);
	}

	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
	public class HeaderAttribute : Attribute {
		public readonly string header;
		public HeaderAttribute(string header) { this.header = header; }
	}

	public static class Resources {
		// A blank placeholder named after the path, made anew on every call.
		public static T Load<T>(string path) where T : Object {
			if (typeof(T) == typeof(GameObject) || typeof(Component).IsAssignableFrom(typeof(T))) return null;
			var o = (T)Activator.CreateInstance(typeof(T));
			o.name = path;
			return o;
		}
	}

	public class Sprite : Object { }

	public class AudioClip : Object {
		public float length;
	}

	// Plays nothing; prints what it would play.
	public class AudioSource : Behaviour {
		public AudioClip clip;
		public float volume = 1f;
		public float pitch = 1f;
		public bool loop;

		public void Play() => PlayDelayed(0f);
		public void PlayDelayed(float delay) {
			Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "[music] {0} {1}{2}{3}",
				clip == null ? "none" : clip.name, volume, loop ? " loop" : "", delay > 0f ? " after " + delay.ToString(CultureInfo.InvariantCulture) + "s" : ""));
		}
		public void Stop() {
			Console.WriteLine("[music] stop");
		}
		public void PlayOneShot(AudioClip clip, float volumeScale) =>
			Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "[sound] {0} {1}", clip == null ? "none" : clip.name, volumeScale * volume));
	}

	public class Camera : Behaviour {
		public float orthographicSize = 5f;
	}

	public class Material : Object {
		public Color color = Color.white;
		public Material() { name = "Material"; }
		public Material(Material source) { name = source.name; color = source.color; }
	}

	public class MeshRenderer : Component {
		Material instance;
		public Material sharedMaterial { get; set; }
		// The first read gives this renderer its own copy of the shared material.
		public Material material {
			get {
				if (instance == null) sharedMaterial = instance = sharedMaterial == null ? new Material() : new Material(sharedMaterial);
				return instance;
			}
			set => sharedMaterial = instance = value;
		}

		internal override Component CloneFor(GameObject owner) {
			var r = (MeshRenderer)base.CloneFor(owner);
			r.instance = null;
			return r;
		}
	}

	public class CanvasGroup : Component {
		public float alpha = 1f;
		public bool interactable = true;
		public bool blocksRaycasts = true;
	}
}
