/*
 * Plays a blood effect by changing the sibling _2dxFX_Blood component's values each frame, then
 * destroys the object once timeToLive runs out.
 */
using UnityEngine;

public class BloodFXSpriteAnimate : MonoBehaviour
{
    public float turnToBloodSpeed = .2f;
    public float fadeSpeed = .4f;
    public float bloodDistortionSpeed;
    public float timeToLive = 2.0f;
    private _2dxFX_Blood blood;

    // Use this for initialization
    void Start()
    {
        blood = GetComponent<_2dxFX_Blood>();
    }

    // Update is called once per frame
    void Update()
    {
        timeToLive -= Time.deltaTime;

        if(timeToLive <= 0)
        {
            Destroy(gameObject);
            // Returning here means the component is not changed again in the frame the object is
            // destroyed.
            return;
        }

        if (blood.TurnToBlood < 1)
        {
            blood.TurnToBlood += turnToBloodSpeed * Time.deltaTime;
            // The cap keeps TurnToBlood at 0.43 or below, so the check above stays true.
            if (blood.TurnToBlood > .43f)
                blood.TurnToBlood = .43f;
        }

        if (blood.Blood > 0)
        {
            blood.Blood -= bloodDistortionSpeed * Time.deltaTime;
            if (blood.Blood < 0)
                blood.Blood = 0;
        }

        if (blood._Alpha > 0)
        {
            blood._Alpha -= fadeSpeed * Time.deltaTime;
            if (blood._Alpha < 0)
                blood._Alpha = 0;
        }
    }
}
