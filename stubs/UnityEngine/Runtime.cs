// Stand-in for Unity's runtime statics (the engine is not available here): Time, Debug, Application,
// Screen, QualitySettings, RenderSettings, AudioListener, Input, Resources, LayerMask and the project settings.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class Time
	{
		public static float time { get; internal set; }
		/// <summary>
		/// This is always the fixed step here, unlike Unity, where deltaTime outside FixedUpdate is
		/// the length of the last frame.
		/// </summary>
		public static float deltaTime { get { return fixedDeltaTime; } }
		public static float fixedDeltaTime { get; set; } = 0.02f;
	}

	public static class Debug
	{
		/// <summary>
		/// This is always false, unlike Unity, where it is true in the Editor and in development
		/// builds.
		/// </summary>
		public static bool isDebugBuild { get { return false; } }
		public static void Log(object message) { Host.Log.Add(message == null ? "Null" : message.ToString()); }
		public static void LogWarning(object message) { Host.Log.Add("Warning: " + message); }
		public static void LogError(object message) { Host.Log.Add("Error: " + message); }
		public static void LogException(Exception exception) { Host.Log.Add("Exception: " + exception); }
		public static void DrawLine(Vector3 start, Vector3 end, Color color = default(Color), float duration = 0f) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color = default(Color), float duration = 0f) { }
	}

	public static class Application
	{
		public static bool isEditor { get { return false; } }
		public static bool isPlaying { get { return true; } }
		/// <summary>GAME_DATA_PATH points it elsewhere (tests do).</summary>
		public static string persistentDataPath
		{
			get
			{
				string path = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
				if (string.IsNullOrEmpty(path)) path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Game");
				Directory.CreateDirectory(path);
				return path;
			}
		}
		public static void Quit() { Host.Quit = true; }
		/// <summary>
		/// This only logs the address, where Unity opens it in the system's browser.
		/// </summary>
		public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }
	}

	public struct Resolution
	{
		public int width { get; set; }
		public int height { get; set; }
		public override string ToString() { return width + " x " + height; }
	}

	public static class Screen
	{
		static Screen() { Host.OnReset(() => SetResolution(1920, 1080, true)); }
		public static int width { get; private set; } = 1920;
		public static int height { get; private set; } = 1080;
		public static bool fullScreen { get; set; } = true;
		/// <summary>
		/// This is a fixed list of three here, unlike Unity, which lists the modes the monitor
		/// supports.
		/// </summary>
		public static Resolution[] resolutions { get; } =
		{
			new Resolution { width = 1280, height = 720 }, new Resolution { width = 1600, height = 900 }, new Resolution { width = 1920, height = 1080 }
		};
		public static void SetResolution(int w, int h, bool full)
		{
			width = w;
			height = h;
			fullScreen = full;
		}
	}

	public static class QualitySettings
	{
		static int level = 5;
		static QualitySettings() { Host.OnReset(() => { level = 5; vSyncCount = 1; }); }
		public static string[] names { get; } = { "Very Low", "Low", "Medium", "High", "Very High", "Ultra" };
		public static int vSyncCount { get; set; } = 1;
		public static int GetQualityLevel() { return level; }
		public static void SetQualityLevel(int index, bool applyExpensiveChanges = true) { level = Math.Clamp(index, 0, names.Length - 1); }
	}

	public static class RenderSettings
	{
		static RenderSettings() { Host.OnReset(() => ambientLight = new Color(0.2f, 0.2f, 0.2f, 1f)); }
		public static Color ambientLight { get; set; } = new Color(0.2f, 0.2f, 0.2f, 1f);
	}

	public static class AudioListener
	{
		static AudioListener() { Host.OnReset(() => volume = 1f); }
		public static float volume { get; set; } = 1f;
	}

	public enum KeyCode { None = 0, Backspace = 8, Delete = 127, Alpha1 = 49, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9, Escape = 27, Return = 13, F10 = 291, F11 = 292 }

	public static class Input
	{
		public static bool GetKeyDown(KeyCode key) { return Host.InputDown("key:" + key); }
		public static float GetAxis(string name) { return Host.InputValue("axis:" + name); }
		public static bool GetMouseButton(int button) { return Host.InputValue("mouse:" + button) != 0f; }
	}

	public static class Resources
	{
		public static Object Load(string path) { return Host.Prefab(path); }
		public static T Load<T>(string path) where T : Object { return Load(path) as T; }
		public static Object[] FindObjectsOfTypeAll(Type type)
		{
			var all = new List<Object>();
			foreach (GameObject go in Host.SceneObjects().Concat(Host.Prefabs().SelectMany(p => p.GetComponentsInChildren<Transform>(true).Select(t => t.gameObject))))
			{
				if (type.IsInstanceOfType(go)) all.Add(go);
				all.AddRange(go.components.Where(type.IsInstanceOfType));
			}
			Array result = Array.CreateInstance(type, all.Count);
			for (int i = 0; i < all.Count; i++) result.SetValue(all[i], i);
			return (Object[])result;
		}
		public static void UnloadUnusedAssets() { }
	}

	public struct LayerMask
	{
		public int value { get; set; }
		public static implicit operator int(LayerMask mask) { return mask.value; }
		public static implicit operator LayerMask(int value) { return new LayerMask { value = value }; }
		public static int NameToLayer(string layerName) { return Array.IndexOf(ProjectSettings.Layers, layerName); }
	}

	// The project's own settings (ProjectSettings/*.txt, embedded): line N is build index N / layer N.
	static class ProjectSettings
	{
		public static readonly string[] Scenes = Read("Scenes.txt");
		public static readonly string[] Layers = Read("Layers.txt");

		static string[] Read(string file)
		{
			using (Stream s = typeof(ProjectSettings).Assembly.GetManifestResourceStream("ProjectSettings/" + file))
			using (var reader = new StreamReader(s))
				return reader.ReadToEnd().Replace("\r", "").TrimEnd('\n').Split('\n');
		}
	}

	[AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
	public class PropertyAttribute : Attribute { }
	public sealed class TooltipAttribute : PropertyAttribute { public TooltipAttribute(string tooltip) { } }
	public sealed class HeaderAttribute : PropertyAttribute { public HeaderAttribute(string header) { } }
	public sealed class RangeAttribute : PropertyAttribute { public RangeAttribute(float min, float max) { } }
	public sealed class ExecuteInEditMode : Attribute { }
	public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
	public sealed class RequireComponent : Attribute { public RequireComponent(Type type) { } }
}
