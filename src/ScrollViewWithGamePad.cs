/*
 * Moves a Scrollbar with the gamepad's player-switch buttons each frame: holding PrevPlayer raises
 * its value and NextPlayer lowers it, at 0.12 per second.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScrollViewWithGamePad : MonoBehaviour {

    private GameManager gameManager;
    private Scrollbar scrollBar; 

	// Use this for initialization
	void Start () {
        gameManager = GameObject.Find("GameScripts").GetComponent<GameManager>();
        scrollBar = GetComponent<Scrollbar>();

	}
	
	// Update is called once per frame
	void Update () {

        // If both buttons are held, PrevPlayer wins; at 60 fps each frame moves the value by
        // 0.002.
        if(gameManager.rwPlayer.GetButton("PrevPlayer"))
        {
            if (scrollBar.value < 1)
            {
                scrollBar.value = scrollBar.value + 0.12f * Time.deltaTime;
            }
        }else if (gameManager.rwPlayer.GetButton("NextPlayer"))
        {
            if(scrollBar.value > 0)
            {
                scrollBar.value = scrollBar.value - 0.12f * Time.deltaTime;
            }
        }


	}
}
