/*
 * Drives the lobby's gamepad helpers through a built GameSetup scene. Lobby lays out named UI
 * objects. Each test selects objects through the EventSystem, holds Rewired actions through Host
 * for some frames or seconds, and checks where the selection lands and what the helpers changed.
 * Objects are found again by name with GameObject.Find, so the names given in Lobby are the tests'
 * lookup keys, and an inactive object counts as not found. Every test builds its scene and steps
 * one frame before it selects anything. The first test ends in the SinglePlayer menu, where it
 * checks the perk screen's description panel.
 */
using System;
using Endgame;
using LORMETRO.Widgets.Table;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class GamepadUITests : WorldTest
{
	/// <summary>
	/// Marks Steam as initialized before each test, as Level.Start does, because these scenes are
	/// entered directly rather than through the title screen.
	/// </summary>
	public GamepadUITests() { SteamManager.SetInitializedForTest(true); }

	/// <summary>
	/// Creates a UI object with a RectTransform. It is parented without keeping its world position,
	/// so it sits at its parent's local origin.
	/// </summary>
	static GameObject Ui(string name, GameObject parent = null)
	{
		var go = new GameObject(name, typeof(RectTransform));
		if (parent != null) go.transform.SetParent(parent.transform, false);
		return go;
	}

	/// <summary>
	/// Fixes the width at 200 and sets the height and the vertical local offset. Lobby uses it to
	/// give the item view a 100-high viewport over 500-high content.
	/// </summary>
	static RectTransform Rect(GameObject go, float height, float y = 0f)
	{
		var rt = (RectTransform)go.transform;
		rt.sizeDelta = new Vector2(200f, height);
		rt.localPosition = new Vector3(0f, y, 0f);
		return rt;
	}

	static GameObject Find(string name) { return GameObject.Find(name); }
	/// <summary>
	/// A null name clears the selection, which is how the chat field's SelectOnDeselect gets
	/// exercised.
	/// </summary>
	static void Select(string name) { EventSystem.current.SetSelectedGameObject(name == null ? null : Find(name)); }
	static GameObject Selected() { return EventSystem.current.currentSelectedGameObject; }

	/// <summary>
	/// Holds the action for the given number of frames, then releases it and steps once more so the
	/// release is seen. Two Press calls in a row therefore count as two separate presses.
	/// </summary>
	static void Press(string action, int frames = 10)
	{
		Host.SetAction(action, true);
		Host.Step(frames);
		Host.SetAction(action, false);
		Host.Step();
	}

	// The lobby's gamepad parts: the room table between the Create and Refresh buttons, a scroll view of
	// items, the player list's scrollbar, the character rows, the shop's description, the scoreboard list.
	static void Lobby(int rooms)
	{
		// The GameManager's photonView is assigned by hand to the PhotonView on the same object.
		// Test 4 later reads lastSelect back through the GameScripts name.
		var scripts = new GameObject("GameScripts");
		scripts.AddComponent<GameManager>().photonView = scripts.AddComponent<PhotonView>();
		// EventSystem.current, which Select and Selected use, comes from this object.
		new GameObject("EventSystem").AddComponent<EventSystem>();

		Ui("Create").AddComponent<Button>();
		Ui("Refresh").AddComponent<Button>();
		Ui("Join").AddComponent<Button>();
		GameObject table = Ui("Rooms");
		Table t = table.AddComponent<Table>();
		// Each room's uid is its index as text, so the tests read selected rows as "0", "1" and so
		// on. With zero rooms the table starts empty.
		for (int i = 0; i < rooms; i++)
		{
			Datum d = Datum.Body(i.ToString());
			d.elements.Add("Room " + i);
			t.data.Add(d);
		}
		// These are the table's exits. NavUp above the first row goes to Create, NavDown past the
		// last row goes to Refresh, and NavOK goes to Join, which an empty table does at once.
		// Rows are drawn yellow while the table has focus and blue once it loses focus.
		TableNavigate nav = table.AddComponent<TableNavigate>();
		nav.onUp = Find("Create");
		nav.onDown = Find("Refresh");
		nav.onOK = Find("Join");
		nav.changeSelectionColorOnUnFocus = true;
		nav.deFocusColor = Color.blue;
		nav.focusColor = Color.yellow;

		GameObject view = Ui("Items View");
		Rect(view, 100f);
		ScrollRect scroll = view.AddComponent<ScrollRect>();
		scroll.verticalScrollbar = Ui("Items Scrollbar", view).AddComponent<Scrollbar>();
		// Starts the scrollbar at 1, the top, so scrolling down to a lower item brings the
		// position below 1.
		scroll.verticalScrollbar.value = 1f;
		GameObject content = Ui("Content", view);
		scroll.content = Rect(content, 500f);
		// Ten 50-high buttons are stacked downward from the content's top. Item i is centred at
		// -25 - 50i, so item 2 spans -100 to -150.
		for (int i = 0; i < 10; i++) Rect(Ui("Item " + i, content), 50f, -25f - 50f * i).gameObject.AddComponent<Button>();
		// With 400 units of travel (500 of content less the 100 viewport), the test's 0.75 for
		// item 2 is a 100-unit scroll, which is the top edge of item 2's slot.
		view.AddComponent<ScrollToSelected>();

		// A lone scrollbar that the PrevPlayer action moves through ScrollViewWithGamePad.
		Ui("Player List Scrollbar").AddComponent<Scrollbar>().gameObject.AddComponent<ScrollViewWithGamePad>();
		// When the chat field loses the selection to nothing, the selection goes to Create.
		Ui("Chat Field").AddComponent<InputField>().gameObject.AddComponent<SelectOnDeselect>().selectMeOnDeselect = Find("Create");

		GameObject characters = Ui("Character Choices");
		Ui("TopCRow", characters);
		Ui("BottomCRow", characters);
		string[] names = { "Mason", "Alendra", "Ethan", "Quies", "Stan", "Kass" };
		// The first four characters get row 0 and the last two get row 1. Selecting or hovering
		// one hides the object for its own row (TopCRow for row 0, BottomCRow for row 1) and moves
		// the character to the last sibling slot.
		for (int i = 0; i < names.Length; i++) Ui(names[i], characters).AddComponent<Button>().gameObject.AddComponent<CharacterSelectionUI>().row = i < 4 ? 0 : 1;

		Ui("Choices Selection").AddComponent<Text>();
		// The tests expect id 16 to put the painkiller description into Choices Selection, and id
		// 50 to leave that text empty.
		Ui("Painkillers").AddComponent<Button>().gameObject.AddComponent<InventorySelectionChoiceUpdate>().id = 16;
		Ui("Unknown Entry").AddComponent<Button>().gameObject.AddComponent<InventorySelectionChoiceUpdate>().id = 50;

		GameObject board = Ui("Scoreboard");
		ListView list = board.AddComponent<ListView>();
		for (int i = 0; i < 3; i++) list.Items.Add(new ListViewItem());
		// CustomSelectable is reached by reflection, through its type name in the Game assembly.
		// Its public Owner field is then pointed at the list it navigates.
		var listSelectable = (Selectable)Ui("Scoreboard Items", board).AddComponent(Type.GetType("Endgame.CustomSelectable, Game"));
		listSelectable.GetType().GetField("Owner").SetValue(listSelectable, list);
		// The tests show that these explicit targets are used only when the list has no item
		// beyond the selected one in that direction. Up goes straight out when the list is empty.
		listSelectable.navigation = new Navigation { mode = Navigation.Mode.Explicit, selectOnUp = Find("Create").GetComponent<Button>(), selectOnDown = Find("Refresh").GetComponent<Button>() };
		Ui("Continue").AddComponent<CustomButton>();
	}

	[Fact]
	public void GamepadMovesThroughTheLobbysWidgetsAndEachHelperFollowsTheSelection()
	{
		// Three rooms, so row 2 is the last one and a third NavDown leaves the table.
		Host.BuildScene("GameSetup", () => Lobby(3));
		Host.Step();
		var rooms = Find("Rooms").GetComponent<Table>();
		// Selecting the table itself highlights its first row in the focus colour.
		Select("Rooms");
		Host.Step();
		Assert.Equal("0", rooms.selectedDatum.uid);
		Assert.Equal(Color.yellow, rooms.rowSelectColor);
		Press("NavDown");
		Press("NavDown");
		Assert.Equal("2", rooms.selectedDatum.uid);
		// Past the last row, the table hands the selection to its onDown target and repaints its
		// row in the unfocused colour.
		Press("NavDown");
		Assert.Equal(Find("Refresh"), Selected());
		Assert.False(Find("Rooms").GetComponent<TableNavigate>().hasFocus);
		Assert.Equal(Color.blue, rooms.rowSelectColor);

		// Selecting an item inside the scroll view makes ScrollToSelected move the view to it on
		// the next frame.
		Select("Item 2");
		Host.Step();
		Assert.Equal(0.75f, Find("Items View").GetComponent<ScrollRect>().normalizedPosition.y, 3);

		// Holding PrevPlayer for one second of play moves the player-list scrollbar to about 0.12.
		Host.SetAction("PrevPlayer", true);
		Host.StepSeconds(1f);
		Assert.Equal(0.12f, Find("Player List Scrollbar").GetComponent<Scrollbar>().value, 2);
		Host.SetAction("PrevPlayer", false);

		// Clearing the selection away from the chat field makes the selection go to Create after a
		// frame.
		Select("Chat Field");
		Select(null);
		Host.Step();
		Assert.Equal(Find("Create"), Selected());

		// Stan is in row 1, so BottomCRow goes away while TopCRow stays.
		Select("Stan");
		Assert.NotNull(Find("TopCRow"));
		Assert.Null(Find("BottomCRow"));
		Assert.Equal(Find("Character Choices").transform.childCount - 1, Find("Stan").transform.GetSiblingIndex());

		Select("Painkillers");
		Assert.Equal("Painkillers that can recover a small amount of health.", Find("Choices Selection").GetComponent<Text>().text);

		// With item 1 of 3 selected there are items both above and below, so the list keeps focus
		// and both directions return the list's own selectable. Once the last item is selected,
		// down leaves to Refresh.
		ListView board = Find("Scoreboard").GetComponent<ListView>();
		var items = Find("Scoreboard Items").GetComponent<Selectable>();
		board.Items[1].Selected = true;
		Select("Scoreboard Items");
		Assert.True(board.Focused);
		Assert.Same(items, items.FindSelectableOnUp());
		Assert.Same(items, items.FindSelectableOnDown());
		board.Items[1].Selected = false;
		board.Items[2].Selected = true;
		Assert.Equal(Find("Refresh"), items.FindSelectableOnDown().gameObject);

		// Switches to the single-player menu and adds 4000 to the XP stat before the Perks button
		// opens the perk screen. PK1 holds the first perk of list 0.
		Host.BuildScene("SinglePlayer", SinglePlayerScene.Build);
		Host.Step(2);
		UnityEngine.Object.FindObjectOfType<SteamStatsAndAchievements>().IncrementStat(Stat.XP_LYDIA, 4000);
		Find("Perks").GetComponent<Button>().onClick.Invoke();
		Host.Step();
		OB3DXPSystem xp = UnityEngine.Object.FindObjectOfType<OB3DXPSystem>();
		OB3DXPSystem.Perk first = xp.perk[xp.GetPerkList(0)[0]];
		// A perk button's description shows the perk name inside an orange colour tag, and its
		// required level.
		Select("PK1");
		Assert.Equal("<color=orange>" + first.name + "</color>", Find("XP PK Description Header").GetComponent<Text>().text);
		Assert.Contains("Required Level:</color> " + first.level, Find("XP PK Description Actual").GetComponent<Text>().text);
		// An empty equipped slot clears the header.
		Select("XP Equipped One");
		Assert.Equal("", Find("XP PK Description Header").GetComponent<Text>().text);
		// The click equips PK1. Selecting Two first makes One a fresh selection, because
		// SetSelectedGameObject ignores a request to select the current object. The header then
		// shows the plain name.
		Find("PK1").GetComponent<Button>().onClick.Invoke();
		Select("XP Equipped Two");
		Select("XP Equipped One");
		Assert.Equal(first.name, Find("XP PK Description Header").GetComponent<Text>().text);
	}

	[Fact]
	public void TheTableHandsFocusUpAndOnOKAndAnEmptyTableGoesStraightToOK()
	{
		// With no rooms, selecting the table moves on to its onOK target within a few frames, and
		// no exception is logged.
		Host.BuildScene("GameSetup", () => Lobby(0));
		Host.Step();
		Select("Rooms");
		Host.Step(6);
		Assert.Equal(Find("Join"), Selected());
		Assert.DoesNotContain(Host.Log, l => l.StartsWith("Exception"));

		Host.BuildScene("GameSetup", () => Lobby(3));
		Host.Step();
		Datum picked = null;
		var rooms = Find("Rooms").GetComponent<Table>();
		// The first callback records the datum the table reports when NavOK is pressed.
		rooms.Initialize(d => picked = d, null, false, null);
		Select("Rooms");
		Host.Step();
		// NavUp on the first row leaves the table to its onUp target.
		Press("NavUp");
		Assert.Equal(Find("Create"), Selected());
		Select("Rooms");
		Host.Step();
		// One step down to row 1, then NavOK picks that row and moves the selection to Join.
		Press("NavDown");
		Press("NavOK");
		Assert.Same(rooms.data[1], picked);
		Assert.Equal(Find("Join"), Selected());
	}

	[Fact]
	public void HoldingDownWaitsBeforeRepeatingThenRepeatsQuickly()
	{
		Host.BuildScene("GameSetup", () => Lobby(10));
		Host.Step();
		var rooms = Find("Rooms").GetComponent<Table>();
		Select("Rooms");
		Host.Step();
		// While NavDown is held, only one move has happened by 0.4 s (row 1). In the next 0.5 s,
		// repeats carry the selection four rows further, to row 5.
		Host.SetAction("NavDown", true);
		Host.StepSeconds(0.4f);
		Assert.Equal("1", rooms.selectedDatum.uid);
		Host.StepSeconds(0.5f);
		Assert.Equal("5", rooms.selectedDatum.uid);
	}

	[Fact]
	public void AHeldMouseButtonDropsTheSelectionAndAnItemUnderThePointerIsNotScrolledTo()
	{
		Host.BuildScene("GameSetup", () => Lobby(3));
		Host.Step();
		ScrollRect view = Find("Items View").GetComponent<ScrollRect>();
		// pointerOnMe marks Item 5 as under the pointer, so selecting it leaves the view at the
		// top (1).
		Find("Item 5").AddComponent<AmISelected>().pointerOnMe = true;
		Select("Item 5");
		Host.Step();
		Assert.Equal(1f, view.normalizedPosition.y);

		// Holding mouse button 0 clears both the EventSystem selection and GameManager.lastSelect,
		// and Item 2 is never scrolled to.
		Select("Item 2");
		Host.SetMouseButton(0, true);
		Host.Step();
		Assert.Null(Selected());
		Assert.Null(Find("GameScripts").GetComponent<GameManager>().lastSelect);
		Assert.Equal(1f, view.normalizedPosition.y);
	}

	[Fact]
	public void TheLowerCharacterRowAndAnUnknownShopEntryTakeTheirOwnBranches()
	{
		Host.BuildScene("GameSetup", () => Lobby(3));
		Host.Step();
		// Painkillers fills the text first, so the empty result after Unknown Entry shows that the
		// unknown id clears it.
		Select("Painkillers");
		Select("Unknown Entry");
		Assert.Equal("", Find("Choices Selection").GetComponent<Text>().text);

		// A hover with a null event is enough for Mason, a row 0 character, to hide TopCRow and
		// move to the end.
		Find("Mason").GetComponent<CharacterSelectionUI>().OnPointerEnter(null);
		Assert.Null(Find("TopCRow"));
		Assert.NotNull(Find("BottomCRow"));
		Assert.Equal(Find("Character Choices").transform.childCount - 1, Find("Mason").transform.GetSiblingIndex());
	}

	[Fact]
	public void AnEmptyListLetsNavigationOutAndTheCustomButtonReportsItsPress()
	{
		Host.BuildScene("GameSetup", () => Lobby(3));
		Host.Step();
		ListView board = Find("Scoreboard").GetComponent<ListView>();
		// With no items, the list's explicit navigation applies directly: up goes to Create, and
		// selecting elsewhere clears the list's Focused flag.
		board.Items.Clear();
		var items = Find("Scoreboard Items").GetComponent<Selectable>();
		Assert.Equal(Find("Create"), items.FindSelectableOnUp().gameObject);
		Select("Scoreboard Items");
		Select("Create");
		Assert.False(board.Focused);

		bool pressed = false;
		var button = Find("Continue").GetComponent<CustomButton>();
		// onPointerDown is given a fresh event before a listener is added. Calling OnPointerDown
		// then raises the event and selects the button.
		button.onPointerDown = new CustomButton.PointerDownEvent();
		button.onPointerDown.AddListener(() => pressed = true);
		button.OnPointerDown(new PointerEventData(EventSystem.current));
		Assert.True(pressed);
		Assert.Equal(Find("Continue"), Selected());
	}
}
