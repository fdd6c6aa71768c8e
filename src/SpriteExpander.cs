/*
 * Grows a sprite toward newScale and, once a countdown expires, fades its alpha and destroys it.
 */
using UnityEngine;

public class SpriteExpander : MonoBehaviour {
    public Vector3 newScale;

    private bool fadingOut;
    public float fadeSpeed = 0.01f;
    public float timeTilFadeout = 60;
    private SpriteRenderer spriteRenderer;
    // Use this for initialization
    void Start()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
    }

    // Update is called once per frame
    void Update()
    {

        if (timeTilFadeout > 0)
        {
            timeTilFadeout = timeTilFadeout - Time.deltaTime;
            if (timeTilFadeout <= 0)
            {
                fadingOut = true;
            }
        }


        if (fadingOut == true)
        {
            // Alpha falls by fadeSpeed per second; the default 0.01 takes 100 seconds from full
            // opacity.
            spriteRenderer.color = new Color(spriteRenderer.color.r, spriteRenderer.color.g, spriteRenderer.color.b, spriteRenderer.color.a - (fadeSpeed * Time.deltaTime));

            if (spriteRenderer.color.a <= 0)
            {
                Destroy(gameObject);
            }

        }



        // Each frame closes a deltaTime fraction of the remaining gap, stopping once x and y both
        // come within 0.05 of target.
        if (transform.localScale.x < newScale.x - 0.05 || transform.localScale.y < newScale.y - 0.05)
            transform.localScale = Vector3.Lerp(transform.localScale, newScale, Time.deltaTime);



    }
}
