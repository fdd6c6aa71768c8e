using UnityEngine;

public class FlickeringLight : MonoBehaviour {

    //Choose which light the script should affect
    public Light light;
    //Create a float array variable, which will create a gradient in the light flickering
    private float[] smoothing = new float[20];
    
    void Start () {
        //Populate the array
        for (int i = 0; i < smoothing.Length; i++)
        {
            smoothing[i] = 0.0f;
        }
        
    }

    /// <summary>
    /// Each frame shifts a 20-sample window and averages it; the window starts at zero, so the
    /// light ramps up from dark over the first 20 frames.
    /// </summary>
    void Update () {
        float sum = 0.0f;

        //Create a loop which moves through each array value
        for (int i = 1; i < smoothing.Length; i++)
        {
            smoothing[i - 1] = smoothing[i];
            sum += smoothing[i - 1];

        }

        // Random.value is 0 to 1, so intensity stays between 0 and 2.
        smoothing[smoothing.Length - 1] = Random.value;
        sum += smoothing[smoothing.Length - 1];

        //Set light intensity to twice the average/arithmetic mean
        light.intensity = 2 * (sum / ((float)smoothing.Length));

    }
}
