/*
 * Shows a multi-page text note and lets the player page through it. Enable stores the pages,
 * resets to page 0 and disables the buttons briefly, and Update enables them again once
 * buttonTimer runs out. NextButton and PreviousButton move the page index and redraw through
 * SyncNoteView. Next closes the note through ExitButton when used on the last page.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class NoteController : MonoBehaviour
{
	GameManager gameManager;
	public Player curPlayerScript;
	public GamePlayer curPlayer;
    GameObject previous;
    Text previousText;
    GameObject next;
    Text nextText;
	GameObject exit;
	GameObject noteView;
	GameObject noteContent;
	public string[] note;
	public int page;
	public bool inUse = false;
	/// <summary>
	/// Starts at 0.1, so this countdown also runs once right after the scene loads.
	/// </summary>
	float buttonTimer = 0.1f;

	void Awake()
	{
		gameManager = FindObjectOfType(typeof(GameManager)) as GameManager;
		gameManager.noteController = this;

		noteView = GameObject.Find("NoteView");
		noteContent = GameObject.Find("Note Content");

		previous = GameObject.Find("Previous Page");
		previousText = GameObject.Find("Previous Page Text").GetComponent<Text>();
		next = GameObject.Find("Next Page");
		nextText = GameObject.Find("Next Page Text").GetComponent<Text>();
		exit = GameObject.Find("Exit Note");

        exit.GetComponent<Button>().onClick.AddListener(gameManager.PlayClickSound);
        exit.GetComponent<Button>().onClick.AddListener(ExitButton);
        next.GetComponent<Button>().onClick.AddListener(gameManager.PlayClickSound);
        next.GetComponent<Button>().onClick.AddListener(NextButton);
        previous.GetComponent<Button>().onClick.AddListener(gameManager.PlayClickSound);
        previous.GetComponent<Button>().onClick.AddListener(PreviousButton);

		noteContent.GetComponent<Text>().supportRichText = true;

		noteView.SetActive(false);
	}

	void Update()
	{
		// Unlike the lock keypad, this countdown does not check inUse.
		if(buttonTimer > 0)
		{
			buttonTimer -= Time.deltaTime;
			
			if(buttonTimer <= 0)
			{
				exit.GetComponent<Button>().interactable = true;
				next.GetComponent<Button>().interactable = true;
				previous.GetComponent<Button>().interactable = true;

	            // Next is selected last, so it ends up as the selected button.
	            if(previous)
	            {
	               EventSystem.current.SetSelectedGameObject(previous);                        
	            }
	            if(next)
	            {
	               EventSystem.current.SetSelectedGameObject(next);                        
	            }
			}
		}
	}

	void SyncNoteView()
	{
		// Pages must hold at least one entry, because page 0 is read directly.
		noteContent.GetComponent<Text>().text = note[page];

		// With 3 pages, page 2 gives 2+1 >= 3, so the label reads "Exit".
		if(page + 1 >= note.Length)
		{
			nextText.text = "Exit";
		}
		else
		{
			nextText.text = "Next";
		}
	}

	public void Enable(string[] pages)
	{
		curPlayer.blockPlayerAction = true;
		note = pages;
		page = 0;

		noteView.SetActive(true);
		exit.GetComponent<Button>().interactable = false;
		next.GetComponent<Button>().interactable = false;
		previous.GetComponent<Button>().interactable = false;
		buttonTimer = 0.1f;

		SyncNoteView();

        if(next)
        {
           EventSystem.current.SetSelectedGameObject(next);                        
        }

		// inUse is set only after the view and its buttons are ready.
		inUse = true;
	}

	public void ExitButton()
	{
        if(exit)
        {
           EventSystem.current.SetSelectedGameObject(exit);                        
        }

        curPlayer.blockPlayerAction = false;
		noteView.SetActive(false);
		inUse = false;
		gameManager.ResumeGame();
	}

	void NextButton()
	{
		// On the last page this closes the note, which matches the "Exit" label SyncNoteView sets.
		if(page + 1 >= note.Length)
		{
			ExitButton();
			return;
		}

		page += 1;
		SyncNoteView();
	}

	void PreviousButton()
	{
		// Previous does nothing on page 0.
		if(page - 1 < 0)
		{
			return;
		}

		page -= 1;
		SyncNoteView();
	}
}
