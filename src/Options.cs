/*
 * Drives an options menu. Start finds its sliders, toggles and dropdowns by object name, loads
 * saved values from PlayerPrefs into fields, and pushes them onto the controls through
 * RefreshView. The Initiate methods only store a pending value in a field. ApplyVideo, ApplyAudio
 * and ApplyPlayer then commit those fields to Unity settings and PlayerPrefs. Screen changes run
 * in the WaitForScreenChange coroutine, which refreshes the view itself when done. A second panel
 * lets the player pick a control scheme, and Escape or Cancel closes that panel or returns to the
 * main menu.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class Options : MonoBehaviour
{
	/// <summary>
	/// Looked up in Start from the GameScripts object; Update, ApplyPlayer and WaitForScreenChange
	/// all call through it, so they throw if it was not found.
	/// </summary>
	GameManager gameManager;

	public GameObject loadScreen;
	public GameObject loadTextObj;
	public Text loadText;

	//Sliders
	private Slider brightnessSlider;
	private Slider voiceSlider;
	private Slider volumeSlider;
	private Slider turnSlider;
	
	//other
	private float brightness = .15f;
	private float turnSensitivity = .5f;
	private bool vibration = true; 


	//Video Settings and related data
	private Dropdown resolutionDropdown;
	private Dropdown qualityDropdown;
	private Dropdown characterDropdown;
	private Dropdown regionDropdown;
	private Toggle fullscreenToggle;
	private Toggle vsyncToggle;
	/// <summary>
	/// Filled from Screen.resolutions in RefreshView, and currentResolutionIndex indexes into it,
	/// so ApplyVideo needs RefreshView to have run first.
	/// </summary>
	private Resolution[] resolutions;
	private string[] qualitys;
	/// <summary>
	/// Pending choices set by the Initiate methods and by RefreshView; ApplyVideo compares them
	/// with the live screen size and quality level before applying anything.
	/// </summary>
	private int currentResolutionIndex;
	private int currentQualityIndex;
	private bool fullscreen;
	private bool vsync;
    private int defaultCharacter;
    /// <summary>
    /// 1 selects the Classic Tank scheme, and 0 (and, in ControllerChoiceActive, any other value)
    /// selects Modern.
    /// </summary>
    private int defaultControls;
    private int defaultRegion;

    // Audio Settings and related data
    private Toggle ambientAudioToggle;
	private Toggle vibrationToggle;
	/// <summary>
	/// ApplyAudio divides this by three before handing it to AudioListener.volume, so the slider
	/// value is not the final volume.
	/// </summary>
	private float globalAudio = .5f;
	private float voiceAudio = 1;
	private bool ambientAudio = true;

	//controls
	GameObject controlsChoices;
	GameObject modernTank;
	GameObject classicTank;
	GameObject action;
	GameObject mouseLook;
	GameObject mouseLookAction;
	GameObject mouseActionHybrid;
    //the controls button so we can return to it
    GameObject controlsOpen;

    // Use this for initialization
    void Start ()
    {
		gameManager = GameObject.Find("GameScripts").GetComponent<GameManager>();

		// GameObject.Find only returns active objects, so the load screen and its text are found
		// while still active and are hidden right after.
		loadScreen = GameObject.Find("Load Screen");
		loadTextObj = GameObject.Find("Load Text");
		loadText = GameObject.Find("Load Text").GetComponent<Text>();
	
		loadScreen.SetActive(false);
		loadTextObj.SetActive(false);

		// Controls fetched without a null check are required, and a missing one throws here. Those
		// behind a null check are optional, and every later use checks them again.
		brightnessSlider = GameObject.Find("BrightnessSlider").GetComponent<Slider>();
		if (GameObject.Find("VoiceSlider") != null)
        {
			voiceSlider = GameObject.Find("VoiceSlider").GetComponent<Slider>();
		}
		volumeSlider = GameObject.Find("VolumeSlider").GetComponent<Slider>();
		turnSlider = GameObject.Find("TurnSlider").GetComponent<Slider>();
		vibrationToggle = GameObject.Find("Vibration Toggle").GetComponent<Toggle>();
		
		// Stays null when the panel is absent or inactive at start; ControllerChoiceActive and
		// Update then treat the menu as having no controls panel.
		controlsChoices = GameObject.Find("Controller Choices");
		modernTank = GameObject.Find("Modern Tank");
		classicTank = GameObject.Find("Classic Tank");
		action = GameObject.Find("Action");
		mouseLook = GameObject.Find("Mouse Look");
		mouseLookAction = GameObject.Find("Mouse Look Action");
		mouseActionHybrid = GameObject.Find("Mouse Action Hybrid");
        controlsOpen = GameObject.Find("Controls Open");

		if (controlsChoices != null)
		{
			// The controls panel is found first and hidden afterwards for the same reason; if it
			// started hidden, controlsChoices would stay null and the panel could not be opened.
			controlsChoices.SetActive(false);
		}

		GameObject resolutionDropdownObj = GameObject.Find("ResolutionDropdown");
		if (resolutionDropdownObj != null)
        {
			resolutionDropdown = resolutionDropdownObj.GetComponent<Dropdown>();
		}

		GameObject qualityDropdownObj = GameObject.Find("QualityDropdown");
		if (qualityDropdownObj != null)
        {
			qualityDropdown = qualityDropdownObj.GetComponent<Dropdown>();
		}
		
		characterDropdown = GameObject.Find("CharacterDropdown").GetComponent<Dropdown>();
		
		GameObject fullscreenToggleObj = GameObject.Find("FullscreenToggle");
		if (fullscreenToggleObj != null)
        {
			fullscreenToggle = fullscreenToggleObj.GetComponent<Toggle>();
		}
		
		GameObject vsyncToggleObj = GameObject.Find("VSyncToggle");
		if (vsyncToggleObj != null)
        {
			vsyncToggle = vsyncToggleObj.GetComponent<Toggle>();
		}

		ambientAudioToggle = GameObject.Find("AmbientAudioToggle").GetComponent<Toggle>();

		if (GameObject.Find("RegionDropdown") != null)
        {
			regionDropdown = GameObject.Find("RegionDropdown").GetComponent<Dropdown>();
        }

		//finally,start loading saved values
		fullscreen = Screen.fullScreen;
		if(PlayerPrefs.HasKey("vsync.txt"))
		{
			vsync = PlayerPrefs.GetInt("vsync.txt") == 1;
			if(vsync)
				QualitySettings.vSyncCount = 1;
			else
				QualitySettings.vSyncCount = 0;
			
		}
		else if(QualitySettings.vSyncCount == 0)
		{
			vsync = false;
		}
		else
		{
			vsync = true;
		}
			

		// Each saved value replaces its field default only when its key exists. A missing key
		// leaves the initializer in place, for example brightness stays 0.15. Flags are stored as
		// ints and read back with == 1.
		if(PlayerPrefs.HasKey("brightness.txt"))
		{
			brightness = PlayerPrefs.GetFloat("brightness.txt");
			Debug.Log("Found saved brightness setting. Setting to: " + brightness);
		}
		
		if(PlayerPrefs.HasKey("voiceAudio.txt"))
		{
			voiceAudio = PlayerPrefs.GetFloat("voiceAudio.txt");
			Debug.Log("Found saved voice audio setting. Setting to: " + voiceAudio);
		}
		if(PlayerPrefs.HasKey("globalAudio.txt"))
		{
			globalAudio = PlayerPrefs.GetFloat("globalAudio.txt");
			Debug.Log("Found saved global audio setting. Setting to: " + globalAudio);
		}
		if (PlayerPrefs.HasKey("ambientAudio.txt"))
		{
			ambientAudio = PlayerPrefs.GetInt("ambientAudio.txt") == 1;
			Debug.Log("Found saved ambient audio setting. Setting to: " + ambientAudio);
		}
  
        if(PlayerPrefs.HasKey("defaultCharacter.txt"))
		{
			defaultCharacter = PlayerPrefs.GetInt("defaultCharacter.txt");
			Debug.Log("Found saved default character setting. Setting to: " + defaultCharacter);
		}
        if (PlayerPrefs.HasKey("defaultControls.txt"))
        {
            defaultControls = PlayerPrefs.GetInt("defaultControls.txt");
        }
        if (PlayerPrefs.HasKey("turnSensitivity.txt"))
        {
			turnSensitivity = PlayerPrefs.GetFloat("turnSensitivity.txt");
			Debug.Log("Found turn sensitivity setting. Setting to: " + turnSensitivity);
        }
		if (PlayerPrefs.HasKey("defaultRegion.txt"))
		{
			defaultRegion = PlayerPrefs.GetInt("defaultRegion.txt");
			Debug.Log("Found saved default region setting. Setting to: " + defaultRegion);
		}
		if (PlayerPrefs.HasKey("vibration.txt"))
		{
			vibration = PlayerPrefs.GetInt("vibration.txt") == 1;
			Debug.Log("Found saved vibration setting. Setting to: " + vibration);
        }

        // Runs last so the controls show the loaded values and the resolution and quality lists
        // exist before any Apply call indexes into them.
        RefreshView();
	}
	
	// Update is called once per frame
	void Update ()
    {
		// Checks in priority order. An open dropdown swallows the key. An open controls panel is
		// closed with focus returned to its opening button. Only otherwise does the menu leave for
		// MainMenu.
		if(gameManager.rwPlayer.GetButtonDown("Escape") || gameManager.rwPlayer.GetButtonDown("Cancel"))
        {
            if (gameManager.AreDropdownsOpen())
            {
                return;
            }
			//if we have the controls panel showing, return to options
			else if (controlsChoices != null && controlsChoices.GetActive())
            {
				ControllerChoiceActive(false);
                if (controlsOpen)
                {
					EventSystem.current.SetSelectedGameObject(controlsOpen);
                }
				return;
			}
			else if(EventSystem.current.sendNavigationEvents == true)
            {
				gameManager.PlayClickSound();
				gameManager.LoadLevel("MainMenu");
            }
        }
	}

	//Allows us to call to update the views as needed.
	public void RefreshView()
    {
		// Both dropdowns are cleared and rebuilt on every call, so repeated refreshes don't stack
		// duplicate entries.
		resolutions = Screen.resolutions;
        if (resolutionDropdown != null)
        {
            resolutionDropdown.options.Clear();
            resolutionDropdown.ClearOptions();
        }

        List<Dropdown.OptionData> resolutionOptions = new List<Dropdown.OptionData>();

		if(resolutions != null)
        {
			for(int i =0; i < resolutions.Length; i++)
            {
				string option = resolutions[i].width + "x" + resolutions[i].height;

				resolutionOptions.Add(new Dropdown.OptionData(option));
				// If no entry matches the screen, currentResolutionIndex keeps its previous value,
				// which starts at 0; if several match, the last one wins. For example, with
				// 1280x720 and 1920x1080 listed on a 1920x1080 screen, the index becomes 1.
				if(resolutions[i].width == Screen.width && resolutions[i].height == Screen.height)
                {
					Debug.Log("Current res detected at (in refresh): " + resolutions[i].width + "x" + resolutions[i].height);
					currentResolutionIndex = i;
				}
			}
		}

        if (resolutionDropdown != null)
        {
		    resolutionDropdown.AddOptions(resolutionOptions);
		    resolutionDropdown.value = currentResolutionIndex;
		    resolutionDropdown.RefreshShownValue();
        }

		qualitys = QualitySettings.names;
        if(qualityDropdown != null)
        {
            qualityDropdown.options.Clear();
            qualityDropdown.ClearOptions();
        }

        List<Dropdown.OptionData> qualityOptions = new List<Dropdown.OptionData>();

		if(qualitys != null)
        {
			for(int i = 0; i < qualitys.Length; i++)
            {
                qualityOptions.Add(new Dropdown.OptionData(qualitys[i]));
				// This amounts to taking GetQualityLevel directly, since QualitySettings.names is
				// indexed by quality level.
				if(i == QualitySettings.GetQualityLevel())
                {
					currentQualityIndex = i;
                }
			}
		}

        if (qualityDropdown != null)
        {
		    qualityDropdown.AddOptions(qualityOptions);
		    qualityDropdown.value = currentQualityIndex;
		    qualityDropdown.RefreshShownValue();
        }

        if (fullscreenToggle != null)
        {
            fullscreenToggle.isOn = fullscreen;
        }
        if (vsyncToggle != null)
        {
            vsyncToggle.isOn = vsync;
        }
        
        // Assigning value or isOn on Unity UI controls raises their change events, so any handler
        // hooked to them runs with these same values.
        brightnessSlider.value = brightness;

        if(voiceSlider != null)
        {
            voiceSlider.value = voiceAudio;
        }
		volumeSlider.value = globalAudio;
		ambientAudioToggle.isOn = ambientAudio;

		characterDropdown.value = defaultCharacter;
		turnSlider.value = turnSensitivity;

        if (regionDropdown != null)
        {
			regionDropdown.value = defaultRegion;
        }

		vibrationToggle.isOn = vibration;
	}

    /// <summary>
    /// Puts the controls back to fixed defaults, then runs all three Apply methods so the defaults
    /// are saved. Brightness, controls, turn sensitivity, region and vibration are set on their
    /// fields as well as their controls. Audio, quality, fullscreen and v-sync are set only on
    /// their controls.
    /// </summary>
    public void ResetToDefaults()
    {
        if (qualityDropdown != null)
        {
            qualityDropdown.value = 2;
        }
        if (fullscreenToggle != null)
        {
            fullscreenToggle.isOn = true;
        }
        if (vsyncToggle != null)
        {
            vsyncToggle.isOn = false;
        }

        brightness = .15f;
        brightnessSlider.value = .15f;

        characterDropdown.value = 0;

        defaultControls = 0;
        turnSensitivity = .4f;
        turnSlider.value = .4f;

        defaultRegion = 0;
        if (regionDropdown != null)
        {
            regionDropdown.value = 0;
        }

        vibration = true;
        vibrationToggle.isOn = true;

        volumeSlider.value = .5f;
        if(voiceSlider != null)
            voiceSlider.value = 1;
        ambientAudioToggle.isOn = true;

        ApplyAudio(false);
        ApplyPlayer(false);
        ApplyVideo();

        Debug.Log("Reset all settings to defaults.");
    }

    //Function called on the event change to the new value in the setting.
    public void InitiateResolutionChange(int change)
	{
		// The Initiate methods only record the pending choice. Nothing changes on screen or in
		// PlayerPrefs until the matching Apply method runs.
		Debug.Log("Changed resolution to: " + change);
		currentResolutionIndex = change;
	}
	public void InitiateQualityChange(int change)
	{
		Debug.Log("Changed quality to: " + change);
		currentQualityIndex = change;
	}
    public void InitiateFullscreenChange(bool change)
	{
		Debug.Log("Changed fullscreen to: " + change);
		fullscreen = change;
	}
	public void InitiateVSyncChange(bool change)
	{
		Debug.Log("Changed v-sync to: " + change);
		vsync = change;
	}
	public void InitiateBrightnessChange(float change)
	{
		Debug.Log("Changed brightness to: " + change);
		brightness = change;
	}
	public void ApplyVideo(bool write = true)
	{
		if(FindObjectOfType<LoadingIcon>() != null)
        {
			FindObjectOfType<LoadingIcon>().Enable(1);
        }
		
		// If the resolution or fullscreen differs from the live screen, WaitForScreenChange
		// applies it over several frames and calls RefreshView itself, so the refresh at the end
		// of this method is skipped in that case.
		bool dropDownRefresh = false;
		int lastQuality = QualitySettings.GetQualityLevel();
		bool lastFullscreen = Screen.fullScreen;
		if(Screen.width != resolutions[currentResolutionIndex].width || Screen.height != resolutions[currentResolutionIndex].height || lastFullscreen != fullscreen)
		{
			StartCoroutine(WaitForScreenChange(resolutions[currentResolutionIndex].width, resolutions[currentResolutionIndex].height, Screen.fullScreen));
			dropDownRefresh = true;
		}
		
		bool forceVSYNCChange = false;
		// Changing the quality level also applies that level's own v-sync count, so v-sync is
		// forced back to the player's choice afterwards.
		if(lastQuality != currentQualityIndex)
		{
			Debug.Log("Applying Quality Setting of " + currentQualityIndex);
			QualitySettings.SetQualityLevel(currentQualityIndex, true);
			forceVSYNCChange = true;
			
			PlayerPrefs.SetInt("quality.txt", currentQualityIndex);
		}
		
		if((QualitySettings.vSyncCount == 0 && vsync) || (QualitySettings.vSyncCount != 0 && !vsync) || forceVSYNCChange )
        {
			Debug.Log("Applying VSYnc Setting of " + vsync);
			if(vsync) {QualitySettings.vSyncCount = 1; PlayerPrefs.SetInt("vsync.txt", 1);}
			else {QualitySettings.vSyncCount = 0; PlayerPrefs.SetInt("vsync.txt", 0);}
		}
		
		// Brightness is only saved here; this method does not apply it to anything.
		PlayerPrefs.SetFloat("brightness.txt", brightness);
		
		if (!dropDownRefresh)
        {
			RefreshView();
		}

        Debug.Log("Attempting to save game to HDD");

        Debug.Log("After attempt to save game. But its ASYNC so nothing should have happened yet.");

        Debug.Log("Video Options Saved.");
    }
	public void InitiateVoiceAudioChange(float change)
	{
		voiceAudio = change;
	}
	public void InitiateGlobalAudioChange(float change)
	{
		globalAudio = change;
	}
	public void InitiateAmbientAudioChange(bool change)
	{
		Debug.Log("Changed ambient audio to: " + change);
		ambientAudio = change;
	}
	/// <summary>
	/// Only globalAudio and ambientAudio take effect here; voiceAudio is only saved. Master volume
	/// is a third of the slider value: 0.5 gives about 0.167, and the full 1 gives about 0.333.
	/// </summary>
	public void ApplyAudio(bool write = true)
	{
		if(FindObjectOfType<LoadingIcon>() != null)
        {
			FindObjectOfType<LoadingIcon>().Enable(1);
        }
		AudioListener.volume = globalAudio / 3;
		
		// Every object tagged Audio needs an AudioSource, or GetComponent returns null and the
		// call throws. Each source is stopped or played to match the ambient flag.
		GameObject[] ambiance = GameObject.FindGameObjectsWithTag("Audio");
		if(ambiance != null || ambiance.Length > 0)
		{
			for(int i = 0; i < ambiance.Length; i++)
			{
				if(!ambientAudio)
				{
					ambiance[i].GetComponent<AudioSource>().Stop();
				}
				else
				{
					ambiance[i].GetComponent<AudioSource>().Play();
				}
			}
		}
		
		PlayerPrefs.SetFloat("voiceAudio.txt", voiceAudio);
		PlayerPrefs.SetFloat("globalAudio.txt", globalAudio);
		// PlayerPrefs has no bool type, so flags are stored as 1 or 0, and Start reads them back
		// with == 1.
		if(ambientAudio)
        {
			PlayerPrefs.SetInt("ambientAudio.txt", 1);
		}
		else
		{
			PlayerPrefs.SetInt("ambientAudio.txt", 0);
		}

        Debug.Log("Attempting to save game to HDD");

        Debug.Log("After attempt to save game. But its ASYNC so nothing should have happened yet.");

        Debug.Log("Audio Options Saved.");
	}
    public void InitiateDefaultRegion(int change)
	{
		Debug.Log("Changed default network setting to: " + change);
		defaultRegion = change;
	}
	public void InitiateDefaultControlsChange(int change)
	{
		Debug.Log("Changed default controls setting to: " + change);
		defaultControls = change;
	}
	public void InitiateDefaultCharacterChange(int change)
	{
		Debug.Log("Changed default character setting to: " + change);
		defaultCharacter = change;
	}
	public void InitiateTurnSensitivityChange(float change)
	{
		Debug.Log("Changed turn sensitivity to: " + change);
		turnSensitivity = change;
	}
	public void InitiateVibrationChange(bool change)
	{
		Debug.Log("Changed vibration to: " + change);
		vibration = change;
	}
	public void ApplyPlayer(bool write = true)
	{
		if(FindObjectOfType<LoadingIcon>() != null)
        {
			FindObjectOfType<LoadingIcon>().Enable(1);
        }

		// Saves the player fields and passes the region index on to
		// GameManager.SetBestCloudRegion.
		PlayerPrefs.SetInt("defaultCharacter.txt", defaultCharacter);
		PlayerPrefs.SetInt("defaultControls.txt", defaultControls);
		PlayerPrefs.SetFloat("turnSensitivity.txt", turnSensitivity);
		PlayerPrefs.SetInt("defaultRegion.txt", defaultRegion);
		gameManager.SetBestCloudRegion(defaultRegion);
		if(vibration)
		{
			PlayerPrefs.SetInt("vibration.txt", 1);
		}
		else
		{
			PlayerPrefs.SetInt("vibration.txt", 0);
		}

        Debug.Log("Attempting to save game to HDD");

        Debug.Log("After attempt to save game. But its ASYNC so nothing should have happened yet.");

        Debug.Log("Player Options Saved.");
	}

	/// <summary>
	/// Opening selects the button for the current scheme and refreshes the header, while closing
	/// returns focus to the button that opened the panel. The method does nothing when no panel was
	/// found.
	/// </summary>
	public void ControllerChoiceActive(bool state)
    {
        if(controlsChoices == null)
        {
			return;
        }

		controlsChoices.SetActive(state);
        if (state)
        {
            switch (defaultControls)
            {
                case 1:
                    if (classicTank != null)
                        EventSystem.current.SetSelectedGameObject(classicTank);
                    break;
                case 0:
                default:
                    if (modernTank != null)
                        EventSystem.current.SetSelectedGameObject(modernTank);
                    break;
            }
            UpdateControlsDisplay();
        }
        else if(controlsOpen)
        {
            EventSystem.current.SetSelectedGameObject(controlsOpen);
        }
	}
	
	public void SetControlScheme(int change)
	{
		// The scheme is only stored in the field; it reaches PlayerPrefs when ApplyPlayer runs.
		defaultControls = change;
		
		ControllerChoiceActive(false);
	}

    public void UpdateControlsDisplay()
    {
        string displayText = "Current Scheme: <color=white>";
        // Values other than 0 and 1 leave the scheme name empty, so only the prefix and the color
        // tags are shown. The header is optional and is skipped when absent.
        switch (defaultControls)
        {
            case 1: displayText += "Classic Tank"; break;
            case 0: displayText += "Modern"; break;
        }
        displayText += "</color>";

        if (GameObject.Find("Selected Controls Header") != null)
        {
			GameObject.Find("Selected Controls Header").GetComponent<Text>().text = displayText;
		}
	}

	/// <summary>
	/// The fullscreen parameter is only logged; the mode applied comes from the fullscreen field.
	/// Pairs of end-of-frame waits put the fullscreen switch, the resolution change and the refresh
	/// on later frames, each after the last has settled.
	/// </summary>
	IEnumerator WaitForScreenChange(int width, int height, bool fullscreen)
    {
		Debug.Log("Applying Resolution/FS Setting of " + width + "x" + height + " " + fullscreen);
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
        Screen.fullScreen = this.fullscreen;
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
        // Passes Screen.fullScreen as updated by the earlier step, so the resolution call keeps
        // the new mode.
        Screen.SetResolution(width, height, Screen.fullScreen);
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		
		RefreshView();
		
		// Canvas scalers are re-run once the screen has its new size.
		if(gameManager.scaleCanvas != null)
        {
			gameManager.scaleCanvas.HandleCanvasScalers();
        }
	}
}
