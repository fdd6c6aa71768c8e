/*
 * Drives the options menu. Awake finds each UI widget by name and hooks its change event to a
 * handler that only stores the new value in a field. It then loads any saved PlayerPrefs values
 * over the field defaults and pushes them into the widgets through RefreshView. Nothing takes
 * effect until one of three apply paths runs: ApplyVideo, ApplyAudio or ApplyPlayer. Each reads
 * the pending fields, pushes them to Unity or game objects and writes PlayerPrefs. Enable and
 * ExitButton show and hide the view, block and unblock player actions, and hand control back to
 * GameManager, which also holds the reference this class registers into it.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

public class OptionsController : MonoBehaviour {
	private GameManager gameManager;
	/// <summary>
	/// Both player references must be set before Enable or ApplyPlayer run, since those dereference
	/// them without a check.
	/// </summary>
	public Player curPlayerScript;
	public GamePlayer curPlayer;
	private GameObject optionsView;
    private AmbientRain ambientRain;
	private Button backToMain;
	private Button backToDefaults;
	private Button controls;
	private Button applyVideo;
	private Button applyAudio;
	private Button applyPlayer;
	private Slider brightnessSlider;
	private Slider voiceSlider;
	private GameObject volumeSliderObj;
	private Slider volumeSlider;
	private GameObject turnSliderObj;
	private Slider turnSlider;
	private GameObject vibrationToggleObj;
	private Toggle vibrationToggle;
	private GameObject resolutionDropdownObj;
	private Dropdown resolutionDropdown;
	private GameObject qualityDropdownObj;
	private Dropdown qualityDropdown;
	private GameObject controlsDropdownObj;
	private Dropdown controlsDropdown;
	private GameObject fullscreenToggleObj;
	private Toggle fullscreenToggle;
	private GameObject vsyncToggleObj;
	private Toggle vsyncToggle;
	private GameObject ambientAudioToggleObj;
	private Toggle ambientAudioToggle;

	/// <summary>
	/// Snapshot of Screen.resolutions taken by RefreshView; currentResolutionIndex indexes into it,
	/// so ApplyVideo relies on RefreshView having run first, which Awake ensures.
	/// </summary>
	private Resolution[] resolutions;

	private string[] qualitys;

	/// <summary>
	/// Indices into the resolution and quality lists built by the last RefreshView; the dropdown
	/// handlers overwrite them and ApplyVideo reads them.
	/// </summary>
	private int currentResolutionIndex = 0;
	private int currentQualityIndex = 0;
	private bool fullscreen;
	private bool vsync;
	private int currentControls = 0;

	/// <summary>
	/// Fallback values used when no saved preference exists; a saved PlayerPrefs entry read in
	/// Awake overrides each one.
	/// </summary>
	private float brightness = 0.15f;
	private float turnSensitivity = 0.5f;
	private bool vibration = true;
	private float voiceAudio = 1f;
	private float globalAudio = 0.5f;
	private bool ambientAudio = true;

	public bool inUse;

	private ReflectionProbe[] reflectionProbes;

	void Awake () {
		GameObject gameScripts = GameObject.Find("GameScripts");
		gameManager = gameScripts.GetComponent<GameManager> ();
		gameManager.optionsController = this;
		optionsView = GameObject.Find("OptionsView");
        ambientRain = FindObjectOfType<AmbientRain>();
		backToMain = GameObject.Find("Back to Main").GetComponent<Button>();
		backToMain.onClick.AddListener(ExitButton);
		backToDefaults = GameObject.Find("Back to Defaults").GetComponent<Button>();
		backToDefaults.onClick.AddListener(ResetToDefaults);
		applyVideo = GameObject.Find("ApplyVideoButton").GetComponent<Button>();
		applyVideo.onClick.AddListener(ApplyVideoDelegate);
		applyAudio = GameObject.Find("ApplyAudioButton").GetComponent<Button>();
		applyAudio.onClick.AddListener(ApplyAudioDelegate);
		applyPlayer = GameObject.Find("ApplyUserButton").GetComponent<Button>();
		applyPlayer.onClick.AddListener(ApplyPlayerDelegate);
		controls = GameObject.Find("Controls").GetComponent<Button>();
		controls.onClick.AddListener(EnableControlView);
		brightnessSlider = GameObject.Find ("BrightnessSlider").GetComponent<Slider> ();
		brightnessSlider.onValueChanged.AddListener (InitiateBrightnessChange);
		// The voice slider is optional; when it is absent voiceSlider stays null and every later
		// use of it is guarded.
		if (GameObject.Find ("VoiceSlider") != null) {
			voiceSlider = GameObject.Find ("VoiceSlider").GetComponent<Slider> ();
			voiceSlider.onValueChanged.AddListener (InitiateVoiceAudioChange);
		}
		volumeSliderObj = GameObject.Find ("VolumeSlider");
		volumeSlider = volumeSliderObj.GetComponent<Slider> ();
		volumeSlider.onValueChanged.AddListener (InitiateGlobalAudioChange);
		turnSliderObj = GameObject.Find ("TurnSlider");
		turnSlider = turnSliderObj.GetComponent<Slider> ();
		turnSlider.onValueChanged.AddListener (InitiateTurnSensitivityChange);
		vibrationToggleObj = GameObject.Find ("Vibration Toggle");
		vibrationToggle = vibrationToggleObj.GetComponent<Toggle> ();
		vibrationToggle.onValueChanged.AddListener (InitiateVibrationChange);
		controlsDropdownObj = GameObject.Find ("ControlsDropdown");
		controlsDropdown = controlsDropdownObj.GetComponent<Dropdown> ();
		controlsDropdown.onValueChanged.AddListener (InitiateDefaultControlsChange);
		resolutionDropdownObj = GameObject.Find ("ResolutionDropdown");
		// The resolution, quality, fullscreen and vsync widgets are optional, so each is guarded
		// here and wherever else it is used.
		if (resolutionDropdownObj != null) {
			resolutionDropdown = resolutionDropdownObj.GetComponent<Dropdown> ();
                resolutionDropdown.onValueChanged.AddListener(InitiateResolutionChange);
		}
        qualityDropdownObj = GameObject.Find ("QualityDropdown");
		if (qualityDropdownObj != null) {
			qualityDropdown = qualityDropdownObj.GetComponent<Dropdown> ();
			qualityDropdown.onValueChanged.AddListener (InitiateQualityChange);
		}
		fullscreenToggleObj = GameObject.Find ("FullscreenToggle");
		if (fullscreenToggleObj != null) {
			fullscreenToggle = fullscreenToggleObj.GetComponent<Toggle> ();
			fullscreenToggle.onValueChanged.AddListener (InitiateFullscreenChange);
		}
		vsyncToggleObj = GameObject.Find ("VSyncToggle");
		if (vsyncToggleObj != null) {
			vsyncToggle = vsyncToggleObj.GetComponent<Toggle> ();
			vsyncToggle.onValueChanged.AddListener (InitiateVSyncChange);
		}
        ambientAudioToggleObj = GameObject.Find ("AmbientAudioToggle");
        ambientAudioToggle = ambientAudioToggleObj.GetComponent<Toggle>();
        ambientAudioToggle.onValueChanged.AddListener(InitiateAmbientAudioChange);

        fullscreen = Screen.fullScreen;

		// A saved vsync choice is applied at once, before the menu is ever opened; without one,
		// the flag mirrors whatever the active quality level already set.
		if (PlayerPrefs.HasKey ("vsync.txt")) {
			vsync = PlayerPrefs.GetInt ("vsync.txt") == 1;

			if (vsync) {
				QualitySettings.vSyncCount = 1;
			} else {
				QualitySettings.vSyncCount = 0;
			}
		} else {
			if (QualitySettings.vSyncCount == 0) {
				vsync = false;
			} else {
				vsync = true;
			}
		}

		if (PlayerPrefs.HasKey ("brightness.txt")) {
			brightness = PlayerPrefs.GetFloat ("brightness.txt");
			Debug.Log ("Found saved brightness setting. Setting to: " + brightness);
		}
        if (PlayerPrefs.HasKey ("voiceAudio.txt"))
        {
            voiceAudio = PlayerPrefs.GetFloat("voiceAudio.txt");
            Debug.Log("Found saved voice audio setting. Setting to: " + voiceAudio);
        }

        if (PlayerPrefs.HasKey ("globalAudio.txt")) {
			globalAudio = PlayerPrefs.GetFloat ("globalAudio.txt");
			Debug.Log ("Found saved global audio setting. Setting to: " + globalAudio);
		}
        if(PlayerPrefs.HasKey("ambientAudio.txt"))
        {
            ambientAudio = PlayerPrefs.GetInt("ambientAudio.txt") == 1;

            Debug.Log("Found saved ambient audio setting. Setting to: " + ambientAudio);
        }
		if (PlayerPrefs.HasKey ("turnSensitivity.txt")) {
			turnSensitivity = PlayerPrefs.GetFloat ("turnSensitivity.txt");
			Debug.Log ("Found turn sensitivity setting. Setting to: " + turnSensitivity);
		}
		if (PlayerPrefs.HasKey ("vibration.txt")) {
			vibration = PlayerPrefs.GetInt ("vibration.txt") == 1;
			Debug.Log ("Found saved vibration setting. Setting to: " + vibration);
		}
		// Any saved value other than 1 maps to 0, so currentControls is always 0 or 1 after
		// loading.
		if (PlayerPrefs.HasKey ("defaultControls.txt")) {
			int modernOrClassic = PlayerPrefs.GetInt ("defaultControls.txt");

			if (modernOrClassic == 1) {
				currentControls = 1;
			} else {
				currentControls = 0;
			}
		}

		// Loading comes before RefreshView so the widgets open on saved values; setting a widget
		// value fires its listener, which writes the same value back into its field. The view is
		// hidden only after this, because GameObject.Find, used above, does not return inactive
		// objects.
		RefreshView ();
		optionsView.SetActive(false);
	}

    private void Start()
    {
        // Probes are collected once here; ApplyVideo re-renders them after a quality change.
        reflectionProbes = FindObjectsOfType<ReflectionProbe>();
    }

    void LateUpdate() {
        if (!inUse) { return; }
        // Escape or Cancel closes the menu like the back button, but only while the menu is in
        // use.
        if (gameManager.rwPlayer.GetButtonDown("Escape") || gameManager.rwPlayer.GetButtonDown("Cancel"))
	    {
            // While a dropdown list is open the press is left to close that list, so the menu
            // itself stays open.
            if (gameManager.AreDropdownsOpen())
                return;

            gameManager.PlayClickSound();

            //Gamepad support
            ExitButton();
	    }
	}

	/// <summary>
	/// Re-reads fullscreen from the screen before refreshing, so an unapplied toggle change from a
	/// previous visit is discarded. Selecting the back button gives gamepad navigation a starting
	/// point.
	/// </summary>
	public void Enable() {
		curPlayer.blockPlayerAction = true;
		inUse = true;
		optionsView.SetActive (true);
		fullscreen = Screen.fullScreen;
		RefreshView ();

		if (backToMain) {
			EventSystem.current.SetSelectedGameObject (backToMain.gameObject);
		}
	}
	/// <summary>
	/// Also reached from Escape in LateUpdate and before entering the controls view; it always
	/// resumes the game through GameManager.
	/// </summary>
	public void ExitButton() {
		// Player actions are unblocked only when the victory screen is not in use and the game has
		// not reached VICTORY, so closing options over the end screen leaves player actions
		// blocked.
		if (!gameManager.victoryController.inUse && gameManager.victoryController.state != VictoryController.EndState.VICTORY) {
			curPlayer.blockPlayerAction = false;
		}
		inUse = false;
		//reset the selection to something
		if (applyPlayer) {
			EventSystem.current.SetSelectedGameObject (applyPlayer.gameObject);
		}
		optionsView.SetActive (false);

		gameManager.ResumeGame ();
	}
	public void EnableControlView(){
		// Closes the options first, which also resumes the game, before GameManager switches to
		// the controls view.
		ExitButton ();

		gameManager.EnterControlsView ();
	}
	public void RefreshView() {
		// Rebuilds both dropdowns from the current screen and quality lists. When several entries
		// share the current width and height, such as the same size at different refresh rates,
		// the loop keeps the last one; when none match, currentResolutionIndex keeps its previous
		// value.
		resolutions = Screen.resolutions;

		if (resolutionDropdown != null) {
			resolutionDropdown.options.Clear ();
			resolutionDropdown.ClearOptions ();
		}

		List<Dropdown.OptionData> options = new List<Dropdown.OptionData> ();

		if (resolutions != null) {
			for (int i = 0; i < resolutions.Length; i++) {
				string option = resolutions [i].width + "x" + resolutions [i].height;
				options.Add (new Dropdown.OptionData(option));

				if (resolutions [i].width == Screen.width && resolutions [i].height == Screen.height) {
					Debug.Log ("Current res detected at (in refresh): " + resolutions [i].width + "x" + resolutions [i].height);

					currentResolutionIndex = i;
				}
			}
		}

		if (resolutionDropdown != null) {
			resolutionDropdown.AddOptions (options);

			resolutionDropdown.value = currentResolutionIndex;
			resolutionDropdown.RefreshShownValue ();
		}

		qualitys = QualitySettings.names;

		if (qualityDropdown != null) {
			qualityDropdown.options.Clear();
			qualityDropdown.ClearOptions ();
		}

		List<Dropdown.OptionData> qualityOptions = new List<Dropdown.OptionData> ();

		if (qualitys != null) {
			for (int i = 0; i < qualitys.Length; i++) {
				qualityOptions.Add (new Dropdown.OptionData(qualitys [i]));

				// The selected quality index follows the active level; for example, with six
				// levels and level 3 active, index 3 is shown.
				if (i == QualitySettings.GetQualityLevel ()) {
					currentQualityIndex = i;
				}
			}
		}

		if (qualityDropdown != null) {
			qualityDropdown.AddOptions (qualityOptions);

			qualityDropdown.value = currentQualityIndex;
			qualityDropdown.RefreshShownValue ();
		}
		if (fullscreenToggle != null) {
			fullscreenToggle.isOn = fullscreen;
		}
		if (vsyncToggle != null) {
			vsyncToggle.isOn = vsync;
		}
		brightnessSlider.value = brightness;
		if (voiceSlider != null) {
			voiceSlider.value = voiceAudio;
		}
		volumeSlider.value = globalAudio;
		ambientAudioToggle.isOn = ambientAudio;
		turnSlider.value = turnSensitivity;
		vibrationToggle.isOn = vibration;
		controlsDropdown.value = currentControls;
	}
	/// <summary>
	/// Writes defaults mostly through the widgets: setting a value fires its listener, which
	/// updates the matching field, and the Apply calls then persist them. The resolution choice is
	/// left unchanged, and quality moves to index 2 only when that dropdown exists.
	/// </summary>
	public void ResetToDefaults() {
		if (qualityDropdown != null) {
			qualityDropdown.value = 2;
		}
		if (fullscreenToggle != null) {
			fullscreenToggle.isOn = true;
		}
		if (vsyncToggle != null) {
			vsyncToggle.isOn = false;
		}
		brightness = 0.15f;
		brightnessSlider.value = 0.15f;
		turnSensitivity = 0.4f;
		turnSlider.value = 0.4f;
		vibration = true;
		vibrationToggle.isOn = true;
		currentControls = 0;
		controlsDropdown.value = 0;
		volumeSlider.value = 0.5f;
		if (voiceSlider != null) {
			voiceSlider.value = 1f;
		}
		ambientAudioToggle.isOn = true;

		// Audio and player settings are applied before video, since ApplyVideo may start the
		// screen-change coroutine, which refreshes the view a few frames later.
		ApplyAudio (false);
		ApplyPlayer (false);
		ApplyVideo ();

		Debug.Log ("Reset all settings to defaults.");
	}

	/// <summary>
	/// The Initiate handlers only record the pending value; nothing is applied until the matching
	/// Apply button runs.
	/// </summary>
	public void InitiateResolutionChange(int change) {
		Debug.Log ("Changed resolution to: " + change);
		currentResolutionIndex = change;
	}
	public void InitiateQualityChange(int change) {
		Debug.Log ("Changed quality to: " + change);
		currentQualityIndex = change;
	}
	public void InitiateFullscreenChange(bool change) {
		Debug.Log ("Changed fullscreen to: " + change);
		fullscreen = change;
	}
	public void InitiateVSyncChange(bool change) {
		Debug.Log ("Changed v-sync to: " + change);
		vsync = change;
	}
	public void InitiateBrightnessChange(float change) {
		Debug.Log ("Changed brightness to: " + change);
		brightness = change;
	}
	/// <summary>
	/// Button listeners take no arguments, so these wrappers pass write explicitly.
	/// </summary>
	public void ApplyVideoDelegate() {
		ApplyVideo (true);
	}
	public void ApplyAudioDelegate() {
		ApplyAudio (true);
	}
	public void ApplyPlayerDelegate() {
		ApplyPlayer (true);
	}

	public void ApplyVideo(bool write = true) {
		// Shows the loading icon for one second while the changes apply, when one exists in the
		// scene.
		if (FindObjectOfType<LoadingIcon> () != null) {
			FindObjectOfType<LoadingIcon> ().Enable (1f);
		}
		bool dopost = false;
		bool qualitychanged = false;

		int previousQuality = QualitySettings.GetQualityLevel();

		bool previousFullscreen = Screen.fullScreen;

		// A size or fullscreen change is deferred to a coroutine; dopost then makes the end of
		// this method skip RefreshView, which the coroutine runs itself once the change has
		// landed.
		if (Screen.width != resolutions [currentResolutionIndex].width || Screen.height != resolutions [currentResolutionIndex].height || previousFullscreen != fullscreen) { 
			StartCoroutine(WaitForScreenChange(resolutions [currentResolutionIndex].width, resolutions [currentResolutionIndex].height, Screen.fullScreen));
			dopost = true;
		}

		// Compares the pending index against the live quality level, not the saved one.
		if (previousQuality != currentQualityIndex) {
			Debug.Log ("Applying Quality Setting of " + currentQualityIndex);
			QualitySettings.SetQualityLevel (currentQualityIndex, true);
			qualitychanged = true;

			PlayerPrefs.SetInt ("quality.txt", currentQualityIndex);
			if (reflectionProbes != null) {
				for (int i = 0; i < reflectionProbes.Length; i++) {
					reflectionProbes [i].RenderProbe();
				}
			}
		}
		// Vsync is reapplied after any quality change as well, since each quality level carries
		// its own vSyncCount and SetQualityLevel may have overwritten the user's choice.
		if (QualitySettings.vSyncCount == 0 && vsync || QualitySettings.vSyncCount != 0 && vsync == false || qualitychanged) {
			Debug.Log ("Applying VSYnc Setting of " + vsync);
			if (vsync) {
				QualitySettings.vSyncCount = 1;
				PlayerPrefs.SetInt ("vsync.txt", 1);
			} else {
				QualitySettings.vSyncCount = 0;
				PlayerPrefs.SetInt ("vsync.txt", 0);
			}
		}
		PlayerPrefs.SetFloat ("brightness.txt", brightness);
		// In the scene named Sunken, ambient light is scaled down by 10000; for example, the
		// default brightness 0.15 becomes 0.000015 per channel. In other scenes the slider value
		// is used as is.
		float dividingFactor = 1;
		if (SceneManager.GetActiveScene ().name == "Sunken") {
			dividingFactor = 10000;
		}
		RenderSettings.ambientLight = new Color (brightness / dividingFactor, brightness / dividingFactor, brightness / dividingFactor);
		if (gameManager.wm != null) {
			// Maps brightness linearly onto obIntensity: 0.15 gives (0.03+0.15)/0.15*1.4 = 1.68,
			// and 0 still gives 0.28.
			gameManager.wm.obIntensity = (0.03f + brightness) / 0.15f * 1.4f;
		}
		if (!dopost) {
			RefreshView ();
		}
		Debug.Log ("Attempting to save game to HDD");
        Debug.Log("After attempt to save game. But its ASYNC so nothing should have happened yet.");
		Debug.Log ("Video Options Saved.");
	}

	public void InitiateVoiceAudioChange(float change) {
		Debug.Log ("Changed voice audio to: " + change);
		voiceAudio = change;
	}
	public void InitiateGlobalAudioChange(float change) {
		Debug.Log ("Changed global audio to: " + change);
		globalAudio = change;
	}

    public void InitiateAmbientAudioChange(bool change)
    {
        Debug.Log("Changed ambient audio to: " + change);
        ambientAudio = change;

    }

    public void ApplyAudio(bool write = true) {
		if (FindObjectOfType<LoadingIcon> () != null) {
			FindObjectOfType<LoadingIcon> ().Enable (1f);
		}
        // The listener volume is one third of the slider value, so the default 0.5 yields about
        // 0.167.
        AudioListener.volume = globalAudio / 3f;

        if (ambientAudio)
        {
            PlayerPrefs.SetInt("ambientAudio.txt", 1);
        } else
        {
            PlayerPrefs.SetInt("ambientAudio.txt", 0);
        }

        if (ambientAudio == false)
        {
            ambientRain.StopPlaying();

            if (gameManager.monsterMusic != null)
            {
                gameManager.monsterMusic.StopRising();
            }
        } else
        {
            ambientRain.StartPlaying();
        }
        if (gameManager.wm != null)
        {
            // The preference was just written from ambientAudio above, so this branch follows that
            // flag. Every audio source under the parent of wm, inactive ones included, is unmuted
            // when ambient audio is on and muted when it is off.
            if (!PlayerPrefs.HasKey("ambientAudio.txt") || (PlayerPrefs.HasKey("ambientAudio.txt") && PlayerPrefs.GetInt("ambientAudio.txt") == 1))
            {
                AudioSource[] sources = gameManager.wm.transform.parent.GetComponentsInChildren<AudioSource>(true);
                if (sources != null)
                {
                    for (int i = 0; i < sources.Length; i++)
                    {
                        if (sources[i] != null)
                        {
                            sources[i].mute = false;
                        }
                    }
                }
            } else
            {
                AudioSource[] sources = gameManager.wm.transform.parent.GetComponentsInChildren<AudioSource>(true);
                if (sources != null)
                {
                    for (int i = 0; i < sources.Length; i++)
                    {
                        if (sources[i] != null)
                        {
                            sources[i].mute = true;
                        }
                    }
                }
            }
        }
        PlayerPrefs.SetFloat ("voiceAudio.txt", voiceAudio);
        // Voice volume is pushed to the speakers present only while online in a room; offline it
        // is only saved.
        if (PhotonNetwork.offlineMode == false && PhotonNetwork.inRoom)
        {
            PhotonVoiceSpeaker[] speakers = FindObjectsOfType<PhotonVoiceSpeaker>();
            if (speakers != null && speakers.Length > 0)
            {
                foreach (PhotonVoiceSpeaker speaker in speakers)
                {
                    speaker.GetComponent<AudioSource>().volume = voiceAudio;
                }
            }
        }
            PlayerPrefs.SetFloat ("globalAudio.txt", globalAudio);
        Debug.Log("Attempting to save game to HDD");
        Debug.Log("After attempt to save game. But its ASYNC so nothing should have happened yet.");
        Debug.Log ("Audio Options Saved.");
	}

	public void InitiateTurnSensitivityChange(float change) {
		Debug.Log ("Changed turn sensitivity to: " + change);
		turnSensitivity = change;
	}
	public void InitiateVibrationChange(bool change) {
		Debug.Log ("Changed vibration to: " + change);
		vibration = change;
	}
	public void InitiateDefaultControlsChange(int change) {
		Debug.Log ("Changed default controls setting to: " + change);
		currentControls = change;
	}

	/// <summary>
	/// Turn sensitivity reaches the player script immediately; vibration and the controls scheme
	/// are only saved.
	/// </summary>
	public void ApplyPlayer(bool write = true) {
		if (FindObjectOfType<LoadingIcon> () != null) {
			FindObjectOfType<LoadingIcon> ().Enable (1f);
		}

		PlayerPrefs.SetFloat ("turnSensitivity.txt", turnSensitivity);
		curPlayerScript.turnSensitivity = turnSensitivity;
		if (vibration) {
			PlayerPrefs.SetInt ("vibration.txt", 1);
		} else {
			PlayerPrefs.SetInt ("vibration.txt", 0);
		}
		// The stored value is chosen from the option's label text, not its index, so a label
		// matching neither string writes nothing and the previous saved choice remains.
		if (controlsDropdown.options[currentControls].text == "Modern Tank (Normal)") {
			PlayerPrefs.SetInt ("defaultControls.txt", 0);
		} else if (controlsDropdown.options[currentControls].text == "Classic Tank (Pro)") {
			PlayerPrefs.SetInt ("defaultControls.txt", 1);
		}
		Debug.Log ("Attempting to save game to HDD");
		Debug.Log("After attempt to save game. But its ASYNC so nothing should have happened yet.");
		Debug.Log ("Player Options Saved.");
	}

	/// <summary>
	/// The fullscreen parameter only appears in the log line; the mode actually applied comes from
	/// the field this.fullscreen.
	/// </summary>
	private IEnumerator WaitForScreenChange(int width, int height, bool fullscreen){
		Debug.Log ("Applying Resolution/FS Setting of " + width + "x" + height + " " + fullscreen);

		// Two end-of-frame waits separate each step. This gives the window time to switch mode
		// before the resolution is set, and to settle before the view and canvas scalers read the
		// new size.
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();

		Screen.fullScreen = this.fullscreen;
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		// Passes the fullscreen state read back from Screen, so the mode set two steps earlier is
		// kept.
		Screen.SetResolution(width, height, Screen.fullScreen);
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();

		RefreshView ();

		if (gameManager.scaleCanvas != null) {
			gameManager.scaleCanvas.HandleCanvasScalers ();
		}
	}
}
