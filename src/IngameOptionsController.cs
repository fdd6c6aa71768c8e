/*
 * Drives an in-game lobby overlay for a Photon networked game: a four-row panel that shows each
 * room member's health state, inventory slots, name and colour, with a kick button and a
 * voice-mute button on each row. Awake looks up the UI by object name, wires each button to the
 * click sound and then to its action, hides the panel, and starts a repeating SyncLobbyView that
 * redraws only while inUse is set and the panel is active. Row index p stands for
 * PhotonNetwork.playerList[p], and FetchSpeakerInformation fills speakers in that same order and
 * keeps the local voice recorder in myRec, which MutePlayer and RestartRecorder then act on. Mute
 * state is shared through player properties: "mtr" for the local microphone and "spk" plus the
 * owner ID for each remote speaker, where 1 means muted.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class IngameOptionsController : Photon.PunBehaviour {
public AudioSource audioSource;
public AudioClip selectItem;
/// <summary>
/// Rebuilt by FetchSpeakerInformation with one entry per PhotonNetwork.playerList entry, in the
/// same order. An entry stays null when no speaker object with that owner ID exists yet.
/// </summary>
private PhotonVoiceSpeaker[] speakers;
/// <summary>
/// The recorder on the speaker whose PhotonView is owned by this client. It is set by
/// FetchSpeakerInformation or RestartRecorder and is null until one of them finds or creates it.
/// </summary>
private PhotonVoiceRecorder myRec;
private GameManager gameManager;
public Player curPlayerScript;
/// <summary>
/// Read for the local row's health and poison, and its blockPlayerAction flag is set by Enable and
/// cleared by ExitButton. No shown code assigns it, so it must be set before Enable is called.
/// </summary>
public GamePlayer curPlayer;

public Player[] playerScripts;
/// <summary>
/// Filled in Awake with four fresh GamePlayer objects, one per lobby row.
/// </summary>
public GamePlayer[] players;
/// <summary>
/// Public, but Awake overwrites it with the scene object named "LobbyView".
/// </summary>
public GameObject lobbyView;

/// <summary>
/// Scene objects found by name in Awake. The digit in playerNBackground, playerNKick and
/// playerNMute is one more than the playerList index that row shows.
/// </summary>
private GameObject exit;
private GameObject leaveGame;
private GameObject returnToMultiplayerLobby;
private GameObject player1Background;
private GameObject player2Background;
private GameObject player3Background;
private GameObject player4Background;
private GameObject player1Kick;
private GameObject player2Kick;
private GameObject player3Kick;
private GameObject player4Kick;
private GameObject player1Mute;
private GameObject player2Mute;
private GameObject player3Mute;
private GameObject player4Mute;
private Text gameInformationText;

	/// <summary>
	/// True only between Enable and ExitButton. SyncLobbyView does nothing while it is false.
	/// </summary>
	public bool inUse;

	/// <summary>
	/// Every lookup uses GameObject.Find, which only finds active objects. For that reason
	/// lobbyView and returnToMultiplayerLobby are hidden only after all lookups are done.
	/// </summary>
	private void Awake()
	{
        gameManager = FindObjectOfType(typeof(GameManager)) as GameManager;
        players = new GamePlayer[4];
        for (int i = 0; i < players.Length; i++)
        {
            players[i] = new GamePlayer();
        }

        leaveGame = GameObject.Find("Exit Lobby");
        exit = GameObject.Find("Cancel Lobby");
        lobbyView = GameObject.Find("LobbyView");

        player1Background = GameObject.Find("Player1Background");
        // The kick and mute buttons are children of each row background, so the background must
        // exist or these Find calls fail. Both buttons start hidden until SyncLobbyView decides
        // which ones to show.
        player1Kick = player1Background.transform.Find("PKick").gameObject;
        player1Kick.SetActive(false);
        player1Mute = player1Background.transform.Find("PMute").gameObject;
        player1Mute.SetActive(false);

        player2Background = GameObject.Find("Player2Background");
        player2Kick = player2Background.transform.Find("PKick").gameObject;
        player2Kick.SetActive(false);
        player2Mute = player2Background.transform.Find("PMute").gameObject;
        player2Mute.SetActive(false);

        player3Background = GameObject.Find("Player3Background");
        player3Kick = player3Background.transform.Find("PKick").gameObject;
        player3Kick.SetActive(false);
        player3Mute = player3Background.transform.Find("PMute").gameObject;
        player3Mute.SetActive(false);

        player4Background = GameObject.Find("Player4Background");
        player4Kick = player4Background.transform.Find("PKick").gameObject;
        player4Kick.SetActive(false);
        player4Mute = player4Background.transform.Find("PMute").gameObject;
        player4Mute.SetActive(false);

        returnToMultiplayerLobby = GameObject.Find("ReturnToMultiplayerLobby");
        returnToMultiplayerLobby.SetActive(false);

        gameInformationText = GameObject.Find("Game Information Text").GetComponent<Text>();

        // Listeners run in the order they are added, so each button plays the click sound before
        // its own action runs.
        exit.GetComponent<Button>().onClick.AddListener(gameManager.PlayClickSound);
        exit.GetComponent<Button>().onClick.AddListener(ExitButton);

        leaveGame.GetComponent<Button>().onClick.AddListener(gameManager.PlayClickSound);
        leaveGame.GetComponent<Button>().onClick.AddListener(LeaveGame);

        player1Kick.GetComponent<Button>().onClick.AddListener(gameManager.PlayClickSound);
        // Each lambda captures a constant row index: player1 maps to index 0 and player4 to index
        // 3. MutePlayer and KickPlayer range-check that index against the live player list.
        player1Kick.GetComponent<Button>().onClick.AddListener(() => KickPlayer(0));

        player1Mute.GetComponent<Button>().onClick.AddListener(gameManager.PlayClickSound);
        player1Mute.GetComponent<Button>().onClick.AddListener(() => MutePlayer(0));

        player2Kick.GetComponent<Button>().onClick.AddListener(gameManager.PlayClickSound);
        player2Kick.GetComponent<Button>().onClick.AddListener(() => KickPlayer(1));

        player2Mute.GetComponent<Button>().onClick.AddListener(gameManager.PlayClickSound);
        player2Mute.GetComponent<Button>().onClick.AddListener(() => MutePlayer(1));

        player3Kick.GetComponent<Button>().onClick.AddListener(gameManager.PlayClickSound);
        player3Kick.GetComponent<Button>().onClick.AddListener(() => KickPlayer(2));

        player3Mute.GetComponent<Button>().onClick.AddListener(gameManager.PlayClickSound);
        player3Mute.GetComponent<Button>().onClick.AddListener(() => MutePlayer(2));

        player4Kick.GetComponent<Button>().onClick.AddListener(gameManager.PlayClickSound);
        player4Kick.GetComponent<Button>().onClick.AddListener(() => KickPlayer(3));

        player4Mute.GetComponent<Button>().onClick.AddListener(gameManager.PlayClickSound);
        player4Mute.GetComponent<Button>().onClick.AddListener(() => MutePlayer(3));

        returnToMultiplayerLobby.GetComponent<Button>().onClick.AddListener(gameManager.PlayClickSound);
        returnToMultiplayerLobby.GetComponent<Button>().onClick.AddListener(gameManager.ReturnToMultiplayerLobby);

        // Run once here so speakers and myRec are filled and the mute labels are set before the
        // panel is first shown.
        FetchSpeakerInformation();

        lobbyView = GameObject.Find("LobbyView");
        // Registers this controller with GameManager before the panel is hidden.
        gameManager.ingameOptionsController = this;
        lobbyView.SetActive(false);

       // First redraw after 2 seconds, then every 3 seconds. Because of the guard in
       // SyncLobbyView, these ticks cost nothing while the panel is closed.
       InvokeRepeating("SyncLobbyView", 2.0f, 3.0f);
    }

    /// <summary>
    /// Matches every PhotonVoiceSpeaker in the scene to a room member by owner ID, then refreshes
    /// both the mute labels and the audio volumes. For the local member it reads the recorder's
    /// Transmit flag. For a remote member, a non-zero volume counts as unmuted and is reset to the
    /// saved voiceAudio preference (default 1.0), so a changed preference takes effect on the next
    /// call. A zero volume stays muted.
    /// </summary>
    public void FetchSpeakerInformation()
    {
        GameObject[] mutedTexts = new GameObject[4] { player1Mute, player2Mute, player3Mute, player4Mute };
        // Sized to the current player list so that speakers[p] lines up with playerList[p].
        // Players with no matching speaker leave a null entry.
        speakers = new PhotonVoiceSpeaker[PhotonNetwork.playerList.Length];
        PhotonVoiceSpeaker[] allSpeakers = FindObjectsOfType<PhotonVoiceSpeaker>();
        var authorativePlayerList = PhotonNetwork.playerList;

        for (int p = 0; p < authorativePlayerList.Length; p++)
        {
            int pID = authorativePlayerList[p].ID;
            for (int i = 0; i < allSpeakers.Length; i++)
            {
                // Skips destroyed speakers, speakers without a view or owner, and speakers that
                // belong to a different player.
                if (allSpeakers[i] == null || allSpeakers[i].photonView == null || allSpeakers[i].photonView.owner == null || allSpeakers[i].photonView.owner.ID != pID)
                {
                    continue;
                }

                // A speaker owned by the local player is treated as the microphone side. Its
                // recorder's Transmit flag, not the AudioSource volume, decides the label.
                if (authorativePlayerList[p].isLocal && allSpeakers[i].GetComponent<PhotonView>().isMine)
                {
                    myRec = allSpeakers[i].GetComponent<PhotonVoiceRecorder>();
                    speakers[p] = allSpeakers[i];
                    if (myRec.Transmit)
                    {
                        mutedTexts[p].GetComponentInChildren<Text>(true).text = "Mute";
                    }
                    else
                    {
                        mutedTexts[p].GetComponentInChildren<Text>(true).text = "Unmute";
                    }
                }
                else
                {
                    speakers[p] = allSpeakers[i];
                    if (speakers[p].GetComponent<AudioSource>().volume != 0)	// Player is unmuted
                    {
                        float voiceAudio = 1.0f;
                        if (PlayerPrefs.HasKey("voiceAudio.txt"))
                        {
                            voiceAudio = PlayerPrefs.GetFloat("voiceAudio.txt");
                        }

                        // The "spk" property is written only once the speaker's
                        // SpeakerStateFromCache reports initialSet. Before that, the volume found
                        // here is not copied into the shared state.
                        if (speakers[p].GetComponent<SpeakerStateFromCache>().initialSet)
                        {
                            gameManager.SetPlayerProperty<int>("spk" + speakers[p].GetComponent<PhotonView>().owner.ID.ToString(), 0);
                        }
                        // Worked example: with voiceAudio saved as 0.6, an unmuted remote speaker
                        // at volume 1.0 is set to 0.6. Zero is never written on this branch, so
                        // the speaker stays unmuted.
                        speakers[p].GetComponent<AudioSource>().volume = voiceAudio;
                        mutedTexts[p].GetComponentInChildren<Text>(true).text = "Mute";
                    }
                    else
                    {
                        if (speakers[p].GetComponent<SpeakerStateFromCache>().initialSet)
                        {
                            gameManager.SetPlayerProperty<int>("spk" + speakers[p].GetComponent<PhotonView>().owner.ID.ToString(), 1);
                        }
                        speakers[p].GetComponent<AudioSource>().volume = 0f;
                        mutedTexts[p].GetComponentInChildren<Text>(true).text = "Unmute";
                    }
                }
            }
        }
    }

    /// <summary>
    /// Redraws right away so a departed member's row is hidden without waiting for the next
    /// 3-second tick.
    /// </summary>
    void OnPhotonPlayerDisconnected(PhotonPlayer player)
    {
        //This isn't called on the disconnecting client
        Debug.Log("IngameOptionsController:: OnPhotonPlayerDisconnected");
        SyncLobbyView();
    }

    /// <summary>
    /// Redraws the whole panel from room state. It sets the scenario and difficulty text and the
    /// return-to-lobby button, refreshes speakers, and then for rows 0 to 3 sets the kick and mute
    /// buttons, the health indicator, the inventory slots and the name line. Rows at or beyond the
    /// room's player count are hidden.
    /// </summary>
    private void SyncLobbyView()
    {
        // lobbyView is dereferenced here, so it must still exist while the repeating invoke is
        // running.
        if (!inUse||!lobbyView.activeSelf||!PhotonNetwork.inRoom)
        {
            return;
        }
        // Set game information text
        gameInformationText.text = "<color=yellow>场景：</color>" + gameManager.ScenarioName(gameManager.gameScenario) + "<color=yellow>难度：</color>" + gameManager.DifficultyName(gameManager.gameDifficulty);

        GameObject[] headers = new GameObject[4] { player1Background, player2Background, player3Background, player4Background };
        GameObject[] kickButtons = new GameObject[4] { player1Kick, player2Kick, player3Kick, player4Kick };
        GameObject[] mutedTexts = new GameObject[4] { player1Mute, player2Mute, player3Mute, player4Mute };

        // Offline: the return button is hidden. Master client: it is shown and clickable. Any
        // other client: it is shown but disabled.
        if (PhotonNetwork.offlineMode)
        {
            returnToMultiplayerLobby.SetActive(false);
        }
        else if (PhotonNetwork.isMasterClient)
        {
            returnToMultiplayerLobby.SetActive(true);
            returnToMultiplayerLobby.GetComponent<Button>().interactable = true;
        }
        else
        {
            returnToMultiplayerLobby.SetActive(true);
            returnToMultiplayerLobby.GetComponent<Button>().interactable = false;
        }

        // Refreshed on every redraw so that speakers and myRec match the current player list
        // before the per-row loop indexes into them.
        FetchSpeakerInformation();
        for (int p = 0; p < 4; p++)
        {
            // Example: with 2 players in the room, rows 0 and 1 are filled and rows 2 and 3 have
            // their background, kick and mute objects deactivated.
            if (PhotonNetwork.room.playerCount < p + 1)
            {
                headers[p].SetActive(false);
                kickButtons[p].SetActive(false);
                mutedTexts[p].SetActive(false);
            }
            else
            {
                // Set up the kick Button
                if (PhotonNetwork.offlineMode)
                {
                    kickButtons[p].SetActive(false);
                    mutedTexts[p].SetActive(false);
                }
                else
                {
                    kickButtons[p].SetActive(true);
                    // Only the master client can use a kick button, and never on its own row.
                    if (PhotonNetwork.isMasterClient && !PhotonNetwork.playerList[p].isLocal)
                    {
                        kickButtons[p].GetComponent<Button>().interactable = true;
                    }
                    else
                    {
                        kickButtons[p].GetComponent<Button>().interactable = false;
                    }

                    mutedTexts[p].SetActive(true);
                    mutedTexts[p].GetComponent<Button>().interactable = true;

                    // The labels are refreshed only after the local recorder has been found. Until
                    // then, the mute buttons keep whatever text they had.
                    if (myRec != null && speakers != null && speakers[p] != null)
                    {
                        if (PhotonNetwork.playerList[p].isLocal)
                        {
                            if (myRec.Transmit)
                            {
                                mutedTexts[p].GetComponentInChildren<Text>().text = "Mute";
                            }
                            else
                            {
                                mutedTexts[p].GetComponentInChildren<Text>().text = "Unmute";
                            }
                        }
                        else
                        {
                            if (speakers[p].GetComponent<AudioSource>().volume != 0)// Player is unmuted
                            {
                                float voiceAudio = 1.0f;
                                if (PlayerPrefs.HasKey("voiceAudio.txt"))
                                {
                                    voiceAudio = PlayerPrefs.GetFloat("voiceAudio.txt");
                                }

                                if (speakers[p].GetComponent<SpeakerStateFromCache>().initialSet)
                                {
                                    gameManager.SetPlayerProperty<int>("spk" + speakers[p].GetComponent<PhotonView>().owner.ID.ToString(), 0);
                                }
                                speakers[p].GetComponent<AudioSource>().volume = voiceAudio;
                                mutedTexts[p].GetComponentInChildren<Text>().text = "Mute";
                            }
                            else
                            {
                                if (speakers[p].GetComponent<SpeakerStateFromCache>().initialSet)
                                {
                                    gameManager.SetPlayerProperty<int>("spk" + speakers[p].GetComponent<PhotonView>().owner.ID.ToString(), 1);
                                }
                                speakers[p].GetComponent<AudioSource>().volume = 0f;
                                mutedTexts[p].GetComponentInChildren<Text>().text = "Unmute";
                            }
                        }
                    }
                }

                // Set up slots and health

                GameObject healthBackground = headers[p].transform.Find("Player Health Background").gameObject;

                GameObject vitalSigns = healthBackground.transform.Find("PVitalSigns").gameObject;
                GameObject vitalSignsMeter = healthBackground.transform.Find("PVitalSignsDead").gameObject;
                GameObject healthText = healthBackground.transform.Find("PHealthText").gameObject;

                // GetPlayerProperty(int, string) returns -1 for a missing key. That value means
                // "not reported yet" here: health stays untouched while health or max is -1, and a
                // slot is skipped while its name or count is -1.
                int playerCharacter = GetPlayerProperty(p, "chr");
                int playerHealth = GetPlayerProperty(p, "Health");
                int playerMaxHealth = GetPlayerProperty(p, "MaxHealth");
                int playerPoisoned = GetPlayerProperty(p, "Poison");
                bool hasInventoryPlus = GetPlayerProperty(p, "invplus") == 1;

                // The local row uses the live values from curPlayer instead of the synced
                // properties.
                if (PhotonNetwork.playerList[p].isLocal)
                {
                    playerHealth = curPlayer.health;
                    playerMaxHealth = curPlayer.maxHealth;
                    playerPoisoned = curPlayer.poisoned ? 1 : 0;
                }

                if (playerHealth != -1 && playerMaxHealth != -1)
                {
                    // The ratio is checked in order: dead, then poisoned, then the thresholds.
                    // Examples: 0/100 gives Dead even if poisoned. 50/100 with poison gives
                    // Poison. 20/100 gives 0.2, which is Danger. 40/100 gives Caution. 60/100
                    // gives Warning. 75/100 or more gives the healthy colour.
                    float vitalSignsCondition = (float)playerHealth / (float)playerMaxHealth;
                    if (vitalSignsCondition <= 0)
                    {
                        vitalSigns.SetActive(false);
                        vitalSignsMeter.SetActive(true);
                        vitalSignsMeter.GetComponent<Image>().color = new Color32(255, 0, 0, 190);
                        healthText.GetComponent<Text>().text = "Dead";
                    }
                    else if (playerPoisoned != 0)
                    {
                        vitalSigns.SetActive(true);
                        vitalSignsMeter.SetActive(false);
                        vitalSigns.GetComponent<Image>().color = new Color32(255, 32, 240, 190);

                        healthText.GetComponent<Text>().text = "Poison";
                    }
                    else if (vitalSignsCondition < 0.3f)
                    {
                        vitalSigns.SetActive(true);
                        vitalSignsMeter.SetActive(false);
                        vitalSigns.GetComponent<Image>().color = new Color32(255, 0, 0, 190);

                        healthText.GetComponent<Text>().text = "Danger";
                    }
                    else if (vitalSignsCondition < 0.5f)
                    {
                        vitalSigns.SetActive(true);
                        vitalSignsMeter.SetActive(false);
                        vitalSigns.GetComponent<Image>().color = new Color32(255, 162, 0, 190);

                        healthText.GetComponent<Text>().text = "Caution";
                    }
                    else if (vitalSignsCondition < 0.75f)
                    {
                        vitalSigns.SetActive(true);
                        vitalSignsMeter.SetActive(false);
                        vitalSigns.GetComponent<Image>().color = new Color32(255, 255, 0, 190);

                        healthText.GetComponent<Text>().text = "Warning";
                    }
                    else
                    {
                        vitalSigns.SetActive(true);
                        vitalSignsMeter.SetActive(false);
                        vitalSigns.GetComponent<Image>().color = new Color32(0, 255, 0, 190);
                        healthText.GetComponent<Text>().text = "优"; //HEALTHY
                    }
                }

                // Four usable slots by default, six when the character property is 3 or the
                // "invplus" property equals 1.
                int slots = 4;
                if (playerCharacter == 3 || hasInventoryPlus)
                {
                    slots = 6;
                }
                // The UI slots are numbered 1 to 8 and the properties 0 to 7. For example, i = 1
                // reads Slot0Name and Slot0Count and writes into the PSlot1 child.
                for (int i = 1; i <= 8; i++)
                {
                    int playerSlotName = GetPlayerProperty(p, "Slot" + (i - 1).ToString() + "Name");
                    int playerSlotCount = GetPlayerProperty(p, "Slot" + (i - 1).ToString() + "Count");

                    if (playerSlotName == -1 || playerSlotCount == -1)
                    {
                        continue;
                    }

                    GameObject slot = headers[p].transform.Find("PSlot" + i).gameObject;

                    // Slots beyond the usable count get a transparent background, while their item
                    // contents below are still drawn.
                    if (i > slots)
                    {
                        slot.GetComponent<Image>().sprite = gameManager.transparentSprite;
                    }
                    else
                    {
                        slot.GetComponent<Image>().sprite = gameManager.inputFieldBackground;
                        slot.GetComponent<Image>().color = new Color32(50, 50, 150, 225);
                    }

                    // An item name code of 0 clears the slot's name, count and icon.
                    if (playerSlotName == 0)//nullItem
                    {
                        slot.transform.Find("PSlot" + i + "Name").gameObject.GetComponent<Text>().text = "";
                        slot.transform.Find("PSlot" + i + "Count").gameObject.GetComponent<Text>().text = "";
                        slot.transform.Find("PSlot" + i + "Image").gameObject.GetComponent<Image>().sprite = gameManager.transparentSprite;
                    }
                    else
                    {
                        slot.transform.Find("PSlot" + i + "Name").GetComponent<Text>().text = "";
                        // GameManager decides from the item code whether a count is shown. When it
                        // is not, the count text is cleared.
                        if (gameManager.ShouldDisplayItemCount(playerSlotName))
                        {
                            slot.transform.Find("PSlot" + i + "Count").GetComponent<Text>().text = playerSlotCount.ToString();
                        }
                        else
                        {
                            slot.transform.Find("PSlot" + i + "Count").gameObject.GetComponent<Text>().text = "";
                        }
                        slot.transform.Find("PSlot" + i + "Image").GetComponent<Image>().sprite = gameManager.NameToSprite(playerSlotName);
                    }
                }

                // Set up player name
                string masterClientPrefix = "";
                if (PhotonNetwork.playerList[p].isMasterClient)
                {
                    masterClientPrefix = "<color=green>*</color>";
                }

                string colorToUse = "magenta";

                if (!PhotonNetwork.offlineMode)
                {
                    // The room custom property key is the player's ID followed by "SP". For
                    // example, player ID 2 reads "2SP". Values 0 to 3 map to red, blue, green and
                    // magenta, and any other value maps to yellow. When offline, the property is
                    // not read and magenta is kept.
                    int playerColor = (int)PhotonNetwork.room.customProperties[PhotonNetwork.playerList[p].ID + "SP"];
                    //colors: red,blue,green,magenta,yellow
                    if (playerColor == 0)
                    {
                        colorToUse = "red";
                    }
                    else if (playerColor == 1)
                    {
                        colorToUse = "blue";
                    }
                    else if (playerColor == 2)
                    {
                        colorToUse = "green";
                    }
                    else if (playerColor == 3)
                    {
                        colorToUse = "magenta";
                    }
                    else
                    {
                        colorToUse = "yellow";
                    }
                }

                // The local row reads its character through the local-player overload. Offline it
                // shows only the character name. Online it adds a second line with the master
                // marker and the account name in yellow.
                if (PhotonNetwork.playerList[p].isLocal)
                {
                    if (PhotonNetwork.offlineMode)
                    {
                        headers[p].transform.Find("PlayerNameText").gameObject.GetComponent<Text>().text = gameManager.CharacterName(GetPlayerProperty<int>("chr"));
                    }
                    else
                    {
                        headers[p].transform.Find("PlayerNameText").gameObject.GetComponent<Text>().text = "<color=" + colorToUse + ">" + gameManager.CharacterName(GetPlayerProperty<int>("chr")) + "</color>" + "\n" + masterClientPrefix + "<Color=yellow>" + PhotonNetwork.playerList[p].name + "</color>";
                    }
                }
                else
                {
                    // A remote row reads the character from playerList[p]. The account name on its
                    // second line is not coloured.
                    headers[p].transform.Find("PlayerNameText").gameObject.GetComponent<Text>().text = "<color=" + colorToUse + ">" + gameManager.CharacterName(GetPlayerProperty<int>(p, "chr")) + "</color>" + "\n" + masterClientPrefix + PhotonNetwork.playerList[p].name;
                }
            }
        }
    }

    /// <summary>
    /// Fills players with each Player component's GamePlayer and keeps the one marked mainPlayer in
    /// curPlayer, stopping at the first match.
    /// </summary>
    private void FindPlayers()
    {
        playerScripts = FindObjectsOfType(typeof(Player)) as Player[];
        for (int i = 0; i < playerScripts.Length; i++)
        {
            players[i] = playerScripts[i].player;
            if (playerScripts[i].player.mainPlayer)
            {
                curPlayer = playerScripts[i].player;
                break;
            }
        }
    }

    /// <summary>
    /// inUse is set and the panel is activated before SyncLobbyView runs, because that method
    /// returns early unless both are true. Player input is blocked while the panel is open.
    /// </summary>
    public void Enable()
    {
        curPlayer.blockPlayerAction = true;

        lobbyView.SetActive(true);
        inUse = true;
        SyncLobbyView();
        // Unity's boolean test on a UnityEngine.Object is false for a destroyed object as well as
        // a null one. The same check guards leaveGame and the kick selection below.
        if (exit)
        {
            EventSystem.current.SetSelectedGameObject(exit);
        }
    }

    /// <summary>
    /// Moves the selection to leaveGame, then hides the panel and clears inUse, which also stops
    /// the repeating redraw.
    /// </summary>
    public void ExitButton()
    {
        if (leaveGame)
        {
            EventSystem.current.SetSelectedGameObject(leaveGame);
        }
        lobbyView.SetActive(false);
        inUse = false;

        // Input is unblocked only if the victory screen is not in use and the end state is not
        // VICTORY. Otherwise the player stays blocked. ResumeGame is still called in every case.
        if (!gameManager.victoryController.inUse&&gameManager.victoryController.state!=VictoryController.EndState.VICTORY)
        {
            curPlayer.blockPlayerAction = false;
        }
        gameManager.ResumeGame();
    }

    public void LeaveGame()
    {
        // The reconnect flag is set before ReturnToMainMenu, so it is already in place while that
        // call runs.
        gameManager.reconnectOnDisconnect = true;
        gameManager.ReturnToMainMenu(true);
    }

    /// <summary>
    /// Rebuilds the local voice object whenever the master client changes.
    /// </summary>
    void OnMasterClientSwitched(PhotonPlayer newMaster)
    {
        Debug.Log("Inside OnMasterClientSwitched in IngameOptionsController");
        RestartRecorder();
    }

    /// <summary>
    /// Replaces the local voice object and keeps its transmit state. FetchSpeakerInformation
    /// locates the current recorder, which is stopped and destroyed over the network. A new
    /// "PhotonVoicePrefab" is then instantiated at the origin in group 0. The saved "mtr" property
    /// decides transmit: 1 means off, and any other value, including a missing key read as 0, means
    /// on.
    /// </summary>
    public void RestartRecorder()
    {
        Debug.Log("Restarting recorders!");
        FetchSpeakerInformation();
        bool previousTransmitValue = true;
        // When no local recorder was found, nothing is destroyed and a new voice object is still
        // created.
        if (myRec != null)
        {
            Debug.Log("<color=green>Deleting my photon voice instance</color>");
            myRec.Transmit = false;
            PhotonNetwork.Destroy(myRec.gameObject);
        }

        if (gameManager.GetPlayerProperty<int>("mtr") == 1)
        {
            previousTransmitValue = false;
        }
        else
        {
            previousTransmitValue = true;
        }
        //Create a new one
        Debug.Log("Instantiating Photon Voice");
        myRec = PhotonNetwork.Instantiate("PhotonVoicePrefab", Vector3.zero, Quaternion.identity, 0).GetComponent<PhotonVoiceRecorder>();
        Debug.Log("Made my new voice object. Setting Trasmit to the previous value of: " + previousTransmitValue);
        // Both Transmit and toTransmit are given the same restored value.
        myRec.Transmit = previousTransmitValue;
        myRec.toTransmit = previousTransmitValue;
    }

    /// <summary>
    /// Toggles mute for a row. On the local row it flips the recorder's Transmit flag and writes
    /// "mtr". On a remote row with a speaker it switches the volume between 0 and the voiceAudio
    /// preference and writes "spk" plus the owner ID. Indexes outside the current player list do
    /// nothing.
    /// </summary>
    public void MutePlayer(int player)
    {
        GameObject[] mutedTexts = new GameObject[4] { player1Mute, player2Mute, player3Mute, player4Mute };

        // Refreshed first so that speakers and myRec match the current player list before they are
        // indexed.
        FetchSpeakerInformation();

        if (player >= 0 && player < PhotonNetwork.playerList.Length)
        {
            if (PhotonNetwork.playerList[player].isLocal)
            {
                // This relies on FetchSpeakerInformation having found the local recorder and
                // stored it in myRec.
                myRec.Transmit = !myRec.Transmit;
                if (myRec.Transmit)
                {
                    gameManager.SetPlayerProperty<int>("mtr", 0);
                    mutedTexts[player].GetComponentInChildren<Text>().text = "Mute";
                }
                else
                {
                    gameManager.SetPlayerProperty<int>("mtr", 1);
                    mutedTexts[player].GetComponentInChildren<Text>().text = "Unmute";
                }
                Debug.Log("My own muted microphone state changed to: " + myRec.Transmit);

            }
            else if (speakers[player] == null)
            {
                // No speaker found yet: the cached state ("spk" + owner ID, 1 muted) flips, and
                // SpeakerStateFromCache applies it to the speaker once it comes.
                int muted = gameManager.GetPlayerProperty<int>("spk" + PhotonNetwork.playerList[player].ID.ToString()) == 1 ? 0 : 1;
                gameManager.SetPlayerProperty<int>("spk" + PhotonNetwork.playerList[player].ID.ToString(), muted);
                mutedTexts[player].GetComponentInChildren<Text>().text = muted == 1 ? "Unmute" : "Mute";
            }
            else if (speakers[player].GetComponent<AudioSource>().volume != 0)	// Player is unmuted
            {
                // The shared "spk" state is written before the volume changes. This branch covers
                // a speaker that is currently audible.
                gameManager.SetPlayerProperty<int>("spk" + speakers[player].GetComponent<PhotonView>().owner.ID.ToString(), 1);
                speakers[player].GetComponent<AudioSource>().volume = 0f;
                mutedTexts[player].GetComponentInChildren<Text>().text = "Unmute";
                Debug.Log("Player " + player + " is muted");
            }
            else
            { 	// Player is muted
                gameManager.SetPlayerProperty<int>("spk" + speakers[player].GetComponent<PhotonView>().owner.ID.ToString(), 0);
                // Unmuting restores the saved voiceAudio preference, or 1.0 when none is saved,
                // rather than any earlier volume.
                float voiceAudio = 1.0f;
                if (PlayerPrefs.HasKey("voiceAudio.txt"))
                {
                    voiceAudio = PlayerPrefs.GetFloat("voiceAudio.txt");
                }
                speakers[player].GetComponent<AudioSource>().volume = voiceAudio;
                mutedTexts[player].GetComponentInChildren<Text>().text = "Mute";
                Debug.Log("Player " + player + " is unmuted");
            }
        }
    }

    /// <summary>
    /// Only the master client can kick, only for an index inside the player list, and never itself.
    /// The "KickPlayer" RPC goes through GameManager's PhotonView and is sent only to the chosen
    /// player.
    /// </summary>
    public void KickPlayer(int player)
    {
        if (!PhotonNetwork.isMasterClient)
        {
            return;
        }
        if (player >= 0 && player < PhotonNetwork.playerList.Length)
        {
            if (!PhotonNetwork.playerList[player].isLocal)
            {
                gameManager.photonView.RPC("KickPlayer", PhotonNetwork.playerList[player]);
                // Moves the selection back to the cancel button after a kick.
                if (exit)
                {
                    EventSystem.current.SetSelectedGameObject(exit);
                }
            }
        }
    }

    /// <summary>
    /// Reads an integer custom property of playerList[pNum] and returns -1 when the key is absent.
    /// The stored value must be a boxed int, or the unboxing cast throws. pNum must be a valid
    /// playerList index.
    /// </summary>
    public int GetPlayerProperty(int pNum, string key)
    {
        if (false == PhotonNetwork.playerList[pNum].customProperties.ContainsKey(key))
        {
            return -1;
        }
        return (int)PhotonNetwork.playerList[pNum].customProperties[key];
    }

    /// <summary>
    /// Reads a custom property of the local player. A missing key gives default(T), such as 0 for
    /// int, so callers cannot tell a missing key from a stored zero.
    /// </summary>
    public T GetPlayerProperty<T>(string key)
    {
        if (false == PhotonNetwork.player.customProperties.ContainsKey(key))
        {
            return default(T);
        }
        return (T)PhotonNetwork.player.customProperties[key];
    }

    /// <summary>
    /// Same as the local-player overload, but for playerList[pNum]. A missing key gives default(T)
    /// instead of the -1 used by the non-generic version.
    /// </summary>
    public T GetPlayerProperty<T>(int pNum, string key)
    {
        if (false == PhotonNetwork.playerList[pNum].customProperties.ContainsKey(key))
        {
            return default(T);
        }
        return (T)PhotonNetwork.playerList[pNum].customProperties[key];
    }
}
