/*
 * Runs both the title screen and the main menu. Start caches UI objects found by name, shuts down
 * voice speakers left in the scene, drops any network connection, and shows a one-time error
 * report or first-run welcome text taken from PlayerPrefs. It then applies the saved audio
 * settings, plus quality and vsync on the title screen. Each frame, Update routes Escape/Cancel by
 * scene: on the main menu it closes the controls picker, dismisses the dialog or goes back to the
 * title screen; on the title screen it quits. CloseErrorDialog leads into the controller picker,
 * and ControllerChoiceActive, SetControlScheme and UpdateControlsDisplay share the
 * "defaultControls.txt" key to preselect and label the scheme. Update reads errorFadeout, which
 * Start assigns only in the MainMenu scene, so Start has to run first.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

/// <summary>
/// The same component sits in the TitleScreen and MainMenu scenes, and most branches test the
/// active scene name, so one script behaves differently in each.
/// </summary>
public class MainMenu : MonoBehaviour 
{
    #region attributes

    //Components

    GameManager gameManager;

    // Error Screen - used mostly for reporting crashes from player.log
    GameObject errorFadeout;
    /// <summary>
    /// The title is always filled when the dialog opens. The body then goes either to errorText for
    /// a short message or to the scrollable log for long text, and only one of the two is shown per
    /// dialog.
    /// </summary>
    Text errorTitle;
    Text errorText;
    /// <summary>
    /// Parent of the scrollable log text; it is hidden for short messages so only errorText remains
    /// visible.
    /// </summary>
    GameObject errorLog;
    Text errorLogText;
    /// <summary>
    /// Gets selection focus whenever the dialog opens, so a gamepad user can dismiss it without
    /// navigating first.
    /// </summary>
    Button errorButton;

    /// <summary>
    /// Assigned in the inspector; Start reads their Image and Text components only in the MainMenu
    /// scene, so they must be set there, while other scenes may leave them empty.
    /// </summary>
    public GameObject scrollButtonObj;
    public GameObject scrollButton2Obj;
    public GameObject scrollButtonTextObj;

    /// <summary>
    /// These scroll controls belong to the log view. They are disabled for short messages, where
    /// there is nothing to scroll, and left as they are for long reports and the welcome text.
    /// </summary>
    Image scrollButton;
    Image scrollButton2;
    Text scrollButtonText;

    #endregion
    #region core

    /// <summary>
    /// Looks up the GameManager as early as possible, so that methods called on this component
    /// before its Start, such as ExitTitleScreen, already have the reference.
    /// </summary>
    void Awake()
    {
        if (gameManager == null)
        {
            gameManager = FindObjectOfType<GameManager>();
        }
    }

    void Start()
    {
        // Set the GameManager component reference
        if (gameManager == null)
        {
            // Second lookup in case none was found in Awake. The end of Start calls gameManager
            // methods directly, so a GameManager has to exist in the scene by then.
            gameManager = FindObjectOfType<GameManager>();
        }

        // Being main menu game objects
        singlePlayer = GameObject.Find("Start Game Menu");
        beginGame = GameObject.Find("Begin Game");

        //Controller Selection Things
        controlsChoices = GameObject.Find("Controller Choices");
        // GameObject.Find returns only active objects, so these children are looked up while the
        // picker is still visible, before it is hidden below. In scenes without the picker they
        // all stay null.
        modernTank = GameObject.Find("Modern Tank");
        classicTank = GameObject.Find("Classic Tank");
        action = GameObject.Find("Action");
        mouseLook = GameObject.Find("Mouse Look");
        mouseLookAction = GameObject.Find("Mouse Look Action");
        mouseActionHybrid = GameObject.Find("Mouse Action Hybrid");

        // Hidden right after its children are cached. ControllerChoiceActive shows it again when
        // CloseErrorDialog decides the player should choose controls.
        if (controlsChoices != null)
        {
            controlsChoices.SetActive(false);
        }


        // Speakers left over from a multiplayer session are disabled and destroyed, so no remote
        // voice keeps playing in the menus. FindObjectsOfType returns an empty array when there
        // are none, so the loop then does nothing.
        PhotonVoiceSpeaker[] voiceSpeaker = FindObjectsOfType<PhotonVoiceSpeaker>();
        if (voiceSpeaker != null)
        {
            for (int i = 0; i < voiceSpeaker.Length; i++)
            {
                Debug.Log("Found speakers. Killing " + i);
                // Only speakers still linked to a remote voice are unlinked; the detach happens
                // before the object is destroyed further down.
                if (voiceSpeaker[i].IsVoiceLinked)
                {
                    PhotonVoiceNetwork.UnlinkSpeakerFromRemoteVoice(voiceSpeaker[i]);
                }
                voiceSpeaker[i].enabled = false;
                // Expects a PhotonVoiceRecorder on the same object as each speaker. Transmission
                // is switched off and the recorder disabled before the whole object is destroyed.
                voiceSpeaker[i].GetComponent<PhotonVoiceRecorder>().Transmit = false;
                voiceSpeaker[i].GetComponent<PhotonVoiceRecorder>().enabled = false;
                Destroy(voiceSpeaker[i].gameObject);
            }
        }


        // The dialog objects exist only in this scene. Each named object has to be present and
        // active here, because GetComponent is called directly on every Find result.
        if (SceneManager.GetActiveScene().name == "MainMenu")
        {
            errorFadeout = GameObject.Find("Error Fadeout");
            errorText = GameObject.Find("Error Text").GetComponent<Text>();
            errorTitle = GameObject.Find("Error Title").GetComponent<Text>();
            errorLog = GameObject.Find("Error Log");
            errorLogText = GameObject.Find("Error Log Actual Text").GetComponent<Text>();
            errorButton = GameObject.Find("Error OK").GetComponent<Button>();

            // Components are read from the inspector references so the scroll arrows and their
            // label can be hidden for short messages.
            scrollButton = scrollButtonObj.GetComponent<Image>();
            scrollButton2 = scrollButton2Obj.GetComponent<Image>();
            scrollButtonText = scrollButtonTextObj.GetComponent<Text>();

            // A pending report is shown only when all three keys exist. It outranks the welcome
            // text: on that load the welcome text is skipped and left for a later visit, since its
            // flag is not yet set.
            if (PlayerPrefs.HasKey("errorType.txt") && PlayerPrefs.HasKey("errorTitle.txt") && PlayerPrefs.HasKey("errorText.txt"))
            {
                errorFadeout.SetActive(true);
                // Focus goes to the OK button so the first gamepad confirm closes the dialog.
                if (errorButton.gameObject) EventSystem.current.SetSelectedGameObject(errorButton.gameObject);

                int errorTypeInt = PlayerPrefs.GetInt("errorType.txt");
                errorTitle.text = PlayerPrefs.GetString("errorTitle.txt");

                // Type 0 means a short message in errorText, with the log and scroll controls
                // hidden. Any other stored number, for example 1, puts the text into the
                // scrollable log and hides the short text instead.
                if (errorTypeInt == 0)
                {
                    errorText.text = PlayerPrefs.GetString("errorText.txt");
                    errorLog.SetActive(false);
                    scrollButton.enabled = false;
                    scrollButton2.enabled = false;
                    scrollButtonText.enabled = false;
                } else
                {
                    errorLogText.text = PlayerPrefs.GetString("errorText.txt");
                    errorText.gameObject.SetActive(false);
                }
		
                // All three keys are removed after display, so each report appears once, on the
                // next main menu load after it was saved.
                PlayerPrefs.DeleteKey("errorType.txt");
                PlayerPrefs.DeleteKey("errorTitle.txt");
                PlayerPrefs.DeleteKey("errorText.txt");
            } else if (!PlayerPrefs.HasKey ("welcomeMessage.txt")) {
                // The flag is written before the dialog is filled, so the welcome text shows on
                // the first main menu load that has no pending error and never again, unless the
                // key is deleted.
                PlayerPrefs.SetInt ("welcomeMessage.txt", 1);
                errorFadeout.SetActive (true);
                if (errorButton.gameObject) EventSystem.current.SetSelectedGameObject (errorButton.gameObject);
                errorTitle.text = "Welcome to Outbreak";
                // Built as rich text, with color tags for the headers, and placed in the
                // scrollable log because it is far too long for the short text field.
                string welcomeMessage = string.Empty;
                welcomeMessage = "<color=orange>From the Developer</color>\nThank you for purchasing and playing Outbreak: The New Nightmare! This title is the second in the Outbreak series and represents a substantial evolution over the prior title.\n\nAs a solo indie-developer, these games take an incredible amount of effort and support to produce. Please post any comments or feedback on our Steam forums. Thanks again and enjoy the game!\n\n<color=yellow>Outbreak plays best with an Xbox One gamepad.</color>";
                welcomeMessage += "\n\n<color=orange>Helpful Links</color>\nOutbreak Website: <color=yellow>http://www.game.example</color>\nSteam: <color=yellow>http://store.steampowered.com/app/644480/</color>\nDiscord: <color=yellow>https://discord.gg/Vme5S2q</color>\nSupport: <color=yellow>Steam Forums</color> or <color=yellow>support@studio.example</color>";
                // Release sections follow newest first, each a colored header line followed by
                // bullet lines starting with "* "; a new section belongs above the older blocks to
                // keep that order.
                welcomeMessage += "\n\n<color=orange>Game: v5.10.0 - Multiplayer: v5.10PCTNN - 12/2/2017</color>";
                welcomeMessage += "\n* Zombies no longer attack through doors. If a door is unlocked, they will open it and wait a short time before performing a subsequent action.";
                welcomeMessage += "\n* Buffed the boss of the Epidemic scenario.";
                welcomeMessage += "\n* Minor UI changes across the game.";
                welcomeMessage += "\n* Added additional gameplay tips to the main menu.";
                welcomeMessage += "\n* Added button to force the next tip to display on demand on the main menu.";
                welcomeMessage += "\n* Postgame kill counter and accuracy now only tracks gun-type weapons.";
                welcomeMessage += "\n* Grenade and explosion kills are now tracked properly, but does not impact accuracy.";
                welcomeMessage += "\n* The Shotgun and Shotgun Shells will now appear more frequently in lower Onslaught waves.";
                welcomeMessage += "\n\n<color=orange>Game: v5.9.0 - Multiplayer: v5.9PCTNN - 11/15/2017</color>";
                welcomeMessage += "\n* Players now have a chance to escape from non-dynamically spawned enemies by putting significant distance between them.";
                welcomeMessage += "\n* After targeting a player, enemies will have a larger than normal aggro radius for subsequent interactions.";
                welcomeMessage += "\n* Enemies will try to seek the closest player when selecting a target.";
                welcomeMessage += "\n* Additional minor camera improvements to the Tutorial, Outbreak, Office and Blackout scenarios.";
                welcomeMessage += "\n* Added new tips to the main menu about the enemy AI changes.";
                welcomeMessage += "\n\n<color=orange>Game: v5.8.0 - Multiplayer: v5.8PCTNN - 11/14/2017</color>";
                welcomeMessage += "\n* The lockpick can now unlock most gun cases.";
                welcomeMessage += "\n* Improvements to camera positioning and the addition of blockers surrounding them for the Tutorial, Outbreak, Office and Blackout scenarios.";
                welcomeMessage += "\n\n<color=orange>Game: v5.7.0 - Multiplayer: v5.7PCTNN - 11/11/2017</color>";
                welcomeMessage += "\n* Addressed some areas on the Urban, City and Hunted scenarios where enemies could get caught on geometry.";
                welcomeMessage += "\n* Fixed an issue where the inventory screen may sometimes display an improperly-sized player icon.";
                welcomeMessage += "\n* Addressed some minor punctuation issues in the Introduction story.";
                welcomeMessage += "\n* Very minor adjustment to the game icon.";
                welcomeMessage += "\n\n<color=orange>Game: v5.6.0 - Multiplayer: v5.6PCTNN - 11/1/2017</color>";
                welcomeMessage += "\n* Crawling enemies no longer spawn on the Urban scenario.";
                welcomeMessage += "\n* Elena is immune to poison, even if she equips skills that increase her poison chance.";
                welcomeMessage += "\n* Finale boss in the Shelter scenario buffed.";
                welcomeMessage += "\n* Nightmare difficulty now awards more XP than Biohazard difficulty.";
                welcomeMessage += "\n* Adjusted lighting on Cure, Asylum and Ephemeral scenarios.";
                welcomeMessage += "\n* Addressed an issue where the Lobby button on the end game screen would appear while other players were still alive.";
                welcomeMessage += "\n\n<color=orange>Game: v5.5.0 - Multiplayer: v5.5PCTNN - 10/31/2017</color>";
                welcomeMessage += "\n* Fixed issues where you could not spawn with the painkillers, ointment or ipecac.";
                welcomeMessage += "\n* Addressed areas in several maps where player characters could become stuck.";
                welcomeMessage += "\n\n<color=orange>Game: v5.4.0 - Multiplayer: v5.4PCTNN - 10/29/2017</color>";
                welcomeMessage += "\n* Fixed issues where dynamically spawned enemies would be invisible to non-host players in multiplayer games, especially in the Outbreak and Office scenarios.";
                welcomeMessage += "\n* Further reduced the chances that enemies will be inactive for non-host players in multiplayer when spawning.";
                welcomeMessage += "\n* Addressed minor text issues with Onslaught mode.";
                welcomeMessage += "\n\n<color=orange>Game: v5.3.0 - Multiplayer: v5.3PCTNN - 10/29/2017</color>";
                welcomeMessage += "\n* Adjusted running animation speed for non-local players in multiplayer to look more natural.";
                welcomeMessage += "\n* Addressed an issue where non-local player animations would be messed up if the local player was using Classic Tank controls.";
                welcomeMessage += "\n* Reduced the timeout on the quick-turn shortcut when using tank controls to reduce movement delay.";
                welcomeMessage += "\n* Expanded out the patch notes box as it was starting to cut off notes.";
                welcomeMessage += "\n\n<color=orange>Game: v5.2.0 - Multiplayer: v5.2PCTNN - 10/27/2017</color>";
                welcomeMessage += "\n* Improvements to in-game text chat including blocking player movement/action and better handling on the end game screen.";
                welcomeMessage += "\n* Addressed music issues on Ephemeral.";
                welcomeMessage += "\n* Underlying game engine updated to a more recent release in a prior version but wasn't mentioned.";
                welcomeMessage += "\n\n<color=orange>Game: v5.1.0 - Multiplayer: v5.1PCTNN - 10/23/2017</color>";
                welcomeMessage += "\n* Addressed issues where random spawning enemies would sometimes not seek or attack players.";
                welcomeMessage += "\n* Added the Magnum to the Tutorial, Outbreak and Blackout scenarios.";
                welcomeMessage += "\n* Modified several menus to remove overt mention to Early Access and address some inconsistencies as we head towards a full release in the future.";
                welcomeMessage += "\n* Addressed the final objective text in Urban.";
                welcomeMessage += "\n* Addressed missing quest markers on the map in some scenarios.";
                welcomeMessage += "\n* Addressed duplicate music playing on some story screens.";
                welcomeMessage += "\n* Buffed player damage resistance when playing single player on Normal difficulty.";
                welcomeMessage += "\n* Added more supplies to Urban.";
                welcomeMessage += "\n* Added more supplies to Cure.";
                welcomeMessage += "\n* Addressed fire graphics in the City location sometimes flickering.";
                welcomeMessage += "\n\n<color=orange>Game: v5.0.2 - Multiplayer: v5.0PCTNN - 10/16/2017</color>";
                welcomeMessage += "\n* Reduced instances where enemies would get stuck on geometry.";
                welcomeMessage += "\n* Addressed some graphics issues with the city location.";
                welcomeMessage += "\n\n<color=orange>Game: v5.0.1 - Multiplayer: v5.0PCTNN - 10/15/2017</color>";
                welcomeMessage += "\n* Addressed an issue in the City location where the player could get stuck.";
                welcomeMessage += "\n* Addressed some places in the City location where shooting walls showed no effects.";
                welcomeMessage += "\n\n<color=orange>Game: v5.0.0 - Multiplayer: v5.0PCTNN - 10/14/2017</color>";
                welcomeMessage += "\n* Added the Urban, City and Hunted scenarios.";
                welcomeMessage += "\n* Added the Shelter, Bunker and Epidemic scenarios.";
                welcomeMessage += "\n* Fixed an issue where the damage sfx would play twice when taking poison damage.";
                welcomeMessage += "\n* Addressed an issue in the Forest location where you could pass through a statue.";
                welcomeMessage += "\n* Addressed item placement in the Asylum scenario.";
                welcomeMessage += "\n* Enemies now cannot move until all players have fully loaded the game.";
                welcomeMessage += "\n* Addressed numerous collision issues in the Office location.";
                welcomeMessage += "\n* Fixed an issue where messaging in timed scenarios was colored incorrectly.";
                welcomeMessage += "\n* Addressed missing fire SFX across the game.";
                welcomeMessage += "\n* Gamepad spectator prompts no longer appear in single-player game modes.";
                welcomeMessage += "\n* Buffed the Reptile enemy type.";
                welcomeMessage += "\n\n<color=orange>Game: v4.0.0 - Multiplayer: v4.0PCTNN - 9/24/2017</color>";
                welcomeMessage += "\n* Added the Cure, Asylum and Ephemeral scenarios.";
                welcomeMessage += "\n* Addressed an issue where corpses and blood stains may cause movement obstructions.";
                welcomeMessage += "\n* Addressed an issue where player melee sounds did not play at the correct time.";
                welcomeMessage += "\n\n<color=orange>Game: v3.0.1 - Multiplayer: v3.0PCTNN - 9/10/2017</color>";
                welcomeMessage += "\n* Addressed an issue where a player may ragdoll before they're actually dead.";
                welcomeMessage += "\n\n<color=orange>Game: v3.0.0 - Multiplayer: v3.0PCTNN - 9/10/2017</color>";
                welcomeMessage += "\n* Added Hank and Elena to the character roster.";
                welcomeMessage += "\n* Added the Monstrosity and Beast enemy types.";
                welcomeMessage += "\n* Onslaught mode enemy layouts updated to integrate new enemies and for balancing.";
                welcomeMessage += "\n* Non-Onslaught scenarios changed to integrate some of the new enemies.";
                welcomeMessage += "\n* Enemies on fire now deal additional damage.";
                welcomeMessage += "\n* Added the DMR weapon and populated it throughout the game.";
                welcomeMessage += "\n* Weapons can now be unloaded by combining them with an empty inventory slot.";
                welcomeMessage += "\n* Addressed flashlight rotation on the standard Handgun.";
                welcomeMessage += "\n* Harry now starts with the Fire Axe instead of the Knife.";
                welcomeMessage += "\n* Fixed a small graphics issue in the Office location.";
                welcomeMessage += "\n* Added a new player hit reaction direction.";
                welcomeMessage += "\n* Standard zombie swing attack changed to give players more of an opportunity to dodge.";
                welcomeMessage += "\n* Fixed an issue where non-host players couldn't be poisoned.";
                welcomeMessage += "\n* Added the acid spit enemy attack to certain enemies.";
                welcomeMessage += "\n* Fixed an issue where the death screen reported an incorrect banner in single-player mode.";
                welcomeMessage += "\n* Fixed an issue where the inspection text area would pop up but be empty.";
                welcomeMessage += "\n* Adjusted monster XP. Most powerful monsters have had their XP rewards reduced.";
                welcomeMessage += "\n* Addressed an issue in the Office location where you could hide behind a vending machine.";
                welcomeMessage += "\n* Updated the scrolling gameplay tips and game credits.";
                welcomeMessage += "\n* Lowered the random enemy spawn rate a bit on Normal and Hard difficulty modes.";
                welcomeMessage += "\n* Fixed some minor lighting issues in the Office location.";
                welcomeMessage += "\n\n<color=orange>Game: v2.4.1 - Multiplayer: v2.0PCTNN - 8/22/2017</color>";
                welcomeMessage += "\n* Addressed 'Waiting for Players...' text placement on non-16:9 resolutions.";
                welcomeMessage += "\n\n<color=orange>Game: v2.4.0 - Multiplayer: v2.0PCTNN - 8/21/2017</color>";
                welcomeMessage += "\n* Added basic hit reactions to players and enemies.";
                welcomeMessage += "\n* Lowered the starting timer on Countdown.";
                welcomeMessage += "\n* Smoothed the aiming up/down speed.";
                welcomeMessage += "\n* Fixed an issue where it would be possible to be killed while spawning on Countdown.";
                welcomeMessage += "\n\n<color=orange>Game: v2.3.0 - Multiplayer: v2.0PCTNN - 8/16/2017</color>";
                welcomeMessage += "\n* Additional performance improvements on Medium, Low and Very Low quality levels, especially on Faith, Forest and Countdown scenarios.";
                welcomeMessage += "\n* The failure screen now reports the player death as singular in single-player mode.";
                welcomeMessage += "\n* Additional text added to the loading screen for multiplayer games to notify the user when they're waiting for other players to load.";
                welcomeMessage += "\n\n<color=orange>Game: v2.2.1 - Multiplayer: v2.0PCTNN - 8/13/2017</color>";
                welcomeMessage += "\n* Addressed issues where the scoreboard did not report correctly in multiplayer games.";
                welcomeMessage += "\n* Fixed an issue where the LOD system would cause enemies to become invisible at range.";
                welcomeMessage += "\n* Additional performance improvements at lower quality levels.";
                welcomeMessage += "\n\n<color=orange>Game: v2.2.0 - Multiplayer: v2.0PCTNN - 8/12/2017</color>";
                welcomeMessage += "\n* General rendering performance improvements across the game.";
                welcomeMessage += "\n* Character movement smoothed through interpolation.";
                welcomeMessage += "\n* Introduction of a LOD system where some assets will appear at reduced quality in lower quality settings.";
                welcomeMessage += "\n* Asset caching system modified to happen at a later time.";
                welcomeMessage += "\n* Significant underlying infrastructure improvements to prepare for an upcoming console release.";
                welcomeMessage += "\n* Added the base trait character info to the lobby screens.";
                welcomeMessage += "\n* Added an achievement for clearing the Faith scenario.";
                welcomeMessage += "\n* NOTE: Your settings may reset with this patch BUT your XP progress is intact. Just reset your skills and options as necessary. Sorry for any inconvenience.";
                welcomeMessage += "\n\n<color=orange>Game: v2.1.0 - Multiplayer: v2.0PCTNN - 7/31/2017</color>";
                welcomeMessage += "\n* Significant rendering performance improvements across the game.";
                welcomeMessage += "\n* Additional objects are cached at startup to prevent hitching.";
                welcomeMessage += "\n* Addressed extreme performance drops in the Main Lobby in Outbreak/Office/Blackout scenarios.";
                welcomeMessage += "\n\n<color=orange>Game: v2.0.0 - Multiplayer: v2.0PCTNN - 7/30/2017</color>";
                welcomeMessage += "\n* Added the Faith Campaign scenario.";
                welcomeMessage += "\n* Added the Forest Onslaught scenario.";
                welcomeMessage += "\n* Added the Countdown Experiments scenario.";
                welcomeMessage += "\n* Added Nightmare difficulty.";
                welcomeMessage += "\n* Minor rendering performance improvements across the game.";
                welcomeMessage += "\n* More assets are cached at startup to reduce hitching in-game.";
                welcomeMessage += "\n* Performance improvements when firing a shootable weapon.";
                welcomeMessage += "\n* Reduced poison resistance character trait.";
                welcomeMessage += "\n* Updated the controller scheme selection screen.";
                welcomeMessage += "\n* The elapsed time text now displays properly for long playtimes.";
                welcomeMessage += "\n* Addressed graphical issues with explosion smoke.";
                welcomeMessage += "\n* Explosive barrels have been added.";
                welcomeMessage += "\n* All explosive blast sizes buffed.";
                welcomeMessage += "\n* Note: Mulitplayer in this release is incompatible with prior releases.";
                welcomeMessage += "\n\n<color=orange>Game: v1.6.0 - Multiplayer: v1.0PCTNN - 7/9/2017</color>";
                welcomeMessage += "\n* XP/Level/Ability System Integrated.";
                welcomeMessage += "\n* Characters can now earn XP and level up by playing the game.";
                welcomeMessage += "\n* As they level, their base traits will evolve subtly.";
                welcomeMessage += "\n* They will also gain access to abilities at higher levels.";
                welcomeMessage += "\n* Visit the Upgrade screen from the Single-Player or Multiplayer Lobby screens to interact with this system.";
                welcomeMessage += "\n\n<color=orange>Game: v1.5.0 - Multiplayer: v1.0PCTNN - 7/2/2017</color>";
                welcomeMessage += "\n* Classic Tank Controls have been added. You can swap between Modern and Tank Controls in the Options Menu.";
                welcomeMessage += "\n* Quick 180 degree turn is now available when using Tank controls. Walk in reverse and press the Run button to activate.";
                welcomeMessage += "\n* Please note, animations for tank controls will continue to improve in future patches.";
                welcomeMessage += "\n* Non-Xbox gamepads now control consistently inside in-game and main menus.";
                welcomeMessage += "\n\n<color=orange>Game: v1.4.1 - Multiplayer: v1.0PCTNN - 7/1/2017</color>";
                welcomeMessage += "\n* Improved performance for corpse dissolve when off screen.";
                welcomeMessage += "\n* Minor buff for Lydia's sidearm.";
                welcomeMessage += "\n\n<color=orange>Game: v1.4.0 - Multiplayer: v1.0PCTNN - 6/30/2017</color>";
                welcomeMessage += "\n* Enemies now dissolve on death instead of just disappearing.";
                welcomeMessage += "\n* Addressed a small issue in the cafeteria where sinks were duplicated.";
                welcomeMessage += "\n* Adjusted the Assault Rifle in the Tutorial to make it easier to pick up.";
                welcomeMessage += "\n* Addressed additional lighting defects on higher quality settings.";
                welcomeMessage += "\n* Minor performance improvements from the lighting changes.";
                welcomeMessage += "\n* Further buffed the Outbreak scenario Guardian.";
                welcomeMessage += "\n* Buffed Onslaught supplies starting on Wave 9.";
                welcomeMessage += "\n* Toned down blood effects to improve performance.";
                welcomeMessage += "\n\n<color=orange>Game: v1.3.0 - Multiplayer: v1.0PCTNN - 6/28/2017</color>";
                welcomeMessage += "\n* Upgraded the underlying engine to latest version.";
                welcomeMessage += "\n* Minor performance improvements.";
                welcomeMessage += "\n* Fixed a lighting issue in a side room before the electrical hallway.";
                welcomeMessage += "\n* Removed remaining light fixtures in Blackout.";
                welcomeMessage += "\n* In most scenarios, the chest flashlight can be toggled and its state will persist.";
                welcomeMessage += "\n* In Blackout, flashlights can no longer be turned off.";
                welcomeMessage += "\n* The Guardian at the end of the Outbreak scenario must now be killed to evac.";
                welcomeMessage += "\n* The Outbreak scenario Guardian has been buffed.";
                welcomeMessage += "\n* Addressed an empty lockpickable room in the Outbreak scenario by adding some supplies.";
                welcomeMessage += "\n* Added lockpickable rooms to the Blackout scenario filled with supplies.";
                welcomeMessage += "\n* Addressed missing text for a lockpickable room in the Outbreak scenario.";
                welcomeMessage += "\n* Items and some objectives now emit a faint glow instead of the particle burst.";
                welcomeMessage += "\n* Fixed an issue where players could regain control of their characters after reaching the Evac Zone.";
                welcomeMessage += "\n* Items are no longer randomly culled in the Tutorial.";
                welcomeMessage += "\n* Fixed a bug where it was possible to get killed after winning a scenario.";
                welcomeMessage += "\n* The Enduring achievement is now awarded on the correct wave.";
                welcomeMessage += "\n\n<color=orange>Game: v1.2.0 - Multiplayer: v1.0PCTNN - 6/25/2017</color>";
                welcomeMessage += "\n* Addressed a wall texture issue in the server room.";
                welcomeMessage += "\n* Onslaught scores now reset each game.";
                welcomeMessage += "\n* Addressed a camera issue in the Central Hub.";
                welcomeMessage += "\n* Added the Experiments mode with the Blackout scenario.";
                welcomeMessage += "\n* Adjusted particle effects to improve performance and stability.";
                welcomeMessage += "\n* Addressed a collision issue that could trap the player.";
                welcomeMessage += "\n* The map can now be scrolled and zoomed using your movement bindings and the aim & fire buttons.";
                welcomeMessage += "\n* Addressed map label positions.";
                welcomeMessage += "\n\n<color=orange>Game: v1.1.0 - Multiplayer: v1.0PCTNN - 6/21/2017</color>";
                welcomeMessage += "\n* Substantial performance improvements across the game.";
                welcomeMessage += "\n* Healing icons display correctly on map.";
                welcomeMessage += "\n* Addressed inconsistent text.";
                welcomeMessage += "\n\n<color=orange>Game: v1.0.0 - Multiplayer: v1.0PCTNN - 6/20/2017</color>";
                welcomeMessage += "\n* Initial release of Outbreak: The New Nightmare.";
                // Shown in the log view, and the short text is hidden. The scroll buttons stay
                // enabled here, unlike the type 0 error case, because this text needs scrolling.
                errorLogText.text = welcomeMessage;
                errorText.gameObject.SetActive (false);
            } else {
                // With nothing to report, the dialog is hidden and focus goes to the single player
                // button, when that object was found.
                errorFadeout.SetActive(false);
                if (singlePlayer) EventSystem.current.SetSelectedGameObject(singlePlayer);
            }
        }

        // Try to find the title screen. If we find it, don't destroy it.
        if (SceneManager.GetActiveScene().name == "TitleScreen")
        {
            // The assignment inside the condition stores the Find result, and the body runs only
            // when it is non-null.
            GameObject bellAudio;
            if (bellAudio = GameObject.Find("Bell Audio"))
            {
                // Survives the scene change, so the bell that ExitTitleScreen starts keeps playing
                // after the next scene has loaded.
                DontDestroyOnLoad(bellAudio);
            }
        }

        // Reaching either menu scene ends any open Photon session, so a new game starts from a
        // disconnected state.
        if (PhotonNetwork.connected)
        {
            PhotonNetwork.Disconnect();
        }

        // Objects tagged Audio include any copy kept alive from an earlier scene by
        // DontDestroyOnLoad, as well as one placed in the current scene.
        GameObject[] mainMenuSource = GameObject.FindGameObjectsWithTag("Audio");

        //Audio Testing
        if (mainMenuSource != null && mainMenuSource.Length == 1)
        {
            // Exactly one source is made persistent and started. On a later menu load, the kept
            // copy plus the scene's own copy give two, so this branch is skipped and the kept copy
            // keeps playing without restarting.
            Debug.Log("Starting up main menu audio since only one was found.");
            DontDestroyOnLoad(mainMenuSource[0]);

            // If there's already an audio setting in player prefs (ambient), then check that it is set to play. Otherwise, play.
            if (!PlayerPrefs.HasKey("ambientAudio.txt") || (PlayerPrefs.HasKey("ambientAudio.txt") && PlayerPrefs.GetInt("ambientAudio.txt") == 1))
            {
                // Plays when ambientAudio.txt is missing or equals 1; any other stored value, such
                // as 0, stops the source.
                mainMenuSource[0].GetComponent<AudioSource>().Play();
            }
            else
            {
                mainMenuSource[0].GetComponent<AudioSource>().Stop();
            }
        } else
        {
            Debug.Log("More than one main menu audio source found. Total # is " + mainMenuSource.Length);
        }

        Debug.Log("Before title screen");
        Debug.Log("Scene name: " + SceneManager.GetActiveScene().name);

        // Let's set the global audio
        if (PlayerPrefs.HasKey("globalAudio.txt"))
        {
            Debug.Log("MainMenu : Start() - Setting volume");
            // The stored value is divided by 3 to give the listener volume, so a saved 0.5 becomes
            // about 0.167.
            AudioListener.volume = PlayerPrefs.GetFloat("globalAudio.txt") / 3;
        } else
        {
            // Did not have a global value, so let's set it to 0.5 and build off that.
            Debug.Log("MainMenu : Start() - No audio saved. Using default.");
            // 0.167 matches the default 0.5 written below divided by 3, so the first launch and
            // later launches start at the same volume.
            AudioListener.volume = 0.167f;
            PlayerPrefs.SetFloat("globalAudio.txt", 0.5f);
        }

        // Everything after this point runs only on the title screen, so quality, vsync, region and
        // vibration are set each time the title screen loads, not on every main menu visit.
        if (SceneManager.GetActiveScene().name != "TitleScreen")
        {
            return;
        }

        Debug.Log("After title screen");

        // This checks if this is the first time the game has been launched with Modern Controls
        if (!PlayerPrefs.HasKey("modernControls.txt"))
        {
            Debug.Log("<color=purple>PREVIOUS USER BEFORE MODERN TANK CONTROLS. RESETTING!</color>");
            // Scheme 0 is labelled Modern by UpdateControlsDisplay, and the modernControls key
            // written below keeps this reset from running again.
            PlayerPrefs.SetFloat("defaultControls.txt", 0);
            PlayerPrefs.SetFloat("turnSensitivity.txt", 0.4f);
            PlayerPrefs.SetInt("modernControls.txt", 1); // Modern Controls
        }

        // Set the quality level
        if (PlayerPrefs.HasKey("quality.txt") && PlayerPrefs.GetInt("quality.txt") >= 0 && PlayerPrefs.GetInt("quality.txt") <= 5)
        {
            // Only levels 0 to 5 are accepted. A missing key or an out-of-range value, for example
            // 7, falls to the branch below.
            QualitySettings.SetQualityLevel(PlayerPrefs.GetInt("quality.txt"));
            Debug.Log("<color=yellow>Found and loading quality.txt</color>");
        } else
        {
            // The fallback level 2 is also saved, so later launches take the first branch.
            QualitySettings.SetQualityLevel(2);
            PlayerPrefs.SetInt("quality.txt", 2);
            Debug.Log("<color=yellow>No quality.txt found. Defaulting to high quality.</color>");
        }

        Debug.Log("After quality");

        if (PlayerPrefs.HasKey ("vsync.txt")) {
            // Only a stored 1 turns vsync on; any other number counts as off.
            bool vsync = PlayerPrefs.GetInt ("vsync.txt") == 1;
            Debug.Log ("MainMenu : Start() - Vsync setting found.");
            if (vsync) {
                QualitySettings.vSyncCount = 1;
                Debug.Log ("MainMenu : Start() - VSync On");
            } else {
                QualitySettings.vSyncCount = 0;
                Debug.Log ("MainMenu : Start() - VSync Off");
            }
        } else {
            Debug.Log ("MainMenu : Start() - No saved vsync. Defaulting to off.");
            // With no saved value, vsync is off and 0 is saved, so later launches read the same
            // choice.
            QualitySettings.vSyncCount = 0;
            PlayerPrefs.SetInt ("vsync.txt", 0);
        }

        Debug.Log("After global aduio");

        Debug.Log("Before Network Region Setting");
        // Needs gameManager to be set here, from Awake or the lookup at the top of Start.
        gameManager.SetBestCloudRegion(-1);
        Debug.Log("After Network Region Setting.");

        // Stops any controller vibration still running when the player reaches the title screen.
        gameManager.VibrateControllerStop();
    }
    #endregion

    /// <summary>
    /// Public flag polled by Update on the title screen. It is cleared before ExitTitleScreen runs,
    /// so one request leads to at most one attempt, even if that attempt is rejected by its guards.
    /// </summary>
    public bool shouldLeaveTitleScreen;
    public bool shouldLoadGameWSA;
    public bool shouldShowXboxLiveFetchMessage;
    /// <summary>
    /// Default focus target on the main menu after the dialog or the controls picker closes. It is
    /// null outside MainMenu, so every use checks it first.
    /// </summary>
    GameObject singlePlayer;
    /// <summary>
    /// Polls Escape/Cancel once per frame. The branches that act on a press return straight away,
    /// so one press does only one thing, with the open controls picker going first.
    /// </summary>
    void Update()
    {
        if (SceneManager.GetActiveScene().name == "MainMenu")
        {
            //Added a check so that we are not constantly looking for the gamemanager
            if (gameManager != null && gameManager.rwPlayer != null)
            {
                // While the picker is open, back closes it through ControllerChoiceActive(false),
                // which also marks the picker as seen.
                if (controlsChoices != null && controlsChoices.GetActive())
                {
                    //Added a check so that we are not constantly looking for the gamemanager
                    if (gameManager.rwPlayer.GetButtonDown("Escape") || gameManager.rwPlayer.GetButtonDown("Cancel"))
                    {
                        ControllerChoiceActive(false);
                        return;
                    }
                }

                // With no dialog open, back returns to the title screen, but only while the
                // EventSystem is sending navigation events; otherwise the press is swallowed.
                if (!errorFadeout.GetActive())
                {
                    if (gameManager.rwPlayer.GetButtonDown("Escape") || gameManager.rwPlayer.GetButtonDown("Cancel"))
                    {
                        if (EventSystem.current.sendNavigationEvents)
                        {
                            gameManager.PlayClickSound();
                            gameManager.LoadLevel("TitleScreen");
                        }
                        // Returns even when navigation is off, so the same press cannot reach the
                        // dialog check below in this frame.
                        return;
                    }
                }

                // Back closes an open dialog through CloseErrorDialog, which may then open the
                // controls picker; a later press is then handled by the picker check above.
                if (errorFadeout.GetActive())
                {
                   if (gameManager.rwPlayer.GetButtonDown("Escape") || gameManager.rwPlayer.GetButtonDown("Cancel"))
                   {
                        CloseErrorDialog();
                   }
                }

            }
        }
        else if (SceneManager.GetActiveScene().name == "TitleScreen")
        {
            if (shouldLoadGameWSA)
            {
                shouldLoadGameWSA = false;
            }

            // The flag is cleared before the call, so it triggers one exit attempt per request.
            if (shouldLeaveTitleScreen)
            {
                shouldLeaveTitleScreen = false;
                ExitTitleScreen();
            }

            //Added a check so that we are not constantly looking for the gamemanager
            if (gameManager != null && gameManager.rwPlayer != null)
            {
                // On the title screen, back quits the game, gated on navigation events like the
                // main menu case.
                if (gameManager.rwPlayer.GetButtonDown("Escape") || gameManager.rwPlayer.GetButtonDown("Cancel"))
                {
                    if (EventSystem.current.sendNavigationEvents)
                    {
                        // Requires a Fader in the title scene, since the result of
                        // FindObjectOfType is used directly; this sets the same quick fade as
                        // QuitFromTitleScreen.
                        FindObjectOfType<Fader>().fadeOutSpeed = -1;
                        gameManager.ExitGame();
                    }
                    return;
                }
            }
        }
    }

    /// <summary>
    /// Hides the dialog, then either opens the controller picker or returns focus to the single
    /// player button. The picker closing writes controlsScreen.txt = 1, so the picker follows each
    /// closed dialog until the player has closed it once.
    /// </summary>
    public void CloseErrorDialog()
    {
        if (errorFadeout != null)
        {
            errorFadeout.SetActive(false);
        }

        // Check to see whether the controls screen should appear or not. If they previously have selected the controls and chose controls screen in the settings menu
        // then we don't trigger.
        if (!PlayerPrefs.HasKey("controlsScreen.txt") || PlayerPrefs.GetInt("controlsScreen.txt") != 1)
        {
            ControllerChoiceActive(true);
        } else
        {
            if (singlePlayer) EventSystem.current.SetSelectedGameObject(singlePlayer);
        }
    }

    #region main menu

    /// <summary>
    /// Leaves the title screen for either Story or MainMenu. Each guard that fails returns without
    /// side effects, so a rejected call changes nothing and can simply be made again later.
    /// </summary>
    public void ExitTitleScreen()
    {
        // Only works on title screen
        if (SceneManager.GetActiveScene().name != "TitleScreen")
        {
            return;
        }
        // If there's a fader in the scene, check to see if the scene is starting, there's no scene to load, or the fade is not black to allow movement.
        if (FindObjectOfType<Fader>() != null)
        {
            // Rejects the exit while a scene is starting, while a load is already queued, or while
            // the overlay alpha is above 0.2. For example, alpha 0.5 halfway through a fade blocks
            // the exit, while 0.1 lets it go ahead.
            if (FindObjectOfType<Fader>().sceneStarting || FindObjectOfType<Fader>().sceneToLoad != string.Empty || FindObjectOfType<Fader>().guiTexture.color.a > 0.2f)
            {
                return;
            }
        }
        // If event system cannot send navigation events, don't allow exiting title screen.
        if (EventSystem.current != null)
        {
            // Also blocked while the EventSystem is not sending navigation events, the same gate
            // used on back presses in Update.
            if (!EventSystem.current.sendNavigationEvents)
            {
                return;
            }
        }

        // If we don't have a reference to the game manager, let's find it
        if (gameManager == null)
        {
            // Looked up again in case Awake ran when no GameManager existed, because LoadLevel is
            // called on it below.
            gameManager = FindObjectOfType<GameManager>();
        }
        // Play the title screen bell sound as they exit out of the menu. If no bell is found, do not play the sound.
        if (GameObject.Find("Bell Audio") != null)
        {
            GameObject.Find("Bell Audio").GetComponent<AudioSource>().Play();
        }

        // Engage the white out - whether or not it's set to 'on' in the inspector
        WhiteOut whiteout = FindObjectOfType<WhiteOut>();
        if (whiteout != null)
        {
            // The white-out is enabled before the load is requested, so it covers the transition
            // regardless of its inspector setting.
            whiteout.Enable();
        }

        // If the player has played before (ie has a file up) -->main menu. If this is a new user, show the story (Introduction) first.
        if (!PlayerPrefs.HasKey("story.txt"))
        {
            // A missing story.txt marks a new player. This method does not write the key, so Story
            // keeps being chosen until something else sets it.
            gameManager.LoadLevel("Story");
        } else
        {
            gameManager.LoadLevel("MainMenu");
        }

    }

    GameObject beginGame;
    /// <summary>
    /// The picker and its buttons are found in Start only in scenes that contain them; everywhere
    /// else they remain null, and ControllerChoiceActive checks before each use.
    /// </summary>
    GameObject controlsChoices;
    GameObject modernTank;
    GameObject classicTank;
    GameObject action;
    GameObject mouseLook;
    GameObject mouseLookAction;
    GameObject mouseActionHybrid;

    /// <summary>
    /// Shows or hides the controller picker. Showing it focuses the button for the saved scheme and
    /// refreshes the label, while hiding it records that the picker was seen and moves focus back
    /// to the single player button.
    /// </summary>
    public void ControllerChoiceActive(bool state)
    {
        //This can happen when going from Title to Story to Main Menu in the Editor
        if (controlsChoices == null)
        {
            return;
        }

        controlsChoices.SetActive(state);

        if (state == true)
        {

            if (PlayerPrefs.HasKey("defaultControls.txt"))
            {
                // A saved 1 focuses Classic Tank. A saved 0, or any other value such as 3, focuses
                // Modern Tank.
                switch (PlayerPrefs.GetInt("defaultControls.txt"))
                {
                    case (1):

                        if (classicTank != null)
                        {
                            EventSystem.current.SetSelectedGameObject(classicTank);
                        }
                        break;
                    case (0):

                        if (modernTank != null)
                        {
                            EventSystem.current.SetSelectedGameObject(modernTank);
                        }
                        break;
                    default:

                        if (modernTank != null)
                        {
                            EventSystem.current.SetSelectedGameObject(modernTank);
                        }
                        break;
                }

                // The header is refreshed only when a scheme has been saved; with no key, focus
                // goes to Modern Tank and the header keeps its scene text.
                UpdateControlsDisplay();
            } else
            {
                if (modernTank != null)
                {
                    EventSystem.current.SetSelectedGameObject(modernTank);
                }
            }
        } else {
            // Let's record that the player has seen the controls screen
            PlayerPrefs.SetInt("controlsScreen.txt", 1);
            // Focus returns to the main menu's single player button when it exists, so a gamepad
            // user is not left without a selection.
            if (singlePlayer) EventSystem.current.SetSelectedGameObject(singlePlayer);
        }
    }
    
    /// <summary>
    /// Saves the given scheme straight away and refreshes the header. Values other than 0 and 1 are
    /// stored as given, and ControllerChoiceActive later treats them as Modern.
    /// </summary>
    public void SetControlScheme(int change)
    {
        PlayerPrefs.SetInt("defaultControls.txt", change);

        UpdateControlsDisplay();
    }

    public void UpdateControlsDisplay()
    {
        // GetInt returns 0 when the key is missing, so the header then reads Modern.
        int currentSelect = PlayerPrefs.GetInt("defaultControls.txt");

        string control = "Selection: <color=white>";


        // Any value other than 0 or 1 appends no name and leaves an empty colored span after
        // "Selection: ".
        switch (currentSelect)
        {
            case 1:
                control += "Classic Tank";
                break;
            case 0:
                control += "Modern";
                break;
        }

        control += "</color>";

        // The header is looked up again on every call and has to be active to be found; if it is
        // not, the label is left unchanged.
        if(GameObject.Find("Selected Controls Header") != null)
        {
            GameObject.Find("Selected Controls Header").GetComponent<UnityEngine.UI.Text>().text = control;
        }
    }

    /// <summary>
    /// Quits from the title screen with the same quick fade as the back button in Update. It first
    /// fetches the GameManager if the reference is missing, and needs a Fader in the scene.
    /// </summary>
    public void QuitFromTitleScreen()
    {
        if (gameManager == null)
        {
            gameManager = FindObjectOfType<GameManager>();
        }

        FindObjectOfType<Fader>().fadeOutSpeed = -1; // Make fade to black quickly
        gameManager.ExitGame();
    }

    public void SwitchProfile()
    {
    }
    #endregion


}
