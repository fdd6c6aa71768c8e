/*
 * Runs a nine-button keypad for typing a code into a Lock. Awake finds the keypad UI by object
 * name, gives each button a click sound and a handler, and hides the view. Enable then opens the
 * keypad for one lock and sends a contention RPC to all clients. Digits come from the buttons or
 * the number keys, and DigitButton compares the typed string with the lock's keycode. A match runs
 * PerformUnlock, which sends the lock's effects to the network and closes the keypad through
 * ExitButton.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class LockController : MonoBehaviour
{
	GameManager gameManager;
	public Player curPlayerScript;
	public GamePlayer curPlayer;
	OB3DXPSystem xpSystem;
	public AudioSource audioSource;
	/// <summary>
	/// Index i holds the button for digit i+1, found by name in Awake; the loops assume all nine
	/// were found.
	/// </summary>
	GameObject[] digits = new GameObject[9];
	GameObject backspace;
	Text entryText;
	GameObject exit;
	GameObject lockView;
	string enteredCode = string.Empty;
	/// <summary>
	/// Value each on-screen button sends, by button index; keyboard input in Update sends fixed
	/// values and ignores this array.
	/// </summary>
	public int[] digitList = new int[9]{1,2,3,4,5,6,7,8,9};
	Lock currentLock;
	/// <summary>
	/// Seconds left before the digit buttons become clickable; Enable resets it to 0.1 and Update
	/// counts it down only while inUse.
	/// </summary>
	float buttonTimer = 0.2f;
	public bool inUse = false;
	public bool alreadyUnlocked = false;

	void Awake()
	{
		gameManager = FindObjectOfType<GameManager>();
		xpSystem = FindObjectOfType<OB3DXPSystem>();
		gameManager.lockController = this;

		audioSource = GetComponent<AudioSource>();

		lockView = GameObject.Find("LockView");
		backspace = GameObject.Find("Backspace");
		exit = GameObject.Find("Exit Lock");
        entryText = GameObject.Find("Lock Header").GetComponent<Text>();
        exit.GetComponent<Button>().onClick.AddListener(gameManager.PlayClickSound);
        exit.GetComponent<Button>().onClick.AddListener(ExitButton);
        backspace.GetComponent<Button>().onClick.AddListener(gameManager.PlayClickSound);
        backspace.GetComponent<Button>().onClick.AddListener(BackspaceButton);
        for(int i=0;i<9;i++)
        {
        	digits[i] = GameObject.Find((i+1)+" Digit");
	        digits[i].GetComponent<Button>().onClick.AddListener(gameManager.PlayClickSound);
        	// The lambda needs its own per-iteration copy, because i is 9 once the loop ends and
        	// digitList[9] would be out of range.
        	int digitValue = digitList[i];
        	digits[i].GetComponent<Button>().onClick.AddListener(()=>DigitButton(digitValue));
        }

		entryText.GetComponent<Text>().supportRichText = true;

		// Hidden last, since GameObject.Find does not return inactive objects and the lookups
		// above would fail.
		lockView.SetActive(false);
	}

	void Update()
	{
		if(!inUse)
		{
			return;
		}

		//Prevent accidental click to digits right away
		if(buttonTimer > 0)
		{
			buttonTimer -= Time.deltaTime;

			if(buttonTimer <= 0)
			{
				for(int i=0;i<digits.Length;i++)
				{
					digits[i].GetComponent<Button>().interactable = true;
				}

	            // Digit 2 is selected and then at once replaced by digit 1, so digit 1 ends up
	            // selected.
	            if(digits[1])
	            {
	               EventSystem.current.SetSelectedGameObject(digits[1]);                        
	            }
	            if(digits[0])
	            {
	               EventSystem.current.SetSelectedGameObject(digits[0]);                        
	            }
			}
		}

        //HANDLE KEYBOARD INPUT
        if (Input.GetKeyDown(KeyCode.Delete) || Input.GetKeyDown(KeyCode.Backspace))
        {
            BackspaceButton();
        }

        // Top-row number keys 1 to 9 feed DigitButton directly.
        if (Input.GetKeyDown(KeyCode.Alpha1))
        {
            DigitButton(1);
        }

        if (Input.GetKeyDown(KeyCode.Alpha2))
        {
            DigitButton(2);
        }

        if (Input.GetKeyDown(KeyCode.Alpha3))
        {
            DigitButton(3);
        }

        if (Input.GetKeyDown(KeyCode.Alpha4))
        {
            DigitButton(4);
        }

        if (Input.GetKeyDown(KeyCode.Alpha5))
        {
            DigitButton(5);
        }

        if (Input.GetKeyDown(KeyCode.Alpha6))
        {
            DigitButton(6);
        }

        if (Input.GetKeyDown(KeyCode.Alpha7))
        {
            DigitButton(7);
        }

        if (Input.GetKeyDown(KeyCode.Alpha8))
        {
            DigitButton(8);
        }

        if (Input.GetKeyDown(KeyCode.Alpha9))
        {
            DigitButton(9);
        }
    }

	void SyncLockView()
	{
		entryText.GetComponent<Text>().text = enteredCode;
	}

	public void Enable(Lock locked)
	{
		// Once alreadyUnlocked is true, the keypad will not open again and no contention is sent.
		if(alreadyUnlocked)
		{
			return;
		}

		inUse = true;
		curPlayer.blockPlayerAction = true;
		currentLock = locked;
		enteredCode = string.Empty;
		lockView.SetActive(true);
		// Digits start disabled, and Update enables them again once buttonTimer drops to zero or
		// below.
		for(int i=0;i<digits.Length;i++)
		{
			digits[i].GetComponent<Button>().interactable = false;
		}
		buttonTimer = 0.1f;
		SyncLockView();
        if(digits[0])
        {
           EventSystem.current.SetSelectedGameObject(digits[0]);                        
        }

		//Set contention for lock
		currentLock.photonView.RPC("SetContention", PhotonTargets.All, true, PhotonNetwork.player.ID);
	}

	/// <summary>
	/// Undoes Enable: it frees player actions, hides the view, clears contention for this player on
	/// every client and resumes the game. It needs currentLock from an earlier Enable.
	/// </summary>
	public void ExitButton()
	{
        if(exit)
        {
           EventSystem.current.SetSelectedGameObject(exit);                        
        }

		curPlayer.blockPlayerAction = false;
		lockView.SetActive(false);
		currentLock.photonView.RPC("SetContention", PhotonTargets.All, false, PhotonNetwork.player.ID);
		inUse = false;
		gameManager.ResumeGame();
	}

	void DigitButton(int digit)
	{
		Debug.Log("Attempted to enter "+digit);

		// Input stops at 8 characters, so a keycode longer than 8 can never match.
		if(enteredCode.Length >= 8)
		{
			return;
		}

		enteredCode += digit.ToString();

		// The match is exact on the whole string: with keycode "1234", the fourth press makes
		// "1234" and unlocks, while "1235" has to be backspaced.
		if(enteredCode == currentLock.keycode)
		{
			PerformUnlock();
		}

		// This still runs after a successful unlock, when the view is already hidden, so the
		// header keeps the full code.
		SyncLockView();
	}

	void BackspaceButton()
	{
		Debug.Log("Pressing backspace");
		// Backspace on an empty entry does nothing.
		if(enteredCode.Length > 0)
		{
			enteredCode = enteredCode.Remove(enteredCode.Length-1);
			SyncLockView();
		}
	}

	/// <summary>
	/// Plays the unlock sound, deactivates the lock on all clients, then applies each optional
	/// effect the lock defines before closing the keypad.
	/// </summary>
	public void PerformUnlock()
	{
		Debug.Log("Performing unlock");
		if(currentLock.unlockSFX != null)
		{
			audioSource.PlayOneShot(currentLock.unlockSFX);
		}

		currentLock.photonView.RPC("DeactivateLock", PhotonTargets.All);

		// The objective RPC is skipped when the text is empty or already shown, so nothing is sent
		// twice.
		if(currentLock.objectiveOnUnlock != null && currentLock.objectiveOnUnlock != string.Empty && gameManager.objectiveText.text != currentLock.objectiveOnUnlock)
		{
			gameManager.photonView.RPC("UpdateObjectiveText", PhotonTargets.All, currentLock.objectiveOnUnlock);
		}

		if(currentLock.itemsOnSuccess != null && currentLock.itemsOnSuccess.Length > 0)
		{
			for(int i=0;i<currentLock.itemsOnSuccess.Length;i++)
			{
					// Each entry spawns its prefab, looked up by item name, at the lock's position
					// with the entry's count.
					curPlayerScript.InstantiateScenePrefab(gameManager.ItemToPrefab(currentLock.itemsOnSuccess[i].name), currentLock.gameObject.transform.position, currentLock.itemsOnSuccess[i].count);

			}
		}

		if(currentLock.activateOnSuccess != null && currentLock.activateOnSuccess.Length > 0) 
		{
			// A single RPC covers all activate targets, however many there are.
			currentLock.photonView.RPC("ActivateGO", PhotonTargets.All);
		}

		if(currentLock.destroyOnSuccess != null && currentLock.destroyOnSuccess.Length > 0)
		{
			for(int i=0;i<currentLock.destroyOnSuccess.Length;i++)
			{
				// Null entries and objects without a PhotonView are skipped, and destruction is
				// asked of the master client by view ID.
				if(currentLock.destroyOnSuccess[i] == null)
				{
					continue;
				}	

				PhotonView destroyingObjectView = currentLock.destroyOnSuccess[i].GetComponent<PhotonView>();
				if(destroyingObjectView != null)
				{
					currentLock.photonView.RPC("DestroyGO", PhotonTargets.MasterClient, destroyingObjectView.viewID);
				}
			}
		}

		gameManager.inspectionController.Enable("You released the lock.", 3);

		// Closing here also clears contention and resumes the game.
		ExitButton();
	}
}
