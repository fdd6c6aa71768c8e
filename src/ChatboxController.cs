/*
 * Runs the in-game chat and event log over Photon. Awake finds the log, input field and scrollbar
 * by their scene names, registers itself on the GameManager, and hooks MessageEntered to the
 * field's end-of-edit event. Update blocks the current player's actions while the field has focus
 * and frees them when focus leaves. MessageEntered checks a typed line, posts it locally with a
 * green name tag and sends it to other clients with a yellow one through the PostEventLog RPC.
 * Both log methods put the newest line on top and trim the log once it passes 2048 characters.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Rewired;

public class ChatboxController : MonoBehaviour
{
    // Assigned manually
    public GameObject chatInput = null;
    public InputField chatField = null;
    public PhotonView photonView;
    public bool inUse = false;

    // Assigned automatically, DO NOT USE.
    private GameManager gameManager = null;
    private GameObject eventLog = null;
    private GameObject eventListText = null;
    private Scrollbar scrollbarVertical = null;

    /// <summary>
    /// Must run before any chat or log call, since those use the fields filled here; with no
    /// GameManager in the scene the registration line throws.
    /// </summary>
    void Awake()
    {
        // Automatically assigned variables
        gameManager = FindObjectOfType(typeof(GameManager)) as GameManager;
        gameManager.chatBoxController = this;
        eventLog = GameObject.Find("Event Log");
        chatInput = GameObject.Find("Chat Input");
        eventListText = GameObject.Find("Event List Text");
        scrollbarVertical = GameObject.Find("Scrollbar Vertical").GetComponent<Scrollbar>();

        // Chat input box settings
        scrollbarVertical.value = 1;
        chatField = chatInput.GetComponent<InputField>();
        chatField.onEndEdit.AddListener(MessageEntered);

        // Set chat log visibility from settings
        SetVisibility(true);
    }

	/// <summary>
	/// Compares last frame's inUse with the current focus, so blockPlayerAction is written only on
	/// the frame focus changes, not every frame.
	/// </summary>
	private void Update()
	{
        // Control locking
        if (inUse && !chatField.isFocused)
        {
            if (gameManager != null && gameManager.curPlayer != null)
            {
                gameManager.curPlayer.player.blockPlayerAction = false;
            }
        }
        else if (!inUse && chatField.isFocused)
        {
            if (gameManager != null && gameManager.curPlayer != null)
            {
                gameManager.curPlayer.player.blockPlayerAction = true;
            }
        }
        inUse = chatField.isFocused;
	}

    /// <summary>
    /// Showing is refused while not connected or in offline mode, and both objects are hidden
    /// instead; hiding is applied in every case.
    /// </summary>
    public void SetVisibility(bool state)
    {
        if (state == true)
        {
            if (!PhotonNetwork.connected || PhotonNetwork.offlineMode)
            {
                eventLog.SetActive(false);
                chatInput.SetActive(false);
                return;
            }
        }

        eventLog.SetActive(state);
        chatInput.SetActive(state);
    }

    /// <summary>
    /// Called when editing ends. It rejects empty input, too-long messages and messages with color
    /// tags, and in every case it moves selection away from the field afterwards.
    /// </summary>
    public void MessageEntered(string text)
    {
        // Chat log
        if (PhotonNetwork.room == null)
            return;

        // Ignore empty chat messages
        if (text == null || text == string.Empty || text == " ")
        {
            // Empty input posts nothing. Selection returns to the victory scores when that screen
            // is in use, and is otherwise cleared.
            if (gameManager.victoryController.inUse)
            {
                if (gameManager.victoryController.scores && !EventSystem.current.alreadySelecting)
                    EventSystem.current.SetSelectedGameObject(gameManager.victoryController.scores);
            }
            else
            {
                if (!EventSystem.current.alreadySelecting)
                {
                    EventSystem.current.GetComponent<EventSystem>().SetSelectedGameObject(null);
                    gameManager.lastSelect = null;
                }
            }
            return;
        }

        // A message over 200 characters gets the length error, and it also gets the rich-text
        // error if it contains a color tag. Either error stops the send.
        bool proceed = true;
        if (text.Length > 200)
        {
            this.PostEventLog("<color=red>Error:</color> Message entered is too long. Max is 200 characters!");
            proceed = false;
        }

        // Lowercasing first means "<COLOR" and other mixed-case spellings are caught too.
        if (text.ToLower().IndexOf("<color") != -1 || text.ToLower().IndexOf("</color") != -1)
        {
            this.PostEventLog("<color=red>Error:</color> Rich text is unsupported in messages!");
        }
        else if (proceed)
        {
            // The sender's own copy has a green name tag and every other client's copy has a
            // yellow one.
            this.PostEventLog("<color=white>" + text + "</color> <color=green>:(" + PhotonNetwork.player.name + ")</color>");
            photonView.RPC("PostEventLog", PhotonTargets.Others, "<color=white>" + text + "</color> <color=yellow>:(" + PhotonNetwork.player.name + ")</color>");
        }

        // The field is cleared after errors and successful sends alike.
        chatField.text = string.Empty;

        if (gameManager.victoryController.inUse)
        {
            if (gameManager.victoryController.scores && !EventSystem.current.alreadySelecting)
                EventSystem.current.SetSelectedGameObject(gameManager.victoryController.scores);
        }
        else
        {
            if (!EventSystem.current.alreadySelecting)
            {
                EventSystem.current.GetComponent<EventSystem>().SetSelectedGameObject(null);
                gameManager.lastSelect = null;
            }
        }
    }

    [PunRPC]
    public void PostEventLog(string message)
    {
        Text logText = eventListText.GetComponent<Text>();

        // Newest lines are at the top, so trimming the end drops the oldest entries. The cut goes
        // to the first "<color" at or after index 1024, so it falls on an entry's start tag. For
        // example, a 2100-character log with a tag at 1030 keeps 1030 characters. If no tag is
        // found, the log is cut to 1024 characters.
        if (logText.text.Length > 2048)
        {
            // Attempt to just cut color segments first
            int colorCutSize = logText.text.IndexOf("<color", 1024);
            if (colorCutSize != -1 && colorCutSize != 0)
            {
                logText.text = logText.text.Substring(0, colorCutSize);
            }
            else
            {
                logText.text = logText.text.Substring(0, 1024);
            }
        }
        logText.text = message + "\n" + logText.text;

        // Set to bottom
        scrollbarVertical.value = 1;
    }

    /// <summary>
    /// Adds the message locally in the same way as PostEventLog, then forwards the same unchanged
    /// text to other clients.
    /// </summary>
    public void PostEventLogNetwork(string message)
    {
        Text logText = eventListText.GetComponent<Text>();

        if (logText.text.Length > 2048)
        {
            // Attempt to just cut color segments first
            int colorCutSize = logText.text.IndexOf("<color", 1024);
            if (colorCutSize != -1 && colorCutSize != 0)
            {
                logText.text = logText.text.Substring(0, colorCutSize);
            }
            else
            {
                logText.text = logText.text.Substring(0, 1024);
            }
        }
        logText.text = message + "\n" + logText.text;
        scrollbarVertical.value = 1;
        photonView.RPC("PostEventLog", PhotonTargets.Others, message);
    }
}
