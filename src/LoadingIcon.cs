/*
 * Pulses a white UI Image for a set time and then fades it out. Enable makes it transparent and
 * starts a countdown. Update moves alpha up and down at 1 per second while the countdown runs,
 * then forces a fade-out and goes idle once alpha reaches 0.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoadingIcon : MonoBehaviour
{
    Image image;

    float timer = 0;
    bool fadeOut = false;

    float fadeSpeed = 1.0f;
    Color opaque = new Color(1f, 1f, 1f, 1f);
    Color clear = new Color(1f, 1f, 1f, 0f);

    void Awake()
    {
        image = GetComponent<Image>();
        image.color = clear;
    }

    void Update()
    {
        if(timer > 0 || fadeOut)
        {
            timer -= Time.deltaTime;
            if (timer <= 0) fadeOut = true;
            if (fadeOut)
            {
                image.color = new Color(1f, 1f, 1f, image.color.a - fadeSpeed*Time.deltaTime);
                if (image.color.a <= 0) fadeOut = false;
            }else
            {
                image.color = new Color(1f, 1f, 1f, image.color.a + fadeSpeed * Time.deltaTime);
                if (image.color.a >= 1) fadeOut = true;
            }
        }
    }

    public void Enable(float time)
    {
        image.color = clear;
        fadeOut = false;
        timer = time;
    }
}
