/*
 * Lets the player leave the story screen with the escape or cancel button, returning to the main
 * menu.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class StoryMenu : MonoBehaviour {

    GameManager gameManager;

	void Start () {
        gameManager = GameObject.Find("GameScripts").GetComponent<GameManager > ();
	}
	
	// Update is called once per frame
	void Update () {
        if ( gameManager.rwPlayer.GetButtonDown("Escape") || gameManager.rwPlayer.GetButtonDown("Cancel")) {
            // Leaving is skipped while any dropdown is open.
            if ( gameManager.AreDropdownsOpen()) {
                return;
            }
            if ( EventSystem.current.sendNavigationEvents) {
                gameManager.PlayClickSound();
                // Stores a flag in player preferences before the main menu loads.
                PlayerPrefs.SetInt("story.txt", 1);
                gameManager.LoadLevel( "MainMenu");
            }
        }
	}
}
