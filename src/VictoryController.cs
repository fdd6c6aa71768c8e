/*
 * Runs the end-of-round screen. Enable takes an EndState code, shows the victory view, fills the
 * scoreboard, and sets the banner, sound and stats through one of the Set*State methods, then
 * picks the local player to spectate. After that, Update handles gamepad input and refreshes the
 * scoreboard every five seconds in online play. LateUpdate points the fixed camera at the
 * spectated player, using the camera-position object named in that player's "cpos" property. The
 * methods share state, whoSpectate, the cached players array and two registered flags, and the
 * flags keep sounds and stats from repeating. Awake must find every UI object by name before any
 * other method runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Endgame;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Rewired;
using BehaviorDesigner.Runtime;
using M3DFactory;
using UnityEngine.AI;
using Opsive.ThirdPersonController;
using Photon;
using DarkTonic.MasterAudio;
using LORMETRO.Widgets.Table;

/// <summary>
/// Awake stores this instance in gameManager.victoryController, so the GameManager can reach it
/// once the scene has loaded.
/// </summary>
public class VictoryController : Photon.PunBehaviour
{

    /// <summary>
    /// Codes passed to Enable and kept in state. Enable handles DEAD, TEAMWIPE, VICTORY and
    /// BOTDEATH; any other value, NONE included, changes neither the banner nor state.
    /// </summary>
    public class EndState
    {
        public const int DEAD = 0;
        public const int TEAMWIPE = 1;
        public const int VICTORY = 2;
        public const int BOTDEATH = 3;
        public const int NONE = -1;     // No end state yet: the round is still on.
    }

    private Camera cam;

    /// <summary>
    /// Banner sprites for victoryImage. The victory banner comes from SetVictoryState and
    /// UpdateScoreboardView. The dead banner comes from SetDeadState, from offline wipes and from
    /// forceDeadBanner. The wipe banner comes from SetTeamWipeState and online wipes, and
    /// partnerDiedBanner only from SetBotDeathState.
    /// </summary>
    public Sprite victoryBanner;
    public Sprite deadBanner;
    public Sprite wipeBanner;
    public Sprite partnerDiedBanner;

    private GameManager gameManager;
    private AudioSource audioSource;

    /// <summary>
    /// successSFX plays when a victory is first registered, deadSFX on the dead and bot-death
    /// states, and teamWipeSFX on a team wipe, each guarded by its registered flag.
    /// </summary>
    public AudioClip successSFX;
    public AudioClip deadSFX;
    public AudioClip teamWipeSFX;

    /// <summary>
    /// Image whose sprite shows the outcome. Several methods overwrite it, and LateUpdate can force
    /// it back to deadBanner.
    /// </summary>
    private Image victoryImage;
    private Text scenarioAndDifficultyDisplay;

    private GameObject victoryView;
    /// <summary>
    /// Public, but Awake reassigns it with GameObject.Find, so any value set in the inspector is
    /// replaced.
    /// </summary>
    public GameObject exit;
    private GameObject nextPlayer;
    private GameObject prevPlayer;
    /// <summary>
    /// Score Toggle.
    /// </summary>
    public GameObject scores;
    /// <summary>
    /// The Continue button. UpdateScoreboardView and ShowHideAll show it only to the online master
    /// client.
    /// </summary>
    private GameObject continueNext;

    private GameObject victoryFadeout;
    private GameObject victoryOptionsGradient;
    private GameObject victoryControlsGradient;

    /// <summary>
    /// HUD texts that Enable switches off when the end screen opens; this class never turns them
    /// back on.
    /// </summary>
    private GameObject playerLocationText;
    private GameObject playerObjectiveText;
    private GameObject playerToxicText;
    private GameObject playerHordeText;
    private GameObject playerMiddleAlertText;
    private GameObject playerMiddleAlertTextTiny;
    private GameObject playerLocationEnterText;

    /// <summary>
    /// Gamepad hint objects under VictoryView; ShowHideAll toggles them together with the rest of
    /// the screen.
    /// </summary>
    GameObject aButton;
    GameObject yButton;
    GameObject lbButton;
    GameObject rbButton;
    GameObject backButton;
    GameObject victoryPlayTimer;

    /// <summary>
    /// The scoreboard table. SetScoreListviewColumns builds it with four body rows, and
    /// UpdateScoreboardView writes into rows 0 to 3.
    /// </summary>
    Table scoresListView2;

    /// <summary>
    /// Set once a wipe or solo death has been counted, so later calls of the state methods neither
    /// replay the sound nor count TEAM_WIPES again. teamVictoryRegistered does the same for
    /// victories.
    /// </summary>
    bool teamWipeRegistered = false;
    bool teamVictoryRegistered = false;

    public Sprite hostImage;
    public Sprite transparentImage;

    /// <summary>
    /// The current EndState code. It stays NONE until a Set*State method runs, and ExitButton,
    /// UpdateScoreboardView and ShowHideAll read it.
    /// </summary>
    public int state = EndState.NONE;
    string playerSelectedInBrowser = String.Empty;
    public bool showScores = false;
    /// <summary>
    /// An index into the players array, not a Photon player ID. LateUpdate bounds-checks it because
    /// players can be refreshed to a shorter array.
    /// </summary>
    public int whoSpectate = 0;

    /// <summary>
    /// Cached result of FindObjectsOfType. SpectateMe, the Next/Prev buttons and SetDeadState
    /// refresh it; SetBotDeathState and SetVictoryState use whatever is cached.
    /// </summary>
    Player[] players;
    /// <summary>
    /// Countdown in seconds. It starts at 0, so the first online Update after Enable refreshes the
    /// scoreboard at once.
    /// </summary>
    float scoreResetTimer;

    /// <summary>
    /// Set by Enable, and never cleared here. Update and LateUpdate do nothing beyond their setup
    /// checks until it is true.
    /// </summary>
    public bool inUse = false;

    /// <summary>
    /// Set by ShowHideAll(false). It stops Update from refreshing or reading input, but LateUpdate
    /// keeps steering the camera.
    /// </summary>
    private bool hideOverride = false;

    OB3DFixedCamera fixedCamera;
    OB3DXPSystem xpSystem;

    /// <summary>
    /// Set by ExitButton offline after a death or wipe. LateUpdate then forces the dead banner
    /// every frame, even before its inUse check.
    /// </summary>
    bool forceDeadBanner = false;

    /// <summary>
    /// Finds scene objects by exact name. GameObject.Find only returns active objects, so
    /// VictoryView and its buttons must be active when Awake runs, and Start hides the view
    /// afterwards. A renamed object makes this method throw a NullReferenceException.
    /// </summary>
    void Awake()
    {
        gameManager = FindObjectOfType(typeof(GameManager)) as GameManager;
        xpSystem = FindObjectOfType<OB3DXPSystem>();
        // Needs a GameManager in the scene; without one, this line throws.
        gameManager.victoryController = this;

        fixedCamera = FindObjectOfType<OB3DFixedCamera>();
        audioSource = GetComponent<AudioSource>();
        cam = FindObjectOfType<Camera>();
        // Only a first snapshot of the players; later methods search for them again because
        // players can join, leave or spawn after Awake.
        players = FindObjectsOfType(typeof(Player)) as Player[];

        victoryView = GameObject.Find("VictoryView");
        victoryFadeout = GameObject.Find("Main Victory FadeOut");
        victoryImage = victoryView.transform.Find("Victory Image").GetComponent<Image>();
        scenarioAndDifficultyDisplay = victoryView.transform.Find("Scenario and Difficulty Display").GetComponent<Text>();
        victoryOptionsGradient = GameObject.Find("Victory Options Gradient");
        victoryControlsGradient = GameObject.Find("Victory Controls Gradient");
        playerLocationText = GameObject.Find("PlayerLocationText");
        playerObjectiveText = GameObject.Find("PlayerObjectiveText");
        playerToxicText = GameObject.Find("PlayerToxicText");
        playerHordeText = GameObject.Find("PlayerHordeText");
        playerMiddleAlertText = GameObject.Find("PlayerMiddleAlertText");
        playerMiddleAlertTextTiny = GameObject.Find("PlayerMiddleAlertTextTiny");
        playerLocationEnterText = GameObject.Find("PlayerLocationEnterText");


        aButton = victoryView.transform.Find("A Button").gameObject;
        yButton = victoryView.transform.Find("Y Button").gameObject;
        lbButton = victoryView.transform.Find("Left Bumper Button").gameObject;
        rbButton = victoryView.transform.Find("Right Bumper Button").gameObject;
        backButton = victoryView.transform.Find("Back Button").gameObject;
        victoryPlayTimer = victoryView.transform.Find("Victory Play Timer").gameObject;


        exit = GameObject.Find("Exit Victory");
        // Listeners run in the order they were added, so each button plays the click sound before
        // its action.
        exit.GetComponent<Button>().onClick.AddListener(gameManager.PlayClickSound);
        exit.GetComponent<Button>().onClick.AddListener(ExitButton);

        scores = GameObject.Find("Score Toggle");
        scores.GetComponent<Button>().onClick.AddListener(gameManager.PlayClickSound);
        scores.GetComponent<Button>().onClick.AddListener(ScoresToggleButton);

        // Offline, Scores and Exit get explicit navigation pointing at each other, so the gamepad
        // moves only between these two. The next block sets the link in the reverse direction.
        if (PhotonNetwork.offlineMode)
        {
            // only one option in menu list, so grab focus to right
            UnityEngine.UI.Navigation newNavigationS = new UnityEngine.UI.Navigation();
            newNavigationS.mode = UnityEngine.UI.Navigation.Mode.Explicit;
            newNavigationS.selectOnRight = exit.GetComponent<Button>();
            scores.GetComponent<Button>().navigation = newNavigationS;
        }

        if (PhotonNetwork.offlineMode)
        {
            // only one option in menu list, so grab focus to left
            UnityEngine.UI.Navigation newNavigationS = new UnityEngine.UI.Navigation();
            newNavigationS.mode = UnityEngine.UI.Navigation.Mode.Explicit;
            newNavigationS.selectOnLeft = scores.GetComponent<Button>();
            exit.GetComponent<Button>().navigation = newNavigationS;
        }

        nextPlayer = GameObject.Find("Next Player");
        nextPlayer.GetComponent<Button>().onClick.AddListener(gameManager.PlayClickSound);
        nextPlayer.GetComponent<Button>().onClick.AddListener(NextPlayerButton);
        prevPlayer = GameObject.Find("Prev Player");
        prevPlayer.GetComponent<Button>().onClick.AddListener(gameManager.PlayClickSound);
        prevPlayer.GetComponent<Button>().onClick.AddListener(PrevPlayerButton);

        continueNext = GameObject.Find("Continue Next");
        continueNext.GetComponent<Button>().onClick.AddListener(gameManager.PlayClickSound);
        continueNext.GetComponent<Button>().onClick.AddListener(ContinueNextButton);
        scoresListView2 = GameObject.Find("Scores ListView2").GetComponent<Table>();

        // Offline, the spectate buttons are hidden and Scores stays visible.
        if (PhotonNetwork.offlineMode)
        {
            nextPlayer.SetActive(false);
            prevPlayer.SetActive(false);
            scores.SetActive(true);
        }
        // Continue starts hidden; UpdateScoreboardView and ShowHideAll decide when to show it.
        continueNext.SetActive(false);
    }

    /// <summary>
    /// Runs after Awake has found the children of VictoryView, so hiding the view here does not
    /// break those lookups.
    /// </summary>
    void Start()
    {
        victoryView.SetActive(false);
    }

	
	/// <summary>
	/// Checks run in order: setup, inUse, then the player is blocked, then hideOverride. The local
	/// player stays blocked every frame while the screen is in use, even while it is hidden.
	/// </summary>
	void Update ()
    {
        if (!gameManager.firstTimeSetupDone) return;

	    if (!inUse) return;

        if (gameManager != null && gameManager.curPlayer != null)
            gameManager.curPlayer.player.blockPlayerAction = true;

        if (hideOverride) return;

        // Online, the scoreboard is rebuilt from player properties every 5 seconds. Offline, it
        // changes only through explicit calls.
        if (!PhotonNetwork.offlineMode)
        {
            scoreResetTimer -= Time.deltaTime;
            if (scoreResetTimer < 0)
            {
                UpdateScoreboardView();

                scoreResetTimer = 5.0f;
            }
        }

        // Rewired action names; "InvUseEquip" opens or closes the scoreboard, and the other two
        // cycle the spectated player.
        if (gameManager.rwPlayer.GetButtonDown("InvUseEquip"))
        {
            ScoresToggleButton();
        }

        // Next Player
        if (gameManager.rwPlayer.GetButtonDown("NextPlayer"))
        {
            NextPlayerButton();
        }

        // Prev Player
        if (gameManager.rwPlayer.GetButtonDown("PrevPlayer"))
        {
            PrevPlayerButton();
        }
	}

    /// <summary>
    /// Finds the spectated player's Photon owner in PhotonNetwork.playerList, because
    /// GetPlayerProperty takes that list index rather than the Player array index. It then moves
    /// the fixed camera to the object named by the player's "cpos" property and faces it toward
    /// that player.
    /// </summary>
    void LateUpdate()
    {
        if (!gameManager.firstTimeSetupDone) return;

        if (forceDeadBanner && victoryImage.sprite != deadBanner)
        {
            victoryImage.sprite = deadBanner;
        }

        if (!inUse) return;

        if (whoSpectate >= 0 && whoSpectate < players.Length && players[whoSpectate] != null && players[whoSpectate].photonView != null)
        {
            // Compares the Photon owner ID with each entry; playerIndex keeps the last match.
            int playerIndex = -1;
            for (int c = 0; c < PhotonNetwork.playerList.Length; ++c)
            {
                if (PhotonNetwork.playerList[c].ID == players[whoSpectate].photonView.ownerId)
                {
                    playerIndex = c;
                }
            }

            // No match, as when the owner is not in the player list, leaves the camera where it
            // is.
            if (playerIndex == -1) return;

            string cameraPosName = gameManager.GetPlayerProperty<string>(playerIndex, "cpos");

            // When cpos names the current location and faceObj is already this player, the branch
            // is skipped, so GameObject.Find runs only on a change. A name that finds no object
            // also leaves the camera alone.
            if (cameraPosName != null && (cameraPosName != fixedCamera.locationObj.name || fixedCamera.faceObj != players[whoSpectate].gameObject))
            {
                GameObject cameraPos;
                if ((cameraPos = GameObject.Find(cameraPosName)) != null)
                {
                    fixedCamera.locationObj = cameraPos;
                    fixedCamera.faceObj = players[whoSpectate].gameObject;
                }
            }
        }
    }

    /// <summary>
    /// Refreshes players and spectates the first one owned locally. If none is local it falls back
    /// to index 0; with an empty array, LateUpdate's bounds check then skips the camera.
    /// </summary>
    public void SpectateMe()
    {
        players = FindObjectsOfType(typeof(Player)) as Player[];
        for (int i = 0; i < players.Length; ++i)
        {
            if (players[i].photonView.isMine)
            {
                whoSpectate = i;
                return;
            }
        }

        whoSpectate = 0;

    }

    /// <summary>
    /// Clears the "Level" and "TileLevel" room properties and shows the view before building the
    /// table. SpectateMe runs after the state method, so it replaces any whoSpectate choice the
    /// state method made. The UpdateScoreboardView call here runs before state is set, so the state
    /// method's banner is the one left on screen.
    /// </summary>
    public void Enable(int stateMode)
    {
        gameManager.SetRoomProperty<string>("Level", null);
        gameManager.SetRoomProperty<string>("TileLevel", null);

        gameManager.VibrateControllerStop();

        inUse = true;

        victoryView.SetActive(true);

        SetScoreListviewColumns();
        UpdateScoreboardView();

        // Unity rich-text tags colour the scenario and difficulty names yellow.
        scenarioAndDifficultyDisplay.text = "<color=yellow>" + gameManager.ScenarioName(gameManager.gameScenario) + "</color> on <color=yellow>" + gameManager.DifficultyName(gameManager.gameDifficulty) + "</color>";

        if (stateMode == EndState.DEAD)
        {
            SetDeadState();
        }
        else if (stateMode == EndState.TEAMWIPE)
        {
            SetTeamWipeState();
        }
        else if (stateMode == EndState.VICTORY)
        {
            SetVictoryState();
        }
        else if (stateMode == EndState.BOTDEATH)
        {
            SetBotDeathState();
        }

        SpectateMe();
        playerLocationText.SetActive(false);
        playerObjectiveText.SetActive(false);
        playerToxicText.SetActive(false);
        playerHordeText.SetActive(false);
        playerMiddleAlertText.SetActive(false);
        gameManager.blockadeBar.SetActive(false);
        playerMiddleAlertTextTiny.SetActive(false);
        playerLocationEnterText.SetActive(false);

        if (PhotonNetwork.offlineMode)
        {
            lbButton.SetActive(false);
            rbButton.SetActive(false);
        }

        // Gives the gamepad focus to the Scores button. Unity's bool conversion also treats a
        // destroyed object as false.
        if (scores)
        {
            EventSystem.current.SetSelectedGameObject(scores);
        }
    }

    /// <summary>
    /// Offline, after a death or wipe, sets forceDeadBanner so LateUpdate keeps the dead banner
    /// while the game returns to the main menu.
    /// </summary>
    public void ExitButton()
    {
        if (Debug.isDebugBuild) Debug.Log("VictoryController :: ExitButton() - Leaving game without party.");

        if (PhotonNetwork.offlineMode)
        {
            if (state == EndState.DEAD || state == EndState.TEAMWIPE)
            {
                forceDeadBanner = true;
            }
        }

        // Set before ReturnToMainMenu so the GameManager sees it during that call.
        gameManager.reconnectOnDisconnect = true;
        gameManager.ReturnToMainMenu(true);
    }

    /// <summary>
    /// Refreshes players first, then steps forward with wraparound. With 3 players and whoSpectate
    /// 2, it goes to 3, which wraps to 0.
    /// </summary>
    public void NextPlayerButton()
    {
        players = FindObjectsOfType(typeof(Player)) as Player[];

        if (players == null || players.Length <= 0) return;

        whoSpectate++;

        if (whoSpectate >= players.Length)
        {
            whoSpectate = 0;
        }
    }

    /// <summary>
    /// Steps backward with wraparound. With 3 players and whoSpectate 0, it goes to -1, which
    /// becomes 2.
    /// </summary>
    public void PrevPlayerButton()
    {
        players = FindObjectsOfType(typeof(Player)) as Player[];

        if (players == null || players.Length <= 0) return;

        whoSpectate--;

        if (whoSpectate < 0)
        {
            whoSpectate = players.Length - 1;
        }

    }

    /// <summary>
    /// Uses the table's active state to flip the table, banner, backdrops, timer and scenario text
    /// together. The columns are rebuilt and filled on every toggle, even when hiding.
    /// </summary>
    public void ScoresToggleButton()
    {
        if (scoresListView2.gameObject.GetActive())
        {
            scoresListView2.gameObject.SetActive(false);
            victoryFadeout.SetActive(false);
            victoryOptionsGradient.SetActive(false);
            victoryControlsGradient.SetActive(false);
            victoryImage.gameObject.SetActive(false);
            victoryPlayTimer.SetActive(false);
            scenarioAndDifficultyDisplay.gameObject.SetActive(false);
        }
        else 
        {
            scoresListView2.gameObject.SetActive(true);
            victoryFadeout.SetActive(true);
            victoryOptionsGradient.SetActive(true);
            victoryControlsGradient.SetActive(true);
            victoryImage.gameObject.SetActive(true);
            victoryPlayTimer.SetActive(true);
            scenarioAndDifficultyDisplay.gameObject.SetActive(true);
            UpdateScoreboardView();
        }

        SetScoreListviewColumns();
        UpdateScoreboardView();
    }


    /// <summary>
    /// Online, only the master client sees this button.
    /// </summary>
    public void ContinueNextButton()
    {
        gameManager.ReturnToMultiplayerLobby();
    }

    /// <summary>
    /// Works on the cached players array without refreshing it, and spectates its first non-null
    /// entry. TEAM_WIPES is counted only when at most one Player exists. With two players, the
    /// sound plays but the flag stays false, so a later call plays it again.
    /// </summary>
    public void SetBotDeathState()
    {
        state = EndState.BOTDEATH;
        victoryImage.sprite = partnerDiedBanner;
        if (players != null)
        {
            for (int i = 0; i < players.Length; ++i)
            {
                if (players[i] != null)
                {
                    whoSpectate = i;
                    break;
                }
            }
        }

        if (!teamWipeRegistered)
        {
            audioSource.PlayOneShot(deadSFX);
        }
        if (players == null || players.Length == 0 || players.Length == 1)
        {
            if (!teamWipeRegistered && SteamManager.Initialized && gameManager.GetSteamStats() != null)
            {
                gameManager.GetSteamStats().IncrementStat(Stat.TEAM_WIPES, 1, true);
            }

            teamWipeRegistered = true;
        }
    }

    /// <summary>
    /// Same flow as SetBotDeathState, but it refreshes players first and shows deadBanner.
    /// </summary>
    public void SetDeadState()
    {
        state = EndState.DEAD;
        victoryImage.sprite = deadBanner;
        players = FindObjectsOfType(typeof(Player)) as Player[];
        if (players != null)
        {
            for (int i = 0; i < players.Length; ++i)
            {
                if (players[i] != null)
                {
                    whoSpectate = i;
                    break;
                }
            }
        }

        if (!teamWipeRegistered)
        {
            audioSource.PlayOneShot(deadSFX);
        }
        if (players == null || players.Length == 0 || players.Length == 1)
        {
            if (!teamWipeRegistered && SteamManager.Initialized && gameManager.GetSteamStats() != null)
            {
                gameManager.GetSteamStats().IncrementStat(Stat.TEAM_WIPES, 1, true);
            }

            teamWipeRegistered = true;
        }
    }

    /// <summary>
    /// Plays the wipe sound, freezes the zombies and counts TEAM_WIPES on the first call only. The
    /// registered flag is set before state and the banner.
    /// </summary>
    public void SetTeamWipeState()
    {
        if (!teamWipeRegistered)
        {
            audioSource.PlayOneShot(teamWipeSFX);
        }
        StopAI();

        if (!teamWipeRegistered && gameManager.GetSteamStats() != null && gameManager.GetSteamStats() != null)
        {
            gameManager.GetSteamStats().IncrementStat(Stat.TEAM_WIPES, 1, true);
        }

        teamWipeRegistered = true;

        state = EndState.TEAMWIPE;
        victoryImage.sprite = wipeBanner;
    }

    /// <summary>
    /// Stats and XP are recorded only when GetSteamStats returns an object. teamVictoryRegistered
    /// is set either way, so a later call neither replays the sound nor counts the victory.
    /// </summary>
    public void SetVictoryState()
    {
        if (!teamVictoryRegistered)
        {
            audioSource.PlayOneShot(successSFX);
        }
        StopAI();

        if (gameManager.GetSteamStats() != null)
        {
            if (!teamVictoryRegistered && gameManager.GetSteamStats() != null)
            {
                gameManager.GetSteamStats().IncrementStat(Stat.TEAM_VICTORIES, 1, true);

                // XP uses the local player's current health, or 0 when there is no current player.
                if (xpSystem != null)
                {
                    int hp = 0;
                    if (gameManager != null && gameManager.curPlayer != null)
                        hp = gameManager.curPlayer.player.health;

                    int xpEarned = xpSystem.AwardXPForScenarioClear(gameManager.gameCharacter, gameManager.gameDifficulty, hp);
                    gameManager.EarnedXP(xpEarned, false);
                }
            }

            // Outside the Tutorial scene, the difficulty picks the clear stat: NORMAL counts
            // CLEAR_EASY, HARD counts CLEAR_NORMAL, BIOHAZARD counts CLEAR_HARD and NIGHTMARE
            // counts CLEAR_INSANE. Other difficulties count none.
            if (SceneManager.GetActiveScene().name != "Tutorial")
            {
                if (gameManager.gameDifficulty == Difficulty.NORMAL)
                {
                    if (!teamVictoryRegistered && gameManager.GetSteamStats() != null)
                    {
                        gameManager.GetSteamStats().IncrementStat(Stat.CLEAR_EASY, 1, true);
                    }
                }
                else if (gameManager.gameDifficulty == Difficulty.HARD)
                {
                    if (!teamVictoryRegistered && gameManager.GetSteamStats() != null)
                    {
                        gameManager.GetSteamStats().IncrementStat(Stat.CLEAR_NORMAL, 1, true);
                    }
                }
                else if (gameManager.gameDifficulty == Difficulty.BIOHAZARD)
                {
                    if (!teamVictoryRegistered && gameManager.GetSteamStats() != null)
                    {
                        gameManager.GetSteamStats().IncrementStat(Stat.CLEAR_HARD, 1, true);
                    }
                }
                else if (gameManager.gameDifficulty == Difficulty.NIGHTMARE)
                {
                    if (!teamVictoryRegistered && gameManager.GetSteamStats() != null)
                    {
                        gameManager.GetSteamStats().IncrementStat(Stat.CLEAR_INSANE, 1, true);
                    }
                }

                int kills = gameManager.GetPlayerProperty<int>("kills");

            }

            // The active scene's exact name picks the per-scenario victory stat; any other scene
            // name counts none.
            if (SceneManager.GetActiveScene().name == "Tutorial")
            {
                if (!teamVictoryRegistered && gameManager.GetSteamStats() != null)
                {
                    gameManager.GetSteamStats().IncrementStat(Stat.TUTORIAL_VICTORIES, 1, true);
                }
            }
            else if (SceneManager.GetActiveScene().name == "Outbreak")  // Scenario One
            {
                if (!teamVictoryRegistered && gameManager.GetSteamStats() != null)
                {
                    gameManager.GetSteamStats().IncrementStat(Stat.SCENARIO_ONE_VICTORIES, 1, true);
                }
            }
            else if (SceneManager.GetActiveScene().name == "Chasmal")   // Scenario Two
            {
                if (!teamVictoryRegistered && gameManager.GetSteamStats() != null)
                {
                    gameManager.GetSteamStats().IncrementStat(Stat.SCENARIO_TWO_VICTORIES, 1, true);
                }
            }
            else if (SceneManager.GetActiveScene().name == "Miasma")   // Scenario Three
            {
                if (!teamVictoryRegistered && gameManager.GetSteamStats() != null)
                {
                    gameManager.GetSteamStats().IncrementStat(Stat.SCENARIO_THREE_VICTORIES, 1, true);
                }
            }
            else if (SceneManager.GetActiveScene().name == "Enkindle")   // Scenario Four
            {
                if (!teamVictoryRegistered && gameManager.GetSteamStats() != null)
                {
                    gameManager.GetSteamStats().IncrementStat(Stat.SCENARIO_FOUR_VICTORIES, 1, true);
                }
            }
            else if (SceneManager.GetActiveScene().name == "Captive")   // Scenario Five
            {
                if (!teamVictoryRegistered && gameManager.GetSteamStats() != null)
                {
                    gameManager.GetSteamStats().IncrementStat(Stat.SCENARIO_FIVE_VICTORIES, 1, true);
                }
            }


        }

        teamVictoryRegistered = true;

        state = EndState.VICTORY;
        victoryImage.sprite = victoryBanner;

        // Spectates the first main player in the cached array; if there is none, whoSpectate is
        // left unchanged.
        if (players != null)
        {
            for (int i = 0; i < players.Length; ++i)
            {
                if (players[i] != null && players[i].player.mainPlayer)
                {
                    whoSpectate = i;
                    break;
                }

            }
        }
    }

    /// <summary>
    /// Runs only offline or on the master client. For each BehaviorTree tagged "Zombie", it
    /// disables the tree, makes the Rigidbody kinematic and clears any NavMeshAgent path, so the
    /// zombies stop in place. Each tagged object must have a Rigidbody.
    /// </summary>
    public void StopAI()
    {
        if (PhotonNetwork.offlineMode || PhotonNetwork.isMasterClient)
        {
            BehaviorTree[] bt = FindObjectsOfType<BehaviorTree>();

            if (bt != null)
            {
                for (int i = 0; i < bt.Length; ++i)
                {
                    if (bt[i] == null)
                        continue;

                    if (bt[i].tag == "Zombie")
                    {
                        bt[i].DisableBehavior(true);

                        bt[i].GetComponent<Rigidbody>().isKinematic = true;
                        NavMeshAgent agent = bt[i].GetComponent<NavMeshAgent>();
                        if (agent != null && agent.hasPath)
                        {
                            agent.ResetPath();
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Icon key "1" shows the host image and "2" the transparent one. Each call starts from
    /// ResetTable, adds six columns and four placeholder rows, each holding key "2" and five empty
    /// texts, which UpdateScoreboardView then overwrites.
    /// </summary>
    private void SetScoreListviewColumns()
    {
        Dictionary<string, Sprite> iconList = new Dictionary<string, Sprite>();

        iconList.Add("1", hostImage);
        iconList.Add("2", transparentImage);

        scoresListView2.ResetTable();
        scoresListView2.AddImageColumn(string.Empty, null, 16, 16);
        scoresListView2.AddTextColumn("<color=white>Player</color>", null, 150, 150);
        scoresListView2.AddTextColumn("<color=white>Char</color>", null, 100, 100);
        scoresListView2.AddTextColumn("<color=white>Health</color>", null, 75, 75);
        scoresListView2.AddTextColumn("<color=white>Gun Kills</color>", null, 90, 90);
        scoresListView2.AddTextColumn("<color=white>Gun Hit%</color>", null, 175, 175);
        scoresListView2.Initialize(onTableSelected, iconList, false, null);

        for (int i = 0; i < 4; i++)
        {
            Datum datum = Datum.Body(i.ToString());
            datum.elements.Add("2");
            datum.elements.Add(string.Empty);
            datum.elements.Add(string.Empty);
            datum.elements.Add(string.Empty);
            datum.elements.Add(string.Empty);
            datum.elements.Add(string.Empty);
            scoresListView2.data.Add(datum);
        }

        scoresListView2.StartRenderEngine();
    }

    /// <summary>
    /// Selection callback that Initialize requires; selecting a row does nothing.
    /// </summary>
    void onTableSelected(Datum datum)
    {
    }

    /// <summary>
    /// Rewrites the header, blanks all four rows, then fills row i from
    /// PhotonNetwork.playerList[i], which is also the index GetPlayerProperty takes. This relies on
    /// the player list having no more than four entries. The final block picks the banner and the
    /// Continue button from state and the number of living players.
    /// </summary>
    public void UpdateScoreboardView()
    {
        scoresListView2.headerRow.datum.elements[0].value = string.Empty;
        scoresListView2.headerRow.datum.elements[1].value = "<color=silver>Player</color>";
        scoresListView2.headerRow.datum.elements[2].value = "<color=silver>Character</color>";
        scoresListView2.headerRow.datum.elements[3].value = "<color=silver>Health</color>";
        scoresListView2.headerRow.datum.elements[4].value = "<color=silver>Gun Kills</color>";
        scoresListView2.headerRow.datum.elements[5].value = "<color=silver>Gun Hit%</color>";

        for (int i = 0; i < 4; i++)
        {
            // Resets every row to the transparent icon, so a host icon left from an earlier
            // refresh is cleared.
            scoresListView2.rows[i].datum.elements[0].value = "2";
            scoresListView2.rows[i].datum.elements[1].value = string.Empty;
            scoresListView2.rows[i].datum.elements[2].value = string.Empty;
            scoresListView2.rows[i].datum.elements[3].value = string.Empty;
            scoresListView2.rows[i].datum.elements[4].value = string.Empty;
            scoresListView2.rows[i].datum.elements[5].value = string.Empty;
        }

        for (int i = 0; i < PhotonNetwork.playerList.Length; ++i)
        {
            string playerName = PhotonNetwork.playerList[i].name;
            if (PhotonNetwork.playerList[i].isMasterClient)
            {
                scoresListView2.rows[i].datum.elements[0].value = "1";
            }

            string character = gameManager.CharacterName(gameManager.GetPlayerProperty(i, "chr"));
            int health = gameManager.GetPlayerProperty(i, "Health");
            int maxHealth = gameManager.GetPlayerProperty(i, "MaxHealth");
            string healthString = "N/A";
            int poison = gameManager.GetPlayerProperty(i, "Poison");

            // A value of -1 stands for a missing property, so it is shown as 0.
            int kills = gameManager.GetPlayerProperty(i, "kills");

            if (kills == -1)
                kills = 0;

            int svalid = gameManager.GetPlayerProperty(i, "svalid");
            if (svalid == -1)
                svalid = 0;
            int sfire = gameManager.GetPlayerProperty(i, "sfire");
            // Zero or missing shots become 1, so the division below never divides by zero. With 30
            // hits from 120 shots, accuracy is 25.00%.
            if (sfire == -1 || sfire == 0)
                sfire = 1;

            float accuracy = (float)svalid / sfire;
            accuracy *= 100.0f;

            // Dead beats poison, and poison beats the thresholds. For example, 40 of 100 health
            // gives 0.40, which shows Caution when the player is not poisoned.
            float healthpct = (float)health / maxHealth;
            if (healthpct <= 0.0f)
            {
                healthString = "<color=white>Dead</color>";
            }
            else if (poison != 0)
            {
                healthString = "<color=magenta>Poison</color>";
            }
            else if (healthpct < 0.30f)
            {
                healthString = "<color=red>Danger</color>";
            }
            else if (healthpct < 0.50f)
            {
                healthString = "<color=orange>Caution</color>";
            }
            else if (healthpct < 0.75f)
            {
                healthString = "<color=yellow>Warning</color>";
            }
            else
            {
                healthString = "<color=green>Fine</color>";
            }

            if (PhotonNetwork.playerList[i].isLocal)
            {
                playerName = "<color=yellow>" + playerName + "</color>";
            }

            if (!PhotonNetwork.offlineMode && PhotonNetwork.inRoom)
            {
                // Expects an int in the room properties under the player's ID followed by "SP";
                // values 0 to 3 colour the character name, and other values leave it plain.
                int specialty = (int)PhotonNetwork.room.customProperties[PhotonNetwork.playerList[i].ID + "SP"];

                if (specialty == 0)
                {
                    character = "<color=red>" + character + "</color>";
                }
                else if (specialty == 1)
                {
                    character = "<color=blue>" + character + "</color>";
                }
                else if (specialty == 2)
                {
                    character = "<color=green>" + character + "</color>";
                }
                else if (specialty == 3)
                {
                    character = "<color=magenta>" + character + "</color>";
                }
            }
            string killsStr = "<color=white>" + kills.ToString() + "</color>";
            string accuracyStr = "<color=white>" + accuracy.ToString("0.00") + "%</color>";

            scoresListView2.rows[i].datum.elements[1].value = playerName;
            scoresListView2.rows[i].datum.elements[2].value = character;
            scoresListView2.rows[i].datum.elements[3].value = healthString;
            scoresListView2.rows[i].datum.elements[4].value = killsStr;
            scoresListView2.rows[i].datum.elements[5].value = accuracyStr;
        }

        // A local array that hides the players field. A player counts as alive when its
        // CharacterHealth has CurrentHealth above 0.
        Player[] players = FindObjectsOfType<Player>();
        List<Player> alivePlayers = new List<Player>();
        foreach (Player p in players)
        {
            if (p.GetComponent<CharacterHealth>().CurrentHealth > 0)
            {
                alivePlayers.Add(p);
            }
        }
        

        // A victory always shows the victory banner. Otherwise, when nobody is alive or state is
        // TEAMWIPE, offline shows the dead banner and online the wipe banner, overwriting a banner
        // set earlier, BOTDEATH's included. Continue appears only for the online master client.
        if (state == EndState.VICTORY)
        {
            victoryImage.sprite = victoryBanner;

            if (!PhotonNetwork.offlineMode && PhotonNetwork.isMasterClient)
            {
                continueNext.SetActive(true);
            }
            else
            {
                continueNext.SetActive(false);
            }
        }
        else if (alivePlayers == null || alivePlayers.Count <= 0 || state == EndState.TEAMWIPE)
        {
            if (PhotonNetwork.offlineMode)
            {
                victoryImage.sprite = deadBanner;
            }
            else
            {
                victoryImage.sprite = wipeBanner;
            }

            if (!PhotonNetwork.offlineMode && PhotonNetwork.isMasterClient)
            {
                continueNext.SetActive(true);
            }
            else
            {
                continueNext.SetActive(false);
            }
        }
        else
        {
            continueNext.SetActive(false);
        }

    }

    void ScoresListView_SelectedIndexChanged(object sender, EventArgs e)
    {
        ListView sourceList = sender as ListView;

        if (sourceList == null) return;

        var selectedItems = sourceList.SelectedItems;
        if (selectedItems.Count <= 0) return;

        if (selectedItems[0].SubItems.Count <= 0) return;

        playerSelectedInBrowser = selectedItems[0].SubItems[0].Text;
    }

    /// <summary>
    /// Shows or hides the whole end screen, and hideOverride records whether it is hidden. Offline,
    /// the bumper hints are always hidden. It runs after UpdateScoreboardView and then sets
    /// Continue itself, so an online master after a victory with someone still alive ends with
    /// Continue hidden.
    /// </summary>
    public void ShowHideAll(bool show)
    {
        hideOverride = !show;
        victoryImage.gameObject.SetActive(show);
        aButton.SetActive(show);
        yButton.SetActive(show);
        if (!PhotonNetwork.offlineMode)
        {
            lbButton.SetActive(show);
            rbButton.SetActive(show);
        }
        else
        {
            lbButton.SetActive(false);
            rbButton.SetActive(false);
        }
        backButton.SetActive(show);
        scenarioAndDifficultyDisplay.gameObject.SetActive(show);
        victoryFadeout.SetActive(show);
        exit.SetActive(show);
        scores.SetActive(show);
        scoresListView2.gameObject.SetActive(show);
        victoryPlayTimer.SetActive(show);

        SetScoreListviewColumns();
        UpdateScoreboardView();

        if (!PhotonNetwork.offlineMode)
        {
            nextPlayer.SetActive(show);
            prevPlayer.SetActive(show);

            // Continue is shown only to the online master when nobody is alive or state is
            // TEAMWIPE; in every other case it is hidden.
            if (!PhotonNetwork.offlineMode && PhotonNetwork.isMasterClient)
            {
                Player[] players = FindObjectsOfType<Player>();
                List<Player> alivePlayers = new List<Player>();
                foreach (Player p in players)
                {
                    if (p.GetComponent<CharacterHealth>().CurrentHealth > 0)
                    {
                        alivePlayers.Add(p);
                    }
                }


                if (alivePlayers == null || alivePlayers.Count <= 0 || state == EndState.TEAMWIPE)
                {
                    continueNext.SetActive(show);
                }
                else
                {
                    continueNext.SetActive(false);
                }
            }
            else
            {
                continueNext.SetActive(false);
            }
        }
    }
}
