/*
 * Builds a bare MainMenu scene and checks the dialog shown on entering it, the control-scheme
 * picker and the Escape handling. MainMenuScene.Build creates the objects MainMenu finds by name,
 * wires the OK button to CloseErrorDialog and the two tank buttons to SetControlScheme, and
 * assigns the scroll objects to MainMenu's fields directly. State passes from one opening of the
 * scene to the next through PlayerPrefs and GameManager.DisplayErrorNotice. The Click, Text,
 * Selected and Escape helpers are shared with the options tests.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

// The MainMenu scene as it holds the objects MainMenu looks up: the error dialog and the control picker.
public static class MainMenuScene
{
	/// <summary>
	/// The new object is parented so it can be found by path and is destroyed along with its
	/// parent.
	/// </summary>
	public static GameObject Child(GameObject parent, string name)
	{
		var go = new GameObject(name);
		go.transform.SetParent(parent.transform);
		return go;
	}

	public static void Build()
	{
		var scripts = new GameObject("GameScripts");
		scripts.AddComponent<GameManager>().photonView = scripts.AddComponent<PhotonView>();
		var menu = scripts.AddComponent<MainMenu>();
		scripts.AddComponent<Fader>();
		new GameObject("EventSystem").AddComponent<EventSystem>();
		new GameObject("Start Game Menu").AddComponent<Button>();
		new GameObject("Begin Game").AddComponent<Button>();

		var dialog = new GameObject("Error Fadeout");
		Child(dialog, "Error Title").AddComponent<Text>();
		Child(dialog, "Error Text").AddComponent<Text>();
		Child(Child(dialog, "Error Log"), "Error Log Actual Text").AddComponent<Text>();
		Child(dialog, "Error OK").AddComponent<Button>().onClick.AddListener(menu.CloseErrorDialog);
		(menu.scrollButtonObj = Child(dialog, "Scroll Up")).AddComponent<Image>();
		(menu.scrollButton2Obj = Child(dialog, "Scroll Down")).AddComponent<Image>();
		(menu.scrollButtonTextObj = Child(dialog, "Scroll Label")).AddComponent<Text>();

		var choices = new GameObject("Controller Choices");
		Child(choices, "Selected Controls Header").AddComponent<Text>();
		Child(choices, "Modern Tank").AddComponent<Button>().onClick.AddListener(() => menu.SetControlScheme(0));
		Child(choices, "Classic Tank").AddComponent<Button>().onClick.AddListener(() => menu.SetControlScheme(1));
		// These buttons exist only so that lookups by name succeed; nothing is wired to them.
		foreach (string name in new[] { "Action", "Mouse Look", "Mouse Look Action", "Mouse Action Hybrid" }) Child(choices, name).AddComponent<Button>();
	}
}

public class MainMenuTests : WorldTest
{
	internal static void Click(string button) { GameObject.Find(button).GetComponent<Button>().onClick.Invoke(); }
	internal static string Text(string name) { return GameObject.Find(name).GetComponent<Text>().text; }
	internal static string Selected() { return EventSystem.current.currentSelectedGameObject.name; }
	internal static void Escape()
	{
		Host.SetAction("Escape", true);
		Host.Step();
		Host.SetAction("Escape", false);
		Host.Step();
	}

	static void Open()
	{
		Host.BuildScene("MainMenu", MainMenuScene.Build);
		Host.Step();
	}

	[Fact]
	public void TheWelcomeThenAReportShowOnceAndThePickerSavesTheSchemeAndEscapeStepsBack()
	{
		Open();
		// On a first run with no saved report, the welcome dialog puts its text in the log area
		// and hides Error Text.
		Assert.Equal("Welcome to Outbreak", Text("Error Title"));
		Assert.StartsWith("<color=orange>From the Developer</color>", Text("Error Log Actual Text"));
		Assert.Null(GameObject.Find("Error Text"));
		Assert.Equal("Error OK", Selected());
		// OK closes the dialog and hands the selection to the picker's first scheme.
		Click("Error OK");
		Assert.Null(GameObject.Find("Error Fadeout"));
		Assert.Equal("Modern Tank", Selected());
		Click("Classic Tank");
		Assert.Equal(1, PlayerPrefs.GetInt("defaultControls.txt"));
		Assert.Equal("Selection: <color=white>Classic Tank</color>", Text("Selected Controls Header"));
		// Escape closes the picker, stores controlsScreen.txt as 1 and focuses Start Game Menu
		// without leaving the scene.
		Escape();
		Assert.Null(GameObject.Find("Controller Choices"));
		Assert.Equal(1, PlayerPrefs.GetInt("controlsScreen.txt"));
		Assert.Equal("Start Game Menu", Selected());
		Host.StepSeconds(1f);
		Assert.Null(Host.UnbuiltScene);

		// A type 0 notice is short: it fills Error Text, hides the log and disables the scroll
		// arrows, and Escape dismisses it without reopening the picker.
		Object.FindObjectOfType<GameManager>().DisplayErrorNotice(0, "Disconnected", "You have been disconnected from the network server.");
		Open();
		Assert.Equal("Disconnected", Text("Error Title"));
		Assert.Equal("You have been disconnected from the network server.", Text("Error Text"));
		Assert.Null(GameObject.Find("Error Log"));
		Assert.False(GameObject.Find("Scroll Up").GetComponent<Image>().enabled);
		Escape();
		Assert.Null(GameObject.Find("Error Fadeout"));
		Assert.Null(GameObject.Find("Controller Choices"));
		Assert.Equal("Start Game Menu", Selected());

		// With both the welcome and the notice used up, no dialog appears, and Escape now leaves
		// for TitleScreen.
		Open();
		Assert.Null(GameObject.Find("Error Fadeout"));
		Escape();
		Host.StepSeconds(1f);
		Assert.Equal("TitleScreen", Host.UnbuiltScene);
	}

	[Fact]
	public void OnlyTheFirstReportIsKeptAndALongOneGoesToTheLog()
	{
		Open();
		var gameManager = Object.FindObjectOfType<GameManager>();
		// The second notice does not replace the first. A type 1 report goes to the scrolling log
		// with the arrows enabled, and showing it deletes errorType.txt.
		gameManager.DisplayErrorNotice(1, "Crash", "NullReferenceException at Player.Update");
		gameManager.DisplayErrorNotice(0, "Host Left", "The host has ended the game.");
		Open();
		Assert.Equal("Crash", Text("Error Title"));
		Assert.Equal("NullReferenceException at Player.Update", Text("Error Log Actual Text"));
		Assert.Null(GameObject.Find("Error Text"));
		Assert.True(GameObject.Find("Scroll Up").GetComponent<Image>().enabled);
		Assert.False(PlayerPrefs.HasKey("errorType.txt"));
	}

	[Fact]
	public void AnIncompleteReportIsSkippedAndKept()
	{
		// A title saved without the rest of the report is not shown: the welcome appears instead,
		// and the title key is left in place.
		PlayerPrefs.SetString("errorTitle.txt", "Crash");
		Open();
		Assert.Equal("Welcome to Outbreak", Text("Error Title"));
		Assert.True(PlayerPrefs.HasKey("errorTitle.txt"));
	}

	[Fact]
	public void ThePickerFocusesTheSavedSchemeAndEscapeIsLockedWithoutNavigation()
	{
		PlayerPrefs.SetInt("defaultControls.txt", 1);
		Open();
		Click("Error OK");
		Assert.Equal("Classic Tank", Selected());
		Assert.Equal("Selection: <color=white>Classic Tank</color>", Text("Selected Controls Header"));
		Escape();

		// With navigation events off, Escape does nothing and no scene is requested.
		EventSystem.current.sendNavigationEvents = false;
		Escape();
		Host.StepSeconds(1f);
		Assert.Null(Host.UnbuiltScene);
	}
}
