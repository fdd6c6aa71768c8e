/*
 * Drives a black-hole distortion shader on the object's sprite renderer or UI Image, in the editor
 * as well as in play mode. Awake caches the components, OnEnable puts either a freshly built
 * material on the named shader or the user's ForceMaterial on the object, and each Update pushes
 * the public fields into whichever material is current. ShaderChange records which of the two is
 * in use, so Update can switch when ForceMaterial is assigned or cleared. OnDisable and OnDestroy
 * put a plain sprite material back on the object. When both a SpriteRenderer and an Image are
 * present, the renderer path wins.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ExecuteInEditMode makes Awake, OnEnable and Update run in the editor too, so field edits show in
/// the Scene view without entering play mode.
/// </summary>
[ExecuteInEditMode]
[AddComponentMenu("2DxFX/Advanced Lightning/Black Hole")]
[System.Serializable]
public class _2dxFX_AL_BlackHole : MonoBehaviour
{
    /// <summary>
    /// When false, Update still handles material switching but stops writing any property values to
    /// the material.
    /// </summary>
    [HideInInspector]
    public bool ActiveChange = true;
    /// <summary>
    /// Optional user material; when set it replaces the generated tempMaterial and has its shader
    /// overwritten with the black-hole shader.
    /// </summary>
    [HideInInspector]
    public Material ForceMaterial;
    [HideInInspector]
    public bool ReceivedShadow;
    [HideInInspector]
    public bool AddShadow = true;

    /// <summary>
    /// Selects one of nine blend setups, 0 through 8, applied only on the sprite renderer path; any
    /// other value leaves the material's blend properties as they were.
    /// </summary>
    [HideInInspector]
    public int BlendMode;
    /// <summary>
    /// Looked up with Shader.Find whenever a material is built or a ForceMaterial is retargeted.
    /// </summary>
    private string shader = "2DxFX/AL/BlackHole";

    /// <summary>
    /// Sent to the shader inverted, so the default 1 arrives as 0 and 0.25 arrives as 0.75.
    /// </summary>
    [HideInInspector]
    [Range(0.0F, 1.0F)]
    public float _Alpha = 1.0F;

    [HideInInspector]
    public Color _Color = new Color(1, 1, 1, 1);


    [Range(-1f, 1f)]
    [HideInInspector]
    public float Distortion = 1.6f;

    [Range(0f, 0.5f)]
    [HideInInspector]
    public float _Hole;


    [Range(-10f, 10f)]
    [HideInInspector]
    public float Speed = 4f;

    /// <summary>
    /// 0 while the generated material is in use, 1 while ForceMaterial is applied; Update compares
    /// it with ForceMaterial to detect a switch.
    /// </summary>
    [HideInInspector]
    public int ShaderChange;

    /// <summary>
    /// Material this component creates itself; it is destroyed before each replacement.
    /// </summary>
    private Material tempMaterial;
    /// <summary>
    /// Built once from Sprites/Default in OnEnable and put back on the object when the effect is
    /// disabled or destroyed.
    /// </summary>
    private Material defaultMaterial;
    /// <summary>
    /// CanvasImage and image both hold this object's Image; several methods re-link CanvasImage
    /// from image in case it is null.
    /// </summary>
    private Image CanvasImage;
    private Image image;
    SpriteRenderer spriteRenderer;
    /// <summary>
    /// GetComponent&lt;Renderer&gt; returns the SpriteRenderer itself when there is one, since
    /// SpriteRenderer derives from Renderer.
    /// </summary>
    Renderer renderer;

    /// <summary>
    /// Awake runs before OnEnable, which relies on these cached components to decide where the
    /// material goes.
    /// </summary>
    void Awake()
    {
        if (this.gameObject.GetComponent<Image>() != null)
        {
            CanvasImage = this.gameObject.GetComponent<Image>();
        }
        image = this.gameObject.GetComponent<Image>();

        spriteRenderer = this.gameObject.GetComponent<SpriteRenderer>();
        renderer = GetComponent<Renderer>();
    }

    /// <summary>
    /// Start runs after OnEnable, so resetting to 0 here makes the first Update reapply a set
    /// ForceMaterial and move the flag to 1.
    /// </summary>
    void Start()
    { ShaderChange = 0; }

    /// <summary>
    /// Lets other code push the current field values to the material at once instead of waiting for
    /// the next frame.
    /// </summary>
    public void CallUpdate()
    {
        Update();
    }

    void Update()
    {
        if (image != null && CanvasImage == null)
        {
            CanvasImage = image;
        }

        ///////////////////////////// BEGIN OF CHECK MATERIAL

        if (ShaderChange == 0 && ForceMaterial != null)
        {
            // A ForceMaterial was assigned while the generated material was active: the generated
            // one is destroyed and the forced material goes onto the renderer or Image.
            ShaderChange = 1;

            if (tempMaterial != null)
            {
                DestroyImmediate(tempMaterial);
            }

            if (spriteRenderer != null)
            {
                renderer.sharedMaterial = ForceMaterial;
            }

            else if (image != null)
            {
                CanvasImage.material = ForceMaterial;
            }

            ForceMaterial.hideFlags = HideFlags.None;
            ForceMaterial.shader = Shader.Find(shader);
        }

        // ForceMaterial was cleared after being applied, so a fresh generated material takes its
        // place and the flag returns to 0.
        if (ForceMaterial == null && ShaderChange == 1)
        {
            if (tempMaterial != null)
            {
                DestroyImmediate(tempMaterial);
            }

            tempMaterial = new Material(Shader.Find(shader));
            tempMaterial.hideFlags = HideFlags.None;

            if (spriteRenderer != null)
            {
                renderer.sharedMaterial = tempMaterial;
            }
            else if (image != null)
            {
                CanvasImage.material = tempMaterial;
            }

            ShaderChange = 0;
        }

        ///////////////////////////// END OF CHECK MATERIAL

        if (ActiveChange == true)
        {
            // Writes go through sharedMaterial, so every renderer sharing the same material, such
            // as a ForceMaterial used on several objects, sees the same values.
            if (spriteRenderer != null)
            {
                renderer.sharedMaterial.SetFloat("_Alpha", 1 - _Alpha);

                // _2DxFX.ActiveShadow is a static switch read here; both it and AddShadow must be
                // true for the sprite to cast shadows.
                if (_2DxFX.ActiveShadow == true && AddShadow == true)
                {
                    renderer.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.On;

                    if (ReceivedShadow == true)
                    {
                        renderer.receiveShadows = true;

                        // Queue 2450 draws before the 3000 queue used in the other cases; _Z is
                        // set to 1 only together with receiving shadows.
                        renderer.sharedMaterial.renderQueue = 2450;
                        renderer.sharedMaterial.SetInt("_Z", 1);
                    }
                    else
                    {
                        renderer.receiveShadows = false;

                        renderer.sharedMaterial.renderQueue = 3000;
                        renderer.sharedMaterial.SetInt("_Z", 0);
                    }
                }
                else
                {
                    renderer.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
                    renderer.receiveShadows = false;

                    renderer.sharedMaterial.renderQueue = 3000;
                    renderer.sharedMaterial.SetInt("_Z", 0);
                }

                // Each mode writes the operator and both factors, combined as src*SrcBlend op
                // dst*DstBlend; for example mode 1 gives src*1 + dst*1, an additive blend, while
                // modes 3 and 5 use Max, the per-channel maximum.
                if (BlendMode == 0)
                {
                    renderer.sharedMaterial.SetInt("_BlendOp", (int)UnityEngine.Rendering.BlendOp.Add);

                    renderer.sharedMaterial.SetInt("_SrcBlend", (int)UnityEngine.Rendering.BlendMode.One);
                    renderer.sharedMaterial.SetInt("_DstBlend", (int)UnityEngine.Rendering.BlendMode.OneMinusSrcAlpha);

                }

                if (BlendMode == 1)
                {
                    renderer.sharedMaterial.SetInt("_BlendOp", (int)UnityEngine.Rendering.BlendOp.Add);

                    renderer.sharedMaterial.SetInt("_SrcBlend", (int)UnityEngine.Rendering.BlendMode.One);
                    renderer.sharedMaterial.SetInt("_DstBlend", (int)UnityEngine.Rendering.BlendMode.One);
                }

                if (BlendMode == 2)
                {
                    renderer.sharedMaterial.SetInt("_BlendOp", (int)UnityEngine.Rendering.BlendOp.ReverseSubtract);

                    renderer.sharedMaterial.SetInt("_SrcBlend", (int)UnityEngine.Rendering.BlendMode.One);
                    renderer.sharedMaterial.SetInt("_DstBlend", (int)UnityEngine.Rendering.BlendMode.DstColor);
                }

                if (BlendMode == 3)
                {
                    renderer.sharedMaterial.SetInt("_BlendOp", (int)UnityEngine.Rendering.BlendOp.Max);

                    renderer.sharedMaterial.SetInt("_SrcBlend", (int)UnityEngine.Rendering.BlendMode.One);
                    renderer.sharedMaterial.SetInt("_DstBlend", (int)UnityEngine.Rendering.BlendMode.One);
                }

                if (BlendMode == 4)
                {
                    renderer.sharedMaterial.SetInt("_BlendOp", (int)UnityEngine.Rendering.BlendOp.ReverseSubtract);

                    renderer.sharedMaterial.SetInt("_SrcBlend", (int)UnityEngine.Rendering.BlendMode.One);
                    renderer.sharedMaterial.SetInt("_DstBlend", (int)UnityEngine.Rendering.BlendMode.One);
                }

                if (BlendMode == 5)
                {
                    renderer.sharedMaterial.SetInt("_BlendOp", (int)UnityEngine.Rendering.BlendOp.Max);

                    renderer.sharedMaterial.SetInt("_SrcBlend", (int)UnityEngine.Rendering.BlendMode.OneMinusSrcAlpha);
                    renderer.sharedMaterial.SetInt("_DstBlend", (int)UnityEngine.Rendering.BlendMode.OneMinusSrcAlpha);
                }

                if (BlendMode == 6)
                {
                    renderer.sharedMaterial.SetInt("_BlendOp", (int)UnityEngine.Rendering.BlendOp.Add);

                    renderer.sharedMaterial.SetInt("_SrcBlend", (int)UnityEngine.Rendering.BlendMode.DstColor);
                    renderer.sharedMaterial.SetInt("_DstBlend", (int)UnityEngine.Rendering.BlendMode.OneMinusSrcAlpha);
                }

                if (BlendMode == 7)
                {
                    renderer.sharedMaterial.SetInt("_BlendOp", (int)UnityEngine.Rendering.BlendOp.Add);

                    renderer.sharedMaterial.SetInt("_SrcBlend", (int)UnityEngine.Rendering.BlendMode.OneMinusDstColor);
                    renderer.sharedMaterial.SetInt("_DstBlend", (int)UnityEngine.Rendering.BlendMode.One);
                }

                if (BlendMode == 8)
                {
                    renderer.sharedMaterial.SetInt("_BlendOp", (int)UnityEngine.Rendering.BlendOp.ReverseSubtract);

                    renderer.sharedMaterial.SetInt("_SrcBlend", (int)UnityEngine.Rendering.BlendMode.DstAlpha);
                    renderer.sharedMaterial.SetInt("_DstBlend", (int)UnityEngine.Rendering.BlendMode.DstColor);
                }



                renderer.sharedMaterial.SetFloat("_Distortion", Distortion);

                renderer.sharedMaterial.SetFloat("_Hole", _Hole);

                renderer.sharedMaterial.SetFloat("_Speed", Speed);

                renderer.sharedMaterial.SetColor("_ColorX", _Color);
            }

            else if (image != null)
            {
                // The Image path sets only the effect values; blend, queue and shadow settings
                // stay as the material has them.
                CanvasImage.material.SetFloat("_Alpha", 1 - _Alpha);

                CanvasImage.material.SetFloat("_Distortion", Distortion);

                CanvasImage.material.SetFloat("_Hole", _Hole);

                CanvasImage.material.SetFloat("_Speed", Speed);

                CanvasImage.material.SetColor("_ColorX", _Color);
            }
        }
    }

    /// <summary>
    /// Only in the editor outside play mode does teardown destroy the generated material and
    /// restore the default one.
    /// </summary>
    void OnDestroy()
    {
        if (image != null && CanvasImage == null)
        {
            CanvasImage = image;
        }

        if (Application.isPlaying == false && Application.isEditor == true)
        {
            if (tempMaterial != null)
            {
                DestroyImmediate(tempMaterial);
            }

            // activeSelf is false when the GameObject itself was deactivated, and the material is
            // then left as it is.
            if (this.gameObject.activeSelf == true && defaultMaterial != null)
            {
                if (spriteRenderer != null)
                {
                    renderer.sharedMaterial = defaultMaterial;
                    renderer.sharedMaterial.hideFlags = HideFlags.None;
                }
                else if (image != null)
                {
                    CanvasImage.material = defaultMaterial;
                    CanvasImage.material.hideFlags = HideFlags.None;
                }
            }
        }
    }

    void OnDisable()
    {
        if (image != null && CanvasImage == null)
        {
            CanvasImage = image;
        }

        // Restores the default material only while the GameObject stays active, that is, when just
        // this component is turned off.
        if (this.gameObject.activeSelf == true && defaultMaterial != null)
        {
            if (spriteRenderer != null)
            {
                renderer.sharedMaterial = defaultMaterial;
                renderer.sharedMaterial.hideFlags = HideFlags.None;
            }
            else if (image != null)
            {
                CanvasImage.material = defaultMaterial;
                CanvasImage.material.hideFlags = HideFlags.None;
            }
        }
    }

    void OnEnable()
    {
        if (image != null && CanvasImage == null)
        {
            CanvasImage = image;
        }

        // Created once and kept across disable and enable cycles.
        if (defaultMaterial == null)
        {
            defaultMaterial = new Material(Shader.Find("Sprites/Default"));
        }

        // Without a ForceMaterial a new material is built on every enable, replacing the previous
        // generated one, and ActiveChange is turned back on so Update writes values into it.
        if (ForceMaterial == null)
        {
            ActiveChange = true;

            if (tempMaterial != null)
            {
                DestroyImmediate(tempMaterial);
            }

            tempMaterial = new Material(Shader.Find(shader));
            tempMaterial.hideFlags = HideFlags.None;

            if (spriteRenderer != null)
            {
                renderer.sharedMaterial = tempMaterial;
            }
            else if (image != null)
            {
                CanvasImage.material = tempMaterial;
            }
        }

        else
        {
            // The user's material is retargeted to the black-hole shader; Update then overwrites
            // its effect properties while ActiveChange is true.
            ForceMaterial.shader = Shader.Find(shader);
            ForceMaterial.hideFlags = HideFlags.None;

            if (spriteRenderer != null)
            {
                renderer.sharedMaterial = ForceMaterial;
            }
            else if (image != null)
            {
                CanvasImage.material = ForceMaterial;
            }
        }


    }

}
