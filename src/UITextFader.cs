/*
 * Shows a message by fading a Text in, holding it, and fading it out. FadeIn sets the message and
 * hold time and turns the fade direction upward. Update raises alpha by 1 per second and starts
 * the hold timer when alpha reaches 1. When the timer runs out it lowers alpha and disables the
 * Text at zero, so with the default hold a message stays visible for about 5 s. Nothing animates
 * until the GameManager reports that first-time setup is done.
 */
using UnityEngine;
using UnityEngine.UI;

public class UITextFader : MonoBehaviour
{
	GameManager gameManager;

    public Text text;
    private float fadeHoldTimer = 0.0f;
    private float fadeHoldTime = FADE_HOLD_TIME_DEFAULT;
    private float fadeAmount = 0.0f;

    private bool fadeIn;

    private const float FADE_SPEED = 1.0f;
    private const float FADE_HOLD_TIME_DEFAULT = 3.0f;

    // Initialization
    void Start()
    {
		gameManager = FindObjectOfType<GameManager>();
        // Replaces any Text assigned in the inspector with the one on this object.
        text = GetComponent<Text>();

        if (text == null)
        {
            gameObject.SetActive(false);
            return;
        }

        text.color = new Color(text.color.r, text.color.g, text.color.b, 0);
    }

    // Update is called once per frame
    void Update ()
    {
		if(!gameManager.firstTimeSetupDone)
		{
			return;
		}

        // Calling FadeIn while the text is fully visible changes the message but does not restart
        // a hold timer that is already running.
        if (fadeIn && fadeAmount >= 1.0f && fadeHoldTimer > 0.0f)
        {
            fadeHoldTimer -= Time.deltaTime; 
            if (fadeHoldTimer <= 0.0f)
            {
                fadeIn = false;
            }
        }

        if (fadeIn && fadeAmount < 1.0f)
        {
            fadeAmount += FADE_SPEED * Time.deltaTime;
            text.color = new Color(text.color.r, text.color.g, text.color.b, fadeAmount);
            if (fadeAmount >= 1.0f)
            {
                fadeHoldTimer = fadeHoldTime;
            }
        }
        else if (!fadeIn && fadeAmount > 0.0f)
        {
            fadeAmount -= FADE_SPEED * Time.deltaTime;
            text.color = new Color(text.color.r, text.color.g, text.color.b, fadeAmount);
            if (fadeAmount <= 0.0f)
            {
                text.enabled = false;
            }
        }
    }

    // fades in the text with given with text
    public void FadeIn(string message, float time=FADE_HOLD_TIME_DEFAULT)
    {
        text.enabled = true;
        fadeHoldTime = time;
        text.text = message;
        fadeIn = true;
    }

    // fades out the text
    public void FadeOut()
    {
        // Fades out from the current alpha, even during the hold.
        fadeIn = false;
    }
}
