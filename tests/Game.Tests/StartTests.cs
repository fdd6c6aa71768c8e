/*
 * Checks the program's start and the title screen. With Steam not marked initialized, Program.Main
 * quits while still on TitleScreen. TitleScreenTests mark Steam initialized, build TitleScreen and
 * drive its Start and Quit buttons. They check the defaults the first run writes and that later
 * runs apply saved values, Start leading to the story scene once and to the main menu after that,
 * and Start doing nothing during the opening fade.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class StartTests : WorldTest
{
	[Fact]
	public void TheExampleQuitsAtTheSteamCheck()
	{
		Program.Main();
		Assert.True(Host.Quit);
		Assert.Equal("TitleScreen", SceneManager.GetActiveScene().name);
	}
}

public class TitleScreenTests : WorldTest
{
	public TitleScreenTests() { SteamManager.SetInitializedForTest(true); }

	static void Click(string button) { GameObject.Find(button).GetComponent<Button>().onClick.Invoke(); }

	// The story scene: its menu leaves for MainMenu on Escape.
	static void Story()
	{
		var scripts = new GameObject("GameScripts");
		scripts.AddComponent<GameManager>().photonView = scripts.AddComponent<PhotonView>();
		scripts.AddComponent<StoryMenu>();
		scripts.AddComponent<Fader>();
		new GameObject("EventSystem").AddComponent<UnityEngine.EventSystems.EventSystem>();
	}

	[Fact]
	public void FirstRunWritesTheDefaultSettingsAndALaterRunKeepsThem()
	{
		Host.BuildScene("TitleScreen", TitleScreen.Build);
		Host.Step();
		Assert.False(Host.Quit);
		Assert.Equal(1, PlayerPrefs.GetInt("modernControls.txt"));
		Assert.Equal(0f, PlayerPrefs.GetFloat("defaultControls.txt"));
		Assert.Equal(0.4f, PlayerPrefs.GetFloat("turnSensitivity.txt"));
		Assert.Equal(2, PlayerPrefs.GetInt("quality.txt"));
		Assert.Equal(0, PlayerPrefs.GetInt("vsync.txt"));
		Assert.Equal(0.5f, PlayerPrefs.GetFloat("globalAudio.txt"));
		// Listener volume is globalAudio divided by three: 0.5 gives about 0.167 and 3 gives 1.
		Assert.Equal(0.167f, AudioListener.volume, 3);
		Assert.True(GameObject.Find("BackgroundAudio").GetComponent<AudioSource>().isPlaying);

		// Values saved before the second build are applied to quality, vsync and volume rather
		// than replaced by defaults.
		PlayerPrefs.SetInt("quality.txt", 4);
		PlayerPrefs.SetInt("vsync.txt", 1);
		PlayerPrefs.SetFloat("globalAudio.txt", 3f);
		Host.BuildScene("TitleScreen", TitleScreen.Build);
		Host.Step();
		Assert.Equal(4, QualitySettings.GetQualityLevel());
		Assert.Equal(1, QualitySettings.vSyncCount);
		Assert.Equal(1f, AudioListener.volume);
	}

	[Fact]
	public void StartGoesToTheStoryFirstAndToTheMainMenuOnceItWasSeen()
	{
		Host.RegisterScene("Story", Story);
		Host.BuildScene("TitleScreen", TitleScreen.Build);
		// Start only responds after the opening second; StartIsRefusedWhileTheSceneFadesIn clicks
		// after a single step and stays on the title screen.
		Host.StepSeconds(1f);
		Click("Start");
		Assert.True(GameObject.Find("Bell Audio").GetComponent<AudioSource>().isPlaying);
		// Start plays the bell and makes the white-out fully opaque, and the next scene follows a
		// second later.
		Assert.Equal(1f, Object.FindObjectOfType<WhiteOut>().color.a);
		Host.StepSeconds(1f);
		Assert.Equal("Story", SceneManager.GetActiveScene().name);

		Host.StepSeconds(1f);
		Host.SetAction("Escape", true);
		Host.StepSeconds(1f);
		Assert.Equal("MainMenu", Host.UnbuiltScene);
		// Leaving the story records the story.txt key, so the next Start goes straight to
		// MainMenu.
		Assert.True(PlayerPrefs.HasKey("story.txt"));

		Host.BuildScene("TitleScreen", TitleScreen.Build);
		Host.StepSeconds(1f);
		Click("Start");
		Host.StepSeconds(1f);
		Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
	}

	[Fact]
	public void StartIsRefusedWhileTheSceneFadesIn()
	{
		Host.RegisterScene("Story", Story);
		Host.BuildScene("TitleScreen", TitleScreen.Build);
		Host.Step();
		Click("Start");
		Host.StepSeconds(2f);
		Assert.Equal("TitleScreen", SceneManager.GetActiveScene().name);
	}

	[Fact]
	public void QuitFadesOutAndQuits()
	{
		Host.BuildScene("TitleScreen", TitleScreen.Build);
		Host.Step();
		Click("Quit");
		Host.Step(2);
		// Quit fades out, and the host reports quitting within two steps.
		Assert.True(Host.Quit);
	}
}
