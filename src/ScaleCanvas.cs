/*
 * Sets the reference resolution of every CanvasScaler, including inactive ones, from the main
 * camera's aspect ratio, first during Awake. HandleCanvasScalers remembers the last aspect it
 * applied and returns early while the aspect is unchanged, so it can be called again later.
 * Scalers tagged "Map", or whose parent is named "ControlMapper", are left alone.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScaleCanvas : MonoBehaviour
{
    private Camera mainCamera;

    /// <summary>
    /// A starting value of -1 never matches a camera's aspect, so the first call always applies
    /// resolutions.
    /// </summary>
    private float oldAspect = -1f;

    private void Awake()
    {
        GameObject cameraObject = GameObject.Find("Main Camera");
        // Falls back to an object named "Camera".
        if (cameraObject == null)
        {
            cameraObject = GameObject.Find("Camera");
        }
        this.mainCamera = cameraObject.GetComponent<Camera>();
        this.HandleCanvasScalers();
        if (Debug.isDebugBuild)
        {
            Debug.Log("At the end of ScaleCanvas Awake()");
        }
    }

    public void HandleCanvasScalers()
    {
        float aspect = this.mainCamera.aspect;
        if (this.oldAspect == aspect)
        {
            return;
        }
        CanvasScaler[] scalers = Resources.FindObjectsOfTypeAll(typeof(CanvasScaler)) as CanvasScaler[];
        foreach (CanvasScaler canvasScaler in scalers)
        {
            if (canvasScaler.tag != "Map")
            {
                if (canvasScaler.transform.parent == null || canvasScaler.transform.parent.name != "ControlMapper")
                {
                    // Checks run from widest to narrowest and the first match wins: 32:9 (≈3.56)
                    // gives 2560x1440, 21:9 (≈2.33) gives 1600x900, and 16:9 (≈1.78) gives
                    // 1280x720.
                    if (aspect >= 3.8f)
                    {
                        canvasScaler.referenceResolution = new Vector2(3840f, 2160f);
                    }
                    else if (aspect >= 2.9f)
                    {
                        canvasScaler.referenceResolution = new Vector2(2560f, 1440f);
                    }
                    else if (aspect >= 2.4f)
                    {
                        canvasScaler.referenceResolution = new Vector2(1920f, 1080f);
                    }
                    else if (aspect >= 1.85f)
                    {
                        canvasScaler.referenceResolution = new Vector2(1600f, 900f);
                    }
                    else if (aspect < 1.2f)
                    {
                        canvasScaler.referenceResolution = new Vector2(1280f, 720f);
                    }
                    else
                    {
                        canvasScaler.referenceResolution = new Vector2(1280f, 720f);
                    }
                }
            }
        }
        // Saved only after the loop, so a repeat call at the same aspect skips the search.
        this.oldAspect = aspect;
    }
}
