using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

// The objects of the game's first scene, TitleScreen, as the scene holds them: the engine's part that
// Unity would load from the scene file.
public static class TitleScreen
{
	public static void Build()
	{
		var scripts = new GameObject("GameScripts");
		var view = scripts.AddComponent<PhotonView>();
		scripts.AddComponent<GameManager>().photonView = view;
		var menu = scripts.AddComponent<MainMenu>();
		scripts.AddComponent<Fader>();
		scripts.AddComponent<WhiteOut>();

		new GameObject("EventSystem").AddComponent<EventSystem>();
		new GameObject("Start").AddComponent<Button>().onClick.AddListener(menu.ExitTitleScreen);
		new GameObject("Quit").AddComponent<Button>().onClick.AddListener(menu.QuitFromTitleScreen);

		var music = new GameObject("BackgroundAudio");
		music.tag = "Audio";
		music.AddComponent<AudioSource>().loop = true;
		new GameObject("Bell Audio").AddComponent<AudioSource>();

		var steam = new GameObject("SteamStatsAndAchievements");
		steam.AddComponent<SteamManager>();
		steam.AddComponent<SteamStatsAndAchievements>();
		new GameObject("SteamInventoryService").AddComponent<SteamInventoryService>();
	}
}
