using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Events;

/// <summary>
/// Game-over screen. It is shown by GameManager and offers only a return to the main menu.
/// </summary>
public class GameOverController : MonoBehaviour {
	private GameManager gameManager;

	private GameObject gameOverView;
	private GameObject exit;
	
	public bool inUse;
	
	void Awake () {
		gameManager = FindObjectOfType (typeof(GameManager)) as GameManager;
		gameManager.gameOverController = this;
		
		gameOverView = GameObject.Find("GameOverView");
		exit = GameObject.Find("Exit GameOver");
		
		// The click sound is added first, so it plays before the menu loads.
		exit.GetComponent<Button>().onClick.AddListener(()=>gameManager.PlayClickSound());
		exit.GetComponent<Button>().onClick.AddListener(()=>ExitButton());
		
		// Hidden only after the Finds above, since Find skips inactive objects.
		gameOverView.SetActive(false);
	}
	
	/* 
	 * shows gameover screen
	 * all logic that dictates when the gameover screen is supposed to be shown
	 * is inside the game manager script
	 */
	public void Enable()
	{  	
		inUse = true;
		gameOverView.SetActive(true);
		
		//Gamepad support
		if(exit)
		{
			EventSystem.current.SetSelectedGameObject(exit);
		}
	}
	
	public void ExitButton()
	{
		gameManager.ReturnToMainMenu(true);		
	}
}
