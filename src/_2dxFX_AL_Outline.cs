/*
 * Replaces the material on this object's SpriteRenderer, or else its UI Image, with one using the
 * outline shader, and copies the inspector values into that material. OnEnable either builds a
 * private material from the shader or adopts ForceMaterial after retargeting its shader. Update
 * uses ShaderChange to notice ForceMaterial being assigned or cleared and swaps materials to
 * match. While ActiveChange is true, Update then writes alpha, colour, spread, shadow and blend
 * settings. OnDisable, and OnDestroy in the editor outside play mode, put back a material built on
 * "Sprites/Default".
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
[AddComponentMenu("2DxFX/Advanced Lightning/Outline")]
[Serializable]
public class _2dxFX_AL_Outline : MonoBehaviour
{
	[HideInInspector]
	public bool ActiveChange = true;
	[HideInInspector]
	public bool AddShadow = true;
	/// <summary>
	/// Shader name passed to Shader.Find whenever a material is built or ForceMaterial is
	/// retargeted.
	/// </summary>
	string shader = "2DxFX/AL/Outline";
	[HideInInspector]
	[Range (0.0f, 1.0f)] public float _Alpha = 1.0f;
	[HideInInspector]
	public Color _ColorX = new Color (1.0f, 1.0f, 1.0f, 1.0f);
	[Range (0.0f, 0.02f)] [HideInInspector]
	public float _OutLineSpread = 0.007f;
	[HideInInspector]
	public Material ForceMaterial;
	[HideInInspector]
	public bool ReceivedShadow;
	[HideInInspector]
	public int BlendMode;
	[HideInInspector]
	public int ShaderChange;
	/// <summary>
	/// Material this component creates itself; each site that builds a new one destroys the old one
	/// first.
	/// </summary>
	Material tempMaterial;
	/// <summary>
	/// Built once in OnEnable and put back on disable, or on destroy in the editor.
	/// </summary>
	Material defaultMaterial;
	Image CanvasImage;
	SpriteRenderer spriteRenderer;
	Image image;
	Renderer renderer;

	/// <summary>
	/// CanvasImage and image both cache the same Image component.
	/// </summary>
	void Awake(){

		if(gameObject.GetComponent<Image>()!=null){
			CanvasImage = gameObject.GetComponent<Image>();
		}
	
		spriteRenderer = gameObject.GetComponent<SpriteRenderer>();
		image = gameObject.GetComponent<Image>();
		renderer = this.GetComponent<Renderer>();

	}
	
	void Start(){
		ShaderChange = 0;
	}

	/// <summary>
	/// Lets other code run the same material sync outside Unity's own Update call.
	/// </summary>
	public void CallUpdate(){
		Update();
	}
	
	void Update(){

		if(image!=null && CanvasImage == null){
			CanvasImage = image;
		}

		// ForceMaterial was assigned while the private material was active. The private one is
		// destroyed and ForceMaterial takes its place. ActiveChange goes false, so Update stops
		// writing properties into ForceMaterial.
		if(ShaderChange == 0 && ForceMaterial != null){
	
			ShaderChange = 1;

			if(tempMaterial!=null){
				DestroyImmediate(tempMaterial);
			}
			
			if(spriteRenderer!=null){
				renderer.sharedMaterial = ForceMaterial;
			}

			else if(image!=null){
				CanvasImage.material = ForceMaterial;
			}

			ForceMaterial.hideFlags=HideFlags.None;
			ForceMaterial.shader = Shader.Find(shader);
			ActiveChange =false;

		}

		// ForceMaterial was cleared after being applied. A fresh private material is built, the
		// state returns to 0 and property writing resumes.
		if(ForceMaterial == null && ShaderChange == 1){

			if(tempMaterial!=null){
				DestroyImmediate(tempMaterial);
			}

			tempMaterial = new Material(Shader.Find(shader));
			tempMaterial.hideFlags=HideFlags.None;

			if(spriteRenderer!=null){
				renderer.sharedMaterial = tempMaterial;
			}

			else if(image!=null){
				CanvasImage.material = tempMaterial;
			}

			ShaderChange = 0;
			ActiveChange =true;

		}
		
		// The sprite path writes to the shared material and sets shadows and blending. The Image
		// path sets only the three shader properties.
		if(ActiveChange){
			if(spriteRenderer!=null){
	
				renderer.sharedMaterial.SetFloat("_Alpha",1-_Alpha);
				
				// Shadows are cast only when both the static _2DxFX.ActiveShadow flag and
				// AddShadow are true. Receiving shadows sets render queue 2450 and _Z to 1;
				// otherwise the queue is 3000 and _Z is 0.
				if(_2DxFX.ActiveShadow == true && AddShadow == true){
					renderer.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.On;
					
					if(ReceivedShadow == true){
						renderer.receiveShadows = true;
						renderer.sharedMaterial.renderQueue =  2450; 
						renderer.sharedMaterial.SetInt("_Z", 1);
					}
					if(ReceivedShadow == false){
						renderer.receiveShadows = false;
						renderer.sharedMaterial.renderQueue =  3000; 
						renderer.sharedMaterial.SetInt("_Z", 0);
					}
				}
				
				else{
					renderer.shadowCastingMode =  UnityEngine.Rendering.ShadowCastingMode.Off;
					renderer.receiveShadows = false;
					renderer.sharedMaterial.renderQueue =  3000;
					renderer.sharedMaterial.SetInt("_Z", 0);
				}
				
				// Each value from 0 to 8 sets _BlendOp, _SrcBlend and _DstBlend; any other value
				// leaves the previous settings. For example, 1 gives Add with One and One, which
				// is additive.
				if(BlendMode == 0){
					renderer.sharedMaterial.SetInt("_BlendOp",(int)UnityEngine.Rendering.BlendOp.Add);
					renderer.sharedMaterial.SetInt("_SrcBlend",(int)UnityEngine.Rendering.BlendMode.One);
					renderer.sharedMaterial.SetInt("_DstBlend",(int)UnityEngine.Rendering.BlendMode.OneMinusSrcAlpha);
				}
				
				if(BlendMode == 1){
					renderer.sharedMaterial.SetInt("_BlendOp",(int)UnityEngine.Rendering.BlendOp.Add);
					renderer.sharedMaterial.SetInt("_SrcBlend",(int)UnityEngine.Rendering.BlendMode.One);
					renderer.sharedMaterial.SetInt("_DstBlend",(int)UnityEngine.Rendering.BlendMode.One);
				}

				if(BlendMode == 2){
					renderer.sharedMaterial.SetInt("_BlendOp",(int)UnityEngine.Rendering.BlendOp.ReverseSubtract);
					renderer.sharedMaterial.SetInt("_SrcBlend",(int)UnityEngine.Rendering.BlendMode.One);
					renderer.sharedMaterial.SetInt("_DstBlend",(int)UnityEngine.Rendering.BlendMode.DstColor);
				}
				
				if(BlendMode == 3){
					renderer.sharedMaterial.SetInt("_BlendOp",(int)UnityEngine.Rendering.BlendOp.Max);
					renderer.sharedMaterial.SetInt("_SrcBlend",(int)UnityEngine.Rendering.BlendMode.One);
					renderer.sharedMaterial.SetInt("_DstBlend",(int)UnityEngine.Rendering.BlendMode.One);
				}
				
				if(BlendMode == 4){
					renderer.sharedMaterial.SetInt("_BlendOp",(int)UnityEngine.Rendering.BlendOp.ReverseSubtract);
					renderer.sharedMaterial.SetInt("_SrcBlend",(int)UnityEngine.Rendering.BlendMode.One);
					renderer.sharedMaterial.SetInt("_DstBlend",(int)UnityEngine.Rendering.BlendMode.One);
				}

				if(BlendMode == 5){
					renderer.sharedMaterial.SetInt("_BlendOp",(int)UnityEngine.Rendering.BlendOp.Max);
					renderer.sharedMaterial.SetInt("_SrcBlend",(int)UnityEngine.Rendering.BlendMode.OneMinusSrcAlpha);
					renderer.sharedMaterial.SetInt("_DstBlend",(int)UnityEngine.Rendering.BlendMode.OneMinusSrcAlpha);
				}

				if(BlendMode == 6){
					renderer.sharedMaterial.SetInt("_BlendOp",(int)UnityEngine.Rendering.BlendOp.Add);
					renderer.sharedMaterial.SetInt("_SrcBlend",(int)UnityEngine.Rendering.BlendMode.DstColor);
					renderer.sharedMaterial.SetInt("_DstBlend",(int)UnityEngine.Rendering.BlendMode.OneMinusSrcAlpha);
				}

				if(BlendMode == 7){
					renderer.sharedMaterial.SetInt("_BlendOp",(int)UnityEngine.Rendering.BlendOp.Add);
					renderer.sharedMaterial.SetInt("_SrcBlend",(int)UnityEngine.Rendering.BlendMode.OneMinusDstColor);
					renderer.sharedMaterial.SetInt("_DstBlend",(int)UnityEngine.Rendering.BlendMode.One);
				}

				if(BlendMode == 8){
					renderer.sharedMaterial.SetInt("_BlendOp",(int)UnityEngine.Rendering.BlendOp.ReverseSubtract);
					renderer.sharedMaterial.SetInt("_SrcBlend",(int)UnityEngine.Rendering.BlendMode.DstAlpha);
					renderer.sharedMaterial.SetInt("_DstBlend",(int)UnityEngine.Rendering.BlendMode.DstColor);
				}
	
				renderer.sharedMaterial.SetColor("_ColorX",_ColorX);
				renderer.sharedMaterial.SetFloat("_OutLineSpread",_OutLineSpread);
			}
			
			else if (image!=null){
			
				CanvasImage.material.SetFloat("_Alpha",1-_Alpha);
				CanvasImage.material.SetColor("_ColorX",_ColorX);
				CanvasImage.material.SetFloat("_OutLineSpread",_OutLineSpread);
			}
		}
		
	}
	
	/// <summary>
	/// Only in the editor, outside play mode, does destroying the component free tempMaterial and
	/// restore the default material.
	/// </summary>
	void OnDestroy(){

		if(image!=null && CanvasImage == null){
			CanvasImage = image;
		}

		if(!Application.isPlaying && Application.isEditor){
			if(tempMaterial!=null){
				DestroyImmediate(tempMaterial);
			}

			if(gameObject.activeSelf && defaultMaterial!=null){
				if(spriteRenderer!=null){
					
					renderer.sharedMaterial = defaultMaterial;
					renderer.sharedMaterial.hideFlags=HideFlags.None;

				}
				
				else if (image!=null){
					
					CanvasImage.material = defaultMaterial;
					CanvasImage.material.hideFlags=HideFlags.None;
					
				}
			}

		}

	}
	
	void OnDisable(){

		if(image!=null && CanvasImage == null){
			CanvasImage = image;
		}

		// Restores the default only while the object itself is active; tempMaterial is not freed
		// here.
		if(gameObject.activeSelf && defaultMaterial!=null){
			if(spriteRenderer!=null){
				
				renderer.sharedMaterial = defaultMaterial;
				renderer.sharedMaterial.hideFlags=HideFlags.None;
			}
			
			else if (image!=null){
				
				CanvasImage.material = defaultMaterial;
				CanvasImage.material.hideFlags=HideFlags.None;
				
			}
		}
		
	}
	
	/// <summary>
	/// Runs after Awake, so the cached components are already set.
	/// </summary>
	void OnEnable(){

		if(image!=null && CanvasImage == null){
			CanvasImage = image;
		}
			
		if(defaultMaterial==null){
			defaultMaterial = new Material(Shader.Find("Sprites/Default"));
		}

		// With no ForceMaterial, a fresh private material is built and ActiveChange is turned on
		// so Update fills it in.
		if(ForceMaterial == null){
			ActiveChange =true;
			
			if(tempMaterial!=null){
				DestroyImmediate(tempMaterial);
			}

			tempMaterial = new Material(Shader.Find(shader));
			tempMaterial.hideFlags=HideFlags.None;
			
			if(spriteRenderer!=null){
				renderer.sharedMaterial = tempMaterial;
			}
			
			else if(image!=null){
				CanvasImage.material = tempMaterial;
			}
		}

		else{

			// ForceMaterial is retargeted to the outline shader and applied; ActiveChange keeps
			// its current value.
			ForceMaterial.shader = Shader.Find(shader);
			ForceMaterial.hideFlags=HideFlags.None;

			if(spriteRenderer!=null){
				renderer.sharedMaterial = ForceMaterial;
			}
			
			else if(image!=null){
				CanvasImage.material = ForceMaterial;
			}
		}


		
	}
	
}
