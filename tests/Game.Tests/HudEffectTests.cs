/*
 * Checks the timing and colour behaviour of HUD texts and visual-effect components in a started
 * Outbreak level. Hud is passed to Level.Start as the level's content, so its objects exist
 * alongside the canvas that Level.Build creates. Tests step Host by seconds, then read colours,
 * alphas, scales and whether objects still exist at set moments. Effect prefabs are registered by
 * name and spawned through GameManager's InstantiatePrefabLocal RPC. The colour transitions react
 * to custom properties set on the local Photon player.
 */
using System.Linq;
using ExitGames.Client.Photon;
using HighlightingSystem;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class HudEffectTests : WorldTest
{
	/// <summary>
	/// Five colours indexed by vital state. The tests expect index 4 at full health, index 2 at two
	/// fifths of max health, and index 0 when Poison is set.
	/// </summary>
	static readonly Color[] VitalSigns = { new Color32(255, 32, 240, 190), new Color32(255, 0, 0, 190), new Color32(255, 162, 0, 190), new Color32(255, 255, 0, 190), new Color32(0, 255, 0, 190) };

	static GameObject Find(string name) { return GameObject.Find(name); }
	/// <summary>
	/// Searches Host's scene objects by exact name and throws if none matches, since First has no
	/// default. It is used for the inactive Hidden Scaler, which GameObject.Find would skip.
	/// </summary>
	static T Get<T>(string name) { return Host.SceneObjects().First(g => g.name == name).GetComponent<T>(); }

	/// <summary>
	/// Creates a named object carrying one component, placed under a parent at the parent's local
	/// origin when one is given.
	/// </summary>
	static T Obj<T>(string name, GameObject parent = null) where T : Component
	{
		var go = new GameObject(name);
		if (parent != null) go.transform.SetParent(parent.transform, false);
		return go.AddComponent<T>();
	}

	/// <summary>
	/// Compares red, green and blue to two decimals and ignores alpha, because the table colours
	/// carry their own alpha.
	/// </summary>
	static void AssertRgb(Color expected, Color actual)
	{
		Assert.Equal(expected.r, actual.r, 2);
		Assert.Equal(expected.g, actual.g, 2);
		Assert.Equal(expected.b, actual.b, 2);
	}

	/// <summary>
	/// Builds a prefab, lets the caller add components, then registers it under the same path, so a
	/// spawn by that name finds it.
	/// </summary>
	static void Prefab(string path, System.Action<GameObject> parts)
	{
		GameObject go = Host.NewPrefab(path);
		parts(go);
		Host.RegisterPrefab(path, go);
	}

	// The level's HUD and effect objects: canvas scalers and their camera, the loading icon, a flickering lamp, a
	// reflection probe, highlighted pickups, an outlined sprite, name labels on the characters, and the blood effects
	// the game spawns by name.
	static void Hud()
	{
		new GameObject("Main Camera").AddComponent<Camera>();
		Obj<CanvasScaler>("HUD Scaler").gameObject.AddComponent<ScaleCanvas>();
		// Tagged Map. The test expects 800 by 600 for it, where the untagged HUD scaler gets 1600
		// by 900.
		Obj<CanvasScaler>("Map Scaler").tag = "Map";
		// Sits under an object named ControlMapper and is also expected at 800 by 600.
		Obj<CanvasScaler>("Mapper Scaler", new GameObject("ControlMapper"));
		// Inactive, yet the test expects it to be rewritten just like the HUD scaler.
		Obj<CanvasScaler>("Hidden Scaler").gameObject.SetActive(false);
		Obj<Image>("Loading Icon").gameObject.AddComponent<LoadingIcon>();

		// The flicker drives this Lamp's own light, and the test expects the intensity to stay
		// within 0 to 2.
		Obj<Light>("Lamp").gameObject.AddComponent<FlickeringLight>().light = Get<Light>("Lamp");
		Obj<ReflectionProbe>("Probe").gameObject.AddComponent<OB3DUpdateReflectionProbe>();
		GameObject pickups = new GameObject("Pickups");
		Obj<Highlighter>("Key", pickups);
		// Added to the parent. The test expects the Highlighter on its child Key to be flashing,
		// without see-through, with magenta as its top flashing colour.
		pickups.AddComponent<OB3DActivateHighlighter>();
		_2dxFX_AL_Outline outline = Obj<SpriteRenderer>("Outlined").gameObject.AddComponent<_2dxFX_AL_Outline>();
		outline._Alpha = 0.25f;
		outline._OutLineSpread = 0.01f;
		foreach (string character in new[] { "Alendra3D", "Mason3D", "Quies3D", "Ethan3D", "Stan3D", "Kass3D" })
		{
			// Each character prefab from Resources gets a Name Label child with a MeshRenderer and
			// an SLE whose updateTextToPlayerName is set. The prefab is re-registered, so spawns
			// use the labelled version.
			var prefab = (GameObject)Resources.Load(character);
			Obj<TextMesh>("Name Label", prefab).gameObject.AddComponent<MeshRenderer>();
			prefab.transform.Find("Name Label").gameObject.AddComponent<SLE>().updateTextToPlayerName = true;
			Host.RegisterPrefab(character, prefab);
		}

		// Both effects are spawned by name in the main test, where each is expected to fade and
		// then be removed.
		Prefab("BloodStrike", go =>
		{
			go.AddComponent<SpriteRenderer>();
			go.AddComponent<_2dxFX_Blood>()._Alpha = 1f;
			go.AddComponent<BloodFXSpriteAnimate>();
		});
		Prefab("Blood Pool", go =>
		{
			go.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Standard"));
			go.AddComponent<OB3DBloodPoolGrow>().render = go.GetComponent<MeshRenderer>();
		});
	}

	[Fact]
	public void TheHudAndEffectsFadePulseScaleAndColourAsTheirFieldsSay()
	{
		// A 2560 by 1080 screen. Under it, the HUD and hidden scalers are expected at 1600 by 900
		// and the map ones at 800 by 600.
		Screen.SetResolution(2560, 1080, true);
		GameManager game = Level.Start("Outbreak", 0, 0, Hud);
		// The middle alert is fully opaque by 1.2 s, and both disabled and transparent by 8.2 s.
		Text alert = Get<Text>("PlayerMiddleAlertText");
		Host.StepSeconds(1.2f);
		Assert.True(alert.color.a >= 1f);
		Host.StepSeconds(7f);
		Assert.False(alert.enabled);
		Assert.True(alert.color.a <= 0f);

		// Earned XP appears as "+10 XP!" at 0.75 alpha and fades to near zero within 3.3 s.
		game.EarnedXP(10);
		Host.Step();
		Text toxic = Get<Text>("PlayerToxicText");
		Assert.Equal("+10 XP!", toxic.text);
		Assert.Equal(0.75f, toxic.color.a, 2);
		Host.StepSeconds(3.3f);
		Assert.True(toxic.color.a <= 0.01f);

		// Enabled for 3 s, the icon is opaque at 1 s and half transparent at 1.5 s, to one
		// decimal.
		Get<LoadingIcon>("Loading Icon").Enable(3f);
		Host.StepSeconds(1f);
		Assert.Equal(1f, Get<Image>("Loading Icon").color.a, 1);
		Host.StepSeconds(0.5f);
		Assert.Equal(0.5f, Get<Image>("Loading Icon").color.a, 1);

		Assert.Equal(new Vector2(1600f, 900f), Get<CanvasScaler>("HUD Scaler").referenceResolution);
		Assert.Equal(new Vector2(1600f, 900f), Get<CanvasScaler>("Hidden Scaler").referenceResolution);
		Assert.Equal(new Vector2(800f, 600f), Get<CanvasScaler>("Map Scaler").referenceResolution);
		Assert.Equal(new Vector2(800f, 600f), Get<CanvasScaler>("Mapper Scaler").referenceResolution);

		// The label sits 0.3 above the player and renders on the Foreground sorting layer.
		GameObject label = Level.Player.transform.Find("Name Label").gameObject;
		Assert.Equal(Level.Player.transform.position + new Vector3(0f, 0.3f, 0f), label.transform.position);
		Assert.Equal("Foreground", label.GetComponent<MeshRenderer>().sortingLayerName);
		// Once a frame has run, a bot with 40 of 100 health gets an orange Caution tag after its
		// name.
		Player bot = ((GameObject)Object.Instantiate(Resources.Load("Mason3D"))).GetComponent<Player>();
		bot.isBot = true;
		bot.player.character = 3;
		bot.player.maxHealth = 100;
		bot.player.health = 40;
		Host.Step();
		Assert.Equal("哈里 <color=orange>Caution</color>", bot.transform.Find("Name Label").GetComponent<TextMesh>().text);

		// Colours and splats are added during play, as the cosmetic RPCs and hits add them; the local player's ID is 1.
		LightTransition vital = Obj<Light>("Vital Light").gameObject.AddComponent<LightTransition>();
		vital.LerpTab = VitalSigns;
		vital.type = 1;
		vital.photonOwner = 1;
		Obj<LineRenderer>("Aim Line").gameObject.AddComponent<LineTransition>().LerpTab = new[] { Color.red, Color.blue };
		SpriteTransition hunter = Obj<SpriteRenderer>("Aim Dot").gameObject.AddComponent<SpriteTransition>();
		hunter.LerpTab = new[] { Color.yellow, Color.white };
		hunter.type = 3;
		hunter.photonOwner = 1;
		SpriteExpander splat = Obj<SpriteRenderer>("Splat").gameObject.AddComponent<SpriteExpander>();
		splat.newScale = new Vector3(3f, 3f, 1f);
		splat.timeTilFadeout = 1f;
		splat.fadeSpeed = 1f;
		Host.Step();
		// After one frame at full health, the light shows index 4 and the hunter dot shows its
		// second colour.
		AssertRgb(VitalSigns[4], Get<Light>("Vital Light").color);
		AssertRgb(Color.white, Get<SpriteRenderer>("Aim Dot").color);
		// Health becomes two fifths of max health in integer arithmetic, e.g. 100 * 2 / 5 = 40,
		// and "lt" is set. By 1.98 s the aim line reads (1, 0.4, 0.4) at 0.8 alpha and the splat
		// is wider than 1.5. By 4.98 s the light shows index 2, the dot its first colour, the line
		// an even mix of red and blue, and the splat is gone.
		PhotonNetwork.player.SetCustomProperties(new Hashtable { { "Health", game.curPlayer.player.maxHealth * 2 / 5 }, { "lt", 1 } });
		Host.StepSeconds(1.98f);
		AssertRgb(new Color(1f, 0.4f, 0.4f), Get<LineRenderer>("Aim Line").startColor);
		Assert.Equal(0.8f, Get<LineRenderer>("Aim Line").startColor.a);
		Assert.True(splat.transform.localScale.x > 1.5f);
		Host.StepSeconds(3f);
		AssertRgb(VitalSigns[2], Get<Light>("Vital Light").color);
		AssertRgb(Color.yellow, Get<SpriteRenderer>("Aim Dot").color);
		AssertRgb(new Color(0.5f, 0f, 0.5f), Get<LineRenderer>("Aim Line").startColor);
		Assert.Null(Find("Splat"));

		Assert.InRange(Get<Light>("Lamp").intensity, 0f, 2f);
		Assert.Equal(2, Get<ReflectionProbe>("Probe").renderCount); // the level's setup, then the updater
		Highlighter key = Get<Highlighter>("Key");
		Assert.True(key.flashing && !key.seeThrough);
		Assert.Equal(Color.magenta, key.flashingColorMax);
		Material outlined = Get<SpriteRenderer>("Outlined").sharedMaterial;
		Assert.Equal("2DxFX/AL/Outline", outlined.shader.name);
		Assert.Equal(0.75f, outlined.GetFloat("_Alpha"));
		Assert.Equal(0.01f, outlined.GetFloat("_OutLineSpread"));

		// Both effects are spawned by their registered names, and their clones carry the (Clone)
		// suffix. At 1 s the strike's TurnToBlood is 0.2 and its _Alpha 0.6, and by 2.1 s it is
		// destroyed. The pool has full alpha at 14.7 s, is half faded at 16.5 s and is gone by
		// 18.2 s.
		game.photonView.RPC("InstantiatePrefabLocal", PhotonTargets.All, "BloodStrike", Vector3.zero, Quaternion.identity);
		game.photonView.RPC("InstantiatePrefabLocal", PhotonTargets.All, "Blood Pool", Vector3.zero, Quaternion.identity);
		Host.StepSeconds(1f);
		_2dxFX_Blood blood = Get<_2dxFX_Blood>("BloodStrike(Clone)");
		Assert.Equal(0.2f, blood.TurnToBlood, 1);
		Assert.Equal(0.6f, blood._Alpha, 1);
		Host.StepSeconds(1.1f);
		Assert.Null(Find("BloodStrike(Clone)"));
		Assert.InRange(Get<Transform>("Blood Pool(Clone)").localScale.x, 0.11f, 0.12f);
		Host.StepSeconds(12.6f);
		Assert.Equal(1f, Get<MeshRenderer>("Blood Pool(Clone)").material.color.a);
		Host.StepSeconds(1.8f);
		Assert.Equal(0.5f, Get<MeshRenderer>("Blood Pool(Clone)").material.color.a, 1);
		Host.StepSeconds(1.7f);
		Assert.Null(Find("Blood Pool(Clone)"));
	}

	[Fact]
	public void ANewMessageDuringTheHoldTakesOverTheTextButNotTheTime()
	{
		Level.Start("Outbreak", 0, 0);
		UITextFader banner = Get<UITextFader>("PlayerLocationEnterText");
		// The second message at 2 s replaces the text at once, and the test expects the banner to
		// be off 5.2 s after the first call.
		banner.FadeIn("Warehouse", 3f);
		Host.StepSeconds(2f);
		banner.FadeIn("Yard", 3f);
		Assert.Equal("Yard", banner.text.text);
		Host.StepSeconds(3.2f);
		Assert.False(banner.text.enabled);
	}

	[Fact]
	public void PoisonOutranksHealthDangerCloseHasItsColourAndOneColourIsFixed()
	{
		Level.Start("Outbreak", 0, 0);
		LightTransition light = Obj<Light>("Vital Light").gameObject.AddComponent<LightTransition>();
		light.LerpTab = VitalSigns;
		light.type = 1;
		light.photonOwner = 1;
		SpriteTransition danger = Obj<SpriteRenderer>("Aim Dot").gameObject.AddComponent<SpriteTransition>();
		danger.LerpTab = new[] { Color.red, Color.white };
		danger.type = 2;
		danger.photonOwner = 1;
		Obj<LineRenderer>("Aim Line").gameObject.AddComponent<LineTransition>().LerpTab = new Color[] { new Color32(255, 0, 0, 100) };
		// Poison, Health 1 and "dc" are all set. The light takes index 0 over the health colour,
		// and the type-2 dot shows its first colour. A one-entry table gives the line a fixed
		// colour, compared here with Color.red including its alpha.
		PhotonNetwork.player.SetCustomProperties(new Hashtable { { "Poison", 1 }, { "Health", 1 }, { "dc", 1 } });
		Host.StepSeconds(4f);
		AssertRgb(VitalSigns[0], Get<Light>("Vital Light").color);
		AssertRgb(Color.red, Get<SpriteRenderer>("Aim Dot").color);
		Assert.Equal(Color.red, Get<LineRenderer>("Aim Line").startColor);
	}

	[Fact]
	public void ScalersAreRewrittenOnlyWhenTheAspectChanges()
	{
		Level.Start("Outbreak", 0, 0, Hud);
		CanvasScaler hud = Get<CanvasScaler>("HUD Scaler");
		// At the host's starting resolution, the HUD scaler gets 1280 by 720.
		Assert.Equal(new Vector2(1280f, 720f), hud.referenceResolution);
		// A hand-set value survives HandleCanvasScalers while the aspect stays the same. It is
		// rewritten to 3840 by 2160 once the screen becomes 3840 by 1000.
		hud.referenceResolution = new Vector2(1f, 1f);
		Level.Game.scaleCanvas.HandleCanvasScalers();
		Assert.Equal(new Vector2(1f, 1f), hud.referenceResolution);
		Screen.SetResolution(3840, 1000, true);
		Level.Game.scaleCanvas.HandleCanvasScalers();
		Assert.Equal(new Vector2(3840f, 2160f), hud.referenceResolution);
	}

	[Fact]
	public void AForcedMaterialTakesTheEffectShaderAndDisablingGivesTheSpriteItsDefault()
	{
		Level.Start("Outbreak", 0, 0, Hud);
		_2dxFX_AL_Outline outline = Get<_2dxFX_AL_Outline>("Outlined");
		SpriteRenderer sprite = Get<SpriteRenderer>("Outlined");
		var forced = new Material(Shader.Find("Sprites/Default"));
		// A forced material goes onto the renderer and gets the effect's shader, but its
		// _OutLineSpread is expected at 0 rather than the field's 0.02. Clearing it gives the
		// renderer a new material carrying 0.02. Disabling the effect returns the sprite to
		// Sprites/Default.
		outline.ForceMaterial = forced;
		outline._OutLineSpread = 0.02f;
		Host.Step();
		Assert.Same(forced, sprite.sharedMaterial);
		Assert.Equal("2DxFX/AL/Outline", forced.shader.name);
		Assert.Equal(0f, forced.GetFloat("_OutLineSpread"));
		outline.ForceMaterial = null;
		Host.Step();
		Assert.NotSame(forced, sprite.sharedMaterial);
		Assert.Equal("2DxFX/AL/Outline", sprite.sharedMaterial.shader.name);
		Assert.Equal(0.02f, sprite.sharedMaterial.GetFloat("_OutLineSpread"));
		outline.enabled = false;
		Assert.Equal("Sprites/Default", sprite.sharedMaterial.shader.name);

		// On a UI Image, the effect sets Image.material, with its shader and the _Hole field.
		_2dxFX_AL_BlackHole hole = Obj<Image>("Portal").gameObject.AddComponent<_2dxFX_AL_BlackHole>();
		hole._Hole = 0.3f;
		Host.Step();
		Assert.Equal("2DxFX/AL/BlackHole", Get<Image>("Portal").material.shader.name);
		Assert.Equal(0.3f, Get<Image>("Portal").material.GetFloat("_Hole"));
	}

	[Fact]
	public void OnlineTheLocalPlayersOwnNameLabelIsHidden()
	{
		// Online, the local player's own label is inactive, while the offline test sees it placed
		// and renderable.
		Level.StartOnline(0, Hud);
		Assert.False(Level.Player.transform.Find("Name Label").gameObject.activeSelf);
	}
}
