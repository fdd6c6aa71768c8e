// Stand-in for Unity's UnityEngine.SceneManagement (the engine is not available here): the build list comes
// from ProjectSettings/Scenes.txt; LoadScene takes effect at the end of the frame (see Host).
using System;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single, Additive }

	public struct Scene
	{
		public string name { get; internal set; }
		public int buildIndex { get; internal set; }
		public bool IsValid() { return name != null; }
	}

	public static class SceneManager
	{
		static Scene active;

		public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
		public static event UnityAction<Scene> sceneUnloaded;

		public static Scene GetActiveScene() { return active; }
		public static void LoadScene(string sceneName) { Host.RequestLoad(sceneName); }
		public static void LoadScene(int sceneBuildIndex) { Host.RequestLoad(ProjectSettings.Scenes[sceneBuildIndex]); }

		internal static void SetActive(string name)
		{
			active = new Scene { name = name, buildIndex = Array.IndexOf(ProjectSettings.Scenes, name) };
		}
		internal static void RaiseLoaded(Scene scene) { sceneLoaded?.Invoke(scene, LoadSceneMode.Single); }
		internal static void RaiseUnloaded(Scene scene) { sceneUnloaded?.Invoke(scene); }
		internal static void Reset()
		{
			active = default(Scene);
			sceneLoaded = null;
			sceneUnloaded = null;
		}
	}
}
