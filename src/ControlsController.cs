/*
 * Shows a Rewired control-remapping screen. Awake registers this with the GameManager, finds the
 * view and mapper, then hides the view. Enable blocks player actions and opens the mapper.
 * ExitButton reverses that, resumes the game and returns to the options view.
 */
using UnityEngine;

public class ControlsController : MonoBehaviour {

	private GameManager gameManager;
	public Player curPlayerScript;
	public GamePlayer curPlayer;
	GameObject controlsView;
	GameObject leaveControls;
	public Rewired.UI.ControlMapper.ControlMapper mapper;

	public bool inUse;

	void Awake () {
		gameManager = FindObjectOfType (typeof(GameManager)) as GameManager;
		gameManager.controlsController = this;

		// Both lookups run while the objects are still active, because GameObject.Find skips
		// inactive objects; the view is hidden only afterwards.
		controlsView = GameObject.Find ("ControlsView");
		mapper = GameObject.Find ("ControlMapper").GetComponent<Rewired.UI.ControlMapper.ControlMapper> ();

		controlsView.SetActive (false);
	}

	void Update () {
		if (!inUse)
			return;
	}

	public void Enable () {
		inUse = true;
		// curPlayer is never assigned in this class, so it must be set before Enable or ExitButton
		// runs.
		curPlayer.blockPlayerAction = true;
		controlsView.SetActive (true);
		mapper.Open ();
	}

	public void ExitButton () {
		curPlayer.blockPlayerAction = false;
		controlsView.SetActive (false);
		inUse = false;		
		gameManager.ResumeGame ();
		gameManager.EnterOptionsView ();
	}

}
