/*
 * Builds the Options scene from bare widgets and drives them as a player would, then checks
 * PlayerPrefs, QualitySettings, Screen, AudioListener and the active scene. Each OptionsScene
 * helper creates a named widget and attaches the handler it is given, so changing a widget's value
 * calls the matching Options method. OptionsTests open the scene with MainMenu registered, so
 * leaving it can be checked. InGameOptionsTests reach the same options inside a level, where
 * opening them must block the player, and move between the options and the controls views. The
 * Click, Text, Selected and Escape helpers come from MainMenuTests.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static MainMenuScene;
using static MainMenuTests;

// The Options scene: the widgets Options looks up, each wired to the method the scene wires it to. An open
// dropdown is its list item (with AmISelected) holding the selection.
public static class OptionsScene
{
	/// <summary>
	/// max sets the slider's top. The volume slider passes 3, and the tests expect listener volume
	/// to equal the slider value divided by 3: 3 gives 1.0 and 0.5 gives about 0.1667.
	/// </summary>
	public static Slider Slider(string name, UnityEngine.Events.UnityAction<float> call, float max = 1f)
	{
		var slider = new GameObject(name).AddComponent<Slider>();
		slider.maxValue = max;
		slider.onValueChanged.AddListener(call);
		return slider;
	}

	public static Toggle Toggle(string name, UnityEngine.Events.UnityAction<bool> call)
	{
		var toggle = new GameObject(name).AddComponent<Toggle>();
		toggle.onValueChanged.AddListener(call);
		return toggle;
	}

	/// <summary>
	/// Options are added before the listener is attached, so filling the list calls no handler.
	/// </summary>
	public static Dropdown Dropdown(string name, UnityEngine.Events.UnityAction<int> call, params string[] options)
	{
		var dropdown = new GameObject(name).AddComponent<Dropdown>();
		var list = new List<Dropdown.OptionData>();
		foreach (string o in options) list.Add(new Dropdown.OptionData(o));
		dropdown.AddOptions(list);
		dropdown.onValueChanged.AddListener(call);
		Child(dropdown.gameObject, "Item").AddComponent<AmISelected>();
		return dropdown;
	}

	public static void Button(string name, UnityEngine.Events.UnityAction call)
	{
		new GameObject(name).AddComponent<Button>().onClick.AddListener(call);
	}

	public static void Build()
	{
		var scripts = new GameObject("GameScripts");
		scripts.AddComponent<GameManager>().photonView = scripts.AddComponent<PhotonView>();
		var o = scripts.AddComponent<Options>();
		scripts.AddComponent<Fader>();
		new GameObject("EventSystem").AddComponent<EventSystem>();
		// Tagged Audio; the audio test expects this source to be playing after ambient audio is
		// applied on.
		var music = new GameObject("BackgroundAudio");
		music.tag = "Audio";
		music.AddComponent<AudioSource>();
		// Load Screen exists when the scene is built, and the first test expects it to be gone
		// after one step.
		new GameObject("Load Screen");
		new GameObject("Load Text").AddComponent<Text>();

		Slider("BrightnessSlider", o.InitiateBrightnessChange);
		Slider("VoiceSlider", o.InitiateVoiceAudioChange);
		Slider("VolumeSlider", o.InitiateGlobalAudioChange, 3f);
		Slider("TurnSlider", o.InitiateTurnSensitivityChange);
		Toggle("Vibration Toggle", o.InitiateVibrationChange);
		Toggle("FullscreenToggle", o.InitiateFullscreenChange);
		Toggle("VSyncToggle", o.InitiateVSyncChange);
		Toggle("AmbientAudioToggle", o.InitiateAmbientAudioChange);
		// Resolution and quality get no options here; the values the tests read come from Options
		// filling them.
		Dropdown("ResolutionDropdown", o.InitiateResolutionChange);
		Dropdown("QualityDropdown", o.InitiateQualityChange);
		Dropdown("CharacterDropdown", o.InitiateDefaultCharacterChange, "莉迪亚", "凯恩", "艾薇", "哈里");
		Dropdown("RegionDropdown", o.InitiateDefaultRegion, "Best", "Asia", "Australia", "Canada East", "Europe");
		Button("ApplyVideoButton", () => o.ApplyVideo(true));
		Button("ApplyAudioButton", () => o.ApplyAudio(true));
		Button("ApplyUserButton", () => o.ApplyPlayer(true));
		Button("Back to Defaults", o.ResetToDefaults);
		Button("Controls Open", () => o.ControllerChoiceActive(true));

		var choices = new GameObject("Controller Choices");
		Child(choices, "Selected Controls Header").AddComponent<Text>();
		Child(choices, "Modern Tank").AddComponent<Button>().onClick.AddListener(() => o.SetControlScheme(0));
		Child(choices, "Classic Tank").AddComponent<Button>().onClick.AddListener(() => o.SetControlScheme(1));
	}
}

public class OptionsTests : WorldTest
{
	static T Get<T>(string name) where T : Component { return GameObject.Find(name).GetComponent<T>(); }

	static void Open()
	{
		// MainMenu is registered so that leaving the options has a scene to go to.
		Host.RegisterScene("MainMenu", MainMenuScene.Build);
		Host.BuildScene("Options", OptionsScene.Build);
		Host.Step();
	}

	[Fact]
	public void SavedValuesFillTheWidgetsAndTheApplyButtonsSaveAndApplyThem()
	{
		// These are saved before the scene is built, so every widget must start from them rather
		// than from the defaults.
		PlayerPrefs.SetInt("vsync.txt", 1);
		PlayerPrefs.SetFloat("brightness.txt", 0.3f);
		PlayerPrefs.SetFloat("globalAudio.txt", 1.5f);
		PlayerPrefs.SetInt("ambientAudio.txt", 0);
		PlayerPrefs.SetInt("defaultCharacter.txt", 2);
		PlayerPrefs.SetFloat("turnSensitivity.txt", 0.7f);
		PlayerPrefs.SetInt("defaultRegion.txt", 4);
		PlayerPrefs.SetInt("vibration.txt", 0);
		QualitySettings.SetQualityLevel(3);
		Open();
		Assert.True(Get<Toggle>("VSyncToggle").isOn);
		Assert.Equal(1, QualitySettings.vSyncCount);
		Assert.Equal(0.3f, Get<Slider>("BrightnessSlider").value);
		Assert.Equal(1.5f, Get<Slider>("VolumeSlider").value);
		Assert.False(Get<Toggle>("AmbientAudioToggle").isOn);
		Assert.Equal(2, Get<Dropdown>("CharacterDropdown").value);
		Assert.Equal(0.7f, Get<Slider>("TurnSlider").value);
		Assert.Equal(4, Get<Dropdown>("RegionDropdown").value);
		Assert.False(Get<Toggle>("Vibration Toggle").isOn);
		Assert.Equal(3, Get<Dropdown>("QualityDropdown").value);
		// The selected resolution option must read 1920x1080, and option 0, used below, gives
		// 1280x720.
		Assert.Equal("1920x1080", Get<Dropdown>("ResolutionDropdown").options[Get<Dropdown>("ResolutionDropdown").value].text);
		Assert.Null(GameObject.Find("Load Screen"));

		Get<Dropdown>("QualityDropdown").value = 1;
		Get<Toggle>("VSyncToggle").isOn = false;
		Get<Dropdown>("ResolutionDropdown").value = 0;
		Get<Toggle>("FullscreenToggle").isOn = false;
		Get<Slider>("BrightnessSlider").value = 0.5f;
		Click("ApplyVideoButton");
		// Six steps pass before the screen size and quality are checked.
		Host.Step(6);
		Assert.Equal(1, QualitySettings.GetQualityLevel());
		Assert.Equal(0, QualitySettings.vSyncCount);
		Assert.Equal(1, PlayerPrefs.GetInt("quality.txt"));
		Assert.Equal(0, PlayerPrefs.GetInt("vsync.txt"));
		Assert.Equal(0.5f, PlayerPrefs.GetFloat("brightness.txt"));
		Assert.Equal(1280, Screen.width);
		Assert.Equal(720, Screen.height);
		Assert.False(Screen.fullScreen);

		// 3 is the slider's top value and becomes an AudioListener.volume of 1.
		Get<Slider>("VolumeSlider").value = 3f;
		Get<Slider>("VoiceSlider").value = 0.25f;
		Get<Toggle>("AmbientAudioToggle").isOn = true;
		Click("ApplyAudioButton");
		Assert.Equal(1f, AudioListener.volume);
		Assert.True(Get<AudioSource>("BackgroundAudio").isPlaying);
		Assert.Equal(3f, PlayerPrefs.GetFloat("globalAudio.txt"));
		Assert.Equal(0.25f, PlayerPrefs.GetFloat("voiceAudio.txt"));
		Assert.Equal(1, PlayerPrefs.GetInt("ambientAudio.txt"));

		Get<Dropdown>("CharacterDropdown").value = 3;
		Get<Slider>("TurnSlider").value = 0.9f;
		Get<Dropdown>("RegionDropdown").value = 1;
		Get<Toggle>("Vibration Toggle").isOn = true;
		Click("Controls Open");
		Click("Classic Tank");
		Click("ApplyUserButton");
		Assert.Equal(3, PlayerPrefs.GetInt("defaultCharacter.txt"));
		Assert.Equal(0.9f, PlayerPrefs.GetFloat("turnSensitivity.txt"));
		Assert.Equal(1, PlayerPrefs.GetInt("defaultRegion.txt"));
		Assert.Equal(1, PlayerPrefs.GetInt("vibration.txt"));
		Assert.Equal(1, PlayerPrefs.GetInt("defaultControls.txt"));
		// The region choice is logged with its dropdown index.
		Assert.Contains("End of region setting. Region was: 1", Host.Log);

		Escape();
		Host.StepSeconds(1f);
		Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
	}

	[Fact]
	public void WithoutSavedValuesTheDefaultsShowAndResetRestoresThem()
	{
		QualitySettings.vSyncCount = 0;
		Open();
		// With no keys saved, the widgets show brightness 0.15, volume 0.5, full voice, ambient
		// audio on, turn 0.5 and vibration on.
		Assert.False(Get<Toggle>("VSyncToggle").isOn);
		Assert.Equal(0.15f, Get<Slider>("BrightnessSlider").value);
		Assert.Equal(0.5f, Get<Slider>("VolumeSlider").value);
		Assert.Equal(1f, Get<Slider>("VoiceSlider").value);
		Assert.True(Get<Toggle>("AmbientAudioToggle").isOn);
		Assert.Equal(0.5f, Get<Slider>("TurnSlider").value);
		Assert.True(Get<Toggle>("Vibration Toggle").isOn);

		Get<Slider>("BrightnessSlider").value = 0.9f;
		Get<Slider>("VolumeSlider").value = 2f;
		Get<Toggle>("AmbientAudioToggle").isOn = false;
		Get<Toggle>("Vibration Toggle").isOn = false;
		Get<Dropdown>("QualityDropdown").value = 5;
		Get<Toggle>("VSyncToggle").isOn = true;
		// Reset saves and applies the defaults whatever the widgets held: quality 2, vSync off,
		// volume 0.5 (listener 0.5 / 3), turn 0.4 and the first scheme.
		Click("Back to Defaults");
		Assert.Equal(2, QualitySettings.GetQualityLevel());
		Assert.Equal(0, QualitySettings.vSyncCount);
		Assert.Equal(0.15f, PlayerPrefs.GetFloat("brightness.txt"));
		Assert.Equal(0.5f, PlayerPrefs.GetFloat("globalAudio.txt"));
		Assert.Equal(0.5f / 3, AudioListener.volume, 4);
		Assert.Equal(1, PlayerPrefs.GetInt("ambientAudio.txt"));
		Assert.Equal(0.4f, PlayerPrefs.GetFloat("turnSensitivity.txt"));
		Assert.Equal(1, PlayerPrefs.GetInt("vibration.txt"));
		Assert.Equal(0, PlayerPrefs.GetInt("defaultControls.txt"));
	}

	[Fact]
	public void EscapeClosesAnOpenDropdownOrTheControlsPanelBeforeLeaving()
	{
		Open();
		// Selecting the dropdown's Item counts as an open list, so Escape closes that list and the
		// scene stays.
		EventSystem.current.SetSelectedGameObject(GameObject.Find("QualityDropdown/Item"));
		Escape();
		Host.StepSeconds(1f);
		Assert.Equal("Options", SceneManager.GetActiveScene().name);

		EventSystem.current.SetSelectedGameObject(GameObject.Find("Controls Open"));
		// The panel header names the current scheme. Escape closes the panel, returns the
		// selection to Controls Open and still keeps the scene.
		Click("Controls Open");
		Assert.Equal("Current Scheme: <color=white>Modern</color>", Text("Selected Controls Header"));
		Escape();
		Assert.Null(GameObject.Find("Controller Choices"));
		Assert.Equal("Controls Open", Selected());
		Host.StepSeconds(1f);
		Assert.Equal("Options", SceneManager.GetActiveScene().name);

		Escape();
		Host.StepSeconds(1f);
		Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
	}

	[Fact]
	public void WithoutTheControlsPanelEscapeStillLeaves()
	{
		Host.RegisterScene("MainMenu", MainMenuScene.Build);
		// The picker is destroyed right after building, to check that Escape still leaves when no
		// picker exists.
		Host.BuildScene("Options", () => { OptionsScene.Build(); Object.DestroyImmediate(GameObject.Find("Controller Choices")); });
		Host.Step();
		Escape();
		Host.StepSeconds(1f);
		Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
	}
}

public class InGameOptionsTests : WorldTest
{
	// What the level's options view holds beyond Level.Build: the control schemes, the volume range, an open
	// dropdown's list item, the rain ambience, the weather with its sounds, and the controls view's exit.
	static void Content()
	{
		GameObject.Find("ControlsDropdown").GetComponent<Dropdown>().AddOptions(new List<Dropdown.OptionData> { new Dropdown.OptionData("Modern Tank (Normal)"), new Dropdown.OptionData("Classic Tank (Pro)") });
		GameObject.Find("VolumeSlider").GetComponent<Slider>().maxValue = 3f;
		Child(GameObject.Find("QualityDropdown"), "Item").AddComponent<AmISelected>();
		var rain = new GameObject("AmbientRain");
		rain.AddComponent<AudioSource>();
		rain.AddComponent<AmbientRain>();
		var weather = new GameObject("WeatherMaker");
		Child(weather, "DayNightCycle").AddComponent<DigitalRuby.WeatherMaker.WeatherMakerDayNightCycleScript>();
		Child(weather, "Crickets").AddComponent<AudioSource>();
		var controls = Object.FindObjectOfType<ControlsController>();
		// Exit Controls is wired to the level's ControlsController.ExitButton, which the controls
		// test clicks to get back to the options.
		Child(GameObject.Find("ControlsView"), "Exit Controls").AddComponent<Button>().onClick.AddListener(controls.ExitButton);
	}

	// Ten frames on: 0.1 s into the level the note view's button timer takes the selection.
	static GameManager Start()
	{
		GameManager game = Level.Start(content: Content);
		Host.Step(10);
		return game;
	}

	[Fact]
	public void OptionsOpenInALevelBlockThePlayerApplyAndEscapeResumes()
	{
		GameManager game = Start();
		Level.Press("Options");
		// Opening the options marks the controller in use, shows OptionsView and blocks player
		// actions.
		Assert.True(game.optionsController.inUse);
		Assert.NotNull(GameObject.Find("OptionsView"));
		Assert.True(Level.Player.player.blockPlayerAction);

		GameObject.Find("BrightnessSlider").GetComponent<Slider>().value = 0.3f;
		Level.Click("ApplyVideoButton");
		Assert.Equal(0.3f, RenderSettings.ambientLight.r, 4);
		// Brightness 0.3 sets ambient red to 0.3 and the weather intensity to (0.03 + 0.3) / 0.15
		// × 1.4 = 2.2 × 1.4 = 3.08.
		Assert.Equal((0.03f + 0.3f) / 0.15f * 1.4f, game.wm.obIntensity, 4);
		Assert.Equal(0.3f, PlayerPrefs.GetFloat("brightness.txt"));

		GameObject.Find("VolumeSlider").GetComponent<Slider>().value = 3f;
		GameObject.Find("AmbientAudioToggle").GetComponent<Toggle>().isOn = false;
		Level.Click("ApplyAudioButton");
		Assert.Equal(1f, AudioListener.volume);
		// Turning ambient audio off stops the rain source and mutes the crickets.
		Assert.False(GameObject.Find("AmbientRain").GetComponent<AudioSource>().isPlaying);
		Assert.True(GameObject.Find("WeatherMaker/Crickets").GetComponent<AudioSource>().mute);
		Assert.Equal(0, PlayerPrefs.GetInt("ambientAudio.txt"));
		Assert.Equal(3f, PlayerPrefs.GetFloat("globalAudio.txt"));

		GameObject.Find("TurnSlider").GetComponent<Slider>().value = 0.8f;
		GameObject.Find("ControlsDropdown").GetComponent<Dropdown>().value = 1;
		Level.Click("ApplyUserButton");
		// Applying player settings updates the live player's turn sensitivity as well as the saved
		// value, and dropdown index 1 is saved as scheme 1.
		Assert.Equal(0.8f, Level.Player.turnSensitivity);
		Assert.Equal(0.8f, PlayerPrefs.GetFloat("turnSensitivity.txt"));
		Assert.Equal(1, PlayerPrefs.GetInt("defaultControls.txt"));

		EventSystem.current.SetSelectedGameObject(GameObject.Find("QualityDropdown").transform.Find("Item").gameObject);
		// With the dropdown's Item selected, Escape closes only that list; with Back to Main
		// selected, it closes the options and unblocks the player.
		Level.Press("Escape");
		Assert.True(game.optionsController.inUse);
		EventSystem.current.SetSelectedGameObject(GameObject.Find("Back to Main"));
		Level.Press("Escape");
		Assert.False(game.optionsController.inUse);
		Assert.Null(GameObject.Find("OptionsView"));
		Assert.False(Level.Player.player.blockPlayerAction);
	}

	[Fact]
	public void ControlsOpenFromTheOptionsAndLeaveBackToThem()
	{
		GameManager game = Start();
		Level.Press("Options");
		Level.Click("Controls");
		// The controls view takes over from the options view and opens the mapper, and the player
		// stays blocked the whole time.
		Assert.False(game.optionsController.inUse);
		Assert.True(game.controlsController.inUse);
		Assert.True(game.controlsController.mapper.isOpen);
		Assert.True(Level.Player.player.blockPlayerAction);

		Level.Click("Exit Controls");
		// Exiting leaves no active ControlsView and hands back to the options, whose Back to Main
		// releases the player.
		Assert.Null(GameObject.Find("ControlsView"));
		Assert.True(game.optionsController.inUse);
		Level.Click("Back to Main");
		Assert.False(Level.Player.player.blockPlayerAction);
	}
}
